/*
 * Abstract base component for a game mode. It holds the serialized mode and UI controller, the
 * player jet, the current environment, a score and a finished flag. Subclasses raise its public
 * events only through the protected helper methods, and must supply the lifecycle (Initialize with
 * an environment, StartGame, pause, game over, exit), state queries, time, distance and the reward
 * list. Outside code reads progress through GetPlayerScore and GameWasFinished and reacts by
 * subscribing to the events.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractComponentGameMode : MonoBehaviour {
    [SerializeField]
    protected GameModes _mode;
    public GameModes mode { get {
            return _mode;
        } }

    [SerializeField]
    protected AbstractGameUIController gameModeUI;

    protected GameObject playerJet;

    protected AbstractGameEnvironment currentEnv;

    /// <summary>
    /// Every event starts with an empty handler, so each helper can invoke it directly without a
    /// null check even when nothing has subscribed.
    /// </summary>
    public event System.Action OnGameExit = () => { };
    protected void OnGameExitEventCall() { OnGameExit(); }
    public event System.Action OnGameOver = () => { };
    protected void OnGameOverEventCall() { OnGameOver(); }
    public event System.Action OnPause = () => { };
    protected void OnPauseEventCall() { OnPause(); }
    public event System.Action OnUnpause = () => { };
    protected void OnUnpauseEventCall() { OnUnpause(); }
    public event System.Action<int> StartCountdown = (a) => { };
    /// <summary>
    /// Logs the second count before raising StartCountdown with it.
    /// </summary>
    protected void SendStartTimer(int seconds) { Debug.Log("Send " + seconds + " Seconds"); if(StartCountdown != null) StartCountdown(seconds); }
    public event System.Action OnGameStarted = () => { };
    protected void OnGameStartedEventCall() { OnGameStarted(); }

    /// <summary>
    /// Returned by GameWasFinished; only subclasses set it.
    /// </summary>
    protected bool gameWasFinished;

    public event System.Action<int> OnBonusScoreReceived = (a) => { };
    protected void OnBonusScoreReceivedEventCall(int score) { OnBonusScoreReceived(score); }
    public event System.Action<GameModeSpecialEvents> OnSpecialMessageReceived = (a) => { };
    protected void OnSpecialMessageReceivedEventCall(GameModeSpecialEvents specialEvent) { OnSpecialMessageReceived(specialEvent); }

    public abstract PlayerJetController GetPlayerJetController();
    public abstract JetConfigurator GetPlayerJetConfig();
    public abstract PlayerJetInputController GetPlayerJetInputController();
    public abstract float GetInGameTime();
    public abstract float GetDistanceKm();
    public abstract void PauseOnOff();
    public abstract void GameOver();
    public abstract void ExitGame();
    public abstract bool IsPlaying();
    public abstract bool IsPaused();

    public event System.Action<string> OnGameMsgReceived = (a) => { };
    protected void OnGameMessageReceivedEventCall(string msg) { OnGameMsgReceived(msg); }

    /// <summary>
    /// Returned by GetPlayerScore; only subclasses change it.
    /// </summary>
    protected int score;
    public int GetPlayerScore() {
        return score;
    }
    public bool GameWasFinished() {
        return gameWasFinished;
    }

    public abstract void Initialize(AbstractGameEnvironment env);
    protected abstract void StartGame();

    /// <summary>
    /// One entry of the reward list: display text for a description and a value, plus a coin
    /// amount.
    /// </summary>
    public struct Rewards {
        public string description;
        public string value;
        public int coins;

        public Rewards(string description, string value, int coins) {
            this.description = description;
            this.value = value;
            this.coins = coins;
        }
    }

    public abstract List<Rewards> GetRewardsForGame();
}
