using System;
using UnityEngine;

// PLACEHOLDER (issue 5)
[RequireComponent(typeof(EnemyJetController))]
public class EnemyBackAttackerJetInputController : MonoBehaviour
{
    public event Action<EnemyMissile> LaunchMissile = (a) => { };

    public void SetTarget(PlayerJetController target, int minLaunchTime, int maxLaunchTime, bool launchMissiles, GameObject missilePrefab) { }
}
