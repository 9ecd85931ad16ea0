/*
 * Runs a pursuit round in which the player's jet chases one target plane. Initialize places the
 * player jet, builds the UI and starts a countdown coroutine; when the countdown ends, input is
 * enabled and two coroutines start, one that spawns the target and one that scores whole
 * kilometres flown. Each frame while playing, Update calls DistanceCheck, which scores bonus
 * points for staying close to the target, raises OnDistanceChange when the distance band changes,
 * and ends the round when the gap leaves the allowed range. ExitGame and GameOver share one
 * shutdown path that pays coins and reports the score.
 */
using Lean;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PursuitGameMode : AbstractComponentGameMode
{
    /// <summary>
    /// Ahead is chosen when the target lies behind the player's forward plane, that is, when the
    /// player has overtaken it.
    /// </summary>
    public enum DistanceToTarget { Close, Normal, TooFar, Ahead }

    /// <summary>
    /// One bonus tier: a target closer than maxDist earns score every scoreAddTimer seconds.
    /// </summary>
    [Serializable]
    public struct ScoreOnDistance
    {
        public float maxDist;
        public int score;
    };

    [SerializeField]
    private int startDelay = 3;
    [SerializeField]
    private float spawnTime = 5f;
    [SerializeField]
    private float spawnDistanceMin = 900f;
    [SerializeField]
    private float spawnDistanceMax = 1200f;
    [SerializeField]
    private float targetPlaneStatsRedution = 0.9f;
    [SerializeField]
    private float scoreAddTimer = 3f;
    [SerializeField]
    private int scoreForKm = 100;
    /// <summary>
    /// Limit for the negative signed distance, when the target is behind the player; past it the
    /// round ends.
    /// </summary>
    [SerializeField]
    private float maxDistanceToTargetAheadKM = 2f;
    /// <summary>
    /// The three "Behind" limits below are compared with the positive distance, when the target is
    /// in front of the player.
    /// </summary>
    [SerializeField]
    private float maxDistanceToTargetBehindKM = 8f;
    [SerializeField]
    private float warningDistanceToTargetBehindKM = 6f;
    [SerializeField]
    private float closeDistanceToTargetBehindKM = 2f;

    private PlayerJetController playerJetController;
    private JetConfigurator playerJetConfig;
    private PlayerJetInputController playerJetInputController;
    private bool wasInitialized;
    private bool isPlaying;
    private bool isPaused;
    private Vector3 startPosition;
    private float startTime;
    private float endTime;

    /// <summary>
    /// Counts up to scoreAddTimer while the target is in range and is reset when a bonus is paid,
    /// the target leaves the first tier, or the player overtakes it.
    /// </summary>
    private float scoreTimer;
    private float longDistTime;
    private float middleDistTime;
    private float shortDistTime;

    [SerializeField]
    private List<EnemyJetController> targetPlanePrefabs;
    [SerializeField]
    private List<ScoreOnDistance> scoreOnDistance;
    /// <summary>
    /// Whole kilometres already scored, so each pass of DistanceScoreCoroutine adds only the
    /// change.
    /// </summary>
    private int fixedKM;
    /// <summary>
    /// Starts at Close, the enum's default value, so entering the Close band first raises no event.
    /// </summary>
    private DistanceToTarget currentDistance;
    private EnemyJetController targetPlaneController;
    /// <summary>
    /// Both events start with an empty delegate, so Invoke works with no subscribers.
    /// </summary>
    public event Action<EnemyJetController> OnTargetPlaneSpawn = delegate { };
    public event Action<DistanceToTarget> OnDistanceChange = delegate { };

    private void Update()
    {
        if (isPlaying)
        {
            DistanceCheck();
        }
    }

    public override void ExitGame()
    {
        // The isPlaying guard means rewards are paid at most once, even if both ExitGame and
        // GameOver are called.
        if (isPlaying)
        {
            if (isPaused)
            {
                // Unpausing first puts Time.timeScale back to 1 before the round stops.
                PauseOnOff();
            }
            endTime = Time.time;
            // isPlaying is cleared before StopAllCoroutines, so loops and the spawn check that
            // test it stop as well.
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
    /// Same shutdown as ExitGame, but raises the game-over event instead of the exit event.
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
    /// This getter and the two below look the component up once and cache it, so playerJet must
    /// already be set by Initialize.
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

    public override void Initialize(AbstractGameEnvironment env)
    {
        if (!wasInitialized)
        {
            // Checked first so an empty prefab list fails before any scene object is touched.
            if (targetPlanePrefabs == null || targetPlanePrefabs.Count == 0)
            {
                throw new ArgumentNullException("Can't initialize Pursuit game mode without any target planes.");
            }
            currentEnv = env;
            // playerJet is assigned before any Get... call, because those getters read it.
            playerJet = Managers.gameInstancesManager.GetPlayerJetForGame(Managers.playerManager.selectedJet, mode);
            playerJet.transform.position = env.playerSpawnPosition.position;
            playerJet.transform.rotation = env.playerSpawnPosition.rotation;
            GetPlayerJetController().VertMove(0.3f, 1);
            Managers.gameInstancesManager.AttachCameraToPlayerJet(GetPlayerJetController());
            if (gameModeUI != null)
            {
                AbstractGameUIController gui = Instantiate(gameModeUI);
                gui.SetGameModeInstance(this);
                gui.Initialize();
            }
            // Input stays off through the countdown and is turned on by StartGameCoroutine.
            GetPlayerJetInputController().enabled = false;

            wasInitialized = true;

            scoreTimer = 0;
            // Subscribed only once because wasInitialized blocks a second Initialize.
            GetPlayerJetController().OnPlayerDead += () => { GameOver(); };

            StartGame();
        }
    }

    protected override void StartGame()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            StartCoroutine(StartGameCoroutine());
        }
        else
        {
            Debug.Log("Already playing.");
        }
    }

    private IEnumerator StartGameCoroutine()
    {
        // WaitForSeconds uses scaled time, so pausing freezes the countdown. With startDelay 3,
        // the timer sends 3, 2, 1, and play starts about 4 seconds after this begins.
        yield return new WaitForSeconds(1f);

        for (int i = startDelay; i > 0; i--)
        {
            SendStartTimer(i);
            yield return new WaitForSeconds(1);
        }

        // Start position and time are taken after the countdown, so distance and in-game time
        // exclude it.
        startPosition = playerJet.transform.position;
        startTime = Time.time;
        GetPlayerJetInputController().enabled = true;
        GetPlayerJetInputController().SaveStartAngles();
        StartCoroutine(SpawnTargetPlaneCoroutine());
        StartCoroutine(DistanceScoreCoroutine());
        OnGameStartedEventCall();
    }

    public override bool IsPlaying()
    {
        return isPlaying;
    }

    public override float GetInGameTime()
    {
        if (isPlaying)
        {
            return Time.time - startTime;
        }
        else
        {
            return endTime - startTime;
        }
    }

    /// <summary>
    /// Signed distance of the jet in front of a plane through startPosition, with the jet's current
    /// forward as its normal, so turning changes the value and flying back makes it negative.
    /// </summary>
    public override float GetDistanceKm()
    {
        Plane plane = new Plane(playerJet.transform.forward, startPosition);
        float dist = plane.GetDistanceToPoint(playerJet.transform.position);
        return GetPlayerJetConfig().UnitToKm(dist);
    }


    public override void PauseOnOff()
    {
        if (isPaused)
        {
            isPaused = false;
            // A timeScale of 0 also makes Time.deltaTime zero, so DistanceCheck timers and the
            // distance tiers stop advancing while paused.
            Time.timeScale = 1f;
            OnUnpauseEventCall();
        }
        else
        {
            isPaused = true;
            Time.timeScale = 0;
            OnPauseEventCall();
        }
    }

    public override bool IsPaused()
    {
        return isPaused;
    }

    private IEnumerator SpawnTargetPlaneCoroutine()
    {
        // Spawns a single target after spawnTime seconds, unless the round has ended meanwhile.
        yield return new WaitForSeconds(spawnTime);
        if (isPlaying)
        {
            SpawnTargetPlane();
        }

    }

    private void SpawnTargetPlane()
    {
        // Placed straight ahead of the player at a random range, between spawnDistanceMin and
        // spawnDistanceMax units.
        Vector3 spawnPos = playerJet.transform.position + playerJet.transform.forward * UnityEngine.Random.Range(spawnDistanceMin, spawnDistanceMax);
        Quaternion spawnRot = playerJet.transform.rotation;
        int index = UnityEngine.Random.Range(0, targetPlanePrefabs.Count);
        targetPlaneController = LeanPool.Spawn(targetPlanePrefabs[index], spawnPos, spawnRot);
        targetPlaneController.mode = mode;
        targetPlaneController.anchorPoint = GetPlayerJetController().anchorPoint;
        // Target stats are the player's stats scaled down. With a reduction of 0.9, a player
        // maxSpeed of 100 gives 90, and an acceleration of 10 gives 10 * 0.9 * 0.6 = 5.4.
        targetPlaneController.minSpeed = GetPlayerJetController().minSpeed * targetPlaneStatsRedution;
        targetPlaneController.maxSpeed = GetPlayerJetController().maxSpeed * targetPlaneStatsRedution;
        targetPlaneController.currentSpeed = GetPlayerJetController().currentSpeed * targetPlaneStatsRedution;
        targetPlaneController.aceleration = GetPlayerJetController().aceleration * targetPlaneStatsRedution * 0.6f;
        targetPlaneController.deceleration = GetPlayerJetController().deceleration * targetPlaneStatsRedution * 0.6f;
        targetPlaneController.verticalMobilitySpeed = 1f;
        targetPlaneController.horizontalMobilitySpeed = 1f;
        OnTargetPlaneSpawn.Invoke(targetPlaneController);
    }

    /// <summary>
    /// Positive when the target is in front of the player's forward plane, negative when it is
    /// behind, and 0 before any target exists.
    /// </summary>
    public float GetDistanceToTargetKm()
    {
        if (targetPlaneController != null)
        {
            Plane plane = new Plane(playerJet.transform.forward, playerJet.transform.position);
            float dist = plane.GetDistanceToPoint(targetPlaneController.gameObject.transform.position);
            return GetPlayerJetConfig().UnitToKm(dist);
        }
        return 0;
    }

    private IEnumerator DistanceScoreCoroutine()
    {
        fixedKM = 0;
        while (isPlaying)
        {
            // Casting truncates, so score changes only when a whole kilometre is crossed. Going
            // from 2.9 to 3.1 km adds (3 - 2) * scoreForKm = 100, and a shrinking distance
            // subtracts score.
            int dist = (int)GetDistanceKm();
            score += (dist - fixedKM) * scoreForKm;
            fixedKM = dist;
            yield return null;
        }
    }

    private void DistanceCheck()
    {
        if (targetPlaneController != null)
        {
            float distT = GetDistanceToTargetKm();
            if (distT >= 0)
            {
                // Reads indexes 0 to 2, so scoreOnDistance needs at least three entries.
                if (distT > scoreOnDistance[0].maxDist)
                {
                    scoreTimer = 0;
                }
                else
                {
                    // Tiers are tested in order and a later match overwrites scoreToAdd. With
                    // maxDist 3, 2, 1, a distance of 1.5 matches tiers 0 and 1 and pays tier 1's
                    // score. A distance exactly equal to tier 0's maxDist matches no tier, so
                    // nothing is paid.
                    int scoreToAdd = 0;
                    if (distT < scoreOnDistance[0].maxDist)
                    {
                        scoreToAdd = scoreOnDistance[0].score;
                        longDistTime += Time.deltaTime;
                    }
                    if (distT < scoreOnDistance[1].maxDist)
                    {
                        scoreToAdd = scoreOnDistance[1].score;
                        middleDistTime += Time.deltaTime;
                    }
                    if (distT < scoreOnDistance[2].maxDist)
                    {
                        scoreToAdd = scoreOnDistance[2].score;
                        shortDistTime += Time.deltaTime;
                    }
                    // The timer does not advance on the frame a bonus is paid. Once scoreAddTimer
                    // is reached with nothing to pay, it stays there until a tier matches.
                    if (scoreTimer >= scoreAddTimer)
                    {
                        if (scoreToAdd > 0)
                        {
                            score += scoreToAdd;
                            OnBonusScoreReceivedEventCall(scoreToAdd);
                            scoreTimer = 0;
                        }
                    }
                    else
                    {
                        scoreTimer += Time.deltaTime;
                    }
                }

                // These bands use the target-in-front distance. With limits 8, 6 and 2, a gap of 7
                // km is TooFar, 4 km is Normal, 1 km is Close, and anything over 8 km ends the
                // round.
                if (distT > maxDistanceToTargetBehindKM)
                {
                    //GoBack-try to catch me.
                    GameOver();
                }
                else if (distT > warningDistanceToTargetBehindKM)
                {
                    if (currentDistance != DistanceToTarget.TooFar)
                    {
                        currentDistance = DistanceToTarget.TooFar;
                        OnDistanceChange.Invoke(currentDistance);
                    }
                }
                else if (distT > closeDistanceToTargetBehindKM)
                {
                    if (currentDistance != DistanceToTarget.Normal)
                    {
                        currentDistance = DistanceToTarget.Normal;
                        OnDistanceChange.Invoke(currentDistance);
                    }
                }
                else
                {
                    if (currentDistance != DistanceToTarget.Close)
                    {
                        currentDistance = DistanceToTarget.Close;
                        OnDistanceChange.Invoke(currentDistance);
                    }
                }
            }
            else
            {
                // Being ahead of the target pays no bonus, so the bonus timer restarts.
                if (currentDistance != DistanceToTarget.Ahead)
                {
                    currentDistance = DistanceToTarget.Ahead;
                    OnDistanceChange.Invoke(currentDistance);
                }
                scoreTimer = 0;
                // The distance is negative here. With a limit of 2, the round ends once the target
                // is more than 2 km behind the player.
                if (distT < -maxDistanceToTargetAheadKM)
                {
                    //Slow down for me.
                    GameOver();
                }
            }
        }
    }

    public override List<Rewards> GetRewardsForGame()
    {
        List<Rewards> rewardList = new List<Rewards>();
        // Coins are 40% of the score, truncated. A score of 1234 pays 493 coins.
        rewardList.Add(new Rewards("Score", score.ToString(), (int)(score * 0.4f)));

        return rewardList;
    }

    private void AddRewardsToPlayer()
    {
        // Pays every reward's coins and then reports the final score.
        List<Rewards> rewardList = GetRewardsForGame();
        foreach (Rewards reward in rewardList)
        {
            Managers.playerManager.AddCoins(reward.coins);
        }
        Managers.achievementsManager.ReportScore(score);
    }
}
