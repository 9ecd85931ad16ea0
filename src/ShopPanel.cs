/*
 * Awake asks the in-app manager for its coin packs once. It clones the template once per pack, as
 * siblings under the template's parent; each clone is labelled with the pack's coin amount and
 * buys that pack by its index. Show and Hide toggle the panel, and both the close button and the
 * back key hide it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin packs of the in-app store: one buy button per pack, made from an inactive template
/// button and named coinPackButton0, coinPackButton1, ... in shop order.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    [SerializeField] private Button coinPackButton;
    [SerializeField] private Button closeButton;

    //  ================================  PUBLIC  ================================

    public void Show()
    {
        gameObject.SetActive(true);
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

        int[] packs = Managers.inAppManager.GetCoinPacks();
        for (int i = 0; i < packs.Length; i++)
        {
            // A copy of the index is made because a for-loop variable is shared by all iterations.
            // If the listeners captured i directly, every button would buy pack packs.Length.
            int pack = i;
            Button button = Instantiate(coinPackButton, coinPackButton.transform.parent);
            button.name = "coinPackButton" + i;
            button.GetComponentInChildren<Text>(true).text = packs[i].ToString("N0");
            button.onClick.AddListener(delegate ()
            {
                Managers.inAppManager.BuyCoinPack(pack);
            });
            // Activated last, since a clone of the inactive template starts inactive too.
            button.gameObject.SetActive(true);
        }
    }

    private void OnEnable()
    {
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke += Hide;
    }

    private void OnDisable()
    {
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke -= Hide;
    }
}
