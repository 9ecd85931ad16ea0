/*
 * Lets the player pick a game mode and an environment with two sets of toggles, then start the
 * game. Each toggle, when switched on, plays a click and passes its mode or scene name to
 * gameplayManager. Awake registers the handlers and turns every toggle off. Show then switches on
 * survival and desert as defaults, which fires their handlers and sets the manager's mode and
 * environment. The start button plays the start sound, starts the game and removes its own
 * listener.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModeSelectionPanel : MonoBehaviour
{
    [SerializeField] Button backButton;
    [SerializeField] Button startButton;
    [SerializeField] Toggle trafficToggle;
    [SerializeField] Toggle airRingsToggle;
    [SerializeField] Toggle pursuitToggle;
    [SerializeField] Toggle survivalToggle;
    [SerializeField] Toggle freeFlightToggle;
    [SerializeField] Toggle desertToggle;
    [SerializeField] Toggle winterToggle;
    [SerializeField] Toggle oceanToggle;
    [SerializeField] Toggle forestToggle;
    [SerializeField] Toggle nightBeachToggle;

    //  ================================  PUBLIC  ================================

    private void Awake()
    {
        trafficToggle.onValueChanged.RemoveAllListeners();
        // Handlers act only when the value is true, so a toggle turning off never changes the
        // mode.
        trafficToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                Managers.audioManager.PlayClickSound();
                Managers.gameplayManager.SetGameMode(GameModes.OneWayFlight);
            }
                
        });
        airRingsToggle.onValueChanged.RemoveAllListeners();
        airRingsToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                Managers.audioManager.PlayClickSound();
                Managers.gameplayManager.SetGameMode(GameModes.AirRings);
            }

        });
        pursuitToggle.onValueChanged.RemoveAllListeners();
        pursuitToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                Managers.audioManager.PlayClickSound();
                Managers.gameplayManager.SetGameMode(GameModes.Pursuit);
            }

        });
        survivalToggle.onValueChanged.RemoveAllListeners();
        survivalToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                Managers.audioManager.PlayClickSound();
                Managers.gameplayManager.SetGameMode(GameModes.Survival);
            }

        });
        freeFlightToggle.onValueChanged.RemoveAllListeners();
        freeFlightToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                Managers.audioManager.PlayClickSound();
                Managers.gameplayManager.SetGameMode(GameModes.FreeFlight);
            }

        });

        // Toggle raises onValueChanged only when the value actually changes. Resetting to off lets
        // the later isOn = true in Show count as a change, and the handlers ignore these off
        // events.
        trafficToggle.isOn = false;
        airRingsToggle.isOn = false;
        pursuitToggle.isOn = false;
        survivalToggle.isOn = false;
        freeFlightToggle.isOn = false;

        desertToggle.onValueChanged.RemoveAllListeners();
        desertToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                Managers.audioManager.PlayClickSound();
                // Each environment toggle passes its scene name string unchanged to
                // SetGameEnvironment.
                Managers.gameplayManager.SetGameEnvironment("DesertGameScene");
            }

        });
        winterToggle.onValueChanged.RemoveAllListeners();
        winterToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                Managers.audioManager.PlayClickSound();
                Managers.gameplayManager.SetGameEnvironment("WinterGameScene");
            }

        });
        oceanToggle.onValueChanged.RemoveAllListeners();
        oceanToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                Managers.audioManager.PlayClickSound();
                Managers.gameplayManager.SetGameEnvironment("OceanGameScene");
            }

        });
        forestToggle.onValueChanged.RemoveAllListeners();
        forestToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                Managers.audioManager.PlayClickSound();
                Managers.gameplayManager.SetGameEnvironment("ForestGameScene");
            }

        });
        nightBeachToggle.onValueChanged.RemoveAllListeners();
        nightBeachToggle.onValueChanged.AddListener(delegate (bool value)
        {
            if (value)
            {
                Managers.audioManager.PlayClickSound();
                Managers.gameplayManager.SetGameEnvironment("NightGameScene");
            }

        });

        // Same reset as for the mode toggles, so desert registers as a change when Show turns it
        // on.
        desertToggle.isOn = false;
        winterToggle.isOn = false;
        oceanToggle.isOn = false;
        forestToggle.isOn = false;
        nightBeachToggle.isOn = false;

        backButton.onClick.RemoveAllListeners();
        startButton.onClick.RemoveAllListeners();

        backButton.onClick.AddListener(delegate ()
        {
            Managers.audioManager.PlayClickSound();
            Hide();
        });
        // After one click the listener removes itself, so further clicks do nothing and StartGame
        // is not called twice. It is set again only if Awake runs again.
        startButton.onClick.AddListener(delegate ()
        {
            Managers.audioManager.PlayStartSound();
            Managers.gameplayManager.StartGame();
            startButton.onClick.RemoveAllListeners();
        });
    }

    /// <summary>
    /// Survival and desert are forced on each time the panel opens. If either is already on, no
    /// event fires and the manager keeps its current value for it.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        survivalToggle.isOn = true;
        desertToggle.isOn = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    //  ================================  PRIVATE  ================================

    private void OnEnable()
    {
        // The back key hides this panel only while it is enabled. The null check covers an input
        // manager that does not exist yet.
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke += Hide;
    }

    private void OnDisable()
    {
        if (Managers.inputManager != null) Managers.inputManager.OnBackButtonStackInvoke -= Hide;
    }
}
