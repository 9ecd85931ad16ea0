using UnityEngine.UI;

/// <summary>
/// Fires flares. Shown only in Survival, where missiles fly and the jet gets its flares collider,
/// and only for a jet that has flares.
/// </summary>
public class FlaresButtonUIWidget : AbstractGameModeUIWidget
{
    protected override bool IsAvailable()
    {
        return gameMode is SurvivalGameMode && gameMode.GetPlayerJetConfig().HaveFlares();
    }

    protected override void OnInitialize()
    {
        GetComponentInChildren<Button>(true).onClick.AddListener(() => gameMode.GetPlayerJetController().Flares());
    }
}
