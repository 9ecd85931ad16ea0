/*
 * Runs a survival round: the player's jet flies forward from the environment's spawn point while
 * enemy jets come in three roles, ahead, beside and behind. Score grows for distance, missile
 * dodges and kills. Initialize runs once per instance: it checks the prefab lists, places the
 * player jet, attaches camera and UI, and hooks the player's death and dodge events. StartGame
 * then runs a countdown coroutine that enables input and starts the spawn and distance-score
 * coroutines. Each enemy role has its own countdown timer and live-count cap, which the enemy's
 * despawn handler lowers and restarts. GameOver and ExitGame end the round the same way, crediting
 * coins and reporting score, and differ only in the event they raise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Lean;

public class SurvivalGameMode : AbstractComponentGameMode
    {
        /// <summary>
        /// Both lists are created only when the countdown ends, so they are null before that.
        /// Spawns and missile launches add to them, and enemy and missile events remove entries.
        /// </summary>
        public List<GameObject> enemies { get; private set; }

        public List<GameObject> missiles { get; private set; }

        public Transform Camera
        {
            get
            {
                return Cam;
            }
        }

        #region Tuning variables

        [SerializeField] private int startDelay = 3;
        /// <summary>
        /// Spawn positions sit at the anchor point plus this offset along the player's forward
        /// axis, plus the distance travelled since the start.
        /// </summary>
        [SerializeField] private float spawnDistForward = -50;
        [SerializeField] private float spawnDistSide = -30;
        [SerializeField] private float spawnDistBack = -250;

        /// <summary>
        /// spawnDelta shifts the player's normalized 0 to 1 lateral or vertical position for
        /// forward and side spawns. spawnBackDelta is an offset around the centre value 0.5 for
        /// back attackers.
        /// </summary>
        [SerializeField] private float spawnDelta = 0.4f;
        [SerializeField] private float spawnBackDelta = 0.3f;

        /// <summary>
        /// Each role waits its spawn time in seconds between spawns and keeps no more than its max
        /// live count in play.
        /// </summary>
        [SerializeField] private float spawnTimeForward = 5.0f;
        [SerializeField] private int maxForwardEnemiesCount = 1;

        [SerializeField] private float spawnTimeSide = 8.0f;
        [SerializeField] private int maxSideEnemiesCount = 1;

        [SerializeField] private float spawnTimeBack = 12.0f;
        [SerializeField] private int maxBackEnemiesCount = 2;

        /// <summary>
        /// Flips between +1 and -1 on each back spawn. With spawnBackDelta 0.3, successive back
        /// attackers target 0.8, then 0.2, then 0.8 again.
        /// </summary>
        private int signBackDelta = 1;

        /// <summary>
        /// Passed to each back attacker's input controller as the lower and upper bound of its
        /// rocket launch time.
        /// </summary>
        [SerializeField] private int maxEnemyRocketLaunchTime = 10;
        [SerializeField] private int minEnemyRocketLaunchTime = 5;

        /// <summary>
        /// scoreForKm is paid per whole kilometre travelled. scoreForKillWithMachineGun replaces
        /// scoreForKill for a forward enemy whose LoosedControl flag is set when it dies.
        /// </summary>
        [SerializeField] private int scoreForKm = 200;
        [SerializeField] private int scoreForDodge = 500;
        [SerializeField] private int scoreForKill = 500;
        [SerializeField] private int scoreForKillWithMachineGun = 1000;

        #endregion

        /// <summary>
        /// Each list must hold at least one prefab, or Initialize throws.
        /// </summary>
        [SerializeField] private List<EnemyJetController> forwardAttackerJetPrefabs = null;
        [SerializeField] private List<EnemyJetController> sideAttackerJetPrefabs = null;
        [SerializeField] private List<EnemyJetController> backAttackerJetPrefabs = null;

        [SerializeField] private GameObject enemyMissile = null;

        /// <summary>
        /// These three components are fetched from playerJet on first use and then cached, so
        /// playerJet must be set before any getter runs.
        /// </summary>
        private JetConfigurator playerJetConfig = null;

        private PlayerJetController playerJetController = null;

        private PlayerJetInputController playerJetInputController = null;

        /// <summary>
        /// Makes Initialize a one-time step for this instance.
        /// </summary>
        private bool wasInitialized = false;

        bool isPlaying = false;

        bool isPaused = false;

        /// <summary>
        /// Defines, together with the jet's heading, the plane GetDistance measures from. It is
        /// captured when the countdown ends.
        /// </summary>
        Vector3 startPosition;

        float startTime = 0;

        float endTime = 0;

        /// <summary>
        /// Each spawn timer counts down by Time.deltaTime. A spawn is attempted once the timer is
        /// at or below zero and the role is under its cap.
        /// </summary>
        float spawnTimerForward = 0;
        int curForwardEnemiesCount = 0;

        float spawnTimerSide = 0;
        int curSideEnemiesCount = 0;

        float spawnTimerBack = 0;
        int curBackEnemiesCount = 0;

        /// <summary>
        /// Whole kilometres already turned into score by DistanceScoreCoroutine.
        /// </summary>
        int fixedKM = 0;

        /// <summary>
        /// The message lists' Count is read on every kill or dodge, so each list must be assigned,
        /// though it may be empty.
        /// </summary>
        [SerializeField] private List<string> killMessages = null;
        [SerializeField] private List<Color> killMessagesColors = null;
        [SerializeField] private List<string> dodgeMessages = null;
        [SerializeField] private List<Color> dodgeMessagesColors = null;

        Transform Cam = null;

        public override void ExitGame()
        {
            if(isPlaying)
            {
                // Unpausing first puts Time.timeScale back to 1, so later scenes do not start
                // frozen.
                if (isPaused)
                    PauseOnOff();
                endTime = Time.time;
                isPlaying = false;
                // Setting this flag is what lets the gameplay manager's GetRewardsFromLastGame
                // return rewards.
                gameWasFinished = true;
                AddRewardsToPlayer();

                // isPlaying is already true during the countdown. Stopping all coroutines keeps an
                // unfinished countdown from later re-enabling input and starting spawns.
                StopAllCoroutines();

                if (GetPlayerJetInputController() != null)
                    GetPlayerJetInputController().enabled = false;

                if (GetPlayerJetController() != null)
                {
                    GetPlayerJetController().StopHorMove();
                    GetPlayerJetController().StopVertMove();
                }

                OnGameExitEventCall();
            }
        }

        /// <summary>
        /// Same shutdown steps as ExitGame, but raises the game-over event. The player's
        /// OnPlayerDead handler calls this. The isPlaying guard makes repeat calls do nothing.
        /// </summary>
        public override void GameOver()
        {
            if(isPlaying)
            {
                if (isPaused)
                    PauseOnOff();
                endTime = Time.time;
                isPlaying = false;
                gameWasFinished = true;
                AddRewardsToPlayer();

                StopAllCoroutines();

                if (GetPlayerJetInputController() != null)
                    GetPlayerJetInputController().enabled = false;

                if (GetPlayerJetController() != null)
                {
                    GetPlayerJetController().StopHorMove();
                    GetPlayerJetController().StopVertMove();
                }

                OnGameOverEventCall();
            }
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
        /// Throws ArgumentNullException for a null or an empty prefab list alike. Once
        /// initialization succeeds, later calls return at once.
        /// </summary>
        public override void Initialize(AbstractGameEnvironment env)
        {
            if (wasInitialized)
            {
                return;
            }
            if(backAttackerJetPrefabs == null || backAttackerJetPrefabs.Count == 0)
            {
                throw new ArgumentNullException("Can't initialize Survival game mode without any backAttacker planes.");
            }

            if (forwardAttackerJetPrefabs == null || forwardAttackerJetPrefabs.Count == 0)
            {
                throw new ArgumentNullException("Can't initialize Survival game mode without any forwardAttacker planes.");
            }

            if (sideAttackerJetPrefabs == null || sideAttackerJetPrefabs.Count == 0)
            {
                throw new ArgumentNullException("Can't initialize Survival game mode without any sideAttacker planes.");
            }

            currentEnv = env;

            // The jet comes from the instances manager for the player's selected jet and this
            // mode, and is moved onto the environment's spawn transform.
            playerJet = Managers.gameInstancesManager.GetPlayerJetForGame(Managers.playerManager.selectedJet, mode);
            playerJet.transform.position = env.playerSpawnPosition.position;
            playerJet.transform.rotation = env.playerSpawnPosition.rotation;

            GetPlayerJetController().VertMove(0.3f, 1f);

            // The camera is attached to the player jet and its transform is kept in Cam, which is
            // exposed as the Camera property.
            Cam = Managers.gameInstancesManager.AttachCameraToPlayerJet(GetPlayerJetController()).transform;
            GetPlayerJetController().InitCams(Cam);

            if (gameModeUI != null)
            {
                var ui = Instantiate<AbstractGameUIController>(gameModeUI);
                ui.SetGameModeInstance(this);
                ui.Initialize();
            }

            // Input stays off until StartGameCoroutine finishes the countdown.
            GetPlayerJetInputController().enabled = false;
            wasInitialized = true;

            // Player death ends the round through GameOver.
            GetPlayerJetController().OnPlayerDead += () =>
            {
                GameOver();
            };

            // Each dodge adds scoreForDodge and raises both the bonus-score event and the
            // missile-dodge message event.
            GetPlayerJetController().OnMissileDodge += () =>
            {
                score += scoreForDodge;
                OnBonusScoreReceivedEventCall(scoreForDodge);
                int i = UnityEngine.Random.Range(0, dodgeMessages.Count);

                OnSpecialMessageReceivedEventCall(GameModeSpecialEvents.misilleDodge);
            };

            // Play starts right away, so the countdown begins as soon as the environment is ready.
            StartGame();
        }

        protected override void StartGame()
        {
            if (!isPlaying)
            {
                // The flag is set before the countdown, so a second StartGame call only logs, and
                // GameOver or ExitGame can end the round during the countdown.
                isPlaying = true;
                StartCoroutine(StartGameCoroutine());
            }
            else
            {
                Debug.Log("Already playing.");
            }
        }

        IEnumerator StartGameCoroutine()
        {
            // After a 1.1 s pause, each countdown tick lasts one second. With startDelay 3 it
            // sends 3, 2, 1, so play begins about 4.1 s later. WaitForSeconds uses scaled time, so
            // pausing stretches this.
            yield return new WaitForSeconds(1.1f);

            for (int i = startDelay; i > 0; --i)
            {
                SendStartTimer(i);
                yield return new WaitForSeconds(1);
            }

            enemies = new List<GameObject>();
            missiles = new List<GameObject>();

            // Timers start full. With the default values the first forward, side and back enemies
            // appear no sooner than 5, 8 and 12 seconds in.
            spawnTimerForward = spawnTimeForward;
            spawnTimerSide = spawnTimeSide;
            spawnTimerBack = spawnTimeBack;

            // Start position and time are taken after the countdown, so distance, score and
            // in-game time leave it out.
            startPosition = playerJet.transform.position;
            startTime = Time.time;
            GetPlayerJetInputController().enabled = true;
            GetPlayerJetInputController().SaveStartAngles();

            StartCoroutine(SpawnEnemiesCoroutine());
            StartCoroutine(DistanceScoreCoroutine());
            OnGameStartedEventCall();
        }

        public override bool IsPlaying()
        {
            return isPlaying;
        }

        public override float GetInGameTime()
        {
            // While playing this is time since the countdown ended. Once the round ends, the value
            // freezes at endTime minus startTime.
            if (isPlaying)
            {
                return Time.time - startTime;
            }
            return endTime - startTime;
        }

        public override float GetDistanceKm()
        {
            return GetPlayerJetConfig().UnitToKm(GetDistance());
        }

        float GetDistance()
        {
            // The plane passes through the start position, with the jet's current forward
            // direction as its normal. The result is signed progress along the present heading,
            // and it is negative if the jet is behind that plane.
            var plane = new Plane(playerJet.transform.forward, startPosition);
            return plane.GetDistanceToPoint(playerJet.transform.position);
        }

        public override void PauseOnOff()
        {
            if (isPaused)
            {
                isPaused = false;
                // Setting Time.timeScale to 0 makes Time.deltaTime zero, so spawn timers and
                // WaitForSeconds freeze while paused. Per-frame coroutines still resume each
                // frame.
                Time.timeScale = 1.0f;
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

        IEnumerator DistanceScoreCoroutine()
        {
            fixedKM = 0;
            while (isPlaying)
            {
                // Only newly completed whole kilometres add score. With fixedKM 2 and dist 3, the
                // score gains 200. If dist drops below fixedKM, the difference is negative and
                // score falls by the same amount.
                int dist = (int)GetDistanceKm();
                score += (dist - fixedKM) * scoreForKm;
                fixedKM = dist;
                yield return null;
            }
        }

        IEnumerator SpawnEnemiesCoroutine()
        {
            while (isPlaying)
            {
                // No new enemies spawn during an aerobatic manoeuvre, except a Loop.
                if (GetPlayerJetController().curAerobatic == null || GetPlayerJetController().curAerobatic.aerobatic == Aerobatics.Loop)
                {

                    if (spawnTimerForward <= 0 && curForwardEnemiesCount < maxForwardEnemiesCount)
                    {
                        SpawnForwardEnemyPlane(spawnDistForward, spawnDelta);
                    }

                    if (spawnTimerSide <= 0 && curSideEnemiesCount < maxSideEnemiesCount)
                    {
                        SpawnSideEnemyPlane(spawnDistSide, spawnDelta);
                    }

                    if (spawnTimerBack <= 0 && curBackEnemiesCount < maxBackEnemiesCount)
                    {
                        SpawnBackEnemyPlane(spawnDistBack, spawnBackDelta);
                    }
                }

                // The timers are lowered after the yield, by the length of the frame just ended.
                // They keep falling below zero while a role is capped. A despawn then resets them
                // to the full interval.
                yield return null;

                spawnTimerForward -= Time.deltaTime;
                spawnTimerSide -= Time.deltaTime;
                spawnTimerBack -= Time.deltaTime;
            }
        }


        void SpawnForwardEnemyPlane(float dist, float delta)
        {
            // Places the enemy delta below the player's normalized position, or above it when
            // below would drop under zero. With the player at 0.2 and delta 0.4, the result is
            // 0.6. Mathf.Lerp clamps values above 1 to the full deviation.
            float horPos = GetPlayerJetController().GetHorizontalPosition() - delta;
            if (horPos < 0)
            {
                horPos = GetPlayerJetController().GetHorizontalPosition() + delta;
            }

            float vertPos =  GetPlayerJetController().GetVerticalPosition() - delta;

            if (vertPos < 0)
            {
                vertPos = GetPlayerJetController().GetVerticalPosition() + delta;
            }

            // The spawn point lies on the anchor point plus dist and the travelled distance along
            // the player's heading. It is then offset sideways and vertically within the player's
            // deviation limits.
            Vector3 position = GetPlayerJetController().anchorPoint.transform.position + playerJet.transform.forward * dist + playerJet.transform.forward * GetDistance();

            position += playerJet.transform.right * Mathf.Lerp(-GetPlayerJetController().MaxHorDeviation, GetPlayerJetController().MaxHorDeviation, horPos);
            position += playerJet.transform.up * Mathf.Lerp(-GetPlayerJetController().MaxVertDeviation, GetPlayerJetController().MaxVertDeviation, vertPos);
            Quaternion rotation = playerJet.transform.rotation;

            // A sphere of radius 3 is swept 1000 units ahead. Any collider tagged Enemy in that
            // lane cancels this spawn and retries in 2 s: a timer at -0.1 becomes 1.9.
            RaycastHit[] hits = Physics.SphereCastAll(position, 3, playerJet.transform.forward, 1000);

            foreach (var h in hits)
            {
                if (h.collider.CompareTag("Enemy"))
                {
                    spawnTimerForward += 2;
                    return;
                }
            }

            int index = UnityEngine.Random.Range(0, forwardAttackerJetPrefabs.Count);
            // LeanPool.Spawn hands back a pooled instance when one is free, so every tuning field
            // is assigned again here.
            var targetPlaneController = LeanPool.Spawn(forwardAttackerJetPrefabs[index], position, rotation);
            targetPlaneController.mode = this.mode;
            targetPlaneController.anchorPoint = GetPlayerJetController().anchorPoint;
            // Forward attackers get half the player's minimum speed, 95% of its acceleration and
            // deceleration, and 60% of its turning rates.
            targetPlaneController.minSpeed = GetPlayerJetController().minSpeed * 0.5f;
            targetPlaneController.maxSpeed = GetPlayerJetController().maxSpeed;
            targetPlaneController.currentSpeed = GetPlayerJetController().currentSpeed;
            targetPlaneController.aceleration = GetPlayerJetController().aceleration * 0.95f;
            targetPlaneController.deceleration = GetPlayerJetController().deceleration * 0.95f;
            targetPlaneController.verticalMobilitySpeed = GetPlayerJetController().verticalMobilitySpeed * 0.6f;
            targetPlaneController.horizontalMobilitySpeed = GetPlayerJetController().horizontalMobilitySpeed * 0.6f;
            targetPlaneController.MaxHorDeviation = GetPlayerJetController().MaxHorDeviation;
            targetPlaneController.MaxVertDeviation = GetPlayerJetController().MaxVertDeviation;
            targetPlaneController.StopHorMove();
            targetPlaneController.StopVertMove();
            targetPlaneController.ReleaseDrossel();

            curForwardEnemiesCount++;

            enemies.Add(targetPlaneController.gameObject);

            // Removes the enemy from the list, then credits the kill only if the player is still
            // alive. The LoosedControl flag chooses both the score value and the message, and it
            // is cleared afterwards so it does not carry into a later death of this instance.
            targetPlaneController.OnEnemyDead += () =>
            {
                enemies.Remove(targetPlaneController.gameObject);

                // Score, bonus popup and message only while the player lives.
                if (!GetPlayerJetController().IsDead)
                {
                    score += targetPlaneController.LoosedControl ? scoreForKillWithMachineGun : scoreForKill;
                    OnBonusScoreReceivedEventCall(targetPlaneController.LoosedControl ? scoreForKillWithMachineGun : scoreForKill);
                    int i = UnityEngine.Random.Range(0, killMessages.Count);
                    OnSpecialMessageReceivedEventCall(targetPlaneController.LoosedControl ? GameModeSpecialEvents.playerAttack : GameModeSpecialEvents.enemyDestroyed);
                }

                targetPlaneController.LoosedControl = false;
            };

            targetPlaneController.OnEnemyDespawn += () =>
            {
                // Lowers the live count without letting it go below zero, and restarts the full
                // spawn interval. List.Remove does nothing if the enemy already left the list on
                // death.
                curForwardEnemiesCount--;
                if (curForwardEnemiesCount < 0)
                {
                    curForwardEnemiesCount = 0;
                }
                spawnTimerForward = spawnTimeForward;

                enemies.Remove(targetPlaneController.gameObject);
            };

            // The prefab must carry EnemyForwardAttackerJetInputController, which is aimed at the
            // player jet.
            targetPlaneController.gameObject.GetComponent<EnemyForwardAttackerJetInputController>().SetTarget(GetPlayerJetController());

            // A successful spawn also restarts the full interval for this role.
            spawnTimerForward = spawnTimeForward;
        }

        void SpawnSideEnemyPlane(float dist, float delta)
        {
            // Side attackers take only a lateral offset, chosen the same way as for forward
            // attackers. Their height stays on the anchor point's line.
            float horPos = GetPlayerJetController().GetHorizontalPosition() - delta;

            if (horPos < 0)
            {
                horPos = GetPlayerJetController().GetHorizontalPosition() + delta;
            }

            Vector3 position = GetPlayerJetController().anchorPoint.transform.position + playerJet.transform.forward * dist + playerJet.transform.forward * GetDistance();

            position += playerJet.transform.right * Mathf.Lerp(-GetPlayerJetController().MaxHorDeviation, GetPlayerJetController().MaxHorDeviation, horPos);
            Quaternion rotation = playerJet.transform.rotation;

            // Same blocked-lane check as forward spawns, over a shorter 500-unit sweep.
            RaycastHit[] hits = Physics.SphereCastAll(position, 3, playerJet.transform.forward, 500);

            foreach (var h in hits)
            {
                if (h.collider.CompareTag("Enemy"))
                {
                    spawnTimerSide += 2;
                    return;
                }
            }

            int index = UnityEngine.Random.Range(0, sideAttackerJetPrefabs.Count);
            var targetPlaneController = LeanPool.Spawn(sideAttackerJetPrefabs[index], position, rotation);
            targetPlaneController.mode = this.mode;
            targetPlaneController.anchorPoint = GetPlayerJetController().anchorPoint;
            // Side attackers match the player's speeds and turning rates, with 90% of its
            // acceleration and deceleration.
            targetPlaneController.minSpeed = GetPlayerJetController().minSpeed;
            targetPlaneController.maxSpeed = GetPlayerJetController().maxSpeed;
            targetPlaneController.currentSpeed = GetPlayerJetController().currentSpeed;
            targetPlaneController.aceleration = GetPlayerJetController().aceleration * 0.9f;
            targetPlaneController.deceleration = GetPlayerJetController().deceleration * 0.9f;
            targetPlaneController.verticalMobilitySpeed = GetPlayerJetController().verticalMobilitySpeed * 1f;
            targetPlaneController.horizontalMobilitySpeed = GetPlayerJetController().horizontalMobilitySpeed * 1f;
            targetPlaneController.MaxHorDeviation = GetPlayerJetController().MaxHorDeviation;
            targetPlaneController.MaxVertDeviation = GetPlayerJetController().MaxVertDeviation;
            targetPlaneController.StopHorMove();
            targetPlaneController.StopVertMove();
            targetPlaneController.ReleaseDrossel();

            curSideEnemiesCount++;

            enemies.Add(targetPlaneController.gameObject);

            targetPlaneController.OnEnemyDead += () =>
            {
                enemies.Remove(targetPlaneController.gameObject);
                // No kill score or messages if the player is already dead.
                if (GetPlayerJetController().IsDead) return;
                score += scoreForKill;
                OnBonusScoreReceivedEventCall(scoreForKill);
                int i = UnityEngine.Random.Range(0, killMessages.Count);
                OnSpecialMessageReceivedEventCall(GameModeSpecialEvents.enemyDestroyed);
            };

            targetPlaneController.OnEnemyDespawn += () =>
            {
                curSideEnemiesCount--;
                if (curSideEnemiesCount < 0)
                {
                    curSideEnemiesCount = 0;
                }
                spawnTimerSide = spawnTimeSide;

                enemies.Remove(targetPlaneController.gameObject);
            };

            targetPlaneController.gameObject.GetComponent<EnemySideAttackerJetInputController>().SetTarget(GetPlayerJetController());

            spawnTimerSide = spawnTimeSide;
        }

        void SpawnBackEnemyPlane(float dist, float delta)
        {
            // delta becomes an absolute lateral target around the centre, 0.5 ± spawnBackDelta,
            // and the sign flips for the next back spawn.
            delta = 0.5f + signBackDelta * delta;
            signBackDelta *= -1;

            // Back attackers spawn on the centre line with no blocked-lane check, and are then
            // steered toward currentHorizontalTargetPosition.
            Vector3 position = GetPlayerJetController().anchorPoint.transform.position + playerJet.transform.forward * dist + playerJet.transform.forward * GetDistance();

            Quaternion rotation = playerJet.transform.rotation;

            int index = UnityEngine.Random.Range(0, backAttackerJetPrefabs.Count);
            var targetPlaneController = LeanPool.Spawn(backAttackerJetPrefabs[index], position, rotation);
            targetPlaneController.mode = this.mode;
            targetPlaneController.anchorPoint = GetPlayerJetController().anchorPoint;
            targetPlaneController.minSpeed = GetPlayerJetController().minSpeed;
            targetPlaneController.maxSpeed = GetPlayerJetController().maxSpeed;
            targetPlaneController.currentSpeed = GetPlayerJetController().currentSpeed;
            // Back attackers copy the player's flight parameters unchanged.
            targetPlaneController.aceleration = GetPlayerJetController().aceleration;
            targetPlaneController.deceleration = GetPlayerJetController().deceleration;
            targetPlaneController.verticalMobilitySpeed = GetPlayerJetController().verticalMobilitySpeed;
            targetPlaneController.horizontalMobilitySpeed = GetPlayerJetController().horizontalMobilitySpeed;
            targetPlaneController.MaxHorDeviation = GetPlayerJetController().MaxHorDeviation;
            targetPlaneController.MaxVertDeviation = GetPlayerJetController().MaxVertDeviation;
            targetPlaneController.StopHorMove();
            targetPlaneController.StopVertMove();
            targetPlaneController.ReleaseDrossel();
            targetPlaneController.currentHorizontalTargetPosition = delta;

            curBackEnemiesCount++;

            enemies.Add(targetPlaneController.gameObject);

            targetPlaneController.OnEnemyDead += () =>
            {
                enemies.Remove(targetPlaneController.gameObject);
                if (GetPlayerJetController().IsDead) return;
                score += scoreForKill;
                OnBonusScoreReceivedEventCall(scoreForKill);
                int i = UnityEngine.Random.Range(0, killMessages.Count);
                OnSpecialMessageReceivedEventCall(GameModeSpecialEvents.enemyDestroyed);
            };

            targetPlaneController.OnEnemyDespawn += () =>
            {
                curBackEnemiesCount--;
                if (curBackEnemiesCount < 0)
                {
                    curBackEnemiesCount = 0;
                }
                spawnTimerBack = spawnTimeBack;

                enemies.Remove(targetPlaneController.gameObject);
            };

            var inputController = targetPlaneController.gameObject.GetComponent<EnemyBackAttackerJetInputController>();

            // Hands the launch time range and enemy missile prefab to the back attacker's input
            // controller.
            inputController.SetTarget(GetPlayerJetController(), minEnemyRocketLaunchTime, maxEnemyRocketLaunchTime, true, enemyMissile);
            // Each missile the attacker launches is tracked in missiles until its OnMissileDestroy
            // event removes it.
            inputController.LaunchMissile += (mis) =>
            {
                missiles.Add(mis.gameObject);
                mis.OnMissileDestroy += () =>
                {
                    missiles.Remove(mis.gameObject);
                };
            };

            spawnTimerBack = spawnTimeBack;
        }

        public override List<Rewards> GetRewardsForGame()
        {
            // A single reward whose coins are 40% of the score, truncated: a score of 1234 gives
            // 493 coins.
            return new List<Rewards>()
            {
                new Rewards("Score", score.ToString(), (int)(score * 0.4f))
            };
        }

        /// <summary>
        /// Credits every reward's coins and reports the raw score. GameOver and ExitGame call this
        /// only while isPlaying is true, so it runs once per round.
        /// </summary>
        void AddRewardsToPlayer()
        {
            var r = GetRewardsForGame();
            foreach (var reward in r)
            {
                Managers.playerManager.AddCoins(reward.coins);
            }

            Managers.achievementsManager.ReportScore(score);
        }
    }
