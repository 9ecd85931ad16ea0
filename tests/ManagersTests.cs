/*
 * Checks the game's start-up and its managers through the shared Play, Host and Engine helpers,
 * one behaviour per test. Each test starts the game afresh, mostly via Play.ToHangar, then drives
 * managers reached through the static Managers members. It reads the results from the active
 * scene, Debug.history, the audio source's played clips and mixer values. Persistence is checked
 * by making a second manager with Fresh and comparing what it reads back with what the running one
 * set, and Db and Played are the read-outs shared by several tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start and the managers (jobs 1-3, 8-10), and the rules they rest on.
/// </summary>
public class ManagersTests
{
    [Fact]
    public void StartUpReadiesEveryManagerInOrderWhileTheBarFillsThenOpensTheHangar()
    {
        Host.Start();
        var slider = Host.Find<Slider>("slider");
        var loading = Object.FindObjectsOfType<LoadingScreen>(true).Single();
        float bar = 0;
        bool loadingShown = false;
        // The loop stops as soon as the scene leaves Startup or after 60 Engine.Step calls, so a
        // Hangar that never loads fails the assertion below instead of hanging the test.
        for (int frame = 0; frame < 60 && SceneManager.GetActiveScene().name == "Startup"; frame++)
        {
            // Read before each step, so after the loop bar holds the last value seen while Startup
            // was still active: the bar must reach 1 before the scene switch, not after it.
            bar = slider.value;
            loadingShown |= loading.gameObject.activeSelf;
            Engine.Step();
        }

        Assert.Equal("Hangar", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, bar);
        Assert.True(loadingShown);
        Assert.False(loading.gameObject.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<Managers>());
        var names = new[] { "Audio", "Settings", "Localization", "Player", "GameScenes", "Gameplay", "GameInstances", "Purchases", "InApp", "Adv", "Achievements", "Input" };
        // Assert.Equal compares the sequences item by item, so the twelve ready messages must
        // appear in exactly this order, with none missing and no extra ones.
        Assert.Equal(names.Select(n => n + " manager is ready."), Debug.history.Where(l => l.EndsWith("manager is ready.")));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void MusicAndSoundsSetTheMixerAndAreSavedAndTheSoundsPlay()
    {
        Play.ToHangar();
        var audio = Managers.audioManager;
        audio.musicOn = false;
        audio.soundsOn = false;
        // Off maps to -80 dB on the mixer parameter and on maps to 0, as the next check shows.
        Assert.Equal(-80f, Db(audio, "MusicVolume"));
        Assert.Equal(-80f, Db(audio, "SoundsVolume"));
        audio.soundsOn = true;
        Assert.Equal(0f, Db(audio, "SoundsVolume"));
        audio.PlayClickSound();
        audio.PlayStartSound();
        audio.PlayBuySound();
        audio.PlayUpgradeSound();
        // The expected list has eight names for four calls, so it is read only after the wait
        // command has run.
        Play.Run("wait 1");
        Assert.Equal(new[] { "clickSound", "startSound", "buyJetSound", "upgradeSoundHammer", "upgradeSoundDrill1", "upgradeSoundHammer",
            "upgradeSoundHammer", "upgradeSoundDrill2" }, Played());

        var again = new GameObject().AddComponent<AudioManager>();
        // The second manager gets its own mixer, so the -80 read below comes from the saved music
        // setting it loaded, not from the running manager's mixer.
        Make.Set(again, "masterMixer", new AudioMixer());
        again.Initialize(null);
        Assert.False(again.musicOn);
        Assert.True(again.soundsOn);
        Assert.Equal(-80f, Db(again, "MusicVolume"));
    }

    [Fact]
    public void PlayerDataIsSavedAndReadBack()
    {
        Play.ToHangar();
        var player = Managers.playerManager;
        Assert.Equal(new[] { Jets.F_16 }, player.GetAvailableJets());
        Assert.Equal(Jets.F_16, player.selectedJet);

        player.AddCoins(40000);
        player.AddJet(Jets.Su_27);
        player.SetJetUpgrades(Jets.Su_27, new JetUpgrades(0, 0, 1));
        player.selectedJet = Jets.Su_27;

        var again = Fresh<PlayerManager>();
        Assert.Equal(40000, again.GetCoins());
        Assert.Equal(new[] { Jets.F_16, Jets.Su_27 }, again.GetAvailableJets());
        // The third JetUpgrades argument lands in acelerationLevel.
        Assert.Equal(1, again.GetJetUpgrades(Jets.Su_27).acelerationLevel);
        Assert.Equal(Jets.Su_27, again.selectedJet);
    }

    [Fact]
    public void PurchasesRefuseShortCoinsAndOwnedJets()
    {
        Play.ToHangar();
        var player = Managers.playerManager;
        var upgraded = new List<Jets>();
        player.OnJetWasUpgraded += (jet, upgrades) => upgraded.Add(jet);
        // 49999 is one coin short of the 50000 upgrade price below; every call in this block must
        // be refused and leave coins, jets, upgrades, the event and the sound list untouched, and
        // F_16 is already owned.
        player.AddCoins(49999);

        Managers.purchasesManager.BuyJet(Jets.MiG_29);
        Managers.purchasesManager.BuyJet(Jets.F_16);
        Managers.purchasesManager.BuyUpgrade(Jets.F_16, new JetUpgrades(1, 0, 0), 50000);
        Assert.Equal(49999, player.GetCoins());
        Assert.Equal(new[] { Jets.F_16 }, player.GetAvailableJets());
        Assert.Equal(0, player.GetJetUpgrades(Jets.F_16).speedLevel);
        Assert.Empty(upgraded);
        Assert.Empty(Played());

        // At 10000 the upgrade goes through: 49999 - 10000 = 39999, and the event fires once, with
        // F_16.
        Managers.purchasesManager.BuyUpgrade(Jets.F_16, new JetUpgrades(1, 0, 0), 10000);
        Assert.Equal(new[] { Jets.F_16 }, upgraded);
        Assert.Equal(39999, player.GetCoins());
    }

    [Fact]
    public void RewardedVideoPaysItsCoinsOnTheNextFrame()
    {
        Play.ToHangar();
        int received = 0;
        Managers.advManager.OnAdvCoinsReceived += coins => received += coins;
        Managers.advManager.ShowRewardedVideo();
        // Coins start at 0 after ToHangar, and nothing is paid until one Engine.Step has run.
        Assert.Equal(0, Managers.playerManager.GetCoins());

        Engine.Step();
        Assert.Equal(5000, Managers.playerManager.GetCoins());
        Assert.Equal(5000, received);
    }

    [Fact]
    public void ShopAddsCoinsAndSwitchesAdsOffOnlyForAPaidPack()
    {
        Play.ToHangar();
        int bought = 0;
        Managers.inAppManager.OnBuyCoins += coins => bought += coins;
        int pack = Managers.inAppManager.GetCoinPacks()[1];

        // Without paidByTest the purchase fails: no coins, no event, a failure line naming the
        // coins_ product id, and ads stay on.
        Managers.inAppManager.BuyCoinPack(1);
        Assert.Equal(0, Managers.playerManager.GetCoins());
        Assert.Equal(0, bought);
        Assert.StartsWith("Purchase of coins_" + pack + " failed", Debug.history.Last());
        Assert.False(Managers.advManager.isAdvDisabled);

        // The flag is reset in finally so a throwing purchase cannot leave it set for later tests,
        // which run one at a time.
        UnityPurchasing.paidByTest = true;
        try
        {
            Managers.inAppManager.BuyCoinPack(1);
        }
        finally
        {
            UnityPurchasing.paidByTest = false;
        }
        Assert.Equal(pack, Managers.playerManager.GetCoins());
        Assert.Equal(pack, bought);
        // A fresh AdvManager reads the flag back, so the switch-off of ads by the paid pack is
        // saved.
        Assert.True(Fresh<AdvManager>().isAdvDisabled);
    }

    [Fact]
    public void InterstitialShowsEverySecondGameUntilAdsAreDisabledForGood()
    {
        Play.ToHangar();
        var adv = Managers.advManager;
        int shown = 0;
        for (int game = 1; game <= 4; game++)
        {
            adv.ShowInterstitial();
            shown = Debug.history.Count(l => l.StartsWith("Interstitial ad shown"));
            // Integer division gives 0, 1, 1, 2 for games 1 to 4: an ad shows on every
            // even-numbered call.
            Assert.Equal(game / 2, shown);
        }

        adv.DisableAds();
        adv.ShowInterstitial();
        adv.ShowInterstitial();
        // Under the every-second rule, two more calls would bring the count to 3; after DisableAds
        // it stays at 2.
        Assert.Equal(shown, Debug.history.Count(l => l.StartsWith("Interstitial ad shown")));
    }

    [Fact]
    public void SettingsAndLanguageAreSavedAndLabelsFollowTheLanguage()
    {
        Play.ToHangar();
        Managers.settingsManager.enableEffects = false;
        Managers.settingsManager.jetControlType = JetControlType.Gyroscope;

        // A label hidden while the language changes shows the new one when it shows again.
        var label = Make.Add<LocalizedText>("label");
        var text = label.GetComponent<Text>();
        label.SetLocalizedText("Yes");
        Assert.Equal("Yes", text.text);
        label.gameObject.SetActive(false);
        Managers.localizationManager.ChangeLocalization(AvailableLocalizations.RUS);
        label.gameObject.SetActive(true);
        Assert.Equal("Да", text.text);

        var settings = Fresh<SettingsManager>();
        Assert.False(settings.enableEffects);
        Assert.Equal(JetControlType.Gyroscope, settings.jetControlType);
        // The language choice is also saved, as a fresh LocalizationManager reports RUS.
        Assert.Equal(AvailableLocalizations.RUS, Fresh<LocalizationManager>().GetCurrentLocalization());
    }

    /// <summary>
    /// A manager made and initialized anew, as the next launch does: it reads what was saved.
    /// </summary>
    static T Fresh<T>() where T : AbstractComponentManager
    {
        var manager = new GameObject().AddComponent<T>();
        manager.Initialize(null);
        return manager;
    }

    static IEnumerable<string> Played()
    {
        // Clip names come from the played list on the AudioSource of the AudioManager, in play
        // order, so a test that plays nothing gets an empty sequence.
        return Managers.audioManager.GetComponent<AudioSource>().played.Select(clip => clip.name);
    }

    static float Db(AudioManager audio, string parameter)
    {
        // masterMixer is private, so it is read by reflection; renaming the field makes GetField
        // return null and this line throw.
        var mixer = (AudioMixer)typeof(AudioManager).GetField("masterMixer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(audio);
        float db;
        mixer.GetFloat(parameter, out db);
        return db;
    }
}
