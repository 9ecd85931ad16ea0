using System;
using System.Collections.Generic;

// PLACEHOLDER (issue 3)
public class PlayerManager : AbstractComponentManager
{
    public event Action<int> OnCoinsChanged = (a) => { };
    public event Action<List<Jets>> OnAvailableJetsChanged = (a) => { };
    public event Action<Jets, JetUpgrades> OnJetWasUpgraded = (a, b) => { };

    public Jets selectedJet { get; set; }

    public override void Initialize(Action callback) { }
    public int GetCoins() { return 0; }
    public void AddCoins(int coins) { }
    public void RemoveCoins(int coins) { }
    public List<Jets> GetAvailableJets() { return new List<Jets>(); }
    public void AddJet(Jets jet) { }
    public void ClearAllJets() { }
    public JetUpgrades GetJetUpgrades(Jets jet) { return new JetUpgrades(0, 0, 0); }
    public void SetJetUpgrades(Jets jet, JetUpgrades upgrades) { }
}
