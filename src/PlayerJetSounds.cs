using UnityEngine;

/// <summary>
/// The jet's sounds: the engine loop while it flies, and the beep of an approaching enemy missile
/// (EnemyMissile calls MissileApproach, faster as it closes in).
/// </summary>
public class PlayerJetSounds : MonoBehaviour
{
    [SerializeField] private AudioSource engine;
    [SerializeField] private AudioSource alarm;
    [SerializeField] private AudioClip missileApproach;

    void Awake()
    {
        GetComponent<PlayerJetController>().OnPlayerDead += () => engine.Stop();
    }

    void Start()
    {
        engine.loop = true;
        engine.Play();
    }

    public void MissileApproach()
    {
        alarm.PlayOneShot(missileApproach);
    }
}
