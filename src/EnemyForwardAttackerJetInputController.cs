using UnityEngine;

/// <summary>
/// This enemy comes from behind in a lane beside the player's, overtakes, then moves into the
/// player's lane and holds a distance ahead, in reach of the machine gun and the missiles.
/// </summary>
[RequireComponent(typeof(EnemyJetController))]
public class EnemyForwardAttackerJetInputController : MonoBehaviour
{
    /// <summary>
    /// Distance ahead of the player's plane that the jet holds, in units.
    /// </summary>
    [SerializeField] private float holdDistance = 80f;
    /// <summary>
    /// Largest speed difference to the player, used to close or open the gap.
    /// </summary>
    [SerializeField] private float maxSpeedBonus = 20f;
    /// <summary>
    /// The jet keeps its own lane until it is this far ahead, so it does not cut into the player.
    /// </summary>
    [SerializeField] private float laneChangeDistance = 30f;

    private EnemyJetController jetController;
    private PlayerJetController target;

    void Awake()
    {
        jetController = GetComponent<EnemyJetController>();
        jetController.OnEnemySpawn += OnEnemySpawn;
    }

    /// <summary>
    /// The jet spawns behind the player, where the destroy collider is: it reacts to it only once
    /// it has got ahead.
    /// </summary>
    void OnEnemySpawn()
    {
        jetController.OnEnemyDead += OnEnemyGone;
        jetController.OnEnemyDespawn += OnEnemyGone;
        jetController.destroyerReact = false;
        enabled = true;
    }

    void Update()
    {
        if (target == null) return;

        // Signed distance along the player's forward axis: negative while behind.
        var distance = new Plane(target.transform.forward, target.transform.position).GetDistanceToPoint(transform.position);

        // The speed bonus is the gap to the hold distance, up to maxSpeedBonus either way: 10
        // units short of it gives the player's speed plus 10.
        jetController.currentSpeedDirect = target.currentSpeed + Mathf.Clamp(holdDistance - distance, -maxSpeedBonus, maxSpeedBonus);

        if (distance > 0)
        {
            jetController.destroyerReact = true;
        }

        if (distance > laneChangeDistance)
        {
            jetController.currentHorizontalTargetPosition = target.GetHorizontalPosition();
            jetController.currentVerticalTargetPosition = target.GetVerticalPosition();
        }
    }

    void OnEnemyGone()
    {
        enabled = false;
    }

    public void SetTarget(PlayerJetController target)
    {
        this.target = target;
    }
}
