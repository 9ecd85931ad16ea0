using UnityEngine;

/// <summary>
/// The game UI that a game mode instantiates: it is handed the mode, then initialized.
/// </summary>
public abstract class AbstractGameUIController : MonoBehaviour
{
    public abstract void SetGameModeInstance(AbstractComponentGameMode gameMode);

    public abstract void Initialize();
}
