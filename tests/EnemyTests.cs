using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 25 (the enemy part), 26 and 28 in games started from the hangar, then the rules the
/// enemies rest on: death once and pooled reuse, the destroy collider, the back attacker's launches.
/// </summary>
public class EnemyTests
{
    /// <summary>
    /// A Survival game for a player who has seen the tutorials (they would stop the time).
    /// </summary>
    private static SurvivalGameMode Survival()
    {
        Play.ToHangar();
        foreach (var key in new[] { TutorialPanel.LAUNCH_MISSILE_TUTORIAL, TutorialPanel.RADAR_TUTORIAL,
            TutorialPanel.BARREL_ROLL_TUTORIAL, TutorialPanel.LOOP_TUTORIAL, TutorialPanel.FLARES_TUTORIAL })
        {
            PlayerPrefs.SetInt(key, 1);
        }
        Play.Run("click startGameButton", "toggle survivalToggle", "click startButton", "wait 7");
        return UnityEngine.Object.FindObjectOfType<SurvivalGameMode>();
    }

    private static PlayerJetController Player => UnityEngine.Object.FindObjectOfType<PlayerJetController>();

    /// <summary>
    /// Signed distance ahead of the player's plane (negative behind).
    /// </summary>
    private static float Ahead(Component c) => Vector3.Dot(c.transform.position - Player.transform.position, Player.transform.forward);

    private static float Aside(Component c) => Vector3.Dot(c.transform.position - Player.transform.position, Player.transform.right);

    private static EnemyJetController Enemy(string name, Func<EnemyJetController, bool> where = null) =>
        UnityEngine.Object.FindObjectsOfType<EnemyJetController>().FirstOrDefault(e => e.name.StartsWith(name) && (where == null || where(e)));

    /// <summary>
    /// Plays on a tenth of a second at a time until find gives something, as a player who rolls
    /// away from a missile closing in behind or a traffic plane in the way.
    /// </summary>
    private static T PlayUntil<T>(Func<T> find, float seconds) where T : class
    {
        for (float t = 0; t < seconds && find() == null; t += 0.1f)
        {
            Play.Run(Threat() && Player.curAerobatic == null ? "click rollButton" : "wait 0.1");
        }
        var found = find();
        Assert.NotNull(found);
        return found;
    }

    private static bool Threat()
    {
        var player = Player.transform;
        return UnityEngine.Object.FindObjectsOfType<EnemyMissile>().Any(m => !m.explosion.activeSelf && Ahead(m) > -30 && Ahead(m) < 0)
            || UnityEngine.Object.FindObjectsOfType<PlaneInputController>().Any(e => Ahead(e) > 0 && Ahead(e) < 60
                && Mathf.Abs(Aside(e)) < 8 && Mathf.Abs(Vector3.Dot(e.transform.position - player.position, player.up)) < 5);
    }

    /// <summary>
    /// The forward attacker once it holds its place ahead in the player's lane.
    /// </summary>
    private static EnemyJetController ForwardAttackerInLane() =>
        PlayUntil(() => Enemy("forwardAttacker", e => Ahead(e) > 40 && Mathf.Abs(Aside(e)) < 0.5f), 25);

    private static void Fire(float seconds)
    {
        Input.SetKey(KeyCode.Space, true);
        Play.Run("wait " + seconds);
        Input.SetKey(KeyCode.Space, false);
    }

    [Fact]
    public void EnemyMissileHomesBeepsLosesControlAheadAndTheGunKills()
    {
        var mode = Survival();
        var bonuses = new List<int>();
        mode.OnBonusScoreReceived += bonuses.Add;

        ForwardAttackerInLane();
        Fire(1);
        // Killed by the gun: Survival pays 1000 instead of 500.
        Assert.Equal(new[] { 1000 }, bonuses);

        var missile = PlayUntil(() => UnityEngine.Object.FindObjectOfType<EnemyMissile>(), 25);
        float behind = Ahead(missile), aside = Mathf.Abs(Aside(missile));
        Play.Run("wait 0.5");
        Assert.True(Ahead(missile) > behind);
        Assert.True(Mathf.Abs(Aside(missile)) < aside);
        Assert.Contains(Player.GetComponents<AudioSource>().SelectMany(a => a.played), clip => clip.name == "missileApproach");

        // The player rolls as it closes in: it passes, flies off at random and blows up by itself.
        PlayUntil(() => Ahead(missile) > 1 ? missile : null, 20);
        Assert.Equal(Aerobatics.BarrelRoll, Player.curAerobatic.aerobatic);
        Play.Run("wait 1.6");
        Assert.True(missile.explosion.activeSelf);
        Assert.False(Player.IsDead);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void TrafficAndAttackersFlyTheirWays()
    {
        Play.ToGame("trafficToggle");
        var types = new HashSet<PlaneInputController.TrajectoryType>();
        PlayUntil(() =>
        {
            types.UnionWith(UnityEngine.Object.FindObjectsOfType<EnemyJetController>().Select(e => e.type));
            return types.Count == 4 ? types : null;
        }, 40);
        var planes = UnityEngine.Object.FindObjectsOfType<EnemyJetController>();
        var before = planes.ToDictionary(e => e, e => (e.transform.position, Aside(e)));
        Play.Run("wait 0.5");
        foreach (var plane in planes.Where(e => e.gameObject.activeSelf))
        {
            if (plane.type == PlaneInputController.TrajectoryType.patrol)
            {
                // Straight ahead only (mostly across or against the player's way), no corridor.
                Assert.Null(plane.anchorPoint);
                Assert.True(Vector3.Dot((plane.transform.position - before[plane].Item1).normalized, plane.transform.forward) > 0.999f);
            }
            else
            {
                // Slower than the player along the corridor; all but follow planes keep their lane.
                Assert.Equal(Player.anchorPoint, plane.anchorPoint);
                if (plane.type != PlaneInputController.TrajectoryType.follow) Assert.Equal(before[plane].Item2, Aside(plane), 1);
                Assert.True(plane.currentSpeed < Player.currentSpeed);
            }
            if (plane.type == PlaneInputController.TrajectoryType.levelFlight)
            {
                Assert.True(plane.transform.position.y >= 16);
            }
        }
        // Follow planes take the jet's aim within a second.
        Play.Run("axis Horizontal 1", "wait 1");
        var follow = planes.Where(e => e.gameObject.activeSelf && e.type == PlaneInputController.TrajectoryType.follow).ToArray();
        Assert.NotEmpty(follow);
        Assert.All(follow, plane => Assert.Equal(1, plane.currentHorizontalTargetPosition));
        Play.Run("axis Horizontal 0");

        Survival();
        // The forward attacker overtakes and settles ahead in the player's lane.
        var forward = ForwardAttackerInLane();
        // The side attacker closes in, calls out and flies by the player.
        var side = PlayUntil(() => Enemy("sideAttacker", e => e.destroyerReact), 20);
        Assert.Contains(side.GetComponentInChildren<AudioSource>().played, clip => clip.name == "enPilot");
        Assert.InRange(Ahead(side), -10, 50);
        // The back attacker follows 200 units behind in its lane, 0.3 of the corridor aside.
        var back = PlayUntil(() => Enemy("backAttacker", e => Ahead(e) > -205), 20);
        Play.Run("wait 2");
        Assert.InRange(Ahead(back), -205, -195);
        Assert.Equal(0.6f * Player.MaxHorDeviation, Mathf.Abs(Aside(back)), 1);
        Assert.InRange(Ahead(forward), 70, 90);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void EnemyJetBanksPitchesAndSmokesByDamage()
    {
        Survival();
        // Moving into the player's lane (to the right and down), the model banks and pitches.
        var forward = PlayUntil(() => Enemy("forwardAttacker", e => e.GetHorMoveDirection() == 1 && e.GetVertMoveDirection() == -1), 25);
        var model = forward.GetComponent<SimpleEnemyJetAnimation>().jet;
        var smoke = forward.GetComponent<SimpleEnemyJetAnimation>().smokes[0];
        Play.Run("wait 0.5");
        Assert.True(GeometryUtils.Angle360ToSigned180(model.eulerAngles.z) > 0);
        Assert.True(GeometryUtils.Angle360ToSigned180(model.eulerAngles.x) < 0);
        Assert.True(Vector3.Dot(model.right, forward.transform.right) * model.right.y < 0);
        Assert.True(Vector3.Dot(model.forward, forward.transform.forward) * model.forward.y < 0);
        Assert.False(smoke.gameObject.activeSelf);

        // In the lane it levels out; one round of the gun (25) makes it smoke.
        ForwardAttackerInLane();
        Play.Run("wait 2", "key Space");
        Assert.Equal(0, GeometryUtils.Angle360ToSigned180(model.localEulerAngles.x), 2);
        Assert.Equal(0, GeometryUtils.Angle360ToSigned180(model.localEulerAngles.z), 2);
        Assert.Equal(75, forward.Health);
        Assert.True(smoke.gameObject.activeSelf);
        Assert.Equal(10 + 25 * 0.5f, smoke.emissionRate);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AnEnemyDiesOnceAndPooledReuseRaisesEachEventOnce()
    {
        var mode = Survival();
        var first = ForwardAttackerInLane();
        int dead = 0, despawned = 0, damaged = 0;
        first.OnEnemyDead += () => dead++;
        first.OnEnemyDespawn += () => despawned++;
        first.OnDamageTaken += () => damaged++;
        // The gun kills it with 4 rounds of 25 and fires on at the wreck, which takes no more hits
        // and goes back to the pool 3 seconds after its death.
        Fire(1);
        Play.Run("wait 1.5");
        Assert.Equal(4, damaged);
        Assert.Equal(1, dead);
        Assert.Equal(0, despawned);
        Play.Run("wait 1");
        Assert.Equal(1, despawned);
        Assert.False(first.gameObject.activeSelf);
        // The lane spawns again from the pool: the same jet, a new use, its own handlers only.
        var second = ForwardAttackerInLane();
        Assert.Same(first, second);
        Assert.Equal(100, second.Health);
        var bonuses = new List<int>();
        mode.OnBonusScoreReceived += bonuses.Add;
        Fire(1);
        Assert.Single(bonuses);

        // Rings passed or left behind go back to the pool and come again: the same six rings on the
        // way, all the game long.
        Play.ToGame("airRingsToggle");
        var rings = new HashSet<AirRingController>();
        for (int i = 0; i < 30; i++)
        {
            Play.Run("wait 1");
            var active = UnityEngine.Object.FindObjectsOfType<AirRingController>();
            rings.UnionWith(active);
            Assert.Equal(6, active.Length);
        }
        Assert.Equal(6, rings.Count);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void DestroyColliderDespawnsOnlyEnemiesThatReactToIt()
    {
        Survival();
        // The forward attacker comes from behind the destroy collider and crosses it unharmed.
        var forward = PlayUntil(() => Enemy("forwardAttacker"), 10);
        Assert.True(Ahead(forward) < -60);
        int despawned = 0;
        forward.OnEnemyDespawn += () => despawned++;
        ForwardAttackerInLane();
        Assert.Equal(0, despawned);

        // A traffic plane that the player overtakes goes when the collider, 50 behind, reaches it.
        Play.ToGame("trafficToggle");
        var passed = PlayUntil(() => Enemy("", e => e.anchorPoint != null && Ahead(e) < 0), 30);
        float at = 0;
        passed.OnEnemyDespawn += () => { despawned++; at = Ahead(passed); };
        PlayUntil(() => despawned > 0 ? passed : null, 5);
        Assert.InRange(at, -50, -30);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void BackAttackerLaunchesBetweenMinAndMaxTimes()
    {
        Survival();
        // Launches come 5 to 10 seconds (the mode's min and max) after the spawn and after each
        // other, each an enemy missile leaving from the attacker.
        var back = PlayUntil(() => Enemy("backAttacker"), 15);
        var launches = new List<float> { Time.time };
        back.GetComponent<EnemyBackAttackerJetInputController>().LaunchMissile += missile =>
        {
            Assert.Equal(back.transform.position, missile.transform.position);
            launches.Add(Time.time);
        };
        PlayUntil(() => launches.Count > 3 ? launches : null, 31);
        Assert.InRange(launches[1] - launches[0], 4.9f, 10f);
        var intervals = launches.Skip(1).Zip(launches.Skip(2), (a, b) => b - a).ToList();
        Assert.All(intervals, interval => Assert.InRange(interval, 5f, 10f));
        Assert.True(intervals.Max() - intervals.Min() > 0.5f);
        Assert.Empty(Engine.errors);
    }
}
