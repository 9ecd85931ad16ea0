using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game-mode prefabs with their inspector values, the list the gameplay manager holds, and the
/// game UI prefab that every mode instantiates. The flight and enemy prefabs are made first.
/// </summary>
public static class GamePrefabs
{
    public static List<GameplayManager.GameModesDescription> gameModes;
    public static AbstractGameUIController gameUI;

    public static void Create()
    {
        // Made before the modes, because Mode gives every mode this one UI prefab.
        gameUI = Engine.Asset(MakeGameUI);
        gameModes = new List<GameplayManager.GameModesDescription>
        {
            Mode<OneWayFlightGameMode>(GameModes.OneWayFlight, mode => Make.Set(mode, "targetPlanePrefabs", new List<EnemyJetController>(EnemyPrefabs.traffic))),
            Mode<AirRingsGameMode>(GameModes.AirRings, mode => Make.Set(mode, "airRingPrefab", EnemyPrefabs.airRing)),
            Mode<PursuitGameMode>(GameModes.Pursuit, mode =>
            {
                Make.Set(mode, "targetPlanePrefabs", new List<EnemyJetController> { EnemyPrefabs.pursuitTarget });
                // Bands by the gap to the target, widest first: the closer, the more each bonus pays.
                Make.Set(mode, "scoreOnDistance", new List<PursuitGameMode.ScoreOnDistance>
                {
                    new PursuitGameMode.ScoreOnDistance { maxDist = 6, score = 100 },
                    new PursuitGameMode.ScoreOnDistance { maxDist = 4, score = 250 },
                    new PursuitGameMode.ScoreOnDistance { maxDist = 2, score = 500 },
                });
            }),
            Mode<SurvivalGameMode>(GameModes.Survival, mode =>
            {
                Make.Set(mode, "forwardAttackerJetPrefabs", new List<EnemyJetController> { EnemyPrefabs.forwardAttacker });
                Make.Set(mode, "sideAttackerJetPrefabs", new List<EnemyJetController> { EnemyPrefabs.sideAttacker });
                Make.Set(mode, "backAttackerJetPrefabs", new List<EnemyJetController> { EnemyPrefabs.backAttacker });
                Make.Set(mode, "enemyMissile", EnemyPrefabs.enemyMissile);
                // The counts match: three kill messages with three colors, and two dodge messages
                // with two colors.
                Make.Set(mode, "killMessages", new List<string> { "Splash one!", "Enemy down!", "Great shot!" });
                Make.Set(mode, "killMessagesColors", new List<Color> { new Color(1, 0.8f, 0), new Color(1, 0.5f, 0), new Color(1, 0.2f, 0.2f) });
                Make.Set(mode, "dodgeMessages", new List<string> { "Missile dodged!", "Close call!" });
                Make.Set(mode, "dodgeMessagesColors", new List<Color> { new Color(0.3f, 1, 0.3f), new Color(0.3f, 0.8f, 1) });
            }),
            Mode<FreeFlightGameMode>(GameModes.FreeFlight, mode => { }),
        };
    }

    /// <summary>
    /// Makes the mode asset and gives it its name and the shared game UI. The mode's own setter
    /// runs last and can overwrite either. The description carries the same name.
    /// </summary>
    private static GameplayManager.GameModesDescription Mode<T>(GameModes name, Action<T> set) where T : AbstractComponentGameMode
    {
        var mode = Engine.Asset(() => Make.Add<T>(typeof(T).Name));
        Make.Set(mode, "_mode", name);
        Make.Set(mode, "gameModeUI", gameUI);
        set(mode);
        return new GameplayManager.GameModesDescription { name = name, gameModeInstance = mode };
    }

    /// <summary>
    /// The game screen: the readouts and popups, the throttle, the pause button and panel, the
    /// game-over panel, the tutorial panel and the five widgets beside it (the panel lifts a widget
    /// onto itself during its step and gives it back to its own parent).
    /// </summary>
    private static AbstractGameUIController MakeGameUI()
    {
        var ui = Make.Add<GameUIController>("gameUI");
        var root = ui.transform;
        // Each name is both the object's name and a Text field of GameUIController, so the two
        // must stay the same.
        foreach (var text in new[] { "countdownText", "scoreText", "timeText", "distanceText", "bonusText", "messageText", "specialMessageText", "distanceWarningText" })
        {
            Make.Set(ui, text, Make.Text(text, root));
        }
        Make.Set(ui, "throttleSlider", Make.Slider("throttleSlider", root));
        Make.Set(ui, "pauseButton", Make.Button("pauseButton", root));
        // Made inactive; GameUIController.Initialize hides it again in any case.
        var pausePanel = Make.Object("pausePanel", root, false);
        Localized(Make.Text("pauseTitle", pausePanel.transform), "Pause");
        Make.Set(ui, "pausePanel", pausePanel);
        Make.Set(ui, "resumeButton", Make.Button("resumeButton", pausePanel.transform));
        Make.Set(ui, "exitButton", Make.Button("exitButton", pausePanel.transform));
        var gameOverPanel = Make.Object("gameOverPanel", root, false);
        Localized(Make.Text("gameOverTitle", gameOverPanel.transform), "Game over");
        Make.Set(ui, "gameOverPanel", gameOverPanel);
        Make.Set(ui, "gameOverScoreText", Make.Text("gameOverScoreText", gameOverPanel.transform));
        Make.Set(ui, "gameOverCoinsText", Make.Text("gameOverCoinsText", gameOverPanel.transform));
        Make.Set(ui, "hangarButton", Make.Button("hangarButton", gameOverPanel.transform));

        var tutorial = Make.Add<TutorialPanel>("tutorialPanel", root);
        Make.Set(tutorial, "background", Make.Image("background", tutorial.transform));
        TutorialStep(tutorial, "missileTutorialButton", tutorial.MissileTutorialOnClick, "An enemy ahead: tap to launch a missile");
        TutorialStep(tutorial, "radarTutorialButton", tutorial.RadarTutorialOnClick, "A missile is after you: the radar shows it");
        TutorialStep(tutorial, "rollTutorialButton", tutorial.RollTutorialOnClick, "Tap to roll away from the missile");
        TutorialStep(tutorial, "loopTutorialButton", tutorial.LoopTutorialOnClick, "Tap to loop behind the missile");
        TutorialStep(tutorial, "flaresTutorialButton", tutorial.FlaresTutorialOnClick, "Tap to fire flares at the missile");

        // The widgets go under the game UI root, not under the panel, and each one gets a Button.
        Make.Set(tutorial, "missileButton", Widget<MissileButtonUIWidget>("missileButton", root));
        Make.Set(tutorial, "rollButton", Widget<BarrelRollButtonUIWidget>("rollButton", root));
        Make.Set(tutorial, "loopButton", Widget<LoopButtonUIWidget>("loopButton", root));
        Make.Set(tutorial, "flaresButton", Widget<FlaresButtonUIWidget>("flaresButton", root));
        var radar = Make.Add<RadarUIWidget>("radar", root);
        // The radar text is a child of the radar and is not set on any field here.
        Make.Text("radarText", radar.transform);
        Make.Set(tutorial, "radar", radar);
        return ui;
    }

    /// <summary>
    /// A step button under the panel, with its click handler and a localized hint. The hint object
    /// is named after the button: "missileTutorialButton" gives "missileTutorialText". The button
    /// is stored under its own name and starts inactive.
    /// </summary>
    private static void TutorialStep(TutorialPanel tutorial, string name, UnityEngine.Events.UnityAction onClick, string hint)
    {
        var button = Make.Button(name, tutorial.transform);
        button.onClick.AddPersistentListener(onClick);
        Localized(Make.Text(name.Replace("Button", "Text"), button.transform), hint);
        Make.Set(tutorial, name, button.gameObject);
        button.gameObject.SetActive(false);
    }

    private static void Localized(Text text, string key)
    {
        // The key is the English hint text itself.
        Make.Set(text.gameObject.AddComponent<LocalizedText>(), "key", key);
    }

    /// <summary>
    /// A component of type T on a new object, with a Button added beside it.
    /// </summary>
    private static T Widget<T>(string name, Transform parent) where T : Component
    {
        var widget = Make.Add<T>(name, parent);
        widget.gameObject.AddComponent<Button>();
        return widget;
    }
}
