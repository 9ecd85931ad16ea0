/*
 * Sells coin packs through Unity IAP. Initialize registers one consumable product per pack under
 * an id built by ProductId and starts the store with this object as listener. It reports ready at
 * once, without waiting for OnInitialized, which is the only place storeController is set. A
 * confirmed purchase maps the product id back to its pack in ProcessPurchase, then credits the
 * coins, turns ads off and raises OnBuyCoins.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Coin packs sold through the in-app store. Only a paid purchase adds the pack's coins, and it switches ads off.
/// </summary>
public class InAppManager : AbstractComponentManager, IStoreListener
{
    public event Action<int> OnBuyCoins = (a) => { };

    /// <summary>
    /// Each pack's product id comes from its coin count, so 25000 becomes "coins_25000", and two
    /// packs with the same count would share one id.
    /// </summary>
    [SerializeField] private int[] coinPacks = { 25000, 100000, 300000, 1000000 };

    private IStoreController storeController;

    public override void Initialize(Action callback)
    {
        if (_currentState == ManagerStates.NotInitialize)
        {
            _currentState = ManagerStates.Initialization;

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (int coins in coinPacks)
            {
                builder.AddProduct(ProductId(coins), ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);

            // Ready is set before the store answers, so BuyCoinPack only logs until OnInitialized
            // stores the controller.
            _currentState = ManagerStates.Ready;
            Debug.Log("InApp manager is ready.");
            if (callback != null) callback();
        }
    }

    /// <summary>Coins in each pack, in shop order.</summary>
    public int[] GetCoinPacks()
    {
        return coinPacks;
    }

    public void BuyCoinPack(int index)
    {
        if (storeController == null)
        {
            Debug.Log("Store is not available.");
            return;
        }
        // The index must lie within coinPacks, or the array access throws.
        storeController.InitiatePurchase(ProductId(coinPacks[index]));
    }

    private static string ProductId(int coins)
    {
        return "coins_" + coins;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store initialization failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // When no pack's id matches, Array.Find returns 0, so 0 coins are added.
        int coins = Array.Find(coinPacks, x => ProductId(x) == args.purchasedProduct.definition.id);
        Managers.playerManager.AddCoins(coins);
        Managers.advManager.DisableAds();
        OnBuyCoins(coins);
        // Complete tells the store the purchase is handled, so it is not delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + reason);
    }
}
