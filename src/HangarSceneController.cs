using System;
using UnityEngine;

// PLACEHOLDER (issue 4)
public class HangarSceneController : MonoBehaviour
{
    public event Action<Jets, JetConfigurator> OnHangarJetSwitched = (a, b) => { };

    public Jets selectedJet { get; private set; }
    public JetConfigurator currentJetConfig { get; private set; }

    public void SelectNextJet() { }
    public void SelectPrevJet() { }
    public bool HasNextJet() { return false; }
    public bool HasPrevJet() { return false; }
    public void UpdateCurrentJetUpgrades() { }
}
