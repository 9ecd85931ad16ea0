using System;

// PLACEHOLDER (issue 3)
public class PurchasesManager : AbstractComponentManager
{
    public override void Initialize(Action callback) { }
    public int GetJetPrice(Jets jet) { return 0; }
    public void BuyJet(Jets jet) { }
    /// <summary>Price of the upgrade that raises a stat from this level to the next.</summary>
    public int GetUpgradePrice(int currentLevel) { return 0; }
    /// <summary>Buys the given upgraded levels for the jet at the price of the raised level.</summary>
    public void BuyUpgrade(Jets jet, JetUpgrades upgraded, int price) { }
}
