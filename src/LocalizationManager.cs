using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The texts of every key in the ten languages, read from Localization.json (shipped inside the
/// game's assembly), and the current language, saved (English for a new player).
/// </summary>
public class LocalizationManager : AbstractComponentManager
{
    private const string LOCALIZATION = "LOCALIZATION";

    public event Action OnLocalizationChanged = () => { };

    private AvailableLocalizations currentLocalization;
    private Dictionary<string, Dictionary<AvailableLocalizations, string>> texts;

    public override void Initialize(Action callback)
    {
        if (_currentState == ManagerStates.NotInitialize)
        {
            _currentState = ManagerStates.Initialization;

            using (var reader = new StreamReader(typeof(LocalizationManager).Assembly.GetManifestResourceStream("Localization.json")))
            {
                texts = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<AvailableLocalizations, string>>>(reader.ReadToEnd());
            }
            currentLocalization = (AvailableLocalizations)PlayerPrefs.GetInt(LOCALIZATION, (int)AvailableLocalizations.ENG);

            _currentState = ManagerStates.Ready;
            Debug.Log("Localization manager is ready.");
            if (callback != null) callback();
        }
    }

    public AvailableLocalizations GetCurrentLocalization()
    {
        return currentLocalization;
    }

    /// <summary>
    /// Saves the language and tells every LocalizedText to show it.
    /// </summary>
    public void ChangeLocalization(AvailableLocalizations localization)
    {
        currentLocalization = localization;
        PlayerPrefs.SetInt(LOCALIZATION, (int)localization);
        OnLocalizationChanged();
    }

    /// <summary>
    /// A key that the file lacks in the current language is shown as the key itself.
    /// </summary>
    public string GetLocalizedText(string key)
    {
        Dictionary<AvailableLocalizations, string> translations;
        string text;
        if (texts.TryGetValue(key, out translations) && translations.TryGetValue(currentLocalization, out text))
        {
            return text;
        }
        return key;
    }
}
