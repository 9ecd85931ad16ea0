/*
 * Show activates the panel and writes both numbers with thousands separators. The OK button and
 * the input manager's back-button event both lead to Hide, which only deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// After a game: its score and the coins it earned, until OK or the back key closes it.
/// </summary>
public class RewardsPanel : MonoBehaviour
{
    [SerializeField] private Text scoreText;
    [SerializeField] private Text coinsText;
    [SerializeField] private Button okButton;

    //  ================================  PUBLIC  ================================

    public void Show(int score, int coins)
    {
        gameObject.SetActive(true);
        scoreText.text = score.ToString("N0");
        coinsText.text = "+" + coins.ToString("N0");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    //  ================================  PRIVATE  ================================

    private void Awake()
    {
        // Clearing first leaves this handler as the button's only listener, whatever was wired in
        // the scene.
        okButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener(delegate ()
        {
            Managers.audioManager.PlayClickSound();
            Hide();
        });
    }

    private void OnEnable()
    {
        // Hide is subscribed only while the panel is active, so the back key closes it only when
        // shown. OnDisable removes the same handler; with no input manager yet, both steps are
        // skipped.
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke += Hide;
    }

    private void OnDisable()
    {
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke -= Hide;
    }
}
