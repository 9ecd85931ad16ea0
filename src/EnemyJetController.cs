using System;
using Lean;
using UnityEngine;

/// <summary>
/// An enemy jet on the shared flight model, spawned and despawned by LeanPool. Each spawn starts a
/// new use: full health, alive, reacting to the player's destroy collider. The handlers of
/// OnEnemySpawn and OnDamageTaken are subscribed once, in Awake, and stay; those of OnEnemyDead and
/// OnEnemyDespawn are subscribed on each spawn by their callers, so they belong to one use and are
/// dropped when the next one starts. The jet dies once (from a missile, a collision with the
/// player or zero health), then goes back to the pool after despawnDelay seconds.
/// </summary>
public class EnemyJetController : AbstractJetController
{
    public event Action OnEnemySpawn = () => { };
    public event Action OnEnemyDead = () => { };
    public event Action OnEnemyDespawn = () => { };
    public event Action OnDamageTaken = () => { };

    public GameModes mode;
    public PlaneInputController.TrajectoryType type;

    /// <summary>
    /// A speed set from outside: it becomes currentSpeed on the next update and is then cleared, so
    /// the throttle takes over again once nobody sets it.
    /// </summary>
    public float currentSpeedDirect;

    /// <summary>
    /// While true, entering the player's destroy collider (behind the player jet) despawns the jet.
    /// </summary>
    public bool destroyerReact = true;

    [SerializeField] private float despawnDelay = 3f;

    private float health = 100f;
    private bool isDead;

    /// <summary>
    /// The machine gun subtracts from it. Each change raises OnDamageTaken; at zero the jet loses
    /// control and dies in its next update, not inside the gun's loop over its targets (the death
    /// handlers remove the jet from that list).
    /// </summary>
    public float Health
    {
        get { return health; }
        set
        {
            if (isDead || health <= 0f) return;
            health = Mathf.Max(0f, value);
            OnDamageTaken();
            if (health <= 0f)
            {
                LoosedControl = true;
            }
        }
    }

    /// <summary>
    /// True when the jet lost control by losing all its health, i.e. killed by the machine gun.
    /// </summary>
    public bool LoosedControl { get; set; }

    /// <summary>
    /// Straight ahead only: without a corridor the jet never moves across its heading.
    /// </summary>
    public void ForwardOnly()
    {
        anchorPoint = null;
    }

    protected override void Update()
    {
        if (!isDead && health <= 0f)
        {
            Die();
        }

        if (currentSpeedDirect > 0f)
        {
            currentSpeed = currentSpeedDirect;
            currentSpeedDirect = 0f;
        }

        if (isDead)
        {
            // Out of control: no more moves across the corridor.
            currentHorizontalMobilitySpeed = 0f;
            currentVerticalMobilitySpeed = 0f;
        }
        else
        {
            currentHorizontalMobilitySpeed = horizontalMobilitySpeed;
            currentVerticalMobilitySpeed = verticalMobilitySpeed;
        }

        base.Update();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Destroyer"))
        {
            if (destroyerReact)
            {
                LeanPool.Despawn(gameObject);
            }
        }
        else if (other.CompareTag("PlayerMissile") || other.CompareTag("EnemyMissile")
            || other.CompareTag("Player") && other.GetComponentInParent<PlayerJetController>().curAerobatic == null)
        {
            // A player in the middle of an aerobatic manoeuvre is not hit, as with enemy missiles.
            Die();
        }
    }

    private void Die()
    {
        if (isDead) return;
        isDead = true;
        currentSpeedDirect = 0f;
        // The wreck hits nothing more and takes no more fire.
        SetCollidersEnabled(false);
        OnEnemyDead();
        LeanPool.Despawn(gameObject, despawnDelay);
    }

    private void SetCollidersEnabled(bool on)
    {
        foreach (var col in GetComponents<Collider>())
        {
            col.enabled = on;
        }
    }

    private void OnSpawn()
    {
        health = 100f;
        isDead = false;
        LoosedControl = false;
        destroyerReact = true;
        currentSpeedDirect = 0f;
        SetCollidersEnabled(true);

        OnEnemyDead = () => { };
        OnEnemyDespawn = () => { };
        OnEnemySpawn();
    }

    private void OnDespawn()
    {
        OnEnemyDespawn();
    }
}
