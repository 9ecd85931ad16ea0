using UnityEngine;

// PLACEHOLDER (issue 3)
public class Managers : MonoBehaviour
{
    public static AudioManager audioManager { get; private set; }
    public static SettingsManager settingsManager { get; private set; }
    public static PlayerManager playerManager { get; private set; }
    public static GameScenesManager scenesManager { get; private set; }
    public static GameplayManager gameplayManager { get; private set; }
    public static GameInstancesManager gameInstancesManager { get; private set; }
    public static AchievementsManager achievementsManager { get; private set; }
    public static AdvManager advManager { get; private set; }
    public static InAppManager inAppManager { get; private set; }
    public static InputManager inputManager { get; private set; }
    public static LocalizationManager localizationManager { get; private set; }
    public static PurchasesManager purchasesManager { get; private set; }

    public float progress { get; private set; }
}
