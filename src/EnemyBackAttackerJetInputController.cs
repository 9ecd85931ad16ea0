using System;
using System.Collections;
using Lean;
using UnityEngine;

/// <summary>
/// This enemy follows behind the player in its own lane and, when told to, launches an enemy
/// missile at the player after a random time between the min and max launch times, again and
/// again while it is alive.
/// </summary>
[RequireComponent(typeof(EnemyJetController))]
public class EnemyBackAttackerJetInputController : MonoBehaviour
{
    /// <summary>
    /// Raised for each missile launched. Its handlers belong to one use of the pooled jet (the game
    /// mode subscribes after each spawn), so a new spawn drops them.
    /// </summary>
    public event Action<EnemyMissile> LaunchMissile = (a) => { };

    /// <summary>
    /// Distance behind the player's plane that the jet holds, in units.
    /// </summary>
    [SerializeField] private float followDistance = 200f;
    /// <summary>
    /// Largest speed difference to the player, used to close or open the gap.
    /// </summary>
    [SerializeField] private float maxSpeedBonus = 20f;

    private EnemyJetController jetController;
    private PlayerJetController target;

    void Awake()
    {
        jetController = GetComponent<EnemyJetController>();
        jetController.OnEnemySpawn += OnEnemySpawn;
    }

    /// <summary>
    /// The jet flies behind the player, where the destroy collider is, so it never reacts to it.
    /// </summary>
    void OnEnemySpawn()
    {
        jetController.OnEnemyDead += OnEnemyGone;
        jetController.OnEnemyDespawn += OnEnemyGone;
        LaunchMissile = (a) => { };
        jetController.destroyerReact = false;
        enabled = true;
    }

    void Update()
    {
        if (target == null) return;

        var distance = new Plane(target.transform.forward, target.transform.position).GetDistanceToPoint(transform.position);
        jetController.currentSpeedDirect = target.currentSpeed + Mathf.Clamp(-followDistance - distance, -maxSpeedBonus, maxSpeedBonus);
    }

    void OnEnemyGone()
    {
        // Stopping the coroutines ends the launches.
        StopAllCoroutines();
        enabled = false;
    }

    public void SetTarget(PlayerJetController target, int minLaunchTime, int maxLaunchTime, bool launchMissiles, GameObject missilePrefab)
    {
        this.target = target;
        if (launchMissiles)
        {
            StartCoroutine(LaunchCoroutine(minLaunchTime, maxLaunchTime, missilePrefab));
        }
    }

    IEnumerator LaunchCoroutine(float minLaunchTime, float maxLaunchTime, GameObject missilePrefab)
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(minLaunchTime, maxLaunchTime));

            var missile = LeanPool.Spawn(missilePrefab, transform.position, transform.rotation).GetComponent<EnemyMissile>();
            missile.SetTarget(target);
            LaunchMissile(missile);
        }
    }
}
