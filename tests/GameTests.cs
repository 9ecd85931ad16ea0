/*
 * Drives each game mode from start to finish. Play.ToHangar or Play.ToGame sets up the scene, and
 * Play.Run issues typed commands: clicks, toggles, axis values, keys and waits. Host.Find looks up
 * a UI object by name, and a null result is read as hidden. The helpers read a widget's text, test
 * whether a widget is shown, fetch the live mode object and the active scene name, and poll a
 * condition in quarter-second waits. Each test checks the scene, the mode's state, the widgets and
 * the coins, then asserts that Engine.errors stayed empty.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Jobs 15-22: each mode played from the hangar's mode selection to its end and back to the Hangar,
/// through the game UI and its widgets.
/// </summary>
public class GameTests
{
    /// <summary>
    /// These are the in-flight controls. The tests expect them all hidden during the countdown and
    /// after the crash, and all shown once every tutorial is marked as seen.
    /// </summary>
    private static readonly string[] Widgets = { "missileButton", "radar", "rollButton", "loopButton", "flaresButton" };

    private static string Text(string name)
    {
        // Returns null instead of throwing when no Text of that name exists, so a condition such
        // as Text(name) == "..." can be polled while the widget is absent.
        var text = Host.Find<Text>(name);
        return text == null ? null : text.text;
    }

    /// <summary>
    /// A widget counts as shown only when Host.Find returns it, so the tests rely on hidden objects
    /// not being found.
    /// </summary>
    private static bool Shown(string name) { return Host.Find<Transform>(name) != null; }

    /// <summary>
    /// FindObjectOfType returns null when the scene has no object of that type, so callers must
    /// already be in the game scene.
    /// </summary>
    private static T Mode<T>() where T : AbstractComponentGameMode { return Object.FindObjectOfType<T>(); }

    private static string Scene() { return SceneManager.GetActiveScene().name; }

    /// <summary>
    /// Plays on a quarter second at a time, at most the given seconds, until the condition holds.
    /// </summary>
    private static void Until(Func<bool> condition, int seconds)
    {
        // Runs at most seconds * 4 waits and stops early once the condition holds; for example, 90
        // seconds allows up to 360 waits. The final assert evaluates the condition again, so a
        // timeout fails the test instead of passing silently.
        for (int i = 0; i < seconds * 4 && !condition(); i++) Play.Run("wait 0.25");
        Assert.True(condition());
    }

    /// <summary>
    /// The stick toward a point: full deflection until within a unit of it on that axis.
    /// </summary>
    private static void SteerTo(Transform jet, Vector3 point)
    {
        // Only x and y are steered, and z is ignored, so the caller's loop relies on the jet's own
        // forward travel to pass the point.
        var d = point - jet.position;
        // Each axis is clamped to -1, 0 or 1. For example, d.x = 3.5 gives Horizontal 1 and d.x =
        // 0.4 gives 0, which leaves a one-unit dead zone on each axis.
        Play.Run("axis Horizontal " + (d.x > 1 ? 1 : d.x < -1 ? -1 : 0), "axis Vertical " + (d.y > 1 ? 1 : d.y < -1 ? -1 : 0), "wait 0.1");
    }

    [Fact]
    public void TrafficStartsInTheChosenMapScoresCloseFlightsAsCombosEndsOnACrashAndPaysOnce()
    {
        Play.ToHangar();
        // The traffic toggle selects OneWayFlightGameMode and the forest toggle selects
        // ForestGameScene. After 2.5 s the countdown still reads 2, with input off and no widget
        // shown.
        Play.Run("click startGameButton", "toggle trafficToggle", "toggle forestToggle", "click startButton", "wait 2.5");
        Assert.Equal("ForestGameScene", Scene());
        var mode = Mode<OneWayFlightGameMode>();
        Assert.Equal("2", Text("countdownText"));
        Assert.False(mode.GetPlayerJetInputController().enabled || Widgets.Any(Shown));

        // After 7 s in total the countdown is over. Traffic then shows only the roll and loop
        // buttons.
        Play.Run("wait 4.5");
        Assert.True(mode.GetPlayerJetInputController().enabled);
        Assert.True(Shown("rollButton") && Shown("loopButton"));
        Assert.False(Shown("missileButton") || Shown("radar") || Shown("flaresButton") || Shown("tutorialPanel"));
        // Two planes met head-on close by, one after the other: 500, then 1000 with the combo message.
        var jet = mode.GetPlayerJetController().transform;
        // Patrol planes are filtered out, and the test needs at least two of the remaining planes.
        var planes = Object.FindObjectsOfType<EnemyJetController>().Where(e => e.type != PlaneInputController.TrajectoryType.patrol).ToArray();
        int score = mode.GetPlayerScore();
        for (int i = 0; i < 2; i++)
        {
            // Each plane is turned to face the jet head-on and placed 20 and then 40 units ahead,
            // 8 to the right, so the two pass in turn.
            planes[i].transform.rotation = Quaternion.LookRotation(-jet.forward);
            planes[i].transform.position = jet.position + jet.forward * (20 + 20 * i) + jet.right * 8;
        }
        Play.Run("wait 0.5");
        Assert.Equal("x2 COMBO", Text("messageText"));
        Assert.Equal("+1000", Text("bonusText"));
        // 500 for the first pass plus 1000 for the combo gives 1500. The range allows up to 100
        // more points gained during the half-second wait.
        Assert.InRange(mode.GetPlayerScore() - score, 1500, 1600);

        // No stick input is given, so the test waits up to 90 s for the flight to end with the jet
        // dead.
        Until(() => !mode.IsPlaying(), 90);
        Assert.True(mode.GetPlayerJetController().IsDead);
        Assert.False(Widgets.Any(Shown) || Shown("pauseButton"));
        // Job 22: the rewards are paid once, the score reported, and the Hangar shows them.
        score = mode.GetPlayerScore();
        // Coins are 40% of the score, truncated by the int cast. For example, a score of 2345
        // gives 938.
        int coins = (int)(score * 0.4f);
        Assert.Equal("Score: " + score, Text("gameOverScoreText"));
        Assert.Equal("Coins: " + coins, Text("gameOverCoinsText"));
        // GameOver and ExitGame are called again after the game has already ended, yet the balance
        // must equal a single payout.
        mode.GameOver();
        mode.ExitGame();
        Assert.Equal(coins, Managers.playerManager.GetCoins());
        Play.Run("click hangarButton", "wait 1");
        Assert.Equal("Hangar", Scene());
        // The Hangar formats the score and coins with N0 group separators, unlike the plain
        // numbers on the game-over panel.
        Assert.Contains("Text scoreText: " + score.ToString("N0"), Host.Screen());
        Assert.Contains("Text coinsText: +" + coins.ToString("N0"), Host.Screen());
        Managers.achievementsManager.ShowLeaderboards();
        // ShowLeaderboards must log an entry carrying the final score.
        Assert.Contains("Leaderboard: '' " + score, Debug.history);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AirRingsScoresAndAddsTimeForARingPassedUntilTheTimeRunsOut()
    {
        Play.ToGame("airRingsToggle");
        var mode = Mode<AirRingsGameMode>();
        // The clock shows TimeLeft cut to whole seconds and passed through SecondsToMinutes.
        Assert.Equal(AirRingsGameMode.SecondsToMinutes((int)mode.TimeLeft), Text("timeText"));
        var jet = mode.GetPlayerJetController().transform;
        // Takes the nearest ring that is still ahead of the jet along z.
        var ring = Object.FindObjectsOfType<AirRingController>().Where(r => r.transform.position.z > jet.position.z)
            .OrderBy(r => r.transform.position.z).First().transform.position;
        // start and timeLeft record the clock before the approach, so the expected value can
        // subtract the time spent flying.
        float start = Time.time, timeLeft = mode.TimeLeft;
        while (ring.z > jet.position.z) SteerTo(jet, ring);
        Assert.Equal("+500", Text("bonusText"));
        // A passed ring adds 2 seconds. For example, with 30 s left and 5 s of flight, TimeLeft
        // should be 27, compared to one decimal place.
        Assert.Equal(timeLeft - (Time.time - start) + 2, mode.TimeLeft, 1);

        // The stick is centred so the jet flies on until the clock runs down.
        Play.Run("axis Horizontal 0", "axis Vertical 0");
        Until(() => !mode.IsPlaying(), 60);
        // At the end the clock reads 00:00.
        Assert.Equal("00:00", Text("timeText"));
        Assert.True(Shown("gameOverPanel"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void PursuitShowsTheTargetPaysTheDistanceBandsWarnsAndEndsFarAheadOfIt()
    {
        Play.ToGame("pursuitToggle");
        var mode = Mode<PursuitGameMode>();
        // At the default throttle the player catches the target. The order is the spotted message,
        // then the +500 band, then the overtaking warning.
        Until(() => Text("messageText") == "Target spotted: stay behind it!", 6);
        Until(() => Text("bonusText") == "+500", 40);
        Until(() => Text("distanceWarningText") == "You overtook the target! Slow down!", 60);
        Until(() => !mode.IsPlaying(), 40);
        // A negative distance means the jet is ahead, and the game ends once it is more than 2 km
        // past the target.
        Assert.True(mode.GetDistanceToTargetKm() < -2);
        Assert.True(Shown("gameOverPanel"));
        // The distance warning is hidden once the game is over.
        Assert.False(Shown("distanceWarningText"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void PursuitThrottledBackFallsBehindIsWarnedAndEndsTooFarFromTheTarget()
    {
        Play.ToGame("pursuitToggle");
        var mode = Mode<PursuitGameMode>();
        var jet = mode.GetPlayerJetController();
        // The throttle starts at position 1. Sliding it to 0 changes currentDrosselPosition at
        // once.
        Assert.Equal(1, jet.currentDrosselPosition);
        Until(() => Text("messageText") == "Target spotted: stay behind it!", 6);
        Play.Run("slide throttleSlider 0");
        Assert.Equal(0, jet.currentDrosselPosition);
        // Falling back pays the lower +100 band before the getting-away warning. The game then
        // ends with the target more than 8 km ahead.
        Until(() => Text("bonusText") == "+100", 60);
        Until(() => Text("distanceWarningText") == "The target is getting away! Speed up!", 60);
        Until(() => !mode.IsPlaying(), 40);
        Assert.True(mode.GetDistanceToTargetKm() > 8);
        Assert.True(Shown("gameOverPanel"));
        // The throttle slider is hidden along with the other game controls at the end.
        Assert.False(Shown("throttleSlider"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SurvivalTeachesMissileRadarAndRollOneStepAtATimeAsTheAttackersCome()
    {
        Play.ToGame("survivalToggle");
        var mode = Mode<SurvivalGameMode>();
        // Before any tutorial step, no widget is shown.
        Assert.DoesNotContain(Widgets, Shown);

        // Each tutorial step stops time (timeScale 0) and reveals its control. Clicking the
        // tutorial button restores timeScale 1, and here it also fires a missile.
        Until(() => Shown("missileTutorialButton"), 30);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("missileButton"));
        Play.Run("click missileTutorialButton");
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(Object.FindObjectOfType<PlayerMissile>());
        // The tutorial missile must destroy its enemy within 5 s.
        Until(() => Text("specialMessageText") == "Enemy destroyed!", 5);

        Until(() => Shown("radarTutorialButton"), 30);
        // By the radar step, the radar text lists a missile on its own line.
        Assert.Contains("\nMissile ", Text("radarText"));
        Play.Run("click radarTutorialButton");
        Until(() => Shown("rollTutorialButton"), 30);
        Play.Run("click rollTutorialButton");
        // The roll tutorial button starts a barrel roll at once, and the roll must dodge the
        // incoming missile within 5 s.
        Assert.Equal(Aerobatics.BarrelRoll, mode.GetPlayerJetController().curAerobatic.aerobatic);
        Until(() => Text("specialMessageText") == "Missile dodged!", 5);
        // Each finished step stores its PlayerPrefs key, which the next test sets directly to skip
        // the tutorials.
        Assert.True(PlayerPrefs.HasKey(TutorialPanel.LAUNCH_MISSILE_TUTORIAL) && PlayerPrefs.HasKey(TutorialPanel.RADAR_TUTORIAL) && PlayerPrefs.HasKey(TutorialPanel.BARREL_ROLL_TUTORIAL));
        Assert.True(Shown("missileButton") && Shown("radar") && Shown("rollButton"));

        Until(() => !mode.IsPlaying(), 120);
        Assert.True(Shown("gameOverPanel"));
        // Kills after the player's death add nothing: the Hangar shows the coins paid.
        int coins = Managers.playerManager.GetCoins();
        // Zeroing every enemy's Health after the game is over must not change the coins read just
        // before.
        foreach (var enemy in Object.FindObjectsOfType<EnemyJetController>()) enemy.Health = 0;
        Play.Run("wait 0.5", "click hangarButton", "wait 1");
        Assert.Contains("Text coinsText: +" + coins.ToString("N0"), Host.Screen());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SeenTutorialsLeaveTheControlsOnFromTheStartTheLoopWaitsForSpeedAndTheMissileFires()
    {
        Play.ToHangar();
        // Marks all five tutorials as seen, so survival starts with every control on.
        foreach (var key in new[] { TutorialPanel.LAUNCH_MISSILE_TUTORIAL, TutorialPanel.RADAR_TUTORIAL, TutorialPanel.BARREL_ROLL_TUTORIAL, TutorialPanel.LOOP_TUTORIAL, TutorialPanel.FLARES_TUTORIAL })
        {
            PlayerPrefs.SetInt(key, 1);
        }
        // No mode toggle is clicked, because survival is the default mode.
        Play.Run("click startGameButton", "click startButton", "wait 7");
        var jet = Mode<SurvivalGameMode>().GetPlayerJetController();
        Assert.All(Widgets, widget => Assert.True(Shown(widget)));
        // No enemies or missiles exist yet, as the radar text shows.
        Assert.Equal("Enemies 0, missiles 0", Text("radarText"));

        // The loop takes taps only above the jet's minimum loop speed.
        Assert.False(Host.Find<Button>("loopButton").interactable);
        // The loop button becomes interactable within 10 s, and by then currentSpeed has reached
        // minLoopSpeed.
        Until(() => Host.Find<Button>("loopButton").interactable, 10);
        Assert.True(jet.currentSpeed >= jet.minLoopSpeed);

        // Waits for an enemy on the radar and then for one ahead of the jet along z before firing.
        Until(() => Text("radarText").Contains("\nEnemy "), 20);
        Until(() => Object.FindObjectsOfType<EnemyJetController>().Any(e => e.transform.position.z > jet.transform.position.z), 10);
        Play.Run("click missileButton");
        Assert.NotNull(Object.FindObjectOfType<PlayerMissile>());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void FreeFlightFromTheModeListCountsDownFliesAndLeavingItIsItsGameOverBackToTheHangar()
    {
        Play.ToHangar();
        // Free flight on the night beach map loads NightGameScene.
        Play.Run("click startGameButton", "toggle freeFlightToggle", "toggle nightBeachToggle", "click startButton", "wait 2.5");
        Assert.Equal("NightGameScene", Scene());
        Assert.Equal("2", Text("countdownText"));
        Play.Run("wait 4.5");
        var mode = Mode<FreeFlightGameMode>();
        Assert.True(mode.GetPlayerJetInputController().enabled);
        var jet = mode.GetPlayerJetController().transform;
        var start = jet.position;
        Play.Run("axis Horizontal 1", "wait 1");
        // After one second at full right, x has grown by more than 5 and z by more than 50, since
        // the jet keeps flying forward.
        Assert.True(jet.position.x > start.x + 5 && jet.position.z > start.z + 50);

        // Leaving through the pause menu is its GameOver.
        Play.Run("click pauseButton", "click exitButton");
        // Exiting from the pause menu restores timeScale 1 at once. The game-over panel appears
        // without its hangar button, and the scene changes within a second.
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("gameOverPanel"));
        Assert.False(Shown("hangarButton"));
        Play.Run("wait 1");
        Assert.Equal("Hangar", Scene());
        Assert.True(Shown("mainMenuPanel"));
        // Back in the Hangar, the main menu shows with no rewards panel and the balance stays 0.
        Assert.False(Shown("rewardsPanel"));
        Assert.Equal(0, Managers.playerManager.GetCoins());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void PauseFreezesTheGameResumeRestoresItTheBackKeyPausesAndExitGoesBack()
    {
        Play.ToGame("trafficToggle");
        var mode = Mode<OneWayFlightGameMode>();
        var jet = mode.GetPlayerJetController().transform;
        Play.Run("click pauseButton");
        float time = mode.GetInGameTime();
        var position = jet.position;
        Play.Run("wait 2");
        // While paused, timeScale is 0, so after a wait of 2 the in-game time and the jet's
        // position are exactly unchanged.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(time, mode.GetInGameTime());
        Assert.Equal(position, jet.position);
        Assert.True(Shown("pausePanel"));
        Assert.False(Shown("pauseButton") || Shown("rollButton"));

        Play.Run("click resumeButton", "wait 1");
        Assert.Equal(1, Time.timeScale);
        // After resuming and waiting 1, the in-game time has advanced by about 1, compared to one
        // decimal place.
        Assert.Equal(time + 1, mode.GetInGameTime(), 1);
        Assert.False(Shown("pausePanel"));
        Assert.True(Shown("rollButton"));

        // The Escape key pauses the game just as the pause button does.
        Play.Run("key Escape");
        Assert.True(mode.IsPaused() && Shown("pausePanel"));
        Play.Run("click exitButton", "wait 1");
        Assert.Equal("Hangar", Scene());
        Assert.Equal(1, Time.timeScale);
        // Unlike free flight, exiting a traffic game opens the Hangar on its rewards panel.
        Assert.True(Shown("rewardsPanel"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ExitDuringTheCountdownStopsItAndGoesBackWithNoScore()
    {
        Play.ToHangar();
        // Escape during the countdown opens the pause panel, and exit is clicked from there.
        Play.Run("click startGameButton", "toggle airRingsToggle", "click startButton", "wait 2.5", "key Escape", "click exitButton");
        var mode = Mode<AirRingsGameMode>();
        // The mode stops at once. After 5 s the Hangar is loaded with time restored, and neither
        // score nor coins are awarded.
        Assert.False(mode.IsPlaying());
        Play.Run("wait 5");
        Assert.Equal("Hangar", Scene());
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, mode.GetPlayerScore());
        Assert.Equal(0, Managers.playerManager.GetCoins());
        Assert.Empty(Engine.errors);
    }
}
