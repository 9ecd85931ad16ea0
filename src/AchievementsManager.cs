/*
 * Connects the game to Google Play Games through Unity's Social API. Initialize activates the
 * platform, starts user authentication and marks the manager Ready right away. ReportScore and
 * ShowLeaderboards throw before Ready, and they only act after the authentication callback has set
 * isUserLogged to true. Until then, each call is skipped with a log line.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementsManager : AbstractComponentManager {
    private bool isUserLogged;

    [SerializeField]
    private string LeaderboardID_Android = "YOUR_ANDROID_LEADERBOARD_ID";
    [SerializeField]
    private string LeaderboardID_iOS = "ldb_main";

    public override void Initialize(System.Action callback) {
        // Only the first call does anything; later calls neither re-authenticate nor invoke the
        // callback.
        if(_currentState == ManagerStates.NotInitialize) {
            _currentState = ManagerStates.Initialization;

            // Activate Google Play services
            GooglePlayGames.PlayGamesPlatform.Activate();

            Social.localUser.Authenticate((bool success) => {
                // handle success or failure
                isUserLogged = success;
                Debug.Log("User logged in GoogleServices success: " + isUserLogged);
            });

            // Set without waiting for the authentication callback, so the manager can be Ready
            // while isUserLogged is still false.
            _currentState = ManagerStates.Ready;
            Debug.Log("Achievements manager is ready.");
            if(callback != null) callback();
        }
    }

    public void ReportScore(int score) {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("Achievements manager is not ready yet.");
        if (isUserLogged) {
            // On platforms other than Android and iPhone the ID stays empty when passed to
            // Social.ReportScore.
            string leaderboardID = string.Empty;
            if(Application.platform == RuntimePlatform.Android) {
                leaderboardID = LeaderboardID_Android;
            } else if(Application.platform == RuntimePlatform.IPhonePlayer) {
                leaderboardID = LeaderboardID_iOS;
            }
            Social.ReportScore(score, leaderboardID, (bool success) => {
                // handle success or failure
                Debug.Log("Score reported success: " + success);
            });
        } else {
            Debug.Log("User is not logged");
        }
    }

    public void ShowLeaderboards() {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("Achievements manager is not ready yet.");
        if (isUserLogged) {
            Social.ShowLeaderboardUI();
        } else {
            Debug.Log("User is not logged");
        }
    }
}
