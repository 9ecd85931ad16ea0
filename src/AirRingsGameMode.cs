/*
 * Runs a timed flight in which the player steers through pooled rings placed ahead, and each pass
 * adds score and extra seconds. Initialize places the jet, hooks the jet's death and close-flight
 * events, and calls StartGame. StartGame's coroutine seeds the first ring position, starts the
 * ring spawner, counts down, then enables input and distance scoring. Update drains timeLeft every
 * frame while isPlaying and calls GameOver at zero. GameOver and ExitGame share one guarded
 * teardown that unpauses, stamps endTime, pays coins, stops coroutines and halts the jet; they
 * differ only in the event they raise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lean;
using UnityEngine;

/// <summary>
/// This game mode need to fly thru the rings.
/// </summary>
public class AirRingsGameMode : AbstractComponentGameMode
{
    [SerializeField] protected int startDelay = 3;
    /// <summary>
    /// Cap on rings alive at once; the spawner refills up to this count whenever a ring despawns.
    /// </summary>
    [SerializeField] protected int maxRingsCount = 6;
    /// <summary>
    /// Range for the random forward step between consecutive rings, in world units.
    /// </summary>
    [SerializeField] protected float spawnDistanceMin = 300;
    [SerializeField] protected float spawnDistanceMax = 800;
    /// <summary>
    /// Forward offset from the jet's anchor point that seeds the ring chain; the first ring lands a
    /// further random step beyond it.
    /// </summary>
    [SerializeField] protected float firstRingDistance = 500;
    [SerializeField] protected float maxGameTime = 30f;
    [SerializeField] protected float ringTimeBonus = 2f;

    [SerializeField] private AirRingController airRingPrefab = null;


    [SerializeField] private int scoreByRing = 500; // Score for passing thru a ring.

    [SerializeField] protected int coinsByRing = 500; // Coins for passing thru a ring.
    [SerializeField] protected int coinsBySecond = 50; // Coins for spent time.
    [SerializeField] protected int scoreForKm = 100; // Score for fly km

    protected PlayerJetController playerJetController;
    protected JetConfigurator playerJetConfig;
    protected PlayerJetInputController playerJetInputController;

    protected bool wasInitialized;
    protected bool isPlaying;
    protected bool isPaused;

    protected Vector3 startPosition;
    protected float startTime;
    protected float endTime;

    private float airRingsCounter;
    /// <summary>
    /// Raised on each spawn and lowered by each ring's despawn handler, floored at zero, so the
    /// spawner knows how many to add.
    /// </summary>
    private int curRingsCount;
    private int catchRingCount;

    /// <summary>
    /// Moves forward by one step per spawn; the sideways and vertical jitter is not stored here, so
    /// the chain stays on the jet's forward line.
    /// </summary>
    private Vector3 lastSpawnPosition;


    protected float timeLeft;
    public float TimeLeft { get => timeLeft; }

    /// <summary>
    /// Whole kilometres already paid for, so each frame only newly completed kilometres add score.
    /// </summary>
    private int fixedKM = 0; // The distance that the player has flown in the last frame

    /// <summary>
    /// The isPlaying guard makes repeat calls do nothing, so rewards are paid once. Unpausing first
    /// restores Time.timeScale to 1 before the mode stops.
    /// </summary>
    public override void ExitGame()
    {
        if (isPlaying)
        {
            if (isPaused)
            {
                PauseOnOff();
            }
            endTime = Time.time;
            isPlaying = false;
            gameWasFinished = true;

            AddRewardsToPlayer();

            StopAllCoroutines();

            if (GetPlayerJetInputController() != null)
            {
                GetPlayerJetInputController().enabled = false;
            }
            if (GetPlayerJetController() != null)
            {
                GetPlayerJetController().StopHorMove();
                GetPlayerJetController().StopVertMove();
            }

            OnGameExitEventCall();
        }
    }

    /// <summary>
    /// Reached from Update when time runs out and from the jet's death event; the isPlaying guard
    /// keeps the two from paying rewards twice.
    /// </summary>
    public override void GameOver()
    {
        if (isPlaying)
        {
            if (isPaused)
            {
                PauseOnOff();
            }
            endTime = Time.time;
            isPlaying = false;
            gameWasFinished = true;

            AddRewardsToPlayer();

            StopAllCoroutines();

            if (GetPlayerJetInputController() != null)
            {
                GetPlayerJetInputController().enabled = false;
            }
            if (GetPlayerJetController() != null)
            {
                GetPlayerJetController().StopHorMove();
                GetPlayerJetController().StopVertMove();
            }

            OnGameOverEventCall();
        }
    }

    /// <summary>
    /// Fetches the component from playerJet on first use and caches it; playerJet must already be
    /// set by Initialize.
    /// </summary>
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
        // Later calls are ignored, so event handlers are attached only once.
        if (!wasInitialized)
        {
            // A missing prefab stops setup before the jet is placed or any handler is attached.
            if (airRingPrefab == null) { throw new ArgumentNullException("Can't initialize AirRings game mode without any rings."); }

            currentEnv = env;
            playerJet = Managers.gameInstancesManager.GetPlayerJetForGame(Managers.playerManager.selectedJet, mode);
            playerJet.transform.position = env.playerSpawnPosition.position;
            playerJet.transform.rotation = env.playerSpawnPosition.rotation;

            GetPlayerJetController().VertMove(0.3f, 1f);

            Managers.gameInstancesManager.AttachCameraToPlayerJet(GetPlayerJetController());

            if (gameModeUI != null)
            {
                var gui = Instantiate(gameModeUI);
                gui.SetGameModeInstance(this);
                gui.Initialize();
            }

            // Input stays off through the countdown; StartGameCoroutine turns it on.
            GetPlayerJetInputController().enabled = false;

            wasInitialized = true;

            this.GetPlayerJetController().OnPlayerDead += () => GameOver();
            // Each pass adds scoreByRing points and ringTimeBonus seconds; with the defaults that
            // is 500 points and 2 s.
            this.GetPlayerJetController().OnCloseFlight += () =>
            {
                score += scoreByRing;
                OnBonusScoreReceivedEventCall(scoreByRing);
                timeLeft += ringTimeBonus;
                catchRingCount++;
            };

            StartGame();
        }
    }

    /// <summary>
    /// isPlaying is set here, before the countdown, so Update already drains timeLeft and the ring
    /// spawner runs during it.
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
    /// Countdown before start game.
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartGameCoroutine()
    {
        // Pays for the countdown, which Update also drains. With the defaults this is 30 + 3 + 1 =
        // 34 s; the 0.1 s, 1 s and three 1 s waits use about 4.1 s, leaving about 29.9 s of play.
        timeLeft = maxGameTime + startDelay + 1f;
        yield return new WaitForSeconds(0.1f);

        // Spawn airring before start playing
        lastSpawnPosition = GetPlayerJetController().anchorPoint.transform.position 
                            + playerJet.transform.forward * firstRingDistance;
        // SpawnAirRing adds its step to lastSpawnPosition before placing a ring, so the first ring
        // sits 500 plus 300 to 800 units ahead.
        StartCoroutine(SpawnAirRingsCoroutine());

        yield return new WaitForSeconds(1f);

        // Sends startDelay down to 1, for example 3, 2, 1, one second apart.
        for (int i = startDelay; i > 0; --i)
        {
            SendStartTimer(i);
            yield return new WaitForSeconds(1f);
        }

        // Distance scoring measures from this point, taken when control is handed over.
        startPosition = playerJet.transform.position;
        startTime = Time.time;
        GetPlayerJetInputController().enabled = true;
        GetPlayerJetInputController().SaveStartAngles();

        StartCoroutine(DistanceScoreCoroutine());

        OnGameStartedEventCall();
    }

    /// <summary>
    /// While paused Time.timeScale is 0, so Time.deltaTime is 0 and the clock stops.
    /// </summary>
    private void Update()
    {
        if (isPlaying)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0f)
            {
                GameOver();
            }
        }
    }

    public override bool IsPlaying()
    {
        return isPlaying;
    }

    /// <summary>
    /// Get current time after start.
    /// </summary>
    /// <returns>Time that player spent on mode.</returns>
    public override float GetInGameTime()
    {
        // Live elapsed time while playing; after the game ends it stays frozen at endTime minus
        // startTime.
        if (isPlaying)
        {
            return Time.time - startTime;
        }
        return endTime - startTime;
    }

    /// <summary>
    /// The distance the player covered in kilometers.
    /// </summary>
    /// <returns>Covered distance.</returns>
    public override float GetDistanceKm()
    {
        // Signed distance of the jet from a plane through startPosition whose normal is the jet's
        // current forward. For a jet that flew 2000 units straight ahead, d is 2000, which is then
        // converted by UnitToKm.
        var t = new Plane(playerJet.transform.forward, startPosition);
        float d = t.GetDistanceToPoint(playerJet.transform.position);
        return GetPlayerJetConfig().UnitToKm(d);
    }

    /// <summary>
    /// A zero timeScale also halts WaitForSeconds in the coroutines and the timer in Update until
    /// this is called again.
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
    /// Refills to maxRingsCount once per frame. The step is drawn once per frame, so rings spawned
    /// together are evenly spaced: six at a step of 400 lie 400, 800 and so on up to 2400 beyond
    /// the seed.
    /// </summary>
    private IEnumerator SpawnAirRingsCoroutine()
    {
        while (isPlaying)
        {
            var dist = UnityEngine.Random.Range(spawnDistanceMin, spawnDistanceMax);

            while (curRingsCount < maxRingsCount)
            {
                SpawnAirRing(dist);
            }
            yield return null;
        }
    }

    private void SpawnAirRing(float dist)
    {
        var pos = lastSpawnPosition + playerJet.transform.forward * dist;
        lastSpawnPosition = pos;
        // The jitter is bounded by the jet's own MaxHorDeviation and MaxVertDeviation, so each
        // ring stays inside the area the jet can reach.
        pos += playerJet.transform.right * UnityEngine.Random.Range(-GetPlayerJetController().MaxHorDeviation,
                                                       GetPlayerJetController().MaxHorDeviation);
        pos += playerJet.transform.up * UnityEngine.Random.Range(-GetPlayerJetController().MaxVertDeviation,
                                                    GetPlayerJetController().MaxVertDeviation);

        // Rings take the jet's rotation, so they face along its heading.
        var ar = LeanPool.Spawn(airRingPrefab, pos, playerJet.transform.rotation);
        curRingsCount++;
        // The handler gives the slot back when the pool despawns the ring, letting the spawner
        // place another.
        ar.OnAirRingDespawn += () =>
        {
            curRingsCount--;
            if (curRingsCount < 0) { curRingsCount = 0; }
        };
    }

    /// <summary>
    /// Wait for the player to fly kilometers and give him rewards.
    /// </summary>
    /// <returns>Coroutine, wait for next flyed kilometer.</returns>
    private IEnumerator DistanceScoreCoroutine()
    {
        fixedKM = 0;

        while (isPlaying)
        {
            var dist = (int)GetDistanceKm();
            // Truncating to whole kilometres means going from 2.9 km to 3.1 km adds (3 − 2) × 100
            // = 100 points with the default scoreForKm.
            score += (dist - fixedKM) * scoreForKm;

            fixedKM = dist;

            yield return null;
        }
    }

    /// <summary>
    /// One entry whose coins are 40% of the score, truncated: a score of 2500 gives 1000 coins.
    /// </summary>
    public override List<Rewards> GetRewardsForGame()
    {
        return new List<Rewards>
        {
            new Rewards("Score", score.ToString(), (int)(score * 0.4f))

        };
    }

    /// <summary>
    /// Add all type of rewards to player.
    /// </summary>
    private void AddRewardsToPlayer()
    {
        // Adds the coins from every reward entry, then reports the final score.
        List<Rewards> rewards = GetRewardsForGame();

        foreach (var reward in rewards)
        {
            Managers.playerManager.AddCoins(reward.coins);
        }

        Managers.achievementsManager.ReportScore(score);
        
    }

    /// <summary>
    /// Formats seconds as mm:ss, for example 75 gives "01:15". From an hour up it adds whole hours,
    /// so 3725 gives "01:02:05". Negative input throws, because DateTime ticks can't be negative.
    /// </summary>
    public static string SecondsToMinutes(int seconds)
    {
        TimeSpan t = new TimeSpan(0, 0, seconds);
        DateTime d = new DateTime(t.Ticks);

        return seconds >= 3600 ? ((int)t.TotalHours).ToString("00") + d.ToString(":mm:ss") : d.ToString("mm:ss");
    }
}
