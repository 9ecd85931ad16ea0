using System;

// PLACEHOLDER (issue 3)
public class InAppManager : AbstractComponentManager
{
    public event Action<int> OnBuyCoins = (a) => { };

    public override void Initialize(Action callback) { }
    /// <summary>Coins in each pack, in shop order.</summary>
    public int[] GetCoinPacks() { return new int[0]; }
    public void BuyCoinPack(int index) { }
}
