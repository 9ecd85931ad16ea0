/*
 * Homing missile: SetTarget supplies the target and speed profile, then Update accelerates toward
 * a speed cap, moves along the missile's facing and turns it gradually toward the target each
 * frame. It detonates on touching an Enemy-tagged collider, or self-destructs when the target dies
 * or despawns. Both paths unsubscribe from the target, swap the visuals for the explosion, raise
 * OnMissileDestroy and hand the object back to LeanPool after a delay. OnSpawn restores the
 * visuals, the collider, the dead flag and an empty event for the next use.
 */
using UnityEngine;
using Lean;

/// <summary>
/// Простая ракета с наведением на цель
/// </summary>
public class PlayerMissile : MonoBehaviour
{

    /// <summary>
    /// Скорость поворота на цель
    /// </summary>
    float rotateSpeed = 1;

    /// <summary>
    /// Цель ракеты
    /// </summary>

    EnemyJetController target;

    /// <summary>
    /// Текущая скорость
    /// </summary>
    float currentSpeed;
    /// <summary>
    /// Ускорение с которым летит ракета
    /// </summary>
    float acceleration;
    /// <summary>
    /// Максимальная скорость. Если максимальная скорость цели более скорости ракеты, то ракета будет лететь с максимальной скоростью цели
    /// </summary>
    float maxSpeed;

    /// <summary>
    /// Set when the missile explodes or self-destructs; it stops Update and blocks a second
    /// detonation until OnSpawn clears it.
    /// </summary>
    bool isDead;

    /// <summary>
    /// При взрыве ракеты или при ее уничтожении
    /// </summary>
    public event System.Action OnMissileDestroy = () => { };

    public GameObject explosion;

    public GameObject fire;

    public GameObject smoke;

    /// <summary>
    /// Задать цель для ракеты
    /// </summary>
    public void SetTarget(EnemyJetController target, float currentSpeed, float acceleration, float maxSpeed)
    {

        this.target = target;
        this.currentSpeed = currentSpeed;
        this.acceleration = acceleration;
        this.maxSpeed = maxSpeed;

        // Target death or despawn routes to SelfDestroy; the trigger hit, SelfDestroy and
        // OnDespawn all remove these handlers again.
        target.OnEnemyDead += OnTargetLost;
        target.OnEnemyDespawn += OnTargetLost;
    }
    
	// Update is called once per frame
	public void Update () {

        if (isDead) return;

        // The cap rises to the target's maxSpeed so the target cannot outrun the missile; a cap of
        // 50 against a target at 70 becomes 70.
        if (maxSpeed < target.maxSpeed)
        {
            maxSpeed = target.maxSpeed;
        }

        //вычисляем текущую скорость
        if(currentSpeed < maxSpeed)
        {
            currentSpeed += acceleration * Time.deltaTime;
            // Clamp so a long frame cannot overshoot: a speed of 49 plus a step of 2 with a cap of
            // 50 ends at 50.
            if(currentSpeed > maxSpeed)
            {
                currentSpeed = maxSpeed;
            }
        }

        //летим вперед
        this.transform.Translate(transform.forward * currentSpeed * Time.deltaTime, Space.World);

        //поворачиваемся на цель
        Vector3 targetDir = target.gameObject.transform.position - transform.position;
        // Turns at most rotateSpeed radians per second toward the target; the zero magnitude delta
        // keeps the unit length of forward.
        Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, rotateSpeed  * Time.deltaTime, 0.0f);

        transform.rotation = Quaternion.LookRotation(newDir);
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.CompareTag("Enemy") && !isDead)
        {
            if(target != null)
            {
                target.OnEnemyDead -= OnTargetLost;
                target.OnEnemyDespawn -= OnTargetLost;
            }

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

           // The despawn is delayed three seconds, which leaves the explosion visible before the
           // pool takes the object back.
           LeanPool.Despawn(gameObject, 3);
        }
    }

    void SelfDestroy()
    {
        if (isDead) return;

        if (target != null)
        {
            target.OnEnemyDead -= OnTargetLost;
            target.OnEnemyDespawn -= OnTargetLost;
        }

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

        LeanPool.Despawn(gameObject, 3);
    }

    void OnTargetLost()
    {
        SelfDestroy();
    }

    void OnSpawn()
    {
        GetComponent<CapsuleCollider>().enabled = true;
        GetComponent<MeshRenderer>().enabled = true;
        if(explosion != null)
        {
            explosion.SetActive(false);
        }
        isDead = false;
        if(fire != null)
        {
            fire.SetActive(true);
        }

        if(smoke != null)
        {
            smoke.SetActive(true);
        }

        // Drops subscribers left over from the previous use of this pooled object.
        OnMissileDestroy = () => { };
    }

    void OnDespawn()
    {
        if(target != null)
        {
            target.OnEnemyDead -= OnTargetLost;
            target.OnEnemyDespawn -= OnTargetLost;
        }
    }
}
