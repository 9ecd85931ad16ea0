/*
 * Drives the in-game HUD from the events of the running game mode. SetGameModeInstance must run
 * before Initialize, because Initialize subscribes to the mode's events, wires the buttons to the
 * mode, hides everything that events later reveal and hands the mode to every widget below. Update
 * refreshes the readouts while the mode is playing. It also hides each popup whose hide time,
 * stored by Popup in the popups dictionary, has passed. OnDestroy removes the same subscriptions
 * that Initialize added.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game screen over a map: what the running mode raises (countdown, score, time, distance,
/// bonus popups, messages, special events, Pursuit's distance warnings), the throttle, pause,
/// resume and exit, the game-over screen and the way back to the Hangar. It initializes every
/// widget under it.
/// </summary>
public class GameUIController : AbstractGameUIController
{
    [SerializeField] private Text countdownText;
    [SerializeField] private Text scoreText;
    [SerializeField] private Text timeText;
    [SerializeField] private Text distanceText;
    [SerializeField] private Text bonusText;
    [SerializeField] private Text messageText;
    [SerializeField] private Text specialMessageText;
    [SerializeField] private Text distanceWarningText;
    [SerializeField] private Slider throttleSlider;
    [SerializeField] private Button pauseButton;
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private Button resumeButton;
    [SerializeField] private Button exitButton;
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private Text gameOverScoreText;
    [SerializeField] private Text gameOverCoinsText;
    [SerializeField] private Button hangarButton;
    /// <summary>
    /// Seconds a popup stays up; a popup shown at Time.time 10 hides on the first Update with
    /// Time.time at or past 11.5.
    /// </summary>
    [SerializeField] private float popupTime = 1.5f;

    private AbstractComponentGameMode gameMode;
    /// <summary>
    /// Null unless the mode is AirRings; it switches the time readout to time left.
    /// </summary>
    private AirRingsGameMode airRings;
    /// <summary>
    /// Null unless the mode is Pursuit; only then are the distance and target events subscribed and
    /// removed.
    /// </summary>
    private PursuitGameMode pursuit;
    /// <summary>
    /// Set by OnGameStarted; until then the throttle stays hidden and non-AirRings time and
    /// distance are not written.
    /// </summary>
    private bool gameStarted;
    /// <summary>
    /// Makes BackToHangar load the scene once, even if both the mode's exit event and the hangar
    /// button fire.
    /// </summary>
    private bool leaving;
    /// <summary>
    /// Popups shown and the game time at which each one hides.
    /// </summary>
    private readonly Dictionary<Text, float> popups = new Dictionary<Text, float>();

    /// <summary>
    /// The casts give null for any other mode, so later code checks them instead of the mode type.
    /// </summary>
    public override void SetGameModeInstance(AbstractComponentGameMode gameMode)
    {
        this.gameMode = gameMode;
        airRings = gameMode as AirRingsGameMode;
        pursuit = gameMode as PursuitGameMode;
    }

    public override void Initialize()
    {
        gameMode.StartCountdown += OnCountdown;
        gameMode.OnGameStarted += OnGameStarted;
        gameMode.OnBonusScoreReceived += OnBonusScoreReceived;
        gameMode.OnGameMsgReceived += OnGameMsgReceived;
        gameMode.OnSpecialMessageReceived += OnSpecialMessageReceived;
        gameMode.OnPause += OnPause;
        gameMode.OnUnpause += OnUnpause;
        gameMode.OnGameOver += OnGameOver;
        gameMode.OnGameExit += BackToHangar;
        // Only a Pursuit mode has these events.
        if (pursuit != null)
        {
            pursuit.OnDistanceChange += OnDistanceChange;
            pursuit.OnTargetPlaneSpawn += OnTargetPlaneSpawn;
        }
        // Handlers are pushed on the back-button stack, so this one answers Escape until something
        // subscribes after it or OnDestroy removes it.
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke += OnBackButton;

        // Each slider change goes straight to the jet's throttle; setting the value in
        // OnGameStarted fires this too.
        throttleSlider.onValueChanged.AddListener(value => gameMode.GetPlayerJetController().currentDrosselPosition = value);
        pauseButton.onClick.AddListener(OnPauseButton);
        // Resume shares the pause toggle, so the mode alone decides the pause state and raises
        // OnPause or OnUnpause.
        resumeButton.onClick.AddListener(OnPauseButton);
        exitButton.onClick.AddListener(() =>
        {
            Managers.audioManager.PlayClickSound();
            // The scene changes here only if the mode raises OnGameExit, which is subscribed to
            // BackToHangar.
            gameMode.ExitGame();
        });
        hangarButton.onClick.AddListener(() =>
        {
            Managers.audioManager.PlayClickSound();
            BackToHangar();
        });

        // Widgets that events reveal start hidden; score, time and distance texts keep their
        // layout state.
        foreach (var text in new[] { countdownText, bonusText, messageText, specialMessageText, distanceWarningText })
        {
            text.gameObject.SetActive(false);
        }
        throttleSlider.gameObject.SetActive(false);
        pausePanel.SetActive(false);
        gameOverPanel.SetActive(false);

        // Passing true also reaches inactive widgets, so widgets hidden in the layout still
        // receive the mode.
        foreach (var widget in GetComponentsInChildren<IGameModeUIWidget>(true))
        {
            widget.Initialize(gameMode);
        }
    }

    private void Update()
    {
        // Readouts freeze whenever the mode is not playing; OnGameOver refreshes them once more
        // itself.
        if (gameMode != null && gameMode.IsPlaying())
        {
            ShowReadouts();
        }
        // ToList copies the expired entries first, because removing from the dictionary while
        // enumerating it would throw.
        foreach (var popup in popups.Where(p => Time.time >= p.Value).ToList())
        {
            popup.Key.gameObject.SetActive(false);
            popups.Remove(popup.Key);
        }
    }

    /// <summary>
    /// The score; AirRings' time left from the countdown on; the time and distance of the others
    /// from the start of control.
    /// </summary>
    private void ShowReadouts()
    {
        scoreText.text = gameMode.GetPlayerScore().ToString();
        if (airRings != null)
        {
            // A negative time left shows as 0, and the cast truncates, so 59.9 seconds becomes 59.
            timeText.text = AirRingsGameMode.SecondsToMinutes((int)Mathf.Max(0, airRings.TimeLeft));
        }
        else if (gameStarted)
        {
            timeText.text = AirRingsGameMode.SecondsToMinutes((int)gameMode.GetInGameTime());
        }
        if (gameStarted)
        {
            // One decimal place, so 3.46 shows as "3.5 km".
            distanceText.text = gameMode.GetDistanceKm().ToString("0.0") + " km";
        }
    }

    /// <summary>
    /// The text of a key in the current language (the key itself where the strings lack it).
    /// </summary>
    private static string Localized(string key)
    {
        return Managers.localizationManager.GetLocalizedText(key);
    }

    private void Popup(Text text, string value)
    {
        text.text = value;
        text.gameObject.SetActive(true);
        // Assigning replaces any earlier hide time, so a repeated popup restarts its timer:
        // bonuses at 10 and 11 hide at 12.5.
        popups[text] = Time.time + popupTime;
    }

    private void OnCountdown(int seconds)
    {
        // Dropping a leftover hide time keeps each countdown number up until the GO popup replaces
        // it and starts its own timer.
        popups.Remove(countdownText);
        countdownText.text = seconds.ToString();
        countdownText.gameObject.SetActive(true);
    }

    private void OnGameStarted()
    {
        gameStarted = true;
        // The throttle shows with control, at full (the slider starts at 0, as the jet's throttle).
        throttleSlider.gameObject.SetActive(true);
        throttleSlider.value = 1;
        Popup(countdownText, Localized("GO!"));
    }

    private void OnBonusScoreReceived(int score)
    {
        Popup(bonusText, "+" + score);
    }

    private void OnGameMsgReceived(string message)
    {
        Popup(messageText, message);
    }

    private void OnSpecialMessageReceived(GameModeSpecialEvents specialEvent)
    {
        // Events not listed here show nothing.
        switch (specialEvent)
        {
            case GameModeSpecialEvents.misilleDodge:
                Popup(specialMessageText, Localized("Missile dodged!"));
                break;
            case GameModeSpecialEvents.playerAttack:
                Popup(specialMessageText, Localized("Shot down with the gun!"));
                break;
            case GameModeSpecialEvents.enemyDestroyed:
                Popup(specialMessageText, Localized("Enemy destroyed!"));
                break;
        }
    }

    private void OnTargetPlaneSpawn(EnemyJetController target)
    {
        Popup(messageText, Localized("Target spotted: stay behind it!"));
    }

    /// <summary>
    /// The warning stays up while the distance band lasts; the normal band clears it.
    /// </summary>
    private void OnDistanceChange(PursuitGameMode.DistanceToTarget distance)
    {
        switch (distance)
        {
            case PursuitGameMode.DistanceToTarget.Close:
                distanceWarningText.text = Localized("Close to the target");
                break;
            case PursuitGameMode.DistanceToTarget.TooFar:
                distanceWarningText.text = Localized("The target is getting away! Speed up!");
                break;
            case PursuitGameMode.DistanceToTarget.Ahead:
                distanceWarningText.text = Localized("You overtook the target! Slow down!");
                break;
        }
        // The warning is not a popup, so it only hides when the band returns to Normal or the game
        // ends.
        distanceWarningText.gameObject.SetActive(distance != PursuitGameMode.DistanceToTarget.Normal);
    }

    private void OnPauseButton()
    {
        Managers.audioManager.PlayClickSound();
        gameMode.PauseOnOff();
    }

    private void OnBackButton()
    {
        // Escape only pauses while the mode is playing; it does not resume.
        if (gameMode.IsPlaying())
        {
            gameMode.PauseOnOff();
        }
    }

    private void OnPause()
    {
        // The pause panel takes the pause button's place; the panel's resume button toggles the
        // pause back.
        pausePanel.SetActive(true);
        pauseButton.gameObject.SetActive(false);
    }

    private void OnUnpause()
    {
        pausePanel.SetActive(false);
        pauseButton.gameObject.SetActive(true);
    }

    private void OnGameOver()
    {
        pauseButton.gameObject.SetActive(false);
        throttleSlider.gameObject.SetActive(false);
        pausePanel.SetActive(false);
        // The distance warning does not expire by itself, so it is hidden here.
        distanceWarningText.gameObject.SetActive(false);
        // The readouts as the game ended.
        ShowReadouts();
        gameOverScoreText.text = Localized("Score") + ": " + gameMode.GetPlayerScore();
        // The sum of coins over all rewards, so rewards of 100 and 50 show "Coins: 150" and no
        // rewards show 0.
        gameOverCoinsText.text = Localized("Coins") + ": " + gameMode.GetRewardsForGame().Sum(x => x.coins);
        // Free flight loads the Hangar itself at its game over.
        hangarButton.gameObject.SetActive(gameMode.mode != GameModes.FreeFlight);
        gameOverPanel.SetActive(true);
    }

    private void BackToHangar()
    {
        if (!leaving)
        {
            // The flag is set before the load starts, so a second call during the async load does
            // nothing.
            leaving = true;
            Managers.scenesManager.LoadSceneAsync("Hangar");
        }
    }

    private void OnDestroy()
    {
        // The mode lives on under the Managers object after the map scene is gone.
        if (gameMode != null)
        {
            gameMode.StartCountdown -= OnCountdown;
            gameMode.OnGameStarted -= OnGameStarted;
            gameMode.OnBonusScoreReceived -= OnBonusScoreReceived;
            gameMode.OnGameMsgReceived -= OnGameMsgReceived;
            gameMode.OnSpecialMessageReceived -= OnSpecialMessageReceived;
            gameMode.OnPause -= OnPause;
            gameMode.OnUnpause -= OnUnpause;
            gameMode.OnGameOver -= OnGameOver;
            gameMode.OnGameExit -= BackToHangar;
        }
        // Pursuit's events are removed separately, since only a Pursuit mode received them in
        // Initialize.
        if (pursuit != null)
        {
            pursuit.OnDistanceChange -= OnDistanceChange;
            pursuit.OnTargetPlaneSpawn -= OnTargetPlaneSpawn;
        }
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke -= OnBackButton;
    }
}
