using System.Collections.Generic;
using UnityEngine;

// PLACEHOLDER (issue 5): the jets, enemies, missiles, ring, camera and colliders as prefabs.
public static class FlightPrefabs
{
    public static Dictionary<Jets, GameObject> jets;
    public static GameObject camera;
    public static GameObject destroyCollider;
    public static GameObject flaresCollider;
    public static GameObject machineGun;
    public static List<EnemyJetController> traffic;
    public static EnemyJetController forwardAttacker;
    public static EnemyJetController sideAttacker;
    public static EnemyJetController backAttacker;
    public static GameObject playerMissile;
    public static GameObject enemyMissile;
    public static AirRingController airRing;

    public static void Create()
    {
        jets = new Dictionary<Jets, GameObject>();
        traffic = new List<EnemyJetController>();
    }
}
