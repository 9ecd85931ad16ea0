using System;
using UnityEngine;

// PLACEHOLDER (issue 5)
public class PlayerJetController : AbstractJetController
{
    public event Action OnPlayerDead = () => { };
    public event Action OnCloseFlight = () => { };
    public event Action OnMissileDodge = () => { };
    public event Action OnStartFlares = () => { };
    public event Action OnEndFlares = () => { };
    public event Action<AerobaticDescription> OnStartAerobatic = (a) => { };
    public event Action<AerobaticDescription> OnEndAerobatic = (a) => { };

    public AerobaticDescription curAerobatic { get; private set; }
    public bool IsDead { get; private set; }
    public GameObject destroyCollider;
    public GameObject flaresCollider;
    public float minLoopSpeed;

    public void InitCams(Transform cam) { }
    public void BarrelRoll() { }
    public void Loop() { }
    public void Flares() { }
    public void LaunchMissile() { }
}
