using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemies' side as prefabs: the traffic planes, the pursuit target, the three attackers, the
/// enemy missile and the air ring. No art: empty children stand for models and effects.
/// </summary>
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
        foreach (PlaneInputController.TrajectoryType type in Enum.GetValues(typeof(PlaneInputController.TrajectoryType)))
        {
            traffic.Add(Engine.Asset(() => Traffic(type.ToString(), type)));
        }
        pursuitTarget = Engine.Asset(() =>
        {
            // Flies at full throttle: PursuitGameMode gives it 90% of the player's performance.
            var jet = Jet("pursuitTarget");
            jet.currentDrosselPosition = 1f;
            return jet;
        });
        forwardAttacker = Engine.Asset(() => Attacker<EnemyForwardAttackerJetInputController>("forwardAttacker"));
        sideAttacker = Engine.Asset(() =>
        {
            var jet = Attacker<EnemySideAttackerJetInputController>("sideAttacker");
            var side = jet.GetComponent<EnemySideAttackerJetInputController>();
            Make.Set(side, "pilotAudio", Make.Add<AudioSource>("pilotAudio", jet.transform));
            Make.Set(side, "ruPilot", AudioClip.Create("ruPilot", 1, 1, 44100, false));
            Make.Set(side, "enPilot", AudioClip.Create("enPilot", 1, 1, 44100, false));
            return jet;
        });
        backAttacker = Engine.Asset(() => Attacker<EnemyBackAttackerJetInputController>("backAttacker"));
        enemyMissile = Engine.Asset(Missile);
        airRing = Engine.Asset(Ring);
    }

    /// <summary>
    /// A jet tagged "Enemy" with its trigger box, Rigidbody, controller and animation.
    /// </summary>
    private static EnemyJetController Jet(string name)
    {
        var go = Make.Object(name);
        go.tag = "Enemy";
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(8, 3, 12);
        go.AddComponent<Rigidbody>();
        var jet = go.AddComponent<EnemyJetController>();
        var animation = go.AddComponent<SimpleEnemyJetAnimation>();
        // The model turned about y, as the player's (see FlightPrefabs).
        animation.jet = Make.Object("jet", go.transform).transform;
        animation.jet.localEulerAngles = new Vector3(0, 180, 0);
        animation.trailMaterial = new Material();
        animation.jetBursts = new List<ParticleSystem> { Make.Add<ParticleSystem>("jetBurst", animation.jet) };
        animation.smokes = new List<ParticleSystem> { Make.Add<ParticleSystem>("smoke", go.transform, false) };
        animation.deadEffect = Make.Object("deadEffect", go.transform, false);
        return jet;
    }

    private static EnemyJetController Traffic(string name, PlaneInputController.TrajectoryType type)
    {
        var jet = Jet(name);
        jet.type = type;
        var input = jet.gameObject.AddComponent<PlaneInputController>();
        input.type = type;
        Make.Set(input, "patrolAmplitude", 10f);
        return jet;
    }

    private static EnemyJetController Attacker<T>(string name) where T : Component
    {
        var jet = Jet(name);
        jet.gameObject.AddComponent<T>();
        return jet;
    }

    private static GameObject Missile()
    {
        var go = Make.Object("enemyMissile");
        go.tag = "EnemyMissile";
        var capsule = go.AddComponent<CapsuleCollider>();
        capsule.isTrigger = true;
        capsule.direction = 2;
        capsule.height = 3;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<AudioSource>();
        var missile = go.AddComponent<EnemyMissile>();
        missile.fire = Make.Object("fire", go.transform);
        missile.smoke = Make.Object("smoke", go.transform);
        missile.explosion = Make.Object("explosion", go.transform, false);
        return go;
    }

    /// <summary>
    /// The ring and its pass-through trigger "Ring"; the Rigidbody makes the trigger's messages
    /// reach the ring's script.
    /// </summary>
    private static AirRingController Ring()
    {
        var go = Make.Object("airRing");
        go.AddComponent<Rigidbody>();
        var ring = Make.Add<BoxCollider>("Ring", go.transform);
        ring.gameObject.tag = "Ring";
        ring.isTrigger = true;
        ring.size = new Vector3(16, 16, 4);
        return go.AddComponent<AirRingController>();
    }
}
