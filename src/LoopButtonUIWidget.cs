using UnityEngine;

// PLACEHOLDER (issue 6)
public class LoopButtonUIWidget : MonoBehaviour, IGameModeUIWidget
{
    public bool DontActivateOnStart;

    public void Initialize(AbstractComponentGameMode gameMode) { }
    public float GetMinLoopSpeed() { return 0; }
}
