using System;

// PLACEHOLDER (issue 3)
public class LocalizationManager : AbstractComponentManager
{
    public event Action OnLocalizationChanged = () => { };

    public override void Initialize(Action callback) { }
    public AvailableLocalizations GetCurrentLocalization() { return AvailableLocalizations.ENG; }
    public void ChangeLocalization(AvailableLocalizations localization) { }
    public string GetLocalizedText(string key) { return key; }
}
