using UnityEngine;

/// <summary>
/// The first launch's question whether to show the additional effects; either answer is kept by
/// the settings and closes the window.
/// </summary>
public class EffectsWindow : MonoBehaviour
{
    public void YesButton()
    {
        Managers.settingsManager.enableEffects = true;
        gameObject.SetActive(false);
    }

    public void NoButton()
    {
        Managers.settingsManager.enableEffects = false;
        gameObject.SetActive(false);
    }
}
