/*
 * Checks the Hangar's menus through the same command host: browsing jets, buying jets and
 * upgrades, the launch prompts, the menu links, settings and language, the back key, mode and map
 * choice, and the shop. The coins for purchases come from the addCoins and removeCoins buttons.
 * The helpers read a Text, test whether a widget is present, read a Button's interactable flag,
 * and fetch the scene's HangarSceneController. Played reads an AudioManager clip field by
 * reflection to check what was played. ReopenHangar reloads the scene to test what carries over to
 * a later launch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 4-7 and 11-15: the hangar and its menus, driven by typed commands from the start.
/// </summary>
public class HangarTests
{
    /// <summary>
    /// Unlike the helper in GameTests, this throws when the Text is absent, so callers read only
    /// widgets expected to be shown.
    /// </summary>
    private static string Text(string name) { return Host.Find<Text>(name).text; }

    private static bool Shown(string name) { return Host.Find<Transform>(name) != null; }

    /// <summary>
    /// Throws when no Button of that name is found, so a hidden button must be checked with Shown
    /// instead.
    /// </summary>
    private static bool Enabled(string name) { return Host.Find<Button>(name).interactable; }

    /// <summary>
    /// The controller is looked up on each use, so after ReopenHangar it reads the new scene's
    /// controller.
    /// </summary>
    private static HangarSceneController Hangar { get { return Object.FindObjectOfType<HangarSceneController>(); } }

    /// <summary>
    /// Whether the audio manager played its clip of that inspector field.
    /// </summary>
    private static bool Played(string clipField)
    {
        // Reads the private instance field named clipField. If no field has that name, GetField
        // returns null and the GetValue call throws.
        var clip = typeof(AudioManager).GetField(clipField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Managers.audioManager);
        // Checks the AudioSource's record of played clips for that clip.
        return Managers.audioManager.GetComponent<AudioSource>().played.Contains((AudioClip)clip);
    }

    /// <summary>
    /// The Hangar opened again, as on a later launch or back from a game.
    /// </summary>
    private static void ReopenHangar()
    {
        Managers.scenesManager.LoadScene("Hangar");
        // The short wait lets the reloaded scene set up before the caller asserts.
        Play.Run("wait 0.1");
    }

    [Fact]
    public void BrowsingShowsEachJetsInfoAndPlaysOnlyAnOwnedOne()
    {
        Play.ToHangar();
        // The first jet shows no NATO name, full-white loop and flares images, and no previous
        // button.
        Assert.Equal("F-16", Text("bigName"));
        Assert.False(Shown("natoName"));
        Assert.Equal(Color.white, Host.Find<Image>("loopImage").color);
        Assert.Equal(Color.white, Host.Find<Image>("flaresImage").color);
        Assert.False(Shown("prevJetButton"));
        Assert.True(Enabled("startGameButton"));

        Play.Run("click nextJetButton");
        var config = Hangar.currentJetConfig;
        Assert.Equal(Jets.MiG_29, Hangar.selectedJet);
        Assert.Equal("MiG-29", Text("smallName"));
        Assert.Equal("NATO: Fulcrum", Text("natoName"));
        // The max speed text is built from the config's basic speed in km/h.
        Assert.Equal("Max speed: " + config.GetBasicMaxSpeedKmh() + " km/h", Text("maxSpeedText"));
        // For this jet the loop and flares images are grey at half alpha instead of white.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), Host.Find<Image>("loopImage").color);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), Host.Find<Image>("flaresImage").color);
        // The start button is disabled because the jet is not owned.
        Assert.False(Enabled("startGameButton"));
        Assert.True(Shown("prevJetButton"));
        // One copy on show: the previous one is gone.
        Assert.Same(config.gameObject, Object.FindObjectsOfType<PlayerJetHangarAnimation>().Single().gameObject);

        // Two more clicks reach the last jet, and its next button is hidden.
        Play.Run("click nextJetButton", "click nextJetButton");
        Assert.Equal(Jets.F_22, Hangar.selectedJet);
        Assert.False(Shown("nextJetButton"));
        // Browsing alone leaves the player's selectedJet at F_16.
        Assert.Equal(Jets.F_16, Managers.playerManager.selectedJet);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void BuyingAJetTakesItsPriceWhenAffordable()
    {
        Play.ToHangar();
        Play.Run("click nextJetButton");
        int price = Managers.purchasesManager.GetJetPrice(Jets.MiG_29);
        Assert.Equal(price.ToString("N0"), Text("jetPrice"));
        // N0 formatting puts a group separator into the price.
        Assert.Contains(",", Text("jetPrice"));
        Assert.False(Enabled("buyJetButton"));

        while (Managers.playerManager.GetCoins() < price) Play.Run("click addCoins");
        int coins = Managers.playerManager.GetCoins();
        Play.Run("click buyJetButton");

        Assert.Equal(coins - price, Managers.playerManager.GetCoins());
        Assert.Contains(Jets.MiG_29, Managers.playerManager.GetAvailableJets());
        Assert.True(Played("buyJetSound"));
        // Once the jet is owned, the buy button is hidden, the start button is enabled, and the
        // upgrades are shown.
        Assert.False(Shown("buyJetButton"));
        Assert.True(Enabled("startGameButton"));
        Assert.True(Shown("upgrades"));
    }

    [Fact]
    public void UpgradingSpeedShowsTheBonusAndTakesThePrice()
    {
        Play.ToHangar();
        // With 0 coins the speed upgrade is disabled, and one addCoins click is enough for the
        // level-0 price.
        Assert.False(Enabled("upgradeSpeedButton"));
        Play.Run("click addCoins");
        Assert.True(Enabled("upgradeSpeedButton"));
        int price = Managers.purchasesManager.GetUpgradePrice(0);
        Assert.Equal(price.ToString("N0"), Text("speedPriceText"));
        Assert.Equal("+0%", Text("speedBonusText"));

        Play.Run("click upgradeSpeedButton", "wait 1");

        var config = Hangar.currentJetConfig;
        Assert.Equal(1, Managers.playerManager.GetJetUpgrades(Jets.F_16).speedLevel);
        // The expected balance shows that one addCoins click gives 50,000 coins.
        Assert.Equal(50000 - price, Managers.playerManager.GetCoins());
        // The bonus text shows the config's percent, and the max speed text gains the km/h bonus
        // inside a colour tag.
        Assert.Equal("+" + config.GetSpeedUpgradeBonusPercent() + "%", Text("speedBonusText"));
        Assert.Contains("> + " + config.GetSpeedUpgradeBonusKmh() + "</color>", Text("maxSpeedText"));
        Assert.True(Played("upgradeSoundHammer"));
        // Upgrading speed leaves the other stats at +0%.
        Assert.Equal("+0%", Text("controlBonusText"));
    }

    [Fact]
    public void EachStatStopsAtItsLastLevel()
    {
        Play.ToHangar();
        // Five clicks give 250,000 coins.
        for (int i = 0; i < 5; i++) Play.Run("click addCoins");
        foreach (var stat in new[] { "Speed", "Control", "Aceleration" })
        {
            while (Enabled("upgrade" + stat + "Button")) Play.Run("click upgrade" + stat + "Button");
            Assert.False(Shown(stat.ToLower() + "PriceText"));
        }
        // Three levels each (the jets' upgradeLevelsCount), with coins left for a fourth.
        var levels = Managers.playerManager.GetJetUpgrades(Jets.F_16);
        Assert.Equal(new[] { 3, 3, 3 }, new[] { levels.speedLevel, levels.controlLevel, levels.acelerationLevel });
        // The coins left still exceed the level-3 price, which shows the buttons stopped at the
        // level cap and not for lack of coins.
        Assert.True(Managers.playerManager.GetCoins() > Managers.purchasesManager.GetUpgradePrice(3));
    }

    [Fact]
    public void CoinsShowInThousandsOverAMillionAndTheDevButtonsWork()
    {
        Play.ToHangar();
        Assert.Equal("0", Text("coinsText"));
        for (int i = 0; i < 20; i++) Play.Run("click addCoins");
        // Up to 1,000,000 the balance shows as a plain number.
        Assert.Equal("1000000", Text("coinsText"));
        Play.Run("click addCoins");
        // Above 1,000,000 the balance shows in thousands: 1,050,000 becomes 1050K.
        Assert.Equal("1050K", Text("coinsText"));
        Play.Run("click removeCoins", "click removeCoins");
        // Two removeCoins clicks take off 100,000, bringing the balance back to a plain 950000.
        Assert.Equal("950000", Text("coinsText"));

        Play.Run("click clearJets");
        // Clearing the jets leaves none owned, so start is disabled and buy is enabled.
        Assert.Empty(Managers.playerManager.GetAvailableJets());
        Assert.False(Enabled("startGameButton"));
        Assert.True(Enabled("buyJetButton"));
    }

    [Fact]
    public void FirstLaunchAsksForEffectsLaterOnesForARatingUntilYes()
    {
        Play.ToHangar();
        // On the first launch the effects question shows and the rating question does not.
        Assert.True(Shown("effectsWindow"));
        Assert.False(Shown("rateWindow"));
        Play.Run("click effectsNoButton");
        Assert.False(Managers.settingsManager.enableEffects);
        Assert.False(Shown("effectsWindow"));
        // Answering No turns effects off and hides the hangar lights.
        Assert.False(Shown("hangarLightsEffect"));

        // Later launches skip the effects question, and the smoke stays off as well.
        ReopenHangar();
        Assert.False(Shown("effectsWindow"));
        Assert.False(Shown("hangarSmokeEffect"));
        // No only dismisses the rating question for that launch, so it returns on the next reopen.
        Play.Run("click rateNoButton");
        Assert.False(Shown("rateWindow"));
        ReopenHangar();
        // Yes opens a store address, and after that the rating question is no longer shown.
        Play.Run("click rateYesButton");
        Assert.StartsWith("market://", Application.openedUrls.Single());
        ReopenHangar();
        Assert.False(Shown("rateWindow"));
    }

    [Fact]
    public void MainMenuLinksLeaderboardPlayAndExit()
    {
        Play.ToHangar();
        // The first rate click runs on the default platform. Switching to Android changes the
        // address opened by the second click: a web address first, then an app-store scheme.
        Play.Run("click rateAppButton");
        Application.platform = RuntimePlatform.Android;
        Play.Run("click rateAppButton", "click vkShareButton", "click twitterShareButton", "click facebookShareButton", "click leaderBoardButton");
        var urls = Application.openedUrls;
        Assert.StartsWith("https://play.google.com/", urls[0]);
        Assert.StartsWith("market://", urls[1]);
        Assert.StartsWith("https://vk.com/", urls[2]);
        Assert.StartsWith("https://twitter.com/", urls[3]);
        Assert.StartsWith("https://fb.com/", urls[4]);
        // The leaderboard button writes a log entry instead of opening an address.
        Assert.StartsWith("Leaderboard", Debug.history.Last());

        // Play hides the main menu, and back followed by exit requests a quit.
        Play.Run("click playButton");
        Assert.False(Shown("mainMenuPanel"));
        Play.Run("click backButton", "click exitButton");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SettingsChangeControlEffectsMusicSoundsAndLanguage()
    {
        Play.ToHangar();
        // One click on each setting changes it: control becomes Gyroscope, and effects, music and
        // sounds turn off.
        Play.Run("click settingsButton", "click controlSettingButton", "click fxEffectsSettingButton", "click musicSettingButton", "click soundsSettingButton");
        Assert.Equal(JetControlType.Gyroscope, Managers.settingsManager.jetControlType);
        Assert.Equal("Gyroscope", Text("controlSettingValue"));
        Assert.False(Managers.settingsManager.enableEffects);
        // Turning effects off hides both the hangar lights and the smoke.
        Assert.False(Shown("hangarLightsEffect") || Shown("hangarSmokeEffect"));
        Assert.False(Managers.audioManager.musicOn || Managers.audioManager.soundsOn);
        Assert.Equal("No", Text("fxEffectsSettingValue"));
        Assert.Equal("No", Text("soundsSettingValue"));

        // Switching to German re-localizes the shown values. The expected text comes from the
        // localization manager instead of a literal.
        Play.Run("click deLocalButton");
        Assert.Equal(AvailableLocalizations.DEU, Managers.localizationManager.GetCurrentLocalization());
        Assert.Equal(Managers.localizationManager.GetLocalizedText("No"), Text("musicSettingValue"));
        Assert.NotEqual("No", Text("musicSettingValue"));
        // Turning effects back on restores the lights and shows the localized Yes.
        Play.Run("click fxEffectsSettingButton");
        Assert.True(Shown("hangarLightsEffect"));
        Assert.Equal(Managers.localizationManager.GetLocalizedText("Yes"), Text("fxEffectsSettingValue"));
    }

    [Fact]
    public void BackKeyClosesThePanelOnTopElseShowsTheMenuWhichItQuits()
    {
        Play.ToHangar();
        // With no panel open, Escape requests a quit.
        Play.Run("key Escape");
        Assert.True(Application.quitRequested);

        Play.ToHangar();
        // With settings open, Escape closes only that panel and shows the main menu.
        Play.Run("click settingsButton", "key Escape");
        Assert.False(Shown("settingsScreen"));
        Assert.True(Shown("mainMenuPanel"));

        // Escape from mode selection closes it and leaves no menu shown. A second Escape brings
        // back the main menu without quitting.
        Play.Run("click playButton", "click startGameButton", "key Escape");
        Assert.False(Shown("modeSelectionPanel"));
        Assert.False(Shown("mainMenuPanel"));
        Play.Run("key Escape");
        Assert.True(Shown("mainMenuPanel"));
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void ModeAndMapTogglesPickOneEachAndStartLoadsTheMap()
    {
        Play.ToHangar();
        Play.Run("click playButton", "click startGameButton");
        // Survival is selected when mode selection first opens.
        Assert.Equal(GameModes.Survival, Managers.gameplayManager.currentGameMode);
        Play.Run("toggle trafficToggle", "toggle winterToggle");
        // The mode toggles and the map toggles each allow one choice, so picking traffic and
        // winter turns off survival and desert.
        Assert.False(Host.Find<Toggle>("survivalToggle").isOn || Host.Find<Toggle>("desertToggle").isOn);
        Assert.Equal(GameModes.OneWayFlight, Managers.gameplayManager.currentGameMode);
        Assert.Equal("WinterGameScene", Managers.gameplayManager.currentGameEnvironment);

        Play.Run("click startButton", "wait 1");
        Assert.Equal("WinterGameScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheChosenOwnedJetIsTheSelectedOneAndOpensTheHangar()
    {
        Play.ToHangar();
        // The coins buy the second jet, then next moves on to an unowned one, while the player's
        // selectedJet stays on the last owned jet browsed.
        Play.Run("click addCoins", "click nextJetButton", "click buyJetButton", "click nextJetButton");
        Assert.Equal(Jets.MiG_29, Managers.playerManager.selectedJet);

        ReopenHangar();
        // After reopening, the Hangar opens on the selected owned jet with start enabled.
        Assert.Equal(Jets.MiG_29, Hangar.selectedJet);
        Assert.Equal("MiG-29", Text("smallName"));
        Assert.True(Enabled("startGameButton"));
    }

    [Fact]
    public void ShopListsThePacksAndPanelsCloseByButtonOrBackKey()
    {
        Play.ToHangar();
        Play.Run("click storeButton");
        var packs = Managers.inAppManager.GetCoinPacks();
        for (int i = 0; i < packs.Length; i++)
        {
            // Each pack button's label is its coin amount in N0, in the order returned by
            // GetCoinPacks.
            Assert.Equal(packs[i].ToString("N0"), Host.Find<Button>("coinPackButton" + i).GetComponentInChildren<Text>().text);
        }
        Play.Run("click coinPackButton0");
        // Clicking the first pack leaves the balance at 0.
        Assert.Equal(0, Managers.playerManager.GetCoins());
        Play.Run("key Escape");
        Assert.False(Shown("shopPanel"));

        Play.Run("click rewardAdvButton", "wait 0.1");
        // The rewarded ad adds coins at once. Since the balance started at 0, the received panel
        // shows the whole balance with a plus sign.
        Assert.Equal("+" + Managers.playerManager.GetCoins().ToString("N0"), Host.Find<CoinsReceivedPanel>("coinsReceivedPanel").GetComponentInChildren<Text>().text);
        Play.Run("click closeButton");
        Assert.False(Shown("coinsReceivedPanel"));
        Assert.Empty(Engine.errors);
    }
}
