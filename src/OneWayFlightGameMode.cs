/*
 * Runs an endless flight in which pooled enemy planes are placed ahead of the player. Close passes
 * score in growing combos, and each flown kilometre adds score. Initialize places the jet, sends
 * death to GameOver and close flights to combo scoring, then StartGame's coroutine counts down,
 * enables input and starts the enemy spawner and the distance scorer. The spawner refills to
 * maxEnemiesCount through SpawnEnemyPlane. That method places a plane along the jet's forward
 * axis, drops it if the spot is taken, and either puts a patrol plane on an angled intercept timed
 * by GetTiming or sends the plane along the player's heading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lean;
using UnityEngine;

/// <summary>
/// This game mode imitates flying to a point. All planes flying towards the player.
/// </summary>
public class OneWayFlightGameMode : AbstractComponentGameMode
{
    [SerializeField] protected int startDelay = 3;
    /// <summary>
    /// Range, in seconds, of the random pause between refill rounds of the spawner.
    /// </summary>
    [SerializeField] protected float spawnTimeMin = 2;
    [SerializeField] protected float spawnTimeMax = 6;
    [SerializeField] protected int maxEnemiesCount = 6;
    /// <summary>
    /// Deviated spawns placed between two spawns set straight on the player's path.
    /// </summary>
    [SerializeField] protected int onPlayerWaySpawnCount = 10;
    [SerializeField] protected float spawnDistanceMin = 200;
    [SerializeField] protected float spawnDistanceMax = 300;
    /// <summary>
    /// Each refill round starts at this forward distance and steps outward by 200 to 300 units per
    /// plane.
    /// </summary>
    [SerializeField] protected float firstSpawnDistance = 1200;
    [SerializeField] protected float enemiesPlanesStatsRedution = 0.7f; // Percentage of player's speed that enemy can have.


    /// <summary>
    /// Initialize throws if this is null or empty; SpawnEnemyPlane picks an index uniformly.
    /// </summary>
    [SerializeField] private List<EnemyJetController> targetPlanePrefabs = null; // Planes that will spawn at random.


    [SerializeField] private float angleOfDirection;

    [SerializeField] private float comboMaxTime = 3; // Max time that the close flight combo can last
    [SerializeField] private int basicScoreForCloseFlight = 500; // Score for "dodging" enemy.
    [SerializeField] private int scoreForKm = 100; // Score for fly km

    protected PlayerJetController playerJetController;
    protected JetConfigurator playerJetConfig;
    protected PlayerJetInputController playerJetInputController;

    protected bool wasInitialized;
    protected bool isPlaying;
    protected bool isPaused;

    protected Vector3 startPosition;
    protected float startTime;
    protected float endTime;

    /// <summary>
    /// Starts at 1, rises by one per close flight and drops back to 1 once comboMaxTime passes with
    /// no further close flight.
    /// </summary>
    private int curComboMultiplier;
    /// <summary>
    /// Raised per completed spawn and lowered by each plane's despawn handler, floored at zero.
    /// </summary>
    private int curEnemiesCount;
    private int nearFlightCounter;
    private int onPlayerWaySpawnCounter;
    /// <summary>
    /// Highest multiplier reached in this session.
    /// </summary>
    private int maxComboMultiplier;

    /// <summary>
    /// Kept so each close flight can stop the pending reset and start a fresh comboMaxTime window.
    /// </summary>
    private Coroutine resetComboCoroutine;
    private int fixedKM = 0; // The distance that the player has flown in the last frame

    /// <summary>
    /// World z values of intercept points already handed out; GetTiming compares against them and
    /// appends new ones.
    /// </summary>
    public List<float> interceptionPoints;
    /// <summary>
    /// Lead time in seconds from GetTiming; 0 means no free intercept point was found.
    /// </summary>
    private float timeToInterception = 7f;

    /// <summary>
    /// The isPlaying guard makes repeat calls do nothing, so rewards are paid once. Unpausing first
    /// restores Time.timeScale before the mode stops.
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
    /// Reached from the jet's death event as well as externally; the isPlaying guard keeps rewards
    /// from being paid twice.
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
    /// Fetches the component from playerJet on first use and caches it; Initialize must have set
    /// playerJet.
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
        // Later calls are ignored, so the close-flight and death handlers are attached only once.
        if (!wasInitialized)
        {
            if (targetPlanePrefabs == null || targetPlanePrefabs.Count == 0) { throw new ArgumentNullException("Can't initialize OneWayFlight game mode without any target planes."); }
            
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

            GetPlayerJetInputController().enabled = false;

            wasInitialized = true;
            
            this.GetPlayerJetController().OnPlayerDead += () => GameOver();
            curComboMultiplier = 1;
            // Three passes within comboMaxTime of each other score 500, 1000 and 1500. The message
            // shows "x2 COMBO" and then "x3 COMBO", because it reads the multiplier before it is
            // raised.
            this.GetPlayerJetController().OnCloseFlight += () =>
            {
                score += basicScoreForCloseFlight * curComboMultiplier;
                if (curComboMultiplier > 1)
                {
                    OnGameMessageReceivedEventCall("x" + curComboMultiplier + " COMBO");
                }
                OnBonusScoreReceivedEventCall(basicScoreForCloseFlight * curComboMultiplier);
                curComboMultiplier++;
                if (curComboMultiplier > maxComboMultiplier) { maxComboMultiplier = curComboMultiplier; }
                nearFlightCounter++;
                if (resetComboCoroutine != null) { StopCoroutine(resetComboCoroutine); }
                resetComboCoroutine = StartCoroutine(ResetComboCoroutine());
            }; // Add score for "dodging" enemy.

            StartGame();
        }
    }

    protected override void StartGame()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            // isPlaying is set here, but enemies and distance scoring start only after the
            // countdown.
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
        yield return new WaitForSeconds(1f);

        for (int i = startDelay; i > 0; --i)
        {
            SendStartTimer(i);
            yield return new WaitForSeconds(1f);
        }

        startPosition = playerJet.transform.position;
        startTime = Time.time;
        GetPlayerJetInputController().enabled = true;
        GetPlayerJetInputController().SaveStartAngles();

        StartCoroutine(SpawnEnemiesCoroutine());
        StartCoroutine(DistanceScoreCoroutine());

        OnGameStartedEventCall();
    }

    /// <summary>
    /// Runs only if no other close flight restarts it within comboMaxTime.
    /// </summary>
    private IEnumerator ResetComboCoroutine()
    {
        yield return new WaitForSeconds(comboMaxTime);
        curComboMultiplier = 1;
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
        return GetPlayerJetConfig().UnitToKm(GetDistance());
    }
    /// <summary>
    /// Signed distance in world units from a plane through startPosition facing the jet's current
    /// forward. SpawnEnemyPlane uses it to push spawns ahead by the distance already flown.
    /// </summary>
    private float GetDistance()
    {
        var t = new Plane(playerJet.transform.forward, startPosition);
        return t.GetDistanceToPoint(playerJet.transform.position);
    }

    /// <summary>
    /// A zero timeScale also halts the spawner's waits and the combo reset timer until this is
    /// called again.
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
    /// Wait for the player to fly kilometers and give him rewards.
    /// </summary>
    /// <returns>Coroutine, wait for next flyed kilometer.</returns>
    private IEnumerator DistanceScoreCoroutine()
    {
        fixedKM = 0;

        while (isPlaying)
        {
            var dist = (int)GetDistanceKm();
            // Only whole kilometres count: passing from 4.8 km to 5.0 km adds (5 − 4) ×
            // scoreForKm.
            score += (dist - fixedKM) * scoreForKm;

            fixedKM = dist;

            yield return null;
        }
    }


    /// <summary>
    /// Coroutine that checks and spawns planes using SpawnEnemyPlane.
    /// After spawning one plane with deviation spawns on player way.
    /// </summary>
    /// <returns></returns>
    private IEnumerator SpawnEnemiesCoroutine()
    {
        // Starting full sends the first spawn down the on-path branch. That branch resets the
        // counter, so the order is one on-path plane, then onPlayerWaySpawnCount deviated ones,
        // and so on.
        onPlayerWaySpawnCounter = onPlayerWaySpawnCount;

        while (isPlaying)
        {
            var dist = firstSpawnDistance;

            // A spawn that is rejected for overlap returns without raising curEnemiesCount, so
            // this loop tries again with a farther dist.
            while (curEnemiesCount < maxEnemiesCount)
            {
                if (onPlayerWaySpawnCounter < onPlayerWaySpawnCount)
                {
                    SpawnEnemyPlane(dist, true);
                    onPlayerWaySpawnCounter++;
                    dist += UnityEngine.Random.Range(spawnDistanceMin, spawnDistanceMax);
                }
                else
                {
                    SpawnEnemyPlane(dist, false);
                    onPlayerWaySpawnCounter = 0;
                    dist += UnityEngine.Random.Range(spawnDistanceMin, spawnDistanceMax);
                }
            }

            yield return new WaitForSeconds(UnityEngine.Random.Range(spawnTimeMin, spawnTimeMax));
        }
    }

    /// <summary>
    /// Method that spawn all enemy flying in the same direction.
    /// </summary>
    /// <param name="dist">Distance from spawn point to player.</param>
    /// <param name="randomDeviation">Does the plane need a random deviation from the player's trajectory?</param>
    private void SpawnEnemyPlane(float dist, bool randomDeviation)
    {
        // Forward distance is dist plus the distance already flown. At 1200 with the jet 5000
        // units past its start, the spot is 6200 units ahead of the anchor point.
        var pos = GetPlayerJetController().anchorPoint.transform.position
            + playerJet.transform.forward * dist
            + playerJet.transform.forward * GetDistance();
        
        if (randomDeviation)
        {
            // Integer Range excludes 8, so the result is 0 to 7. Cases 0–3 (half the time) jitter
            // over the full box, and each of cases 4–7 (one eighth each) keeps to one quadrant:
            // right-up, left-down, right-down, left-up.
            switch(UnityEngine.Random.Range(0,8))
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    pos += playerJet.transform.right * UnityEngine.Random.Range(-GetPlayerJetController().MaxHorDeviation,
                                                      GetPlayerJetController().MaxHorDeviation);
                    pos += playerJet.transform.up * UnityEngine.Random.Range(-GetPlayerJetController().MaxVertDeviation,
                                                GetPlayerJetController().MaxVertDeviation);
                    break;
                case 4:
                    pos += playerJet.transform.right * UnityEngine.Random.Range(0,
                                                      GetPlayerJetController().MaxHorDeviation);
                    pos += playerJet.transform.up * UnityEngine.Random.Range(0,
                                                GetPlayerJetController().MaxVertDeviation);
                    break;
                case 5:
                    pos += playerJet.transform.right * UnityEngine.Random.Range(-GetPlayerJetController().MaxHorDeviation,
                                                      0);
                    pos += playerJet.transform.up * UnityEngine.Random.Range(-GetPlayerJetController().MaxVertDeviation,
                                                0);
                    break;
                case 6:
                    pos += playerJet.transform.right * UnityEngine.Random.Range(0,
                                                      GetPlayerJetController().MaxHorDeviation);
                    pos += playerJet.transform.up * UnityEngine.Random.Range(-GetPlayerJetController().MaxVertDeviation,
                                                0);
                    break;
                case 7:
                    pos += playerJet.transform.right * UnityEngine.Random.Range(-GetPlayerJetController().MaxHorDeviation,
                                                      0);
                    pos += playerJet.transform.up * UnityEngine.Random.Range(0,
                    GetPlayerJetController().MaxVertDeviation);
                    break;

            }
        }
        else
        {
            // On-path spawns drop the anchor and flown-distance terms and sit exactly dist ahead
            // of the jet's own position.
            pos = playerJet.transform.position + playerJet.transform.forward * dist;
        }


        // A box of half-extents 10×10×20, turned like the jet, must be free of any Enemy or Player
        // collider, or nothing is spawned.
        Collider[] cols = Physics.OverlapBox(pos, new Vector3(10f, 10f, 20f), playerJet.transform.rotation);

        foreach (var c in cols)
        {
            if (c.CompareTag("Enemy") || c.CompareTag("Player"))
            {
                return;
            }
        }
        Quaternion rot = playerJet.transform.rotation;
        var index = UnityEngine.Random.Range(0, targetPlanePrefabs.Count);
        var ej = LeanPool.Spawn(targetPlanePrefabs[index], pos, rot);

        var planeInput = ej.GetComponent<PlaneInputController>();
        // Patrol planes are not sent along the player's heading. They come in at an angle so that
        // they cross the player's path.
        if (planeInput != null && planeInput.type == PlaneInputController.TrajectoryType.patrol)
        {
            ej.ForwardOnly();
            float minSpeed = 80f;
            float maxSpeed = 1500;
            // A zero result means GetTiming found no free intercept point, so the plane goes back
            // to the pool uncounted.
            timeToInterception = GetTiming(0);

            if (timeToInterception == 0f)
            {
                LeanPool.Despawn(ej.gameObject);
                return;
            }
            float speed = GetPlayerJetController().currentSpeed;

            // With speed 200 and a lead of 10 s this is (2000 − 1500) / (80 × 10) = 0.625.
            float approachCos = (speed*timeToInterception - maxSpeed) / (minSpeed * timeToInterception);

            // Above 0.9 the intercept speed is raised by 20 before the cosine is clamped to [−1,
            // 0.9].
            if (approachCos > 0.9f)
            {
                minSpeed += 20;
            }

            approachCos = Mathf.Clamp(approachCos, -1, 0.9f);

            print(approachCos);
            // Sideways offset of the spawn. Continuing the example: 800 × sin(acos 0.625) ≈ 800 ×
            // 0.781 ≈ 625 units.
            float len = minSpeed * timeToInterception * Mathf.Sin(Mathf.Acos(approachCos));

            float signX = 1;
            if (UnityEngine.Random.value < 0.5f)
            {
                signX *= -1;
            }

            // signX mirrors the approach to the left or the right.
            rot = Quaternion.Euler(0, signX * Mathf.Acos(approachCos)*Mathf.Rad2Deg, 0);


            // Placed 1500 units ahead of the jet and len to the side opposite signX, so the yaw
            // above points the plane back across the player's path.
            pos = playerJet.transform.position - signX * playerJet.transform.right * len + playerJet.transform.forward * maxSpeed;

            
            if (ej.type == PlaneInputController.TrajectoryType.levelFlight)
            {
                // Level-flight planes are lifted to at least y = 16.
                if (pos.y < 16)
                {
                    pos += Vector3.up * (16 - pos.y);
                }
            }

            ej.mode = mode;

            ej.minSpeed = GetPlayerJetController().minSpeed;
            ej.maxSpeed = GetPlayerJetController().maxSpeed;

            // Starts at the intercept speed plus up to 15, within the player's own speed limits
            // copied above.
            ej.currentSpeed = minSpeed + 15 * UnityEngine.Random.value;

            // Checks the final spot and rotation again with a 10×10×15 box; if it is taken, the
            // plane goes back to the pool uncounted.
            Collider[] cols2 = Physics.OverlapBox(pos, new Vector3(10f, 10f, 15f), rot);

            foreach (var c2 in cols2)
            {
                if (c2.CompareTag("Enemy") || c2.CompareTag("Player"))
                {
                    LeanPool.Despawn(ej.gameObject);
                    return;
                }
            }

            ej.transform.position = pos;
            ej.transform.rotation = rot;

            planeInput.SetTarget(GetPlayerJetController());
            
        }
        else
        {
            ej.mode = mode;
            if (ej.type == PlaneInputController.TrajectoryType.levelFlight)
            {
                if (pos.y < 16)
                {
                    pos += Vector3.up * (16 - pos.y);
                }
            }
            Collider[] cols2 = Physics.OverlapBox(pos, new Vector3(10f, 10f, 15f), rot);

            foreach (var c2 in cols2)
            {
                if (c2.CompareTag("Enemy") || c2.CompareTag("Player"))
                {
                    // The plane already stands at pos, so its own collider is skipped and only
                    // other planes or the player block it.
                    if (c2.gameObject != ej.gameObject)
                    {
                        LeanPool.Despawn(ej.gameObject);
                        return;
                    }
                }
            }

            ej.transform.position = pos;

            ej.anchorPoint = GetPlayerJetController().anchorPoint;

            // With the default 0.7 the enemy's speed range is 70% of the player's, and it starts
            // at a fixed 80 with no steering.
            ej.minSpeed = GetPlayerJetController().minSpeed * enemiesPlanesStatsRedution;
            ej.maxSpeed = GetPlayerJetController().maxSpeed * enemiesPlanesStatsRedution;
            ej.currentSpeed = 80f;
            ej.StopHorMove();
            ej.StopVertMove();
            if (planeInput != null) planeInput.SetTarget(GetPlayerJetController());

        }


        // Applies to both branches: acceleration and deceleration are scaled by the same factor,
        // and steering speeds are fixed at 1.
        ej.aceleration = GetPlayerJetController().aceleration * enemiesPlanesStatsRedution;
        ej.deceleration = GetPlayerJetController().deceleration * enemiesPlanesStatsRedution;
        ej.verticalMobilitySpeed = 1f;
        ej.horizontalMobilitySpeed = 1f;
        ej.ReleaseDrossel();

        // Only planes that pass every check get here, so rejected spawns never take a slot.
        curEnemiesCount++;
        ej.OnEnemyDespawn += () => {
            curEnemiesCount--;
            if (curEnemiesCount < 0) { curEnemiesCount = 0; }
        };

        // A plane found ahead along the player's heading caps this plane's speed at its own, so
        // this plane can't close on it from behind.
        RaycastHit[] hitsAhead = Physics.SphereCastAll(pos, 3f, playerJet.transform.forward);
        foreach (var r in hitsAhead)
        {
            if (r.collider.CompareTag("Enemy"))
            {
                EnemyJetController enemy = r.collider.gameObject.GetComponent<EnemyJetController>();
                if (enemy != null)
                {
                    ej.currentSpeed = Mathf.Clamp(ej.currentSpeed, ej.minSpeed, enemy.currentSpeed);
                    ej.ReleaseDrossel();
                }
            }
        }

        // A plane found behind sets a floor instead, so it can't catch up with this one.
        RaycastHit[] hitsBehind = Physics.SphereCastAll(pos, 3f, -playerJet.transform.forward);
        foreach (var r in hitsBehind)
        {
            if (r.collider.CompareTag("Enemy"))
            {
                EnemyJetController enemy = r.collider.gameObject.GetComponent<EnemyJetController>();
                if (enemy != null)
                {
                    ej.currentSpeed = Mathf.Clamp(ej.currentSpeed, enemy.currentSpeed, ej.maxSpeed);
                    ej.ReleaseDrossel();
                }
            }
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
    /// Adds the coins from every reward entry, then reports the final score.
    /// </summary>
    private void AddRewardsToPlayer()
    {
        List<Rewards> rewards = GetRewardsForGame();

        foreach (var reward in rewards)
        {
            Managers.playerManager.AddCoins(reward.coins);
        }

        Managers.achievementsManager.ReportScore(score);
    }

    /// <summary>
    /// Draws a lead time of 3 to 20 s and predicts the jet's world z after that time at its current
    /// speed. For example, speed 200 and 5 s give 1000 beyond the current z. Points within 30 units
    /// of one already taken are retried, up to 21 tries in all, and then 0 is returned. Accepted
    /// points stay in interceptionPoints.
    /// </summary>
    private float GetTiming(int iteration)
    {
        if(iteration > 20)
        {
            return 0;
        }
        float leadTime = UnityEngine.Random.Range(3f, 20f);
        float minDist = GetPlayerJetController().currentSpeed * leadTime;
        float targetPoint = playerJet.transform.position.z + minDist;
        foreach(var val in interceptionPoints)
        {
            if(Mathf.Abs(val - targetPoint) < 30)
            {
                return GetTiming(++iteration);
            }
        }
        interceptionPoints.Add(targetPoint);
        return leadTime;
    }

}
