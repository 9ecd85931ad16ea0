using UnityEngine;

using GoogleMobileAds.Api;

public class AdMobController : MonoBehaviour {
    private static AdMobController _instance;

    private InterstitialAd interstitial;

    [SerializeField]
    private string adUnitIdAndroid = "ANDROID_INTERSITIAL";
    [SerializeField]
    private string adUnitIdIOS = "IOS_INTERSITIAL";
    [SerializeField]
    private string adUnitIdUnexpected = "unexpected_platform";

    public static AdMobController instance {
        get {
            if(_instance == null) {
                GameObject controller = new GameObject("AdMobController");
                _instance = controller.AddComponent<AdMobController>();
            }
            return _instance;
        }
    }

    void Awake() {
        if (_instance != null && instance != this ) {
            DestroyImmediate(gameObject);
        } else {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start() {
        RequestInterstitial();
    }

    public void RequestInterstitial() {
#if UNITY_EDITOR
        string adUnitId = "unused";
#elif UNITY_ANDROID
        string adUnitId = adUnitIdAndroid;
#elif UNITY_IPHONE
        string adUnitId = adUnitIdIOS;
#else
        string adUnitId = adUnitIdUnexpected;
#endif

        // Clean up interstitial ad before creating a new one.
        if(this.interstitial != null) {
            this.interstitial.Destroy();
        }

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Called when the ad is closed.
        this.interstitial.OnAdClosed += HandleOnAdClosed;
        this.interstitial.OnAdFailedToLoad += HandleOnAdFailed;

        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);

    }

    void HandleOnAdClosed(object sender, System.EventArgs args) {
        Debug.Log("OnAdClosed event received.");
        RequestInterstitial();
    }

    void HandleOnAdFailed(object sender, AdFailedToLoadEventArgs args) {
        Debug.Log("OnAdFailed event received. " + args.Message);
        RequestInterstitial();
    }

    public void ShowInterstitial() {
        if(this.interstitial != null) {
            if(this.interstitial.IsLoaded()) {
                this.interstitial.Show();
            }
        }
    }

    public bool IsInterstitialLoaded() {
        if(this.interstitial != null) {
            if(this.interstitial.IsLoaded()) {
                return true;
            }
        }
        return false;
    }
}
