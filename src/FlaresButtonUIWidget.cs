using UnityEngine;

// PLACEHOLDER (issue 6)
public class FlaresButtonUIWidget : MonoBehaviour, IGameModeUIWidget
{
    public bool DontActivateOnStart;

    public void Initialize(AbstractComponentGameMode gameMode) { }
}
