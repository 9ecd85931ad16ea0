using UnityEngine.UI;

/// <summary>
/// Starts a barrel roll; every jet can roll, in every mode.
/// </summary>
public class BarrelRollButtonUIWidget : AbstractGameModeUIWidget
{
    protected override bool IsAvailable()
    {
        return true;
    }

    protected override void OnInitialize()
    {
        GetComponentInChildren<Button>(true).onClick.AddListener(() => gameMode.GetPlayerJetController().BarrelRoll());
    }
}
