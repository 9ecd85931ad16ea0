using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its key's text in the current language on the Text beside it, and again whenever the
/// language changes while it is enabled (and when it is enabled again).
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    [SerializeField] private string key;

    public void SetLocalizedText(string key)
    {
        this.key = key;
        Refresh();
    }

    private void OnEnable()
    {
        if (Managers.localizationManager != null)
        {
            Managers.localizationManager.OnLocalizationChanged += Refresh;
            Refresh();
        }
    }

    private void OnDisable()
    {
        if (Managers.localizationManager != null)
        {
            Managers.localizationManager.OnLocalizationChanged -= Refresh;
        }
    }

    private void Refresh()
    {
        if (!string.IsNullOrEmpty(key))
        {
            GetComponent<Text>().text = Managers.localizationManager.GetLocalizedText(key);
        }
    }
}
