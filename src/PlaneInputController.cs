/*
 * Per-spawn behaviour for an EnemyJetController, chosen by type. The follow type copies the
 * player's target positions once a second, and the patrol type despawns the plane once it strays
 * too far. OnEnemySpawn resets currentDrosselPosition to 0.1 and sets directSpeedControl, while
 * SetTarget clears it. So SetTarget must come after the spawn for follow to act.
 */
using System.Collections;
using Lean;
using UnityEngine;

[RequireComponent (typeof (EnemyJetController))]
public class PlaneInputController : MonoBehaviour
{
    public enum TrajectoryType
    {
        direct,
        follow,
        patrol,
        levelFlight
    }

    private EnemyJetController jetController;
    private PlayerJetController target;

    private Transform trans;
    private Transform player;

    [SerializeField] private float patrolAmplitude;

    public TrajectoryType type;

    private bool directSpeedControl = true;

    void Awake()
    {
        jetController = this.GetComponent<EnemyJetController>();
       
        jetController.OnEnemySpawn += this.OnEnemySpawn;
    }

    void OnEnemySpawn()
    {
        this.enabled = true;

        jetController.currentDrosselPosition = 0.1f;
        directSpeedControl = true;

        jetController.OnEnemyDead += OnEnemyDead;
        jetController.OnEnemyDespawn += OnEnemyDespawn;

        if (type == TrajectoryType.follow)
        {
            StartCoroutine(FollowPositionCoroutine());
        }

        trans = transform;
    }

    void Update()
    {
        if(type == TrajectoryType.patrol && target != null)
        {
            var sqrDistance = Vector3.SqrMagnitude(trans.position - player.position);
            // 4,500,000 is a squared distance, about 2121 units; the plane also leaves once it is
            // more than 1000 units from x = 0.
            if (sqrDistance >= 4500000f || Mathf.Abs(trans.position.x) > 1000)
            {
                LeanPool.Despawn(this.gameObject);
            }
        }    
    }

    void FollowPosition()
    {
        if(target != null && !directSpeedControl)
        {
            jetController.currentHorizontalTargetPosition = target.currentHorizontalTargetPosition;
            jetController.currentVerticalTargetPosition = target.currentVerticalTargetPosition;
        }
    }

    public void OnEnemyDead()
    {
        // Stopping coroutines ends the follow loop, and disabling halts the patrol check until the
        // next spawn.
        StopAllCoroutines();
        this.enabled = false;
    }

    public void OnEnemyDespawn()
    {
        StopAllCoroutines();
        this.enabled = false;
    }

    public void SetTarget(PlayerJetController target)
    {
        this.target = target;
        player = target.transform;
        directSpeedControl = false;
    }

    IEnumerator FollowPositionCoroutine()
    {
        while (true)
        {
            FollowPosition();
            yield return new WaitForSeconds(1);
        }
    }
}
