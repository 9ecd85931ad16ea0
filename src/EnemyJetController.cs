using System;

// PLACEHOLDER (issue 5)
public class EnemyJetController : AbstractJetController
{
    public event Action OnEnemySpawn = () => { };
    public event Action OnEnemyDead = () => { };
    public event Action OnEnemyDespawn = () => { };
    public event Action OnDamageTaken = () => { };

    public float Health { get; set; }
    public bool LoosedControl { get; set; }
    public GameModes mode;
    public PlaneInputController.TrajectoryType type;
    public float currentSpeedDirect;
    public bool destroyerReact;

    public void ForwardOnly() { }
}
