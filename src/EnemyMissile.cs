/*
 * Homing missile that chases a PlayerJetController. SetTarget copies the jet's current speed, uses
 * 1.1 times its acceleration and 1.2 times its top speed, and starts a warning beep loop on the
 * jet's PlayerJetSounds. Update flies the missile forward, steers it while the target's
 * curAerobatic is null, and measures its signed distance to the plane through the target facing
 * the target's forward. Passing that plane, hitting a tagged collider or the self-destruct timer
 * explodes it, raises OnMissileDestroy and returns it to LeanPool after 3 seconds; OnSpawn
 * restores it for reuse.
 */
using System.Collections;
using Lean;
using UnityEngine;

public class EnemyMissile : MonoBehaviour
{
    private PlayerJetController target;
    private float currentSpeed;

    /**Acceleration*/
    private float acceleration;

    /**Max Speed*/
    private float maxSpeed;

    private bool isPursuing;
    private bool isDead;
    private bool checkDistance;
    private bool loseControl;
    private bool approached;

    public GameObject explosion;
    public GameObject fire;
    public GameObject smoke;

    public PlayerJetSounds sound;

    public event System.Action OnMissileDestroy = () => { };

    /// <summary>
    /// Last signed distance from the target's forward-facing plane, negative while behind the
    /// target; it also paces the alarm.
    /// </summary>
    private float Distance;

    private float rotateSpeed = 1f;

    public void SetTarget(PlayerJetController target)
    {
        this.target = target;
        sound = target.GetComponent<PlayerJetSounds>();
        currentSpeed = target.currentSpeed;
        acceleration = target.aceleration * 1.1f;
        maxSpeed = target.maxSpeed * 1.2f;
        isPursuing = true;

        // The collider stays off while the missile starts far behind; Update turns it back on once
        // the missile is within 20 units of the target's plane.
        GetComponent<CapsuleCollider>().enabled = false;

        checkDistance = true;

        StartCoroutine(AlarmCoroutine());
    }

    public IEnumerator AlarmCoroutine()
    {
        while (!isDead && !loseControl && isPursuing)
        {
            sound.MissileApproach();
            // The beep interval is |Distance|/500 seconds: 1000 units behind gives 2 s and 250
            // gives 0.5 s, so the beeps speed up as the missile closes in.
            yield return new WaitForSeconds(Mathf.Abs(Distance / 500));
        }
    }

    public void Update()
    {
        if (!isDead)
        {
            // Speed climbs by acceleration per second and is clamped at maxSpeed; with
            // acceleration 11, going from 300 to a 360 cap takes about 5.5 s.
            if (currentSpeed < maxSpeed)
            {
                currentSpeed += (acceleration * Time.deltaTime);

                if (currentSpeed > maxSpeed)
                {
                    currentSpeed = maxSpeed;
                }
            }

            transform.Translate(transform.forward * currentSpeed * Time.deltaTime, Space.World);

            if (!loseControl)
            {
                // RotateTowards turns the nose at most rotateSpeed (1) radian per second toward
                // the target.
                if (isPursuing && target.curAerobatic == null)
                {
                    var targetDir = target.gameObject.transform.position - transform.position;
                    Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, rotateSpeed * Time.deltaTime, 0);

                    transform.rotation = Quaternion.LookRotation(newDir);
                }

                var plane = new Plane(target.transform.forward, target.transform.position);
                float distance = plane.GetDistanceToPoint(transform.position);
                Distance = distance;

                if (checkDistance && distance > -20f)
                {
                    GetComponent<CapsuleCollider>().enabled = true;
                    checkDistance = false;
                }

                // More than 1 unit ahead of the target's plane means the missile has passed it: it
                // stops homing, tumbles randomly and self-destructs 1.5 s later.
                if (distance > 1f)
                {
                    loseControl = true;
                    StartCoroutine(SelfDestroy(1.5f));
                }
            }
            else
            {
                var randomVector = UnityEngine.Random.onUnitSphere;
                Vector3 newDir = Vector3.RotateTowards(transform.forward, randomVector , rotateSpeed * Time.deltaTime * 2, 0);
                transform.rotation = Quaternion.LookRotation(newDir);
            }
        }
    }

    IEnumerator SelfDestroy(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        // Skips the explosion if a collision already killed the missile during the wait.
        if (!isDead)
        {
            if (fire != null)
            {
                fire.SetActive(false);
            }
            GetComponent<MeshRenderer>().enabled = false;

            if (explosion != null)
            {
                explosion.SetActive(true);
            }
            isDead = true;

            GetComponent<CapsuleCollider>().enabled = false;
            OnMissileDestroy();

            LeanPool.Despawn(gameObject, 3f);
            GetComponent<AudioSource>().enabled = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // A player whose curAerobatic is set is ignored, so the missile passes through.
        if (other.CompareTag("Player") && other.gameObject.GetComponentInParent<PlayerJetController>().curAerobatic != null)
        {
            return;
        }

        if (other.CompareTag("Player") || other.CompareTag("Enemy") || other.CompareTag("Flares")  || other.CompareTag("Ground"))
        {
            GetComponent<MeshRenderer>().enabled = false;
            if (fire != null)
            {
                fire.SetActive(false);
            }

            if (explosion != null)
            {
                explosion.SetActive(true);
            }

            isDead = true;

            GetComponent<CapsuleCollider>().enabled = false;
            OnMissileDestroy();

            LeanPool.Despawn(gameObject, 3f);
        }
    }

    void OnSpawn()
    {
        if (fire != null)
        {
            fire.SetActive(true);
        }

        if (smoke != null)
        {
            smoke.SetActive(true);
        }

        GetComponent<MeshRenderer>().enabled = true;

        if (explosion != null)
        {
            explosion.SetActive(false);
        }

        isDead = false;

        GetComponent<CapsuleCollider>().enabled = true;

        // Drops handlers left from the previous launch, so a reused missile does not call them
        // again.
        OnMissileDestroy = () => { };
        loseControl = false;
        GetComponent<AudioSource>().enabled = true;
    }
}
