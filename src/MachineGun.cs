/*
 * Applies continuous hit-scan fire from the player jet. Each frame, Update rebuilds the list of
 * enemy jets inside a long box ahead of the gun. While IsFire is set and a whole shot is
 * available, it subtracts damage from each of them. StartShooting and EndShooting toggle IsFire
 * together with particle emission and sound, InterShoot spaces the shots, and the magazine refills
 * only while not firing. Aerobatic events from the parent PlayerJetController block firing for the
 * duration of the maneuver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MachineGun : MonoBehaviour
{
    public event Action Shoot;
    
    public event Action Reloading;
    
    public bool IsFire;
    
    public List<EnemyJetController> EnemiesOnFire;
    
    public float damage;
    public float intershoot;
    public float reloadtime;
    
    public ParticleSystem[] particleSystems;

    private bool canFire = true;

    private PlayerJetController jetController;

    public int Magazine;
    /// <summary>
    /// Fractional while refilling; a shot needs at least 1.
    /// </summary>
    private float currentShots;

    private bool reloading;

    private AudioSource audioSource;

    private bool isSoundPlaying;

    private Transform trans;

    /// <summary>
    /// Enemy jets whose death and despawn events already carry handlers, so detecting the same jet
    /// on later frames does not stack subscriptions.
    /// </summary>
    private readonly HashSet<EnemyJetController> subscribed = new HashSet<EnemyJetController>();

    public float CurrentShots
    {
        get { return currentShots; }
        set { currentShots = value; }
    }
    // Start is called before the first frame update
    void Start()
    {
        if (particleSystems.Length == 0)
            particleSystems = GetComponentsInChildren<ParticleSystem>();
        jetController = GetComponentInParent<PlayerJetController>();
        currentShots = Magazine;

        jetController.OnStartAerobatic += OnAerobatic;
        jetController.OnEndAerobatic += OnAerobaticEnd;
        trans = transform;
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        EnemiesOnFire.Clear();
        
        // The box is centred 150 units ahead with half-extents 3,3,150, so it spans 6 by 6 units
        // and reaches from the gun to 300 units ahead. Triggers count, and only the "Player" layer
        // is tested, so enemies are picked out by tag.
        var hits = Physics.OverlapBox(trans.position + trans.forward*150,new Vector3(3,3,150),trans.rotation , LayerMask.GetMask("Player"), QueryTriggerInteraction.Collide);
        if (hits.Length > 0)
        {
            foreach (var enemy in hits)
            {
                if (enemy.CompareTag("Enemy"))
                {
                    EnemiesOnFire.Add(enemy.GetComponent<EnemyJetController>());
                    // Once a use of the jet: its handlers are dropped when it is spawned again.
                    if (!subscribed.Add(enemy.GetComponentInParent<EnemyJetController>())) continue;
                    enemy.GetComponentInParent<EnemyJetController>().OnEnemyDead += () =>
                    {
                        EnemiesOnFire.Remove(enemy.GetComponentInParent<EnemyJetController>());
                    };
                    enemy.GetComponentInParent<EnemyJetController>().OnEnemyDespawn += () =>
                    {
                        EnemiesOnFire.Remove(enemy.GetComponentInParent<EnemyJetController>());
                        subscribed.Remove(enemy.GetComponentInParent<EnemyJetController>());
                    };
                }
            }
        }

        // At most one shot per frame: every listed enemy takes damage once, then InterShoot keeps
        // canFire false for intershoot seconds before raising Shoot.
        if (IsFire && canFire && currentShots >= 1)
        {
            foreach (var enemy in EnemiesOnFire)
            {
                enemy.Health -= damage;
            }
            
            currentShots--;
            StartCoroutine(InterShoot());
        }
        else if (IsFire && currentShots < 1)
        {
            EndShooting();
        }

        if (IsFire)
        {
            // Particles start at 100 plus the jet's speed so tracers leave the muzzle faster than
            // the jet carrying it.
            particleSystems[0].startSpeed = 100 + jetController.currentSpeed;
        }

        if (!IsFire)
        {
            if (currentShots < Magazine)
            {
                // Refills at Magazine/reloadtime shots per second, so an empty magazine is full
                // after reloadtime seconds; with Magazine 100 and reloadtime 2, a 0.5 s pause
                // restores 25 shots. The else branch trims any overshoot back to Magazine.
                currentShots += Time.deltaTime / reloadtime * Magazine;
            }
            else
            {
                currentShots = Magazine;
            }
        }
        
        
    }

    void OnTriggerEnter(Collider other)
    {
    }

    void OnTriggerExit(Collider other)
    {
    }
    
    

    IEnumerator InterShoot()
    {
        canFire = false;
        yield return new WaitForSeconds(intershoot);
        canFire = true;
        Shoot?.Invoke();
    }
    /// <summary>
    /// Blocks firing, and through the reloading flag also StartShooting, for reloadtime seconds,
    /// then sets a full magazine.
    /// </summary>
    IEnumerator Reload()
    {
        Reloading?.Invoke();
        EndShooting();
        canFire = false;
        reloading = true;
        yield return new WaitForSeconds(reloadtime);
        currentShots = Magazine;
        canFire = true;
        reloading = false;
    }

    public void StartShooting()
    {
        // Refuses to start during Reload or with less than one whole shot, so a partly refilled
        // magazine below 1 cannot begin firing.
        if (reloading || currentShots < 1)
            return;
        IsFire = true;
        foreach (var ps in particleSystems)
        {
            ps.emissionRate = 10;
        }

        // isSoundPlaying keeps repeated calls from restarting the clip.
        if (!isSoundPlaying)
        {
            if (audioSource != null)
                audioSource.Play();

            isSoundPlaying = true;
        }
    }

    public void EndShooting()
    {
        IsFire = false;
        foreach (var ps in particleSystems)
        {
            ps.emissionRate = 0;
        }
        if(audioSource != null && isSoundPlaying)
            audioSource.Stop();
        isSoundPlaying = false;
    }
    
    /// <summary>
    /// Clearing canFire stops Update from dealing damage during the maneuver; EndShooting also
    /// drops IsFire, so firing must be started again afterwards.
    /// </summary>
    private void OnAerobatic(AerobaticDescription aerobaticDescription)
    {
        canFire = false;
        EndShooting();
    }

    private void OnAerobaticEnd(AerobaticDescription aerobaticDescription)
    {
        canFire = true;
    }

    private void OnDestroy()
    {
        jetController.OnStartAerobatic -= OnAerobatic;
        jetController.OnEndAerobatic -= OnAerobaticEnd;
    }
}
