/*
 * Handles advertising and the coins it pays out. A persisted flag in PlayerPrefs can turn off
 * interstitials; otherwise AdMob interstitials are requested once every gamesCountForAdv calls. A
 * finished rewarded video from UnityAdsController only adds coinBonus to a pending total under a
 * lock. Update then pays that total to the player, plays the buy sound and raises
 * OnAdvCoinsReceived.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdvManager : AbstractComponentManager {
    public event System.Action<int> OnAdvCoinsReceived = (a) => { };

    private const string IS_ADV_DISABLED = "IS_ADV_DISABLED";

    private int gamesCounter = 0;
    [SerializeField]
    private int coinBonus = 5000;
    [SerializeField]
    private int gamesCountForAdv = 2;

    /// <summary>
    /// Guards coinsReceived, which both the rewarded-video callback and Update read and write.
    /// </summary>
    private object _queueLock = new object();
    private int coinsReceived;
    public bool isAdvDisabled { get; private set; }

    public override void Initialize(System.Action callback) {
        if(_currentState == ManagerStates.NotInitialize) {
            _currentState = ManagerStates.Initialization;

            isAdvDisabled = false;

            if(PlayerPrefs.HasKey(IS_ADV_DISABLED)) {
                isAdvDisabled = (PlayerPrefs.GetInt(IS_ADV_DISABLED) == 1);
            }

            _currentState = ManagerStates.Ready;
            Debug.Log("Adv manager is ready.");
            if(callback != null) callback();
        }
    }

    private void Update() {
        // Pending rewards are paid at most once per frame and then cleared; two finished videos
        // before one Update give a single AddCoins(10000) with the default 5000 bonus.
        lock (_queueLock) {
            if(coinsReceived > 0) {
                Managers.playerManager.AddCoins(coinsReceived);
                Managers.audioManager.PlayBuySound();
                OnAdvCoinsReceived(coinsReceived);
                coinsReceived = 0;
            }
        }
    }

    /// <summary>
    /// Only ShowResult.Finished pays; skipped and failed videos give nothing.
    /// </summary>
    public void onRewardedVideoFinished(ShowResult result) {
        switch(result) {
            case ShowResult.Finished:
                Debug.Log("Rewarded Video Reward: " + coinBonus);
                lock (_queueLock) {
                    coinsReceived += coinBonus;
                }
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    public void ShowRewardedVideo() {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("Adv manager is not ready yet.");

        // Not gated by isAdvDisabled, so rewarded videos stay available after DisableAds.
        UnityAdsController.instance.ShowRewardedVideo(this.onRewardedVideoFinished);
    }

    public void ShowInterstitial() {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("Adv manager is not ready yet.");

        if(!isAdvDisabled) {
            gamesCounter++;
            // With gamesCountForAdv = 2, the first call only raises the counter to 1, and the
            // second reaches 2, shows and resets. The reset happens even when AdMob has no loaded
            // ad to show.
            if(gamesCounter >= gamesCountForAdv) {
                Debug.Log("Show ads...");
                AdMobController.instance.ShowInterstitial();
                gamesCounter = 0;
            }
        }
    }

    /// <summary>
    /// Persists the flag at once and does not check the manager state.
    /// </summary>
    public void DisableAds() {
        isAdvDisabled = true;
        PlayerPrefs.SetInt(IS_ADV_DISABLED, 1);
    }
}
