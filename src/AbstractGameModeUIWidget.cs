using UnityEngine;

/// <summary>
/// A control of the game UI that the game UI controller hands the running mode. It stays hidden
/// through the countdown, shows itself when the game starts if the mode and the jet allow it and
/// DontActivateOnStart is off (TutorialPanel sets it for an unseen tutorial, whose step shows the
/// control itself), and hides itself while the game is paused (the pause panel covers it) and when
/// the game ends.
/// </summary>
public abstract class AbstractGameModeUIWidget : MonoBehaviour, IGameModeUIWidget
{
    public bool DontActivateOnStart;

    protected AbstractComponentGameMode gameMode;
    private bool shownBeforePause;

    public void Initialize(AbstractComponentGameMode gameMode)
    {
        this.gameMode = gameMode;
        gameMode.OnGameStarted += OnGameStarted;
        gameMode.OnPause += OnPause;
        gameMode.OnUnpause += OnUnpause;
        gameMode.OnGameOver += Hide;
        gameMode.OnGameExit += Hide;
        OnInitialize();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Whether the control belongs in this mode with this jet.
    /// </summary>
    protected abstract bool IsAvailable();

    protected virtual void OnInitialize() { }

    private void OnGameStarted()
    {
        gameObject.SetActive(IsAvailable() && !DontActivateOnStart);
    }

    private void OnPause()
    {
        shownBeforePause = gameObject.activeSelf;
        Hide();
    }

    private void OnUnpause()
    {
        if (shownBeforePause)
        {
            gameObject.SetActive(true);
        }
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // The mode lives on under the Managers object after the map scene is gone.
        if (gameMode != null)
        {
            gameMode.OnGameStarted -= OnGameStarted;
            gameMode.OnPause -= OnPause;
            gameMode.OnUnpause -= OnUnpause;
            gameMode.OnGameOver -= Hide;
            gameMode.OnGameExit -= Hide;
        }
    }
}
