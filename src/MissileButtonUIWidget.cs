using UnityEngine.UI;

/// <summary>
/// Launches the player's missile at an enemy. Only Survival has enemies to shoot.
/// </summary>
public class MissileButtonUIWidget : AbstractGameModeUIWidget
{
    protected override bool IsAvailable()
    {
        return gameMode is SurvivalGameMode;
    }

    protected override void OnInitialize()
    {
        GetComponentInChildren<Button>(true).onClick.AddListener(() => gameMode.GetPlayerJetController().LaunchMissile());
    }
}
