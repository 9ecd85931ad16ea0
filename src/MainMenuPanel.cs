/*
 * Main menu panel whose buttons, wired in Awake, quit the app, hide the menu, open settings, the
 * store rating page or leaderboards, and share the store link. While the menu is enabled, the back
 * key quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuPanel : MonoBehaviour
{
    [SerializeField] private Button rateAppButton;
    [SerializeField] private Button leaderBoardButton;
    [SerializeField] private Button vkShareButton;
    [SerializeField] private Button twitterShareButton;
    [SerializeField] private Button facebookShareButton;
    [SerializeField] private Button playButton;
    [SerializeField] private Button settingsButton;
    [SerializeField] private Button exitButton;
    [SerializeField] private SettingsScreen settingsScreen;

    //  ================================  PUBLIC  ================================

    private void Awake()
    {
        // The settings screen starts hidden, so the menu opens without it.
        settingsScreen.Hide();
        rateAppButton.onClick.RemoveAllListeners();
        leaderBoardButton.onClick.RemoveAllListeners();
        vkShareButton.onClick.RemoveAllListeners();
        twitterShareButton.onClick.RemoveAllListeners();
        facebookShareButton.onClick.RemoveAllListeners();
        playButton.onClick.RemoveAllListeners();
        settingsButton.onClick.RemoveAllListeners();
        exitButton.onClick.RemoveAllListeners();

        exitButton.onClick.AddListener(delegate ()
        {
            Application.Quit();
        });

        // Play only hides the menu. Starting a game is left to the mode selection panel opened
        // from the hangar.
        playButton.onClick.AddListener(delegate ()
        {
            Managers.audioManager.PlayClickSound();
            Hide();
        });
        settingsButton.onClick.AddListener(delegate ()
        {
            Managers.audioManager.PlayClickSound();
            settingsScreen.Show(null, true);
        });
        rateAppButton.onClick.AddListener(delegate ()
        {
            // On mobile the market scheme opens the store app directly. Other platforms open the
            // web page of the same listing.
            if (Application.isMobilePlatform)
            {
                Application.OpenURL("market://details?id=com.jetfighter.aircraft.trafficairrace");
            }
            else
            {
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.jetfighter.aircraft.trafficairrace");
            }            
        });
        leaderBoardButton.onClick.AddListener(delegate ()
        {
            Managers.achievementsManager.ShowLeaderboards();
        });

        // All three share buttons pass the same store web link to EzSharing.
        vkShareButton.onClick.AddListener(delegate ()
        {
            EzSharing.VKShare("https://play.google.com/store/apps/details?id=com.jetfighter.aircraft.trafficairrace");
        });
        twitterShareButton.onClick.AddListener(delegate ()
        {
            EzSharing.TwitterShare("https://play.google.com/store/apps/details?id=com.jetfighter.aircraft.trafficairrace");
        });
        facebookShareButton.onClick.AddListener(delegate ()
        {
            EzSharing.FacebookShare("https://play.google.com/store/apps/details?id=com.jetfighter.aircraft.trafficairrace");
        });
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    //  ================================  PRIVATE  ================================

    private void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// The back-key subscription exists only while the menu is enabled, so the back key quits only
    /// then. The null check covers an input manager that does not exist yet.
    /// </summary>
    private void OnEnable()
    {
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke += Quit;
    }

    private void OnDisable()
    {
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke -= Quit;
    }
}
