using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// Jobs 23-25, 27 and 28, the player's side: the jet flown in a game started from the hangar, its
/// aerobatics, flares and weapons, the chase camera and the animations; then the rules they rest on.
/// </summary>
public class FlightTests
{
    private static PlayerJetController Jet { get { return Object.FindObjectOfType<PlayerJetController>(); } }

    /// <summary>
    /// A game of the mode with the jet, by a player who has seen the tutorials, run until the player
    /// has control. setUp runs in the hangar before the start.
    /// </summary>
    private static PlayerJetController Game(string modeToggle, Jets jet = Jets.F_16, System.Action setUp = null)
    {
        Play.ToHangar();
        foreach (var key in new[] { TutorialPanel.LAUNCH_MISSILE_TUTORIAL, TutorialPanel.RADAR_TUTORIAL, TutorialPanel.BARREL_ROLL_TUTORIAL, TutorialPanel.LOOP_TUTORIAL, TutorialPanel.FLARES_TUTORIAL })
        {
            PlayerPrefs.SetInt(key, 1);
        }
        if (!Managers.playerManager.GetAvailableJets().Contains(jet)) Managers.playerManager.AddJet(jet);
        Managers.playerManager.selectedJet = jet;
        if (setUp != null) setUp();
        Play.Run("click startGameButton", "toggle " + modeToggle, "click startButton", "wait 7");
        return Jet;
    }

    /// <summary>
    /// A traffic game, the jet moved out of the line where the first plane comes.
    /// </summary>
    private static PlayerJetController TrafficGame()
    {
        var jet = Game("trafficToggle");
        Play.Run("axis Horizontal 1", "wait 1", "axis Horizontal 0");
        return jet;
    }

    /// <summary>
    /// Runs frames until the condition holds, for at most the given seconds.
    /// </summary>
    private static void Until(System.Func<bool> condition, float seconds = 30)
    {
        for (int frames = (int)(seconds * 60); !condition() && frames > 0; frames--) Engine.Step();
        Assert.True(condition());
    }

    /// <summary>
    /// A live enemy of the game put at the jet's position plus offset (in the jet's axes), heading
    /// as the jet turned by turn degrees; with no offset, a collision in the next frame.
    /// </summary>
    private static EnemyJetController Place(PlayerJetController jet, Vector3 offset = default(Vector3), float turn = 0)
    {
        Until(() => Object.FindObjectsOfType<EnemyJetController>().Any(e => e.GetComponent<Collider>().enabled));
        var enemy = Object.FindObjectsOfType<EnemyJetController>().First(e => e.GetComponent<Collider>().enabled);
        enemy.transform.rotation = jet.transform.rotation * Quaternion.Euler(0, turn, 0);
        enemy.transform.position = jet.transform.position + jet.transform.rotation * offset;
        Engine.Step();
        return enemy;
    }

    /// <summary>
    /// Runs a frame; the missile moves along its nose as it pointed at the frame's start.
    /// </summary>
    private static void FliesAhead(Transform missile)
    {
        var from = missile.position;
        var ahead = missile.forward;
        Engine.Step();
        var moved = missile.position - from;
        Assert.Equal(moved.magnitude, Vector3.Dot(moved, ahead), moved.magnitude * 0.001f);
    }

    private static float Signed(float angle) { return GeometryUtils.Angle360ToSigned180(angle); }

    [Fact]
    public void SteeringMovesTheJetWithinItsCorridorAtItsConfiguredSpeed()
    {
        var jet = Game("airRingsToggle", Jets.F_16, () => Managers.playerManager.SetJetUpgrades(Jets.F_16, new JetUpgrades(2, 1, 0)));
        var config = jet.GetComponent<JetConfigurator>();
        Assert.Equal(config.GetMaxSpeedUnitPerSeconds(), jet.maxSpeed);
        Assert.Equal(config.GetAcelerationUnitPerQuadSeconds(), jet.aceleration);
        Assert.Equal(1, jet.currentDrosselPosition);
        var anchor = jet.anchorPoint.transform.position;

        Play.Run("axis Horizontal 1", "wait 4");
        Assert.Equal(anchor.x + jet.MaxHorDeviation, jet.transform.position.x, 0.01);
        Play.Run("axis Horizontal 0", "axis Vertical 1", "wait 3");
        Assert.Equal(anchor.y + jet.MaxVertDeviation, jet.transform.position.y, 0.01);
        Assert.Equal(anchor.x + jet.MaxHorDeviation, jet.transform.position.x, 0.01);
        // Half the axis, half the mobility (with its upgrade).
        Play.Run("axis Vertical -0.5", "wait 1");
        Assert.Equal(anchor.y + jet.MaxVertDeviation - config.GetMobilityVert() / 2, jet.transform.position.y, 0.2);

        Play.Run("wait 6");
        Assert.Equal(jet.maxSpeed, jet.currentSpeed);
    }

    [Fact]
    public void BarrelRollAndLoopPlayOutAndNoHitCountsDuringThem()
    {
        var jet = TrafficGame();
        var ended = new List<Aerobatics>();
        jet.OnEndAerobatic += a => ended.Add(a.aerobatic);
        var model = jet.GetComponent<SimplePlayerJetAnimation>().jet;

        Play.Run("click rollButton", "wait 0.5");
        Assert.Equal(Aerobatics.BarrelRoll, jet.curAerobatic.aerobatic);
        Assert.NotEqual(0, Signed(model.eulerAngles.z), 0);
        Place(jet);
        Assert.False(jet.IsDead);
        Play.Run("wait 1");
        Assert.Null(jet.curAerobatic);

        Until(() => jet.currentSpeed >= jet.minLoopSpeed);
        Play.Run("click loopButton", "wait 1");
        Assert.Equal(Aerobatics.Loop, jet.curAerobatic.aerobatic);
        var camera = Object.FindObjectOfType<PlayerJetCamera>().mainCamera.transform;
        Assert.Equal(-25, Signed(camera.localEulerAngles.x), 0.01);
        Assert.True(model.position.y > jet.transform.position.y);
        Play.Run("wait 2.1");
        Assert.Null(jet.curAerobatic);
        Assert.Equal(new[] { Aerobatics.BarrelRoll, Aerobatics.Loop }, ended);

        Place(jet);
        Assert.True(jet.IsDead);
        var wreck = jet.transform.position;
        Play.Run("wait 1");
        Assert.Equal(wreck, jet.transform.position);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void FlaresLureAMissileTheGunHitsAndReloadsAMissileHomesAndAnOutrunMissileIsADodge()
    {
        var jet = Game("survivalToggle");
        var survival = Object.FindObjectOfType<SurvivalGameMode>();
        int dodges = 0;
        jet.OnMissileDodge += () => dodges++;

        // The forward attacker comes in front, in the gun's line.
        Until(() => survival.enemies.Any(e => e.transform.position.z - jet.transform.position.z > 60));
        var enemy = survival.enemies[0].GetComponent<EnemyJetController>();
        var gun = jet.GetComponentInChildren<MachineGun>();
        Input.SetKey(KeyCode.Space, true);
        Play.Run("wait 0.2");
        // The gun listens for the death of an enemy in its line once, not each frame.
        var dead = typeof(EnemyJetController).GetField("OnEnemyDead", BindingFlags.NonPublic | BindingFlags.Instance);
        int handlers = ((System.Delegate)dead.GetValue(enemy)).GetInvocationList().Length;
        Input.SetKey(KeyCode.Space, false);
        Play.Run("wait 0.05");
        Assert.InRange(enemy.Health, 1, 100 - gun.damage);
        Assert.Equal(handlers, ((System.Delegate)dead.GetValue(enemy)).GetInvocationList().Length);
        Assert.True(gun.CurrentShots < gun.Magazine);
        Play.Run("wait " + gun.reloadtime);
        Assert.Equal(gun.Magazine, gun.CurrentShots);

        Play.Run("click missileButton");
        var missile = Object.FindObjectOfType<PlayerMissile>();
        for (int frames = 180; frames > 0 && !missile.explosion.activeSelf; frames--) FliesAhead(missile.transform);
        Assert.True(missile.explosion.activeSelf);
        Assert.False(enemy.GetComponent<Collider>().enabled);

        Until(() => survival.missiles.Any(m => m.transform.position.z - jet.transform.position.z > -40));
        var lured = survival.missiles[0].GetComponent<EnemyMissile>();
        Play.Run("click flaresButton", "wait 1");
        Assert.True(lured.explosion.activeSelf);
        Assert.False(jet.IsDead);
        Assert.Contains(jet.GetComponents<AudioSource>().SelectMany(s => s.played), c => c.name == "missileApproach");

        // A missile turns after the jet that steers aside.
        System.Func<GameObject, bool> behind = m => m != lured.gameObject && m.transform.position.z - jet.transform.position.z > -400;
        Until(() => survival.missiles.Any(behind));
        var chaser = survival.missiles.First(behind).transform;
        Play.Run("axis Horizontal 1");
        for (int frames = 30; frames > 0; frames--) FliesAhead(chaser);
        Play.Run("axis Horizontal 0");

        Until(() => survival.missiles.Any(m => m != lured.gameObject && m.transform.position.z - jet.transform.position.z > -30));
        Play.Run("click rollButton", "wait 2");
        Assert.False(jet.IsDead);
        Assert.Equal(1, dodges);

        // The exploded missile, taken from the pool again, is drawn.
        Play.Run("click missileButton");
        Assert.True(missile.gameObject.activeSelf && missile.GetComponent<MeshRenderer>().enabled);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ChaseCameraFollowsWidensAndBlursWithSpeedAndShakesOnDeath()
    {
        var jet = TrafficGame();
        var camera = Object.FindObjectOfType<PlayerJetCamera>();
        Until(() => jet.currentSpeed == jet.maxSpeed);
        Play.Run("wait 2");
        Assert.Equal(camera.forwardOffset, Vector3.Dot(camera.transform.position - jet.transform.position, jet.transform.forward), 0.01);
        Assert.Equal(camera.maxFieldOfView, camera.mainCamera.fieldOfView, 0.01);
        Assert.Equal(camera.maxBlur, camera.mainCamera.GetComponent<MotionBlur>().blurAmount, 0.01);

        var rest = camera.mainCamera.transform.localPosition;
        Place(jet);
        Play.Run("wait 0.5");
        Assert.True(jet.IsDead);
        Assert.NotEqual(rest, camera.mainCamera.transform.localPosition);
        Play.Run("wait 0.6");
        Assert.Equal(rest, camera.mainCamera.transform.localPosition);
    }

    [Fact]
    public void JetBanksAndPitchesWithItsMovesAndItsBurstsAndTrailsFollowTheThrottle()
    {
        var jet = Game("airRingsToggle");
        var animation = jet.GetComponent<SimplePlayerJetAnimation>();
        Play.Run("axis Horizontal 1", "axis Vertical 1", "wait 0.5");
        Assert.Equal(animation.maxRoll, Signed(animation.jet.eulerAngles.z), 0.01);
        Assert.Equal(animation.maxTangage, Signed(animation.jet.eulerAngles.x), 0.01);
        // The right wing (the model's side toward the jet's right) goes down, the nose up.
        Assert.True(Vector3.Dot(animation.jet.right, jet.transform.right) * animation.jet.right.y < 0);
        Assert.True(Vector3.Dot(animation.jet.forward, jet.transform.forward) * animation.jet.forward.y > 0);
        Play.Run("axis Horizontal 0", "axis Vertical 0", "wait 0.5");
        Assert.Equal(0, Signed(animation.jet.eulerAngles.z), 0.01);
        Assert.Equal(0, Signed(animation.jet.eulerAngles.x), 0.01);

        Assert.Equal(animation.burstLifetimeMax, animation.jetBursts[0].main.startLifetime.constant);
        Until(() => jet.currentSpeed == jet.maxSpeed);
        Assert.Equal(animation.maxTrailAlpha, animation.trailMaterial.GetColor("_Color").a, 0.001);
    }

    [Fact]
    public void GyroscopeControlSteersByMouseOnComputersAndByTiltFromTheStartAnglesOnPhones()
    {
        var jet = Game("airRingsToggle", Jets.F_16, () => Managers.settingsManager.jetControlType = JetControlType.Gyroscope);
        Input.SetAxis("Mouse X", -1);
        Play.Run("axis Horizontal 1", "wait 1");
        Assert.Equal(0.5 - jet.horizontalMobilitySpeed / 60, jet.GetHorizontalPosition(), 0.01);

        jet = Game("airRingsToggle", Jets.F_16, () =>
        {
            Managers.settingsManager.jetControlType = JetControlType.Gyroscope;
            Application.platform = RuntimePlatform.Android;
            Input.gyro.attitude = Quaternion.Euler(0, 0, -20);
        });
        Play.Run("axis Horizontal -1", "wait 1");
        Assert.Equal(0.5, jet.GetHorizontalPosition(), 0.001);
        // Tilted 15 degrees further right: half of a full tilt, half the mobility.
        Input.gyro.attitude = Quaternion.Euler(0, 0, -35);
        Play.Run("wait 1");
        Assert.Equal(0.5 + jet.horizontalMobilitySpeed / 2 / 60, jet.GetHorizontalPosition(), 0.01);
    }

    [Fact]
    public void AerobaticsAndFlaresKeepToTheirRules()
    {
        var jet = Game("survivalToggle");
        var started = new List<Aerobatics>();
        jet.OnStartAerobatic += a => started.Add(a.aerobatic);
        int flares = 0;
        jet.OnStartFlares += () => flares++;

        jet.Loop(); // too slow yet
        jet.BarrelRoll();
        jet.BarrelRoll(); // one runs
        jet.Flares();
        jet.Flares(); // reloading
        Assert.Equal(new[] { Aerobatics.BarrelRoll }, started);
        Assert.Equal(1, flares);
        Assert.True(jet.flaresCollider.activeSelf);
        Until(() => jet.currentSpeed >= jet.minLoopSpeed);
        Assert.False(jet.flaresCollider.activeSelf);
        jet.Loop();
        Assert.Equal(Aerobatics.Loop, jet.curAerobatic.aerobatic);

        // A jet without the loop and the flares.
        jet = Game("survivalToggle", Jets.MiG_29);
        Until(() => jet.currentSpeed >= jet.minLoopSpeed);
        jet.Loop();
        jet.Flares();
        Assert.Null(jet.curAerobatic);
        Assert.False(jet.flaresCollider.activeSelf);
    }

    [Fact]
    public void OnlyAnEnemyPassedInsideTheNearZoneIsACloseFlight()
    {
        var jet = TrafficGame();
        int closeFlights = 0;
        jet.OnCloseFlight += () => closeFlights++;
        // Head-on, 20 above (outside the near zone), then 8 to the side (inside it, clear of the jet).
        Place(jet, new Vector3(0, 20, 40), 180);
        Play.Run("wait 0.5");
        Assert.Equal(0, closeFlights);
        Place(jet, new Vector3(8, 0, 40), 180);
        Play.Run("wait 0.5");
        Assert.Equal(1, closeFlights);
        Assert.False(jet.IsDead);
        Assert.Empty(Engine.errors);
    }
}
