using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The player's side as prefabs: the jets, the chase camera, the destroy and flares colliders, the
/// machine gun and the player's missile. Tags: "Player", "CameraHolder", "Destroyer", "Flares",
/// "PlayerMissile".
/// </summary>
public static class FlightPrefabs
{
    public static Dictionary<Jets, GameObject> jets;
    public static GameObject camera;
    public static GameObject destroyCollider;
    public static GameObject flaresCollider;
    public static GameObject machineGun;
    public static GameObject playerMissile;

    public static void Create()
    {
        // Made first: MakeJet reads playerMissile's PlayerMissile component, so every jet must be
        // built after it.
        playerMissile = Engine.Asset(MakeMissile);
        // This gun has no parent and stays at the root; each jet builds its own gun under itself.
        machineGun = Engine.Asset(() => MakeGun(null));
        // The destroy and flares colliders are parented to the jet: each has its own Rigidbody so
        // that they stay apart from the jet's body and its trigger messages.
        destroyCollider = Engine.Asset(() => MakeTrigger("destroyCollider", "Destroyer", new Vector3(400, 200, 20), Vector3.zero));
        // A 30×30×40 box whose center sits 15 units along -z from its object; the destroy box is
        // centered on its object.
        flaresCollider = Engine.Asset(() => MakeTrigger("flaresCollider", "Flares", new Vector3(30, 30, 40), new Vector3(0, 0, -15)));
        camera = Engine.Asset(MakeCamera);
        // One prefab per Jets value. A jet left out here gets no entry in the list that
        // StartupScene hands to GameInstancesManager.
        jets = new Dictionary<Jets, GameObject>
        {
            // max km/h, min km/h, acceleration g, deceleration g, mobility vert/hor, loop, flares
            { Jets.F_16, Engine.Asset(() => MakeJet(Jets.F_16, 2120, 250, 4.0f, 3.0f, 14, 18, true, true)) },
            { Jets.MiG_29, Engine.Asset(() => MakeJet(Jets.MiG_29, 2400, 260, 4.5f, 3.2f, 15, 19, false, false)) },
            { Jets.Su_27, Engine.Asset(() => MakeJet(Jets.Su_27, 2500, 280, 4.2f, 3.0f, 16, 20, true, false)) },
            { Jets.F_22, Engine.Asset(() => MakeJet(Jets.F_22, 2410, 240, 5.0f, 3.5f, 18, 22, true, true)) },
        };
    }

    /// <summary>
    /// The jet's trigger hit box is 4 wide, 1.5 high and 6 long. The strings given to Make.Set name
    /// fields of the components, so they must follow any rename.
    /// </summary>
    static GameObject MakeJet(Jets type, int maxKmh, int minKmh, float aceleration, float deceleration, float mobilityVert, float mobilityHor, bool haveLoop, bool haveFlares)
    {
        var root = Make.Object(type.ToString());
        root.tag = "Player";
        var hitBox = root.AddComponent<BoxCollider>();
        hitBox.isTrigger = true;
        hitBox.size = new Vector3(4, 1.5f, 6);
        root.AddComponent<Rigidbody>();

        var config = root.AddComponent<JetConfigurator>();
        Make.Set(config, "jetName", type.GetName());
        Make.Set(config, "maxSpeedKmh", maxKmh);
        Make.Set(config, "minSpeedKmh", minKmh);
        Make.Set(config, "aceleration", aceleration);
        Make.Set(config, "deceleration", deceleration);
        Make.Set(config, "mobilityVert", mobilityVert);
        Make.Set(config, "mobilityHor", mobilityHor);
        Make.Set(config, "haveLoop", haveLoop);
        Make.Set(config, "haveFlares", haveFlares);

        var controller = root.AddComponent<PlayerJetController>();
        controller.minLoopSpeed = 150; // 1500 km/h
        // Needs playerMissile to be built already, and Create does that before any jet.
        Make.Set(controller, "missilePrefab", playerMissile.GetComponent<PlayerMissile>());
        // The game modes enable the input when the player gets control.
        root.AddComponent<PlayerJetInputController>().enabled = false;

        // The model faces back in its own file: turned about y to fly forward, as the animation
        // (inverse = false) expects.
        var model = Make.Object("jet", root.transform);
        model.transform.localEulerAngles = new Vector3(0, 180, 0);
        var animation = root.AddComponent<SimplePlayerJetAnimation>();
        animation.jet = model.transform;
        animation.trailMaterial = new Material();
        animation.jetBursts = new List<ParticleSystem> { Make.Add<ParticleSystem>("jetBurst", model.transform) };
        animation.flares = new List<ParticleSystem> { Make.Add<ParticleSystem>("flares", model.transform) };
        animation.deadEffect = Make.Object("deadEffect", root.transform);

        var sounds = root.AddComponent<PlayerJetSounds>();
        var engine = root.AddComponent<AudioSource>();
        // A clip of one sample and one channel at 44100 Hz, not streamed.
        engine.clip = AudioClip.Create("engine", 1, 1, 44100, false);
        Make.Set(sounds, "engine", engine);
        Make.Set(sounds, "alarm", root.AddComponent<AudioSource>());
        Make.Set(sounds, "missileApproach", AudioClip.Create("missileApproach", 1, 1, 44100, false));

        // Unlike the root gun, this one sits 3 units along z under the jet and starts inactive.
        var gun = MakeGun(root.transform);
        gun.transform.localPosition = new Vector3(0, 0, 3);
        gun.SetActive(false);
        Make.Set(controller, "machineGun", gun);
        return root;
    }

    static GameObject MakeGun(Transform parent)
    {
        // Forty shots spaced 0.1 apart empty the magazine over 40 × 0.1 = 4, in the same units as
        // reloadtime (3).
        var gun = Make.Add<MachineGun>("machineGun", parent);
        gun.damage = 25;
        gun.intershoot = 0.1f;
        gun.reloadtime = 3;
        gun.Magazine = 40;
        gun.particleSystems = new[] { Make.Add<ParticleSystem>("tracers", gun.transform) };
        var sound = gun.gameObject.AddComponent<AudioSource>();
        sound.clip = AudioClip.Create("machineGun", 1, 1, 44100, false);
        sound.loop = true;
        return gun.gameObject;
    }

    /// <summary>
    /// The trigger capsule lies along z (direction 2) and is 1 wide and 3 long. The explosion
    /// starts inactive.
    /// </summary>
    static GameObject MakeMissile()
    {
        var missile = Make.Add<PlayerMissile>("playerMissile");
        missile.tag = "PlayerMissile";
        var capsule = missile.gameObject.AddComponent<CapsuleCollider>();
        capsule.isTrigger = true;
        capsule.radius = 0.5f;
        capsule.height = 3;
        capsule.direction = 2;
        missile.gameObject.AddComponent<MeshRenderer>();
        missile.gameObject.AddComponent<Rigidbody>();
        missile.fire = Make.Object("fire", missile.transform);
        missile.smoke = Make.Object("smoke", missile.transform);
        missile.explosion = Make.Object("explosion", missile.transform, false);
        return missile.gameObject;
    }

    /// <summary>
    /// A trigger box with the given size and center, tagged so it can be found, with a Rigidbody of
    /// its own.
    /// </summary>
    static GameObject MakeTrigger(string name, string tag, Vector3 size, Vector3 center)
    {
        var box = Make.Add<BoxCollider>(name);
        box.tag = tag;
        box.isTrigger = true;
        box.size = size;
        box.center = center;
        box.gameObject.AddComponent<Rigidbody>();
        return box.gameObject;
    }

    /// <summary>
    /// Both cameras sit 3 units up in the holder; only the main camera gets blur and shake.
    /// </summary>
    static GameObject MakeCamera()
    {
        var holder = Make.Add<PlayerJetCamera>("camera");
        holder.tag = "CameraHolder";
        holder.jetRenderCamera = Make.Add<Camera>("jetRenderCamera", holder.transform);
        holder.mainCamera = Make.Add<Camera>("mainCamera", holder.transform);
        holder.mainCamera.gameObject.AddComponent<MotionBlur>();
        holder.mainCamera.gameObject.AddComponent<CameraShake>();
        holder.jetRenderCamera.transform.localPosition = holder.mainCamera.transform.localPosition = new Vector3(0, 3, 0);
        return holder.gameObject;
    }
}
