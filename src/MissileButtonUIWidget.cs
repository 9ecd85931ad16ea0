using UnityEngine;

// PLACEHOLDER (issue 6)
public class MissileButtonUIWidget : MonoBehaviour, IGameModeUIWidget
{
    public bool DontActivateOnStart;

    public void Initialize(AbstractComponentGameMode gameMode) { }
}
