/*
 * A settings panel that toggles control type, effects, music and sounds, and switches language,
 * writing each change straight to the shared managers. Awake wires the buttons once. Show stores a
 * close callback, sets the backdrop and refreshes the value labels from the current settings. Hide
 * runs that callback once and deactivates the panel. While it is enabled, the panel also closes
 * when the input manager raises its back-button event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingsScreen : MonoBehaviour
{

    [SerializeField]
    private Button controlSettingButton;
    [SerializeField]
    private Button fxEffectsSettingButton;
    [SerializeField]
    private Button musicSettingButton;
    [SerializeField]
    private Button soundsSettingButton;

    /// <summary>
    /// The control value is a plain Text that shows the enum name, while the other three take a key
    /// such as Yes or No through SetLocalizedText.
    /// </summary>
    [SerializeField]
    private Text controlSettingValue;
    [SerializeField]
    private LocalizedText fxEffectsSettingValue;
    [SerializeField]
    private LocalizedText musicSettingValue;
    [SerializeField]
    private LocalizedText soundsSettingValue;

    [SerializeField]
    private Button ruLocalButton;
    [SerializeField]
    private Button frLocalButton;
    [SerializeField]
    private Button jpLocalButton;
    [SerializeField]
    private Button cnLocalButton;
    [SerializeField]
    private Button esLocalButton;
    [SerializeField]
    private Button enLocalButton;
    [SerializeField]
    private Button deLocalButton;
    [SerializeField]
    private Button krLocalButton;
    [SerializeField]
    private Button ptLocalButton;
    [SerializeField]
    private Button itLocalButton;

    [SerializeField]
    private Button backButton;

    [SerializeField]
    private GameObject background;

    /// <summary>
    /// Set by Show and cleared after the first Hide, so a second Hide without a new Show calls
    /// nothing.
    /// </summary>
    private Action onCloseCallback;

    private void Awake()
    {
        // Only listeners added in code are removed, so each button gets exactly one handler from
        // here.
        backButton.onClick.RemoveAllListeners();
        controlSettingButton.onClick.RemoveAllListeners();
        fxEffectsSettingButton.onClick.RemoveAllListeners();
        musicSettingButton.onClick.RemoveAllListeners();
        soundsSettingButton.onClick.RemoveAllListeners();
        ruLocalButton.onClick.RemoveAllListeners();
        enLocalButton.onClick.RemoveAllListeners();
        frLocalButton.onClick.RemoveAllListeners();
        jpLocalButton.onClick.RemoveAllListeners();
        krLocalButton.onClick.RemoveAllListeners();
        cnLocalButton.onClick.RemoveAllListeners();
        esLocalButton.onClick.RemoveAllListeners();
        itLocalButton.onClick.RemoveAllListeners();
        ptLocalButton.onClick.RemoveAllListeners();
        deLocalButton.onClick.RemoveAllListeners();

        // Back plays the click sound before Hide, so the callback from Show runs on this path too.
        backButton.onClick.AddListener(() => { Managers.audioManager.PlayClickSound(); Hide(); });
        // Switches between Gyroscope and Joystick, and any other control type becomes Gyroscope.
        // The label is rewritten from the setting after the change.
        controlSettingButton.onClick.AddListener(() => { if (Managers.settingsManager.jetControlType == JetControlType.Gyroscope) Managers.settingsManager.jetControlType = JetControlType.Joystick; else Managers.settingsManager.jetControlType = JetControlType.Gyroscope; controlSettingValue.text = Managers.settingsManager.jetControlType.ToString(); });
        // Each toggle inverts its flag and then reads it again to pick the Yes or No key, so the
        // label shows the stored value.
        fxEffectsSettingButton.onClick.AddListener(() => { Managers.settingsManager.enableEffects = !Managers.settingsManager.enableEffects; fxEffectsSettingValue.SetLocalizedText(Managers.settingsManager.enableEffects ? "Yes" : "No"); });
        musicSettingButton.onClick.AddListener(() => { Managers.audioManager.musicOn = !Managers.audioManager.musicOn; musicSettingValue.SetLocalizedText(Managers.audioManager.musicOn ? "Yes" : "No"); });
        soundsSettingButton.onClick.AddListener(() => { Managers.audioManager.soundsOn = !Managers.audioManager.soundsOn; soundsSettingValue.SetLocalizedText(Managers.audioManager.soundsOn ? "Yes" : "No"); });

        // The language buttons only call ChangeLocalization; the Yes/No labels are not set again
        // here.
        ruLocalButton.onClick.AddListener(() => { Managers.localizationManager.ChangeLocalization(AvailableLocalizations.RUS); });
        enLocalButton.onClick.AddListener(() => { Managers.localizationManager.ChangeLocalization(AvailableLocalizations.ENG); });
        frLocalButton.onClick.AddListener(() => { Managers.localizationManager.ChangeLocalization(AvailableLocalizations.FRA); });
        jpLocalButton.onClick.AddListener(() => { Managers.localizationManager.ChangeLocalization(AvailableLocalizations.JPN); });
        krLocalButton.onClick.AddListener(() => { Managers.localizationManager.ChangeLocalization(AvailableLocalizations.KOR); });
        cnLocalButton.onClick.AddListener(() => { Managers.localizationManager.ChangeLocalization(AvailableLocalizations.ZHO); });
        esLocalButton.onClick.AddListener(() => { Managers.localizationManager.ChangeLocalization(AvailableLocalizations.SPA); });
        itLocalButton.onClick.AddListener(() => { Managers.localizationManager.ChangeLocalization(AvailableLocalizations.ITA); });
        ptLocalButton.onClick.AddListener(() => { Managers.localizationManager.ChangeLocalization(AvailableLocalizations.POR); });
        deLocalButton.onClick.AddListener(() => { Managers.localizationManager.ChangeLocalization(AvailableLocalizations.DEU); });
    }

    /// <summary>
    /// The new callback replaces any earlier one that has not run yet.
    /// </summary>
    public void Show(Action onCloseCallback, bool showBackground)
    {
        this.onCloseCallback = onCloseCallback;

        gameObject.SetActive(true);

        if (showBackground)
        {
            background.gameObject.SetActive(true);
        }
        else
        {
            background.gameObject.SetActive(false);
        }

        // Labels are refreshed on each Show because the settings can change while the panel is
        // hidden.
        controlSettingValue.text = Managers.settingsManager.jetControlType.ToString();
        fxEffectsSettingValue.SetLocalizedText(Managers.settingsManager.enableEffects ? "Yes" : "No");
        musicSettingValue.SetLocalizedText(Managers.audioManager.musicOn ? "Yes" : "No");
        soundsSettingValue.SetLocalizedText(Managers.audioManager.soundsOn ? "Yes" : "No");
    }

    public void Hide()
    {
        if (onCloseCallback != null)
        {
            onCloseCallback();
            onCloseCallback = null;
        }

        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        if (Managers.inputManager != null)
        {
            // The handler is added while the panel is enabled and removed in OnDisable, so a
            // hidden panel ignores the back button. If the input manager is missing, the panel has
            // no back-button hook.
            Managers.inputManager.OnBackButtonStackInvoke += Hide;
        }
    }

    private void OnDisable()
    {
        if (Managers.inputManager != null)
        {
            Managers.inputManager.OnBackButtonStackInvoke -= Hide;
        }
    }

}
