using UnityEngine.UI;

/// <summary>
/// Starts a loop. Shown only for a jet that has one; the button takes taps only above the jet's
/// minimum loop speed.
/// </summary>
public class LoopButtonUIWidget : AbstractGameModeUIWidget
{
    private Button button;

    public float GetMinLoopSpeed()
    {
        return gameMode.GetPlayerJetController().minLoopSpeed;
    }

    protected override bool IsAvailable()
    {
        return gameMode.GetPlayerJetConfig().HaveLoop();
    }

    protected override void OnInitialize()
    {
        button = GetComponentInChildren<Button>(true);
        button.onClick.AddListener(() => gameMode.GetPlayerJetController().Loop());
    }

    private void Update()
    {
        if (gameMode != null)
        {
            button.interactable = gameMode.GetPlayerJetController().currentSpeed >= GetMinLoopSpeed();
        }
    }
}
