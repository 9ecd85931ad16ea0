/*
 * Shows or hides its GameObject to match the effects setting, both at Awake and on each change,
 * and unsubscribes when destroyed.
 */
using UnityEngine;

public class AdditionalEffect : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(Managers.settingsManager.enableEffects);
        Managers.settingsManager.OnEffectsEnabled += OnEffectsSettingsChanged;
    }

    private void OnEffectsSettingsChanged(bool isEnable)
    {
        gameObject.SetActive(isEnable);
    }

    private void OnDestroy()
    {
        // The manager may already be gone during teardown, hence the check.
        if (Managers.settingsManager != null)
        {
            Managers.settingsManager.OnEffectsEnabled -= OnEffectsSettingsChanged;
        }
    }
}
