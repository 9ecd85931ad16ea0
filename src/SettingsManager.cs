using System;

// PLACEHOLDER (issue 3)
public class SettingsManager : AbstractComponentManager
{
    public event Action<bool> OnEffectsEnabled = (a) => { };

    public JetControlType jetControlType { get; set; }
    public bool enableEffects { get; set; }

    public override void Initialize(Action callback) { }
}
