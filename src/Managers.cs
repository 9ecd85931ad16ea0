using System.Collections;
using UnityEngine;

/// <summary>
/// The startup object: finds the manager components on its own object, keeps them across scenes,
/// initializes them one by one (progress follows) and then opens the Hangar.
/// </summary>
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

    /// <summary>
    /// Share of the managers that are ready, 0..1.
    /// </summary>
    public float progress { get; private set; }

    /// <summary>
    /// Runs before the other scripts of the Startup scene wake (this object is made first), so
    /// their Awake can already reach the managers.
    /// </summary>
    private void Awake()
    {
        audioManager = GetComponent<AudioManager>();
        settingsManager = GetComponent<SettingsManager>();
        playerManager = GetComponent<PlayerManager>();
        scenesManager = GetComponent<GameScenesManager>();
        gameplayManager = GetComponent<GameplayManager>();
        gameInstancesManager = GetComponent<GameInstancesManager>();
        achievementsManager = GetComponent<AchievementsManager>();
        advManager = GetComponent<AdvManager>();
        inAppManager = GetComponent<InAppManager>();
        inputManager = GetComponent<InputManager>();
        localizationManager = GetComponent<LocalizationManager>();
        purchasesManager = GetComponent<PurchasesManager>();

        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        StartCoroutine(InitializeManagers());
    }

    /// <summary>
    /// Each manager starts once the previous one has called back, one frame apart so the loading
    /// bar can follow. Scenes come before gameplay, which subscribes to the scenes manager.
    /// </summary>
    private IEnumerator InitializeManagers()
    {
        IManager[] managers = { audioManager, settingsManager, localizationManager, playerManager, scenesManager,
            gameplayManager, gameInstancesManager, purchasesManager, inAppManager, advManager, achievementsManager, inputManager };

        for (int i = 0; i < managers.Length; i++)
        {
            bool ready = false;
            managers[i].Initialize(() => ready = true);
            while (!ready)
            {
                yield return null;
            }
            progress = (i + 1f) / managers.Length;
            yield return null;
        }

        scenesManager.LoadSceneAsync("Hangar");
    }
}
