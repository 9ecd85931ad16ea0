/*
 * Drives the hangar screen. It wires the buttons to jet switching, buying, ads, the shop and the
 * menus, and keeps the coin counter, jet stats, upgrades and the play, buy and arrow buttons in
 * step with the selected jet and the player's state. Start subscribes to events from the hangar
 * scene and the shared Managers, sets click handlers and runs each Update method once for the
 * initial jet. It then picks between the post-game rewards panel and the main menu, and decides
 * which first-launch or rating window appears. After that, event handlers re-run the matching
 * Update methods when the jet, coins, owned jets or upgrades change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HangarUIController : MonoBehaviour
{
    /// <summary>
    /// Scene controller that supplies the selected jet, its config, the neighbour checks and the
    /// switch event this UI reacts to.
    /// </summary>
    public HangarSceneController hangar;
    public Button nextJetButton;
    public Button prevJetButton;
    public Button startGameButton;
    public Button buyJetButton;
    public Button backButton;
    public Button rewardAdvButton;
    public Button storeButton;
    public Button coinsButton;
    public Text jetPrice;
    public JetInfoHangarUIWidget jetInfo;
    public Button addCoins;
    public Button removeCoins;
    public Button clearJets;
    public PlayerCoinsHangarUIWidget playerCoins;
    public RewardsPanel rewardsPanel;
    public ModeSelectionPanel modeSelectionPanel;
    public UpgradesHangarUIWidget upgrades;
    public MainMenuPanel mainMenuPanel;
    public CoinsReceivedPanel coinsReceivedPanel;
    public ShopPanel shopPanel;
    public RateWindow rateWindow;
    public EffectsWindow effectsWindow;

    //  ===============================    PRIVATE    ===============================

    private void Start()
    {
        // Subscribes
        hangar.OnHangarJetSwitched += OnHangarJetSwitched;
        Managers.playerManager.OnCoinsChanged += OnCoinsChanged;
        Managers.playerManager.OnAvailableJetsChanged += OnAvailableJetsChanged;
        Managers.playerManager.OnJetWasUpgraded += OnJetWasUpgraded;
        // Coins from a rewarded ad and coins bought in-app both go to OnCoinsReceived, so both
        // show the same popup.
        Managers.advManager.OnAdvCoinsReceived += OnCoinsReceived;
        Managers.inAppManager.OnBuyCoins += OnCoinsReceived;
        // Back-key presses from the input manager reopen the main menu.
        Managers.inputManager.OnBackButtonStackInvoke += OnBackButton;

        // Init
        backButton.onClick.RemoveAllListeners();
        // Each RemoveAllListeners and AddListener pair leaves one code-added handler per button.
        // Listeners assigned in the Inspector are not removed by RemoveAllListeners.
        backButton.onClick.AddListener(delegate
        {
            Managers.audioManager.PlayClickSound();
            mainMenuPanel.Show();
        });

        nextJetButton.onClick.RemoveAllListeners();
        prevJetButton.onClick.RemoveAllListeners();

        // The arrows only ask the hangar to switch. Button visibility and jet info are refreshed
        // in OnHangarJetSwitched, which handles the hangar's switch event.
        nextJetButton.onClick.AddListener(delegate ()
        {
            hangar.SelectNextJet();
        });
        prevJetButton.onClick.AddListener(delegate ()
        {
            hangar.SelectPrevJet();
        });


        startGameButton.onClick.RemoveAllListeners();
        // Play does not start a game here. It opens the mode selection panel, whose start button
        // launches the game.
        startGameButton.onClick.AddListener(delegate ()
        {
            Managers.audioManager.PlayClickSound();
            modeSelectionPanel.Show();
        });

        buyJetButton.onClick.RemoveAllListeners();
        buyJetButton.onClick.AddListener(delegate ()
        {
            // The purchase itself is handled by purchasesManager. This screen only refreshes
            // through the coin and available-jets events it subscribed to.
            Managers.purchasesManager.BuyJet(hangar.selectedJet);
        });

        rewardAdvButton.onClick.RemoveAllListeners();
        rewardAdvButton.onClick.AddListener(delegate ()
        {
            Managers.advManager.ShowRewardedVideo();
        });

        storeButton.onClick.RemoveAllListeners();
        storeButton.onClick.AddListener(delegate ()
        {
            shopPanel.Show();
        });

        coinsButton.onClick.RemoveAllListeners();
        coinsButton.onClick.AddListener(delegate ()
        {
            shopPanel.Show();
        });

        clearJets.onClick.RemoveAllListeners();
        addCoins.onClick.RemoveAllListeners();
        removeCoins.onClick.RemoveAllListeners();
        // Each click of addCoins or removeCoins changes the balance by a fixed 50,000, and
        // clearJets empties the owned jets through playerManager.
        clearJets.onClick.AddListener(delegate ()
        {
            Managers.playerManager.ClearAllJets();
        });
        addCoins.onClick.AddListener(delegate ()
        {
            Managers.playerManager.AddCoins(50000);
        });
        removeCoins.onClick.AddListener(delegate ()
        {
            Managers.playerManager.RemoveCoins(50000);
        });



        // Update
        playerCoins.UpdateCoins(Managers.playerManager.GetCoins());
        // This first pass does what the event handlers do later, so the screen is correct before
        // any event fires.
        UpdateJetInfo(hangar.selectedJet, hangar.currentJetConfig);
        UpdatePlayButton();
        UpdateSwitchButtons();
        UpdateBuyButton();

        // After a finished game, an interstitial is requested and the rewards panel shows the
        // score with the summed coins of all rewards from the last game (rewards of 100 and 250
        // show 350), while the main menu stays hidden.
        if (Managers.gameplayManager.GameWasFinished())
        {
            Managers.advManager.ShowInterstitial();
            rewardsPanel.Show(Managers.gameplayManager.GetScore(), Managers.gameplayManager.GetRewardsFromLastGame().Sum(x => x.coins));
            mainMenuPanel.Hide();
        }
        else
        {
            rewardsPanel.Hide();
            mainMenuPanel.Show();
        }

        // These three panels always start hidden, whichever branch ran above.
        modeSelectionPanel.Hide();
        coinsReceivedPanel.Hide();
        shopPanel.Hide();

        // A missing NotFirstLaunch key marks the first launch: the effects window is shown, the
        // key is stored and the rate window stays closed. On later launches the rate window
        // appears until RatePressed has been saved.
        if (!PlayerPrefs.HasKey("NotFirstLaunch"))
        {
            effectsWindow.gameObject.SetActive(true);
            PlayerPrefs.SetInt("NotFirstLaunch", 1);
            rateWindow.gameObject.SetActive(false);
        }
        else
        {
            if (!PlayerPrefs.HasKey("RatePressed"))
            {
                rateWindow.gameObject.SetActive(true);
            }
            else
            {
                rateWindow.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Does nothing when config is null. The bonus text is empty unless the upgrade bonus is above
    /// zero, so the widget leaves out the highlighted part. The jet and upgrade data are read from
    /// hangar.selectedJet and hangar.currentJetConfig, and the upgrades widget is shown only for
    /// owned jets.
    /// </summary>
    private void UpdateJetInfo(Jets jet, JetConfigurator config)
    {
        if (config != null)
        {
            if (config.GetSpeedUpgradeBonusKmh() > 0)
            {
                jetInfo.UpdateInfo(hangar.selectedJet, config.GetBasicMaxSpeedKmh().ToString(), config.GetSpeedUpgradeBonusKmh().ToString(), config.HaveLoop(), config.HaveFlares());
            }
            else
            {
                jetInfo.UpdateInfo(hangar.selectedJet, config.GetBasicMaxSpeedKmh().ToString(), string.Empty, config.HaveLoop(), config.HaveFlares());
            }
            if (Managers.playerManager.GetAvailableJets().Contains(hangar.selectedJet))
            {
                upgrades.gameObject.SetActive(true);
                upgrades.UpdateUpgrades(hangar.selectedJet, hangar.currentJetConfig);
            }
            else
            {
                upgrades.gameObject.SetActive(false);
            }
        }
    }

    private void UpdatePlayButton()
    {
        // Play is clickable only when the selected jet is among the player's available jets.
        if (Managers.playerManager.GetAvailableJets().Contains(hangar.selectedJet))
        {
            startGameButton.interactable = true;
        }
        else
        {
            startGameButton.interactable = false;
        }
    }

    private void UpdateSwitchButtons()
    {
        // The arrows are hidden rather than disabled when the hangar reports no next or previous
        // jet.
        if (hangar.HasNextJet())
        {
            nextJetButton.gameObject.SetActive(true);
        }
        else
        {
            nextJetButton.gameObject.SetActive(false);
        }

        if (hangar.HasPrevJet())
        {
            prevJetButton.gameObject.SetActive(true);
        }
        else
        {
            prevJetButton.gameObject.SetActive(false);
        }
    }

    private void UpdateBuyButton()
    {
        if (Managers.playerManager.GetAvailableJets().Contains(hangar.selectedJet))  // This jet already unlocked
        {
            buyJetButton.gameObject.SetActive(false);
        }
        else
        {
            buyJetButton.gameObject.SetActive(true);
            // N0 adds group separators, so 25000 shows as 25,000 in an English culture. The button
            // stays visible but is disabled when coins fall short: a 25,000 jet with 24,999 coins
            // cannot be bought.
            jetPrice.text = Managers.purchasesManager.GetJetPrice(hangar.selectedJet).ToString("N0");
            if (Managers.purchasesManager.GetJetPrice(hangar.selectedJet) <= Managers.playerManager.GetCoins())
            {
                buyJetButton.interactable = true;
            }
            else
            {
                buyJetButton.interactable = false;
            }
        }
    }

    private void OnBackButton()
    {
        mainMenuPanel.Show();
    }

    /// <summary>
    /// hangar.UpdateCurrentJetUpgrades runs first so the widgets read the hangar's state after that
    /// update.
    /// </summary>
    private void OnHangarJetSwitched(Jets jet, JetConfigurator config)
    {
        hangar.UpdateCurrentJetUpgrades();
        UpdateSwitchButtons();
        UpdateJetInfo(jet, config);
        UpdatePlayButton();
        UpdateBuyButton();
    }

    /// <summary>
    /// A coin change can change whether the jet is affordable, so the buy button and the jet info
    /// are refreshed as well as the counter.
    /// </summary>
    private void OnCoinsChanged(int coins)
    {
        playerCoins.UpdateCoins(coins);
        UpdateBuyButton();
        UpdateJetInfo(hangar.selectedJet, hangar.currentJetConfig);
    }

    /// <summary>
    /// Ownership controls the play button, the buy button and the upgrades widget, so all three are
    /// refreshed, with ownership re-read from playerManager.
    /// </summary>
    private void OnAvailableJetsChanged(System.Collections.Generic.List<Jets> jets)
    {
        UpdatePlayButton();
        hangar.UpdateCurrentJetUpgrades();
        UpdateJetInfo(hangar.selectedJet, hangar.currentJetConfig);
        UpdateBuyButton();
    }

    private void OnJetWasUpgraded(Jets jet, JetUpgrades upgrades)
    {
        hangar.UpdateCurrentJetUpgrades();
        UpdateJetInfo(hangar.selectedJet, hangar.currentJetConfig);
    }

    /// <summary>
    /// Only shows the popup with the amount received.
    /// </summary>
    private void OnCoinsReceived(int coins)
    {
        coinsReceivedPanel.Show(coins);
    }

    private void OnDestroy()
    {
        // The null check covers the case where the player manager no longer exists when this
        // object is destroyed.
        if (Managers.playerManager != null)
        {
            Managers.playerManager.OnCoinsChanged -= OnCoinsChanged;
            Managers.playerManager.OnAvailableJetsChanged -= OnAvailableJetsChanged;
            Managers.playerManager.OnJetWasUpgraded -= OnJetWasUpgraded;
            Managers.advManager.OnAdvCoinsReceived -= OnCoinsReceived;
            Managers.inAppManager.OnBuyCoins -= OnCoinsReceived;
            Managers.inputManager.OnBackButtonStackInvoke -= OnBackButton;
        }
    }
}
