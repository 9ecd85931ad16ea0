/*
 * UpdateUpgrades stores the jet that the clicks act on; until it runs, clicks use the default Jets
 * value. For each stat it shows the config's bonus and, when the config allows another level, the
 * next price. Awake wires each button with two lambdas: one picks that stat's level and one builds
 * the upgrades with that level one higher. Nothing here redraws after a purchase; the texts change
 * only when UpdateUpgrades is called again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Speed, control and acceleration of an owned jet: the bonus in percent, the price of the next
/// level and an upgrade button each. A button works only while the stat can still be raised and
/// the coins cover its price; at the last level the price is hidden.
/// </summary>
public class UpgradesHangarUIWidget : MonoBehaviour
{
    [SerializeField] private Text speedBonusText;
    [SerializeField] private Text controlBonusText;
    [SerializeField] private Text acelerationBonusText;
    [SerializeField] private Text speedPriceText;
    [SerializeField] private Text controlPriceText;
    [SerializeField] private Text acelerationPriceText;
    [SerializeField] private Button upgradeSpeedButton;
    [SerializeField] private Button upgradeControlButton;
    [SerializeField] private Button upgradeAcelerationButton;

    private Jets jet;

    //  ================================  PUBLIC  ================================

    public void UpdateUpgrades(Jets jet, JetConfigurator config)
    {
        this.jet = jet;
        JetUpgrades levels = Managers.playerManager.GetJetUpgrades(jet);
        UpdateStat(speedBonusText, speedPriceText, upgradeSpeedButton, config.GetSpeedUpgradeBonusPercent(), config.CanUpgradeSpeed(), levels.speedLevel);
        UpdateStat(controlBonusText, controlPriceText, upgradeControlButton, config.GetControlUpgradeBonusPercent(), config.CanUpgradeControl(), levels.controlLevel);
        UpdateStat(acelerationBonusText, acelerationPriceText, upgradeAcelerationButton, config.GetAcelerationUpgradeBonusPercent(), config.CanUpgradeAceleration(), levels.acelerationLevel);
    }

    //  ================================  PRIVATE  ================================

    private void Awake()
    {
        // Example: with saved levels (2, 0, 1), the speed button prices level 2 and buys (3, 0,
        // 1). With the default base price of 10000, that costs 10000 * 3 = 30000.
        Wire(upgradeSpeedButton, l => l.speedLevel, l => new JetUpgrades(l.speedLevel + 1, l.controlLevel, l.acelerationLevel));
        Wire(upgradeControlButton, l => l.controlLevel, l => new JetUpgrades(l.speedLevel, l.controlLevel + 1, l.acelerationLevel));
        Wire(upgradeAcelerationButton, l => l.acelerationLevel, l => new JetUpgrades(l.speedLevel, l.controlLevel, l.acelerationLevel + 1));
    }

    private void Wire(Button button, Func<JetUpgrades, int> level, Func<JetUpgrades, JetUpgrades> raised)
    {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(delegate ()
        {
            JetUpgrades levels = Managers.playerManager.GetJetUpgrades(jet);
            // Levels are read again at click time, so the price and the raised level follow the
            // saved state even if the display is stale. BuyUpgrade checks only the coins, not the
            // stat's maximum.
            Managers.purchasesManager.BuyUpgrade(jet, raised(levels), Managers.purchasesManager.GetUpgradePrice(level(levels)));
        });
    }

    private void UpdateStat(Text bonusText, Text priceText, Button button, int bonusPercent, bool canUpgrade, int level)
    {
        bonusText.text = "+" + bonusPercent + "%";
        // The price shows only while another level is possible.
        priceText.gameObject.SetActive(canUpgrade);
        // Cleared first so that a stat at its last level stays disabled. Otherwise the button
        // works when the coins reach the price, equal amounts included.
        button.interactable = false;
        if (canUpgrade)
        {
            int price = Managers.purchasesManager.GetUpgradePrice(level);
            priceText.text = price.ToString("N0");
            button.interactable = price <= Managers.playerManager.GetCoins();
        }
    }
}
