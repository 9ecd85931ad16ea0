/*
 * Runs an untimed flight with no rewards. Initialize places the jet, attaches the camera and UI,
 * and calls StartGame, whose coroutine counts down and then enables input. GameOver clears
 * isPlaying, raises the game-over event and loads the Hangar scene. ExitGame unpauses and then
 * goes through GameOver.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// This game mode relaxing free flight.
/// </summary>
public class FreeFlightGameMode : AbstractComponentGameMode
{
    /// <summary>
    /// Seconds counted down by StartGameCoroutine before input is enabled.
    /// </summary>
    [SerializeField] protected int startDelay = 3;


    protected PlayerJetController playerJetController;
    protected JetConfigurator playerJetConfig;
    protected PlayerJetInputController playerJetInputController;


    protected bool wasInitialized;
    protected bool isPlaying;
    protected bool isPaused;


    protected Vector3 startPosition;
    protected float startTime;

    /// <summary>
    /// Has no isPlaying guard, so every call raises the event and asks for the scene load again.
    /// </summary>
    public override void GameOver()
    {
        isPlaying = false;

        OnGameOverEventCall();
        Managers.scenesManager.LoadSceneAsync("Hangar");
    }

    public override JetConfigurator GetPlayerJetConfig()
    {
        if (playerJetConfig == null)
        {
            playerJetConfig = playerJet.GetComponent<JetConfigurator>();
        }
        return playerJetConfig;
    }

    public override PlayerJetController GetPlayerJetController()
    {
        if (playerJetController == null)
        {
            playerJetController = playerJet.GetComponent<PlayerJetController>();
        }
        return playerJetController;
    }

    public override PlayerJetInputController GetPlayerJetInputController()
    {
        if (playerJetInputController == null)
        {
            playerJetInputController = playerJet.GetComponent<PlayerJetInputController>();
        }
        return playerJetInputController;
    }

    /// <summary>
    /// Method that starts mission.
    /// </summary>
    /// <param name="env">Current Game Environment.</param>
    public override void Initialize(AbstractGameEnvironment env)
    {
        // Later calls are ignored, so the jet and UI are set up only once.
        if (!wasInitialized)
        {
            currentEnv = env;
            playerJet = Managers.gameInstancesManager.GetPlayerJetForGame(Managers.playerManager.selectedJet, mode);
            playerJet.transform.position = env.playerSpawnPosition.position;
            playerJet.transform.rotation = env.playerSpawnPosition.rotation;


            Managers.gameInstancesManager.AttachCameraToPlayerJet(playerJet.GetComponent<PlayerJetController>());

            if (gameModeUI != null)
            {
                var gui = Instantiate(gameModeUI);
                gui.SetGameModeInstance(this);
                gui.Initialize();
            }

            // Input stays off through the countdown; StartGameCoroutine turns it on.
            GetPlayerJetInputController().enabled = false;
            
            wasInitialized = true;


            StartGame();
        }
    }

    /// <summary>
    /// isPlaying is set before the countdown starts, so IsPlaying reports true during it.
    /// </summary>
    protected override void StartGame()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            StartCoroutine(StartGameCoroutine());
        }
        else
        { Debug.Log("Already playing."); }
    }


    /// <summary>
    /// With startDelay 3, control arrives after 1 + 3 = 4 s.
    /// </summary>
    private IEnumerator StartGameCoroutine()
    {
        yield return new WaitForSeconds(1f);

        for (int i = startDelay; i > 0; --i)
        {
            SendStartTimer(i);
            yield return new WaitForSeconds(1f);
        }

        startPosition = playerJet.transform.position;
        startTime = Time.time;
        GetPlayerJetInputController().enabled = true;


        OnGameStartedEventCall();
    }

    public override bool IsPlaying()
    {
        return isPlaying;
    }


    /// <summary>
    /// No end time is stored, so this keeps counting from startTime even after GameOver.
    /// </summary>
    public override float GetInGameTime() {
        return Time.time - startTime ;
    }

    public override float GetDistanceKm()
    {
        // Signed distance from a plane through startPosition facing the jet's current forward,
        // converted to km.
        var t = new Plane(playerJet.transform.forward, startPosition);
        float d = t.GetDistanceToPoint(playerJet.transform.position);
        return GetPlayerJetConfig().UnitToKm(d);
    }

    /// <summary>
    /// A zero timeScale also freezes the countdown's WaitForSeconds until this is called again.
    /// </summary>
    public override void PauseOnOff()
    {
        if (isPaused)
        {
            isPaused = false;
            Time.timeScale = 1f;
            OnUnpauseEventCall();
        }
        else
        {
            isPaused = true;
            Time.timeScale = 0f;
            OnPauseEventCall();
        }

    }

    public override bool IsPaused()
    {
        return isPaused;
    }

    /// <summary>
    /// Only GameOver ends a free flight: leaving it is that, unpaused first.
    /// </summary>
    public override void ExitGame()
    {
        if (isPaused)
        {
            PauseOnOff();
        }
        GameOver();
    }

    /// <summary>
    /// Free flight pays nothing, so the list is empty.
    /// </summary>
    public override List<Rewards> GetRewardsForGame()
    {
        return new List<Rewards>();
    }
}
