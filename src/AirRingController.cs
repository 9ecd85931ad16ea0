using System;
using Lean;
using UnityEngine;

/// <summary>
/// A pooled ring to fly through. Its child trigger, tagged "Ring", is what the player passes (the
/// player's side counts the pass); the ring goes back to the pool once the player went through it
/// or left it behind, and raises OnAirRingDespawn each time.
/// </summary>
public class AirRingController : MonoBehaviour
{
    /// <summary>
    /// Its handlers belong to one use of the pooled ring (the game mode subscribes on each spawn),
    /// so a new spawn drops them.
    /// </summary>
    public event Action OnAirRingDespawn = () => { };

    /// <summary>
    /// How far behind the player's plane a missed ring goes, in units.
    /// </summary>
    [SerializeField] private float leftBehindDistance = 100f;

    private Transform player;
    private bool passed;

    void Update()
    {
        if (player == null)
        {
            var playerObject = GameObject.FindGameObjectWithTag("Player");
            if (playerObject == null) return;
            player = playerObject.transform;
        }

        if (passed || new Plane(player.forward, player.position).GetDistanceToPoint(transform.position) < -leftBehindDistance)
        {
            LeanPool.Despawn(gameObject);
        }
    }

    /// <summary>
    /// The child trigger's messages come here through the ring's Rigidbody.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            passed = true;
        }
    }

    void OnSpawn()
    {
        passed = false;
        OnAirRingDespawn = () => { };
    }

    void OnDespawn()
    {
        OnAirRingDespawn();
    }
}
