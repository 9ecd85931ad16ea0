using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Hangar scene: the shown jet at its point, two additional effects, and the UI with its
/// panels. Panels on top are made first, so `click backButton` presses the one of the open panel.
/// </summary>
public static class HangarScene
{
    public static void Build()
    {
        var hangar = Make.Add<HangarSceneController>("hangar");
        Make.Set(hangar, "jetPoint", Make.Object("jetPoint", hangar.transform).transform);
        Make.Add<AdditionalEffect>("hangarLightsEffect", hangar.transform);
        Make.Add<AdditionalEffect>("hangarSmokeEffect", hangar.transform);

        var canvas = Make.Object("canvas").transform;

        // Keep new panels in this order: a panel that can open over another goes above it.
        var effectsWindow = Make.Add<EffectsWindow>("effectsWindow", canvas, false);
        Make.Button("effectsYesButton", effectsWindow.transform).onClick.AddPersistentListener(effectsWindow.YesButton);
        Make.Button("effectsNoButton", effectsWindow.transform).onClick.AddPersistentListener(effectsWindow.NoButton);
        // The question is localized by its key, and no Text is made for it here.
        Make.Set(Make.Add<LocalizedText>("effectsQuestion", effectsWindow.transform), "key", "EffectsQuestion");
        var rateWindow = Make.Add<RateWindow>("rateWindow", canvas, false);
        Make.Button("rateYesButton", rateWindow.transform).onClick.AddPersistentListener(rateWindow.YesButton);
        Make.Button("rateNoButton", rateWindow.transform).onClick.AddPersistentListener(rateWindow.NoButton);
        Make.Set(Make.Add<LocalizedText>("rateQuestion", rateWindow.transform), "key", "RateQuestion");

        var coinsReceivedPanel = Make.Add<CoinsReceivedPanel>("coinsReceivedPanel", canvas, false);
        Set(coinsReceivedPanel, "coinsText", "closeButton");

        var shopPanel = Make.Add<ShopPanel>("shopPanel", canvas, false);
        // The pack button starts inactive and has its coin count text under it.
        var coinPackButton = Make.Add<Button>("coinPackButton", shopPanel.transform, false);
        Make.Text("packCoinsText", coinPackButton.transform);
        Make.Set(shopPanel, "coinPackButton", coinPackButton);
        Set(shopPanel, "closeButton");

        var settingsScreen = Make.Add<SettingsScreen>("settingsScreen", canvas, false);
        Make.Set(settingsScreen, "background", Make.Object("background", settingsScreen.transform));
        // Each name must be a field of SettingsScreen. Set picks a Button, a Text or another
        // component from that field's type.
        Set(settingsScreen, "controlSettingButton", "controlSettingValue", "fxEffectsSettingButton", "fxEffectsSettingValue",
            "musicSettingButton", "musicSettingValue", "soundsSettingButton", "soundsSettingValue",
            "ruLocalButton", "enLocalButton", "frLocalButton", "jpLocalButton", "krLocalButton", "cnLocalButton",
            "esLocalButton", "itLocalButton", "ptLocalButton", "deLocalButton", "backButton");

        // Shown by the hangar's Start after it takes the back key, so the menu on top answers it.
        var mainMenuPanel = Make.Add<MainMenuPanel>("mainMenuPanel", canvas, false);
        Make.Set(mainMenuPanel, "settingsScreen", settingsScreen);
        Set(mainMenuPanel, "playButton", "settingsButton", "rateAppButton", "leaderBoardButton",
            "vkShareButton", "twitterShareButton", "facebookShareButton", "exitButton");

        var modeSelectionPanel = Make.Add<ModeSelectionPanel>("modeSelectionPanel", canvas, false);
        // The toggles in each group are exclusive within it: one mode and one map.
        Group(modeSelectionPanel, "modeToggleGroup", "trafficToggle", "airRingsToggle", "pursuitToggle", "survivalToggle", "freeFlightToggle");
        Group(modeSelectionPanel, "mapToggleGroup", "desertToggle", "winterToggle", "oceanToggle", "forestToggle", "nightBeachToggle");
        Set(modeSelectionPanel, "startButton", "backButton");

        var rewardsPanel = Make.Add<RewardsPanel>("rewardsPanel", canvas, false);
        Set(rewardsPanel, "scoreText", "coinsText", "okButton");

        // Made after every panel, under the canvas. Its fields are public and are set directly
        // rather than through Make.Set.
        var ui = Make.Add<HangarUIController>("hangarUI", canvas);
        ui.hangar = hangar;
        ui.effectsWindow = effectsWindow;
        ui.rateWindow = rateWindow;
        ui.coinsReceivedPanel = coinsReceivedPanel;
        ui.shopPanel = shopPanel;
        ui.mainMenuPanel = mainMenuPanel;
        ui.modeSelectionPanel = modeSelectionPanel;
        ui.rewardsPanel = rewardsPanel;

        ui.jetInfo = Make.Add<JetInfoHangarUIWidget>("jetInfo", canvas);
        Set(ui.jetInfo, "bigName", "smallName", "natoName", "maxSpeedText", "loopImage", "flaresImage");
        Make.Set(ui.jetInfo, "bonusSpeedColor", new Color(0.2f, 0.8f, 0.2f, 1f));

        ui.upgrades = Make.Add<UpgradesHangarUIWidget>("upgrades", canvas);
        Set(ui.upgrades, "speedBonusText", "speedPriceText", "upgradeSpeedButton", "controlBonusText", "controlPriceText",
            "upgradeControlButton", "acelerationBonusText", "acelerationPriceText", "upgradeAcelerationButton");

        ui.playerCoins = Make.Add<PlayerCoinsHangarUIWidget>("playerCoins", canvas);
        Set(ui.playerCoins, "coinsText");

        // These buttons hang straight from the canvas, while jetPrice sits under the buy button.
        ui.prevJetButton = Make.Button("prevJetButton", canvas);
        ui.nextJetButton = Make.Button("nextJetButton", canvas);
        ui.startGameButton = Make.Button("startGameButton", canvas);
        ui.buyJetButton = Make.Button("buyJetButton", canvas);
        ui.jetPrice = Make.Text("jetPrice", ui.buyJetButton.transform);
        ui.backButton = Make.Button("backButton", canvas);
        ui.rewardAdvButton = Make.Button("rewardAdvButton", canvas);
        ui.storeButton = Make.Button("storeButton", canvas);
        ui.coinsButton = Make.Button("coinsButton", canvas);
        ui.addCoins = Make.Button("addCoins", canvas);
        ui.removeCoins = Make.Button("removeCoins", canvas);
        ui.clearJets = Make.Button("clearJets", canvas);
    }

    /// <summary>
    /// Makes each named field's object under the component (a Button, a Text, an Image or a
    /// LocalizedText, by the field's type) and sets the field to it.
    /// </summary>
    static void Set(Component owner, params string[] fields)
    {
        foreach (var field in fields)
        {
            // GetField finds public and private instance fields, but not private fields of a base
            // class. A name with no such field returns null here and throws.
            var type = owner.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).FieldType;
            // The field's type must be a Component type, because AddComponent adds that type to
            // the new object.
            Make.Set(owner, field, Make.Object(field, owner.transform).AddComponent(type));
        }
    }

    /// <summary>
    /// A toggle group under the panel holding the named toggles.
    /// </summary>
    static void Group(Component owner, string name, params string[] toggles)
    {
        // A ToggleGroup object under the panel. Each toggle joins it and is stored in the field of
        // its own name.
        var group = Make.Add<ToggleGroup>(name, owner.transform);
        foreach (var field in toggles)
        {
            var toggle = Make.Toggle(field, group.transform);
            toggle.group = group;
            Make.Set(owner, field, toggle);
        }
    }
}
