using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos. One instance lives across scenes; it is made on first use if no scene holds one.
/// </summary>
public class UnityAdsController : MonoBehaviour {
    private static UnityAdsController _instance;

    [SerializeField]
    private string gameId = "YOUR_GAME_ID";
    [SerializeField]
    private string rewardedPlacementId = "rewardedVideo";

    public static UnityAdsController instance {
        get {
            if(_instance == null) {
                GameObject controller = new GameObject("UnityAdsController");
                _instance = controller.AddComponent<UnityAdsController>();
            }
            return _instance;
        }
    }

    void Awake() {
        if(_instance != null && _instance != this) {
            DestroyImmediate(gameObject);
        } else {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            Advertisement.Initialize(gameId);
        }
    }

    /// <summary>
    /// The callback gets how the video ended: Finished, Skipped or Failed.
    /// </summary>
    public void ShowRewardedVideo(Action<ShowResult> callback) {
        Advertisement.Show(rewardedPlacementId, new ShowOptions { resultCallback = callback });
    }
}
