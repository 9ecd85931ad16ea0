using System.Collections.Generic;
using UnityEngine;

// PLACEHOLDER (issue 5, enemy side): the traffic planes, the attackers, the pursuit target, the
// enemy missile and the air ring as prefabs.
public static class EnemyPrefabs
{
    /// <summary>
    /// One traffic plane of each PlaneInputController.TrajectoryType, in the enum's order.
    /// </summary>
    public static List<EnemyJetController> traffic;
    public static EnemyJetController pursuitTarget;
    public static EnemyJetController forwardAttacker;
    public static EnemyJetController sideAttacker;
    public static EnemyJetController backAttacker;
    public static GameObject enemyMissile;
    public static AirRingController airRing;

    public static void Create()
    {
        traffic = new List<EnemyJetController>();
    }
}
