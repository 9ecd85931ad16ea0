/*
 * Exposes an inspector-set player spawn Transform as a read-only property.
 */
using UnityEngine;

public class AbstractGameEnvironment : MonoBehaviour
{
    [SerializeField]
    private Transform _playerSpawnPosition;

    public Transform playerSpawnPosition { get => _playerSpawnPosition; }
}
