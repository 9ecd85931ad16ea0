using System;
using System.Collections;
using System.Collections.Generic;
using Lean;
using UnityEngine;

/// <summary>
/// The player's jet: the shared flight model with the values of its JetConfigurator (upgrades
/// included), read in Start because the upgrades are set right after Instantiate. It dies on
/// hitting an enemy, the ground or an enemy missile unless an aerobatic runs, and reports close
/// flights, dodged missiles, aerobatics and flares.
/// </summary>
public class PlayerJetController : AbstractJetController
{
    public event Action OnPlayerDead = () => { };
    public event Action OnCloseFlight = () => { };
    public event Action OnMissileDodge = () => { };
    public event Action OnStartFlares = () => { };
    public event Action OnEndFlares = () => { };
    public event Action<AerobaticDescription> OnStartAerobatic = (a) => { };
    public event Action<AerobaticDescription> OnEndAerobatic = (a) => { };

    /// <summary>
    /// The running aerobatic, null when none.
    /// </summary>
    public AerobaticDescription curAerobatic { get; private set; }
    public bool IsDead { get; private set; }
    public GameObject destroyCollider;
    public GameObject flaresCollider;

    /// <summary>
    /// The loop needs at least this speed, in units per second.
    /// </summary>
    public float minLoopSpeed = 150f;
    [SerializeField] private float barrelRollTime = 1.5f;
    [SerializeField] private float loopTime = 3f;
    [SerializeField] private float flaresTime = 2f;
    [SerializeField] private float flaresReloadTime = 10f;
    [SerializeField] private float missileReloadTime = 5f;
    [SerializeField] private PlayerMissile missilePrefab;

    /// <summary>
    /// The machine gun child, inactive in the prefab: it needs this controller, which the hangar's
    /// copy loses, so only a flying jet turns it on.
    /// </summary>
    [SerializeField] private GameObject machineGun;

    /// <summary>
    /// An enemy crossing the jet's plane from ahead to behind at most this far to each side (and
    /// up or down) is a close flight.
    /// </summary>
    [SerializeField] private float closeFlightDistance = 10f;

    private JetConfigurator config;
    private CameraShake cameraShake;
    private float flaresReadyTime;
    private float missileReadyTime;
    private HashSet<EnemyJetController> enemiesAhead = new HashSet<EnemyJetController>();
    private HashSet<EnemyMissile> missilesBehind = new HashSet<EnemyMissile>();

    void Awake()
    {
        config = GetComponent<JetConfigurator>();
    }

    void Start()
    {
        minSpeed = config.GetMinSpeedUnitPerSeconds();
        maxSpeed = config.GetMaxSpeedUnitPerSeconds();
        aceleration = config.GetAcelerationUnitPerQuadSeconds();
        deceleration = config.GetDecelerationUnitPerQuadSeconds();
        // A move ordered before Start (the modes' VertMove) keeps its share of the new mobility.
        currentHorizontalMobilitySpeed *= config.GetMobilityHor() / horizontalMobilitySpeed;
        currentVerticalMobilitySpeed *= config.GetMobilityVert() / verticalMobilitySpeed;
        horizontalMobilitySpeed = config.GetMobilityHor();
        verticalMobilitySpeed = config.GetMobilityVert();
        currentSpeed = minSpeed;

        anchorPoint = new GameObject("anchorPoint");
        anchorPoint.transform.position = transform.position;
        anchorPoint.transform.rotation = transform.rotation;
        if (machineGun != null) machineGun.SetActive(true);
    }

    protected override void Update()
    {
        if (IsDead) return;
        base.Update();

        var inverse = Quaternion.Inverse(transform.rotation);
        var ahead = new HashSet<EnemyJetController>();
        foreach (var enemy in FindObjectsOfType<EnemyJetController>())
        {
            Vector3 local = inverse * (enemy.transform.position - transform.position);
            if (local.z > 0)
            {
                ahead.Add(enemy);
            }
            else if (enemiesAhead.Contains(enemy) && Mathf.Abs(local.x) < closeFlightDistance && Mathf.Abs(local.y) < closeFlightDistance)
            {
                OnCloseFlight();
            }
        }
        enemiesAhead = ahead;

        // A missile dodged: it was behind (or beside) the jet and is now more than 1 unit ahead,
        // where EnemyMissile loses control.
        var behind = new HashSet<EnemyMissile>();
        foreach (var missile in FindObjectsOfType<EnemyMissile>())
        {
            float distance = Vector3.Dot(missile.transform.position - transform.position, transform.forward);
            if (distance <= 1f)
            {
                behind.Add(missile);
            }
            else if (missilesBehind.Contains(missile))
            {
                OnMissileDodge();
                if (cameraShake != null) cameraShake.Shake(0.3f, 0.3f);
            }
        }
        missilesBehind = behind;
    }

    void OnTriggerEnter(Collider other)
    {
        if (IsDead) return;
        if (other.CompareTag("Ring"))
        {
            OnCloseFlight();
        }
        else if (curAerobatic == null && (other.CompareTag("Enemy") || other.CompareTag("Ground") || other.CompareTag("EnemyMissile")))
        {
            IsDead = true;
            OnPlayerDead();
        }
    }

    /// <summary>
    /// The camera the game mode attached: a missile that passes the jet shakes it.
    /// </summary>
    public void InitCams(Transform cam)
    {
        cameraShake = cam.GetComponentInChildren<CameraShake>();
    }

    public void BarrelRoll()
    {
        if (!IsDead && curAerobatic == null)
        {
            StartCoroutine(Aerobatic(new AerobaticDescription(Aerobatics.BarrelRoll, barrelRollTime)));
        }
    }

    public void Loop()
    {
        if (!IsDead && curAerobatic == null && config.HaveLoop() && currentSpeed >= minLoopSpeed)
        {
            StartCoroutine(Aerobatic(new AerobaticDescription(Aerobatics.Loop, loopTime)));
        }
    }

    IEnumerator Aerobatic(AerobaticDescription aerobatic)
    {
        curAerobatic = aerobatic;
        OnStartAerobatic(aerobatic);
        yield return new WaitForSeconds(aerobatic.time);
        curAerobatic = null;
        OnEndAerobatic(aerobatic);
    }

    /// <summary>
    /// The flares collider (which enemy missiles hit instead of the jet) is active for flaresTime;
    /// the next flares come flaresReloadTime after these.
    /// </summary>
    public void Flares()
    {
        if (!IsDead && config.HaveFlares() && Time.time >= flaresReadyTime)
        {
            flaresReadyTime = Time.time + flaresReloadTime;
            StartCoroutine(FlaresCoroutine());
        }
    }

    IEnumerator FlaresCoroutine()
    {
        // Only Survival, where enemies launch missiles, gives the jet a flares collider.
        if (flaresCollider != null) flaresCollider.SetActive(true);
        OnStartFlares();
        yield return new WaitForSeconds(flaresTime);
        if (flaresCollider != null) flaresCollider.SetActive(false);
        OnEndFlares();
    }

    /// <summary>
    /// Launches a missile at the nearest enemy ahead; nothing without one. The next missile comes
    /// missileReloadTime later.
    /// </summary>
    public void LaunchMissile()
    {
        if (IsDead || Time.time < missileReadyTime) return;

        EnemyJetController target = null;
        float nearest = float.MaxValue;
        foreach (var enemy in FindObjectsOfType<EnemyJetController>())
        {
            Vector3 toEnemy = enemy.transform.position - transform.position;
            if (Vector3.Dot(toEnemy, transform.forward) > 0 && toEnemy.sqrMagnitude < nearest)
            {
                nearest = toEnemy.sqrMagnitude;
                target = enemy;
            }
        }
        if (target == null) return;

        missileReadyTime = Time.time + missileReloadTime;
        var missile = LeanPool.Spawn(missilePrefab, transform.position, transform.rotation);
        missile.SetTarget(target, currentSpeed, aceleration * 2, maxSpeed * 1.5f);
    }

    void OnDestroy()
    {
        if (anchorPoint != null) Destroy(anchorPoint);
    }
}
