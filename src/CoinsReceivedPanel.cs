/*
 * Shows the received coin count, and closes through its close button or the back button while
 * active.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player how many coins a rewarded video or a coin pack brought.
/// </summary>
public class CoinsReceivedPanel : MonoBehaviour
{
    [SerializeField] private Text coinsText;
    [SerializeField] private Button closeButton;

    //  ================================  PUBLIC  ================================

    public void Show(int coins)
    {
        gameObject.SetActive(true);
        // N0 adds group separators and drops decimals, so 25000 shows as "+25,000" in an English
        // culture.
        coinsText.text = "+" + coins.ToString("N0");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    //  ================================  PRIVATE  ================================

    private void Awake()
    {
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(delegate ()
        {
            Managers.audioManager.PlayClickSound();
            Hide();
        });
    }

    private void OnEnable()
    {
        // If no input manager exists when the panel is enabled, the back button does not close it
        // during that showing.
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke += Hide;
    }

    private void OnDisable()
    {
        // Hide deactivates the panel, which lands here and drops the back button handler.
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke -= Hide;
    }
}
