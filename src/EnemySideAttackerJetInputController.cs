/*
 * Steers an EnemyJetController so it catches the player jet from behind and then flies alongside
 * it. While directSpeedControl is on, Update sets currentSpeedDirect from the signed distance to
 * the plane through the target along its forward. Once level, it plays a pilot clip chosen by
 * localization and starts ChangeBehaviorCoroutine. That routine toggles every 15 seconds between
 * shadowing, which eases toward the player's target positions each frame, and InFrontFlight, which
 * makes random offset jumps every 3 seconds while holding 30 to 40 units ahead. SetTarget must run
 * before the first Update, since Update reads target.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(EnemyJetController))]
public class EnemySideAttackerJetInputController : MonoBehaviour
{
    private EnemyJetController jetController;
    private PlayerJetController target;

    private bool InFrontFlight;

    [SerializeField] private AudioSource pilotAudio;
    [SerializeField] private AudioClip ruPilot;
    [SerializeField] private AudioClip enPilot;

    private bool directSpeedControl = true;

    private Coroutine changePositionRoutine;
    private Coroutine changePositionEvadeRoutine;

    void Awake()
    {
        jetController = this.GetComponent<EnemyJetController>();
        // Only the spawn event is hooked here; the dead and despawn handlers are added on each
        // spawn.
        jetController.OnEnemySpawn += OnEnemySpawn;
    }

    void OnEnemySpawn()
    {
        jetController.OnEnemyDead += OnEnemyDead;
        jetController.OnEnemyDespawn += OnEnemyDespawn;

        this.enabled = true;
        // currentDrosselPosition is set to 1 on spawn; once catch-up ends, Update copies the
        // player's value instead.
        jetController.currentDrosselPosition = 1;
        // The shadowing routine runs from spawn, but ChangePosition does nothing until
        // directSpeedControl turns off.
        changePositionRoutine = StartCoroutine(ChangePositionCoroutine());

        jetController.destroyerReact = false;
        directSpeedControl = true;
        InFrontFlight = false;
    }

    void Update()
    {
        if (directSpeedControl)
        {
            Plane plane = new Plane(target.transform.forward, target.transform.position);
            var distance = plane.GetDistanceToPoint(jetController.transform.position);

            // More than 5 units behind, the jet closes at the target's speed plus 10.
            if (distance < -5f)
            {
                jetController.currentSpeedDirect = target.currentSpeed + 10f;
            }
            else if (distance < 0)
            {
                // Between 5 units behind and level, the surplus eases from 10 down to 2: at -3, t
                // = 0.4, giving +6.8.
                jetController.currentSpeedDirect = target.currentSpeed + Mathf.Lerp(10f, 2f, Mathf.Abs((5f + distance) / 5f));
            }
            else
            {
                jetController.currentSpeedDirect = target.currentSpeed;
                // Level or ahead, speed is matched and direct control ends; nothing turns it back
                // on until the next spawn.
                directSpeedControl = false;
                jetController.destroyerReact = true;

                if (Managers.localizationManager.GetCurrentLocalization() == AvailableLocalizations.RUS) {
                    pilotAudio.PlayOneShot(ruPilot);
                }else {
                    pilotAudio.PlayOneShot(enPilot);
                }

                // ChangeBehavior runs at once, so the first phase after catching up is
                // InFrontFlight, and it then flips every 15 s.
                StartCoroutine(ChangeBehaviorCoroutine(15));
            }
        }
        else if (InFrontFlight)
        {
            jetController.currentDrosselPosition = target.currentDrosselPosition;

            Plane plane = new Plane(target.transform.forward, target.transform.position);
            var distance = plane.GetDistanceToPoint(jetController.transform.position);
            // In front flight the jet stays 30 to 40 units ahead. Closer than that raises its cap
            // to the player's plus 100; farther drops it to 500 below the player's, but not under
            // minSpeed.
            if (distance < 30)
            {
                jetController.maxSpeed = target.maxSpeed + 100;
            }
            else if (distance > 40)
            {
                jetController.maxSpeed = Mathf.Clamp(target.maxSpeed - 500, jetController.minSpeed, target.maxSpeed);
            }
            else
            {
                jetController.maxSpeed = target.maxSpeed;
            }
        }
        else
        {
            jetController.currentDrosselPosition = target.currentDrosselPosition;

            Plane plane = new Plane(target.transform.forward, target.transform.position);
            var distance = plane.GetDistanceToPoint(jetController.transform.position);

            // When shadowing, the same rule holds the jet within 5 units of level with the player.
            if (distance < -5)
            {
                jetController.maxSpeed = target.maxSpeed + 100;
            }
            else if (distance > 5)
            {
                jetController.maxSpeed = Mathf.Clamp(target.maxSpeed - 500, jetController.minSpeed, target.maxSpeed);
            }
            else
            {
                jetController.maxSpeed = target.maxSpeed;
            }
        }
    }

    void ChangePosition()
    {
        // Moves each target position toward the player's by 0.03 per second and snaps onto it when
        // within one step, so it does not oscillate; at 50 fps a step is 0.0006.
        if (target != null && !directSpeedControl)
        {
            if (jetController.currentHorizontalTargetPosition > target.GetHorizontalPosition())
            {
                jetController.currentHorizontalTargetPosition -= 0.03f * Time.deltaTime;
            }
            else
            {
                jetController.currentHorizontalTargetPosition += 0.03f * Time.deltaTime;
            }

            if (Mathf.Abs(jetController.currentHorizontalTargetPosition - target.GetHorizontalPosition()) < 0.03f * Time.deltaTime)
            {
                jetController.currentHorizontalTargetPosition = target.GetHorizontalPosition();
            }

            if (jetController.currentVerticalTargetPosition > target.GetVerticalPosition())
            {
                jetController.currentVerticalTargetPosition -= 0.03f * Time.deltaTime;
            }
            else
            {
                jetController.currentVerticalTargetPosition += 0.03f * Time.deltaTime;
            }

            if (Mathf.Abs(jetController.currentVerticalTargetPosition - target.GetVerticalPosition()) < 0.03f * Time.deltaTime)
            {
                jetController.currentVerticalTargetPosition = target.GetVerticalPosition();
            }
        }
    }

    void ChangePositionEvade()
    {
        if (InFrontFlight)
        {
            // Random jumps of up to ±1 on each axis, once every 3 s.
            jetController.currentVerticalTargetPosition += UnityEngine.Random.Range(-1f, 1f);
            jetController.currentHorizontalTargetPosition += UnityEngine.Random.Range(-1f, 1f);
        }
    }

    public void ChangeBehavior()
    {
        // Each branch stops the other phase's routine before starting its own, so the two phases
        // do not run together.
        if (InFrontFlight)
        {
            if (changePositionEvadeRoutine != null)
            {
                StopCoroutine(changePositionEvadeRoutine);
            }
            changePositionRoutine = StartCoroutine(ChangePositionCoroutine());
            InFrontFlight = !InFrontFlight;
        }
        else
        {
            if (changePositionRoutine != null)
            {
                StopCoroutine(changePositionRoutine);
            }
            changePositionEvadeRoutine = StartCoroutine(ChangePositionEvadeCoroutine());
            InFrontFlight = !InFrontFlight;
        }
    }

    public void OnEnemyDead()
    {
        // Stops every routine, including the 15 s behaviour loop, and disables Update until the
        // next spawn re-enables it.
        StopAllCoroutines();
        this.enabled = false;
        Debug.Log("Side Attacker Dead!");
    }
    public void OnEnemyDespawn()
    {
        StopAllCoroutines();
        this.enabled = false;
    }

    public void SetTarget(PlayerJetController target)
    {
        this.target = target;
    }

    IEnumerator ChangePositionCoroutine()
    {
        while (true)
        {
            ChangePosition();
            yield return null;
        }
    }

    IEnumerator ChangePositionEvadeCoroutine()
    {
        while (true)
        {
            ChangePositionEvade();
            yield return new WaitForSeconds(3);
        }
    }

    IEnumerator ChangeBehaviorCoroutine(float time)
    {
        while (true)
        {
            ChangeBehavior();
            yield return new WaitForSeconds(time);
        }
    }
}
