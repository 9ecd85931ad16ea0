using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Jets and upgrades bought with coins. A purchase the player cannot afford does nothing.
/// </summary>
public class PurchasesManager : AbstractComponentManager
{
    [Serializable]
    public struct JetPrice
    {
        public Jets jet;
        public int price;
    }

    [SerializeField] private List<JetPrice> jetPrices;
    [SerializeField] private int upgradeBasePrice = 10000;

    public override void Initialize(Action callback)
    {
        if (_currentState == ManagerStates.NotInitialize)
        {
            _currentState = ManagerStates.Ready;
            Debug.Log("Purchases manager is ready.");
            if (callback != null) callback();
        }
    }

    /// <summary>
    /// A jet missing from the price list costs 0.
    /// </summary>
    public int GetJetPrice(Jets jet)
    {
        return jetPrices.Find(x => x.jet == jet).price;
    }

    /// <summary>
    /// Nothing happens for a jet already owned or when coins are short.
    /// </summary>
    public void BuyJet(Jets jet)
    {
        int price = GetJetPrice(jet);
        if (Managers.playerManager.GetAvailableJets().Contains(jet) || Managers.playerManager.GetCoins() < price) return;

        Managers.playerManager.RemoveCoins(price);
        Managers.playerManager.AddJet(jet);
        Managers.audioManager.PlayBuySound();
    }

    /// <summary>Price of the upgrade that raises a stat from this level to the next.</summary>
    public int GetUpgradePrice(int currentLevel)
    {
        return upgradeBasePrice * (currentLevel + 1);
    }

    /// <summary>Buys the given upgraded levels for the jet at the price of the raised level.</summary>
    public void BuyUpgrade(Jets jet, JetUpgrades upgraded, int price)
    {
        if (Managers.playerManager.GetCoins() < price) return;

        Managers.playerManager.RemoveCoins(price);
        Managers.playerManager.SetJetUpgrades(jet, upgraded);
        Managers.audioManager.PlayUpgradeSound();
    }
}
