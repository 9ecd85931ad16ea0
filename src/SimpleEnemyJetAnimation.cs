/*
 * Animates an enemy jet model from its EnemyJetController each frame. Roll and tangage tilt the
 * jet toward the controller's move directions, capped at maxRoll and maxTangage degrees from the
 * starting angles, and ease back when the direction is 0; inverse swaps which direction tilts
 * which way. Burst particle lifetime follows currentDrosselPosition, trail alpha follows speed
 * within the min to max range, and smoke grows as Health drops below 100. Spawn, death and damage
 * events from the controller swap the jet for its dead effect and refresh the smoke.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(EnemyJetController))]
public class SimpleEnemyJetAnimation : MonoBehaviour
{
    public float maxRoll = 10;
    public float maxTangage = 5;
    public float rollSpeed = 10;
    public float tangageSpeed = 5;

    public Transform jet;

    public GameObject deadEffect;

    float startEulerRoll;
    float startEulerTangage;

    public List<ParticleSystem> jetBursts;
    public List<ParticleSystem> smokes;

    public float burstLifetimeMin = 0.1f;
    public float burstLifetimeMax = 0.75f;

    public bool inverse;

    private EnemyJetController jetController;
    /// <summary>
    /// Local rotation captured at Awake and restored on each spawn, so a reused jet starts in its
    /// original pose.
    /// </summary>
    private Quaternion startRotation;


    public Material trailMaterial;
    public float minTrailAlpha;
    public float maxTrailAlpha = 0.12f;

    private bool isSmoking;

    void Awake()
    {
        jetController = this.GetComponent<EnemyJetController>();
        jetController.OnEnemySpawn += this.OnEnemySpawn;

        startRotation = jet.localRotation;

        jetController.OnDamageTaken += UpdateSmoke;
        // Smoke is refreshed on damage and also on spawn, so each spawn re-evaluates it against
        // the current Health.
        jetController.OnEnemySpawn += UpdateSmoke;
    }

    void Start()
    {
        if (jet != null)
        {
            // Start angles are read in world space through GeometryUtils.Angle360ToSigned180, the
            // same way each frame's angles are read, so the clamps compare like with like.
            startEulerTangage = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x);
            startEulerRoll = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z);
        }

        if (deadEffect != null)
        {
            deadEffect.SetActive(false);
        }
    }

    void Update()
    {
        if (jet != null)
        {
            RollAnimation();
            TangageAnimation();
            UpdateJetBursts();
            UpdateTrails();
        }
    }

    void RollAnimation()
    {
        if (jetController.GetHorMoveDirection() != 0)
        {
            // Direction 1 rolls positive unless inverse is set; -1 does the opposite.
            if (jetController.GetHorMoveDirection() == 1 && !inverse || jetController.GetHorMoveDirection() == -1 && inverse)
            {
                // Each frame moves rollSpeed times deltaTime degrees: at 10 degrees per second and
                // 50 fps that is 0.2 degrees a frame, reaching a 10 degree cap in 1 s.
                var newRoll = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) + (Time.deltaTime * rollSpeed);

                if (newRoll > startEulerRoll + maxRoll)
                {
                    newRoll = startEulerRoll + maxRoll;
                }

                jet.rotation = Quaternion.Euler(jet.rotation.eulerAngles.x, jet.rotation.eulerAngles.y, newRoll);
            }
            else
            {
                var newRoll = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) - (Time.deltaTime * rollSpeed);

                if (newRoll < startEulerRoll - maxRoll)
                {
                    newRoll = startEulerRoll - maxRoll;
                }

                jet.rotation = Quaternion.Euler(jet.rotation.eulerAngles.x, jet.rotation.eulerAngles.y, newRoll);
            }
        }
        else
        {
            // With no input, roll steps back toward startEulerRoll and snaps exactly onto it
            // rather than overshooting.
            if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) != startEulerRoll)
            {
                if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) > startEulerRoll)
                {
                    var newRoll = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) - (Time.deltaTime * rollSpeed);

                    if (newRoll < startEulerRoll)
                    {
                        newRoll = startEulerRoll;
                    }

                    jet.rotation = Quaternion.Euler(jet.rotation.eulerAngles.x, jet.rotation.eulerAngles.y, newRoll);
                }
                else if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) < startEulerRoll)
                {
                    var newRoll = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.z) + (Time.deltaTime * rollSpeed);

                    if (newRoll > startEulerRoll)
                    {
                        newRoll = startEulerRoll;
                    }

                    jet.rotation = Quaternion.Euler(jet.rotation.eulerAngles.x, jet.rotation.eulerAngles.y, newRoll);
                }
            }
        }
    }

    void TangageAnimation()
    {
        if (jetController.GetVertMoveDirection() != 0)
        {
            // Tangage mirrors the roll logic on the x angle, using tangageSpeed and maxTangage.
            if (jetController.GetVertMoveDirection() == 1 && !inverse || jetController.GetVertMoveDirection() == -1 && inverse)
            {
                var newTangage = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) + (Time.deltaTime * tangageSpeed);

                if (newTangage > startEulerTangage + maxTangage)
                {
                    newTangage = startEulerTangage + maxTangage;
                }

                jet.rotation = Quaternion.Euler(newTangage, jet.rotation.eulerAngles.y, jet.rotation.eulerAngles.z);
            }
            else
            {
                var newTangage = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) - (Time.deltaTime * tangageSpeed);

                if (newTangage < startEulerTangage - maxTangage)
                {
                    newTangage = startEulerTangage - maxTangage;
                }

                jet.rotation = Quaternion.Euler(newTangage, jet.rotation.eulerAngles.y, jet.rotation.eulerAngles.z);
            }
        }
        else
        {
            if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) != startEulerTangage)
            {
                if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) > startEulerTangage)
                {
                    var newTangage = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) - (Time.deltaTime * tangageSpeed);

                    if (newTangage < startEulerTangage)
                    {
                        newTangage = startEulerTangage;
                    }

                    jet.rotation = Quaternion.Euler(newTangage, jet.rotation.eulerAngles.y, jet.rotation.eulerAngles.z);
                }
                else if (GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) < startEulerTangage)
                {
                    var newTangage = GeometryUtils.Angle360ToSigned180(jet.rotation.eulerAngles.x) + (Time.deltaTime * tangageSpeed);

                    if (newTangage > startEulerTangage)
                    {
                        newTangage = startEulerTangage;
                    }

                    jet.rotation = Quaternion.Euler(newTangage, jet.rotation.eulerAngles.y, jet.rotation.eulerAngles.z);
                }
            }
        }
    }

    void UpdateJetBursts()
    {
        if (jetBursts != null && jetBursts.Count > 0)
        {
            // Lifetime is interpolated by currentDrosselPosition: at 0.5 with the defaults, 0.1 +
            // 0.65 × 0.5 = 0.425 s.
            var burstLifetime = Mathf.Lerp(burstLifetimeMin, burstLifetimeMax, jetController.currentDrosselPosition);

            foreach (var burst in jetBursts)
            {
                // main is a struct handle, but setting startLifetime on it still changes the
                // particle system.
                var main = burst.main;
                main.startLifetime = burstLifetime;
            }
        }
    }

    void UpdateTrails()
    {
        var speedAboveMin = jetController.currentSpeed - jetController.minSpeed;

        if (speedAboveMin > 0)
        {
            // Uses the fraction of the speed range, clamped by Lerp: min 100, max 300 and speed
            // 200 give 0.5, so alpha is 0.06 with minTrailAlpha 0 and the default max.
            var trailAlpha = Mathf.Lerp(minTrailAlpha, maxTrailAlpha, speedAboveMin / (jetController.maxSpeed - jetController.minSpeed));
            // This writes to the referenced material itself, so every renderer sharing
            // trailMaterial changes with it.
            Color tempColor = trailMaterial.GetColor("_Color");
            tempColor.a = trailAlpha;
            trailMaterial.SetColor("_Color", tempColor);
        }
        else
        {
            // At or below minSpeed, alpha stays at minTrailAlpha.
            Color tempColor = trailMaterial.GetColor("_Color");
            tempColor.a = minTrailAlpha;
            trailMaterial.SetColor("_Color", tempColor);
        }
    }

    public void OnEnemyDead()
    {
        if (jet != null)
        {
            // Hides the model and shows deadEffect; OnEnemySpawn reverses this.
            jet.gameObject.SetActive(false);
        }

        if (deadEffect != null)
        {
            deadEffect.SetActive(true);
        }
    }

    public void OnEnemySpawn()
    {
        if (jet != null)
        {
            jet.gameObject.SetActive(true);
        }

        if (deadEffect != null)
        {
            deadEffect.SetActive(false);
        }

        jetController.OnEnemyDead += this.OnEnemyDead;
        jet.localRotation = startRotation;
    }

    void UpdateSmoke()
    {
        // Below 100 health, smoke scales with damage: Health 60 gives emission 10 + 40 × 0.5 = 30
        // and size 1 + 40 × 0.05 = 3.
        if (jetController.Health < 100)
        {
            foreach (var smoke in smokes)
            {
                smoke.gameObject.SetActive(true);
                smoke.emissionRate = 10 + (100 - jetController.Health) * .5f;
                smoke.startSize = 1 + (100 - jetController.Health) * .05f;
            }
        }
        else
        {
            // At 100 or more health, the smokes are hidden and reset to base emission 10 and size
            // 1.
            foreach (var smoke in smokes)
            {
                smoke.gameObject.SetActive(false);
                smoke.emissionRate = 10;
                smoke.startSize = 1;
            }
        }
    }
}
