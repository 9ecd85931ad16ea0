/*
 * Runs a chain of one-time tutorials in survival mode: missile, radar, barrel roll, loop, then
 * flares. On game start, the first step with no PlayerPrefs key begins. Each step's coroutine
 * polls the game state every frame until its condition holds, then freezes time and shows its
 * prompt and the background. It also makes the matching control the first child of this panel, so
 * the control draws over the panel's background image but before its other children. The step's
 * OnClick handler undoes this, saves the key and starts the next coroutine; lastSiblingIndex is
 * shared, which relies on only one step being shown at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour, IGameModeUIWidget
{

    /// <summary>
    /// These are PlayerPrefs keys; only whether a key exists matters, and an existing key marks its
    /// step as done.
    /// </summary>
    public const string LAUNCH_MISSILE_TUTORIAL = "LAUNCH_MISSILE_TUTORIAL";
    public const string RADAR_TUTORIAL = "RADAR_TUTORIAL";
    public const string BARREL_ROLL_TUTORIAL = "BARREL_ROLL_TUTORIAL";
    public const string LOOP_TUTORIAL = "LOOP_TUTORIAL";
    public const string FLARES_TUTORIAL = "FLARES_TUTORIAL";

    [SerializeField]
    private BarrelRollButtonUIWidget rollButton;
    [SerializeField]
    private MissileButtonUIWidget missileButton;
    [SerializeField]
    private LoopButtonUIWidget loopButton;
    [SerializeField]
    private FlaresButtonUIWidget flaresButton;
    [SerializeField]
    private RadarUIWidget radar;
    [SerializeField]
    private GameObject rollTutorialButton;
    [SerializeField]
    private GameObject missileTutorialButton;
    [SerializeField]
    private GameObject loopTutorialButton;
    [SerializeField]
    private GameObject flaresTutorialButton;
    [SerializeField]
    private GameObject radarTutorialButton;
    /// <summary>
    /// Set only by a successful Initialize; the coroutines assume it is not null.
    /// </summary>
    private SurvivalGameMode gameMode;
    private bool isInitialized;
    [SerializeField]
    private Image background;
    /// <summary>
    /// The sibling index of the control that is currently moved into this panel, used to put it
    /// back in its old place.
    /// </summary>
    private int lastSiblingIndex;

    public void Initialize(AbstractComponentGameMode gameMode)
    {
        // The type check is exact, so a subclass of SurvivalGameMode is also rejected and the
        // panel hides itself.
        if (gameMode == null || gameMode.GetType() != typeof(SurvivalGameMode))
        {
            Debug.Log("This widget can't been initialized without SurvivalGameMode instance.");
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        this.gameMode = (SurvivalGameMode)gameMode;
        isInitialized = true;
        gameMode.OnGameStarted += OnGameStarted;
        gameMode.OnGameOver += OnGameOver;
        background.enabled = false;

        // Finished tutorials set DontActivateOnStart to false and pending ones set it to true;
        // each pending step later calls SetActive(true) on its control when it is shown.
        if (PlayerPrefs.HasKey(LAUNCH_MISSILE_TUTORIAL))
        {
            missileButton.DontActivateOnStart = false;
        }
        else
        {
            missileButton.DontActivateOnStart = true;
        }

        if (PlayerPrefs.HasKey(RADAR_TUTORIAL))
        {
            radar.DontActivateOnStart = false;
        }
        else
        {
            radar.DontActivateOnStart = true;
        }

        if (PlayerPrefs.HasKey(BARREL_ROLL_TUTORIAL))
        {
            rollButton.DontActivateOnStart = false;
        }
        else
        {
            rollButton.DontActivateOnStart = true;
        }

        if (PlayerPrefs.HasKey(LOOP_TUTORIAL))
        {
            loopButton.DontActivateOnStart = false;
        }
        else
        {
            loopButton.DontActivateOnStart = true;
        }

        if (PlayerPrefs.HasKey(FLARES_TUTORIAL))
        {
            flaresButton.DontActivateOnStart = false;
        }
        else
        {
            flaresButton.DontActivateOnStart = true;
        }
    }

    /// <summary>
    /// Only the first pending step starts here, and the rest follow through the OnClick handlers.
    /// For example, with the missile and radar keys saved, the roll step runs first.
    /// </summary>
    private void OnGameStarted()
    {
        if (!PlayerPrefs.HasKey(LAUNCH_MISSILE_TUTORIAL))
        {
            StartCoroutine(MissileTutorialCoroutine());
        }
        else if (!PlayerPrefs.HasKey(RADAR_TUTORIAL))
        {
            StartCoroutine(RadarTutorialCoroutine());
        }
        else if (!PlayerPrefs.HasKey(BARREL_ROLL_TUTORIAL))
        {
            StartCoroutine(RollTutorialCoroutine());
        }
        else if (!PlayerPrefs.HasKey(LOOP_TUTORIAL))
        {
            StartCoroutine(LoopTutorialCoroutine());
        }
        else if (!PlayerPrefs.HasKey(FLARES_TUTORIAL))
        {
            StartCoroutine(FlaresTutorialCoroutine());
        }
    }

    /// <summary>
    /// Deactivating the GameObject also stops its running coroutines, so any step that is still
    /// polling ends.
    /// </summary>
    private void OnGameOver()
    {
        gameObject.SetActive(false);
    }

    private IEnumerator MissileTutorialCoroutine()
    {
        bool cont = !PlayerPrefs.HasKey(LAUNCH_MISSILE_TUTORIAL);
        while (cont)
        {
            // While the jet performs an aerobatic other than NONE, the step waits a frame and
            // checks again.
            if (gameMode.GetPlayerJetController().curAerobatic != null && gameMode.GetPlayerJetController().curAerobatic.aerobatic != Aerobatics.NONE)
            {
                yield return null;
                continue;
            }

            // Fires when any enemy is more than 30 units ahead of the player along z; an enemy at
            // z 150 with the player at z 100 gives 50, which passes.
            if (gameMode.enemies.Where(x => x.transform.position.z - gameMode.GetPlayerJetController().gameObject.transform.position.z > 30).Count() > 0)
            {
                cont = false;
                missileTutorialButton.SetActive(true);
                background.enabled = true;
                // A timeScale of 0 pauses scaled time until the OnClick handler sets it back to 1.
                Time.timeScale = 0;
                lastSiblingIndex = missileButton.transform.GetSiblingIndex();
                missileButton.transform.parent = transform;
                missileButton.transform.SetAsFirstSibling();
                missileButton.gameObject.SetActive(true);
            }
            yield return null;
        }
    }

    public void MissileTutorialOnClick()
    {
        missileTutorialButton.SetActive(false);
        background.enabled = false;
        Time.timeScale = 1;
        // Invokes the control's own button so that the prompt click counts as pressing it; this
        // happens before the control is moved back.
        missileButton.GetComponentInChildren<Button>().onClick.Invoke();
        missileButton.transform.parent = transform.parent;
        // Restoring the index after reparenting returns the control to its old draw position among
        // its original siblings.
        missileButton.transform.SetSiblingIndex(lastSiblingIndex);
        PlayerPrefs.SetInt(LAUNCH_MISSILE_TUTORIAL, 1);
        StartCoroutine(RadarTutorialCoroutine());
    }

    private IEnumerator RadarTutorialCoroutine()
    {
        // Checked here because the OnClick handlers also start steps directly; a step that is
        // already done exits at once.
        bool cont = !PlayerPrefs.HasKey(RADAR_TUTORIAL);
        while (cont)
        {
            if (gameMode.missiles.Count > 0)
            {
                // WaitForSeconds uses scaled time, so this one-second delay after a missile
                // appears counts only while time is not paused.
                yield return new WaitForSeconds(1);
                cont = false;
                radarTutorialButton.SetActive(true);
                background.enabled = true;
                Time.timeScale = 0;
                lastSiblingIndex = radar.transform.GetSiblingIndex();
                radar.transform.parent = transform;
                radar.transform.SetAsFirstSibling();
                radar.gameObject.SetActive(true);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one invokes no button; the radar is only put back.
    /// </summary>
    public void RadarTutorialOnClick()
    {
        radarTutorialButton.SetActive(false);
        background.enabled = false;
        Time.timeScale = 1;
        radar.transform.parent = transform.parent;
        radar.transform.SetSiblingIndex(lastSiblingIndex);
        PlayerPrefs.SetInt(RADAR_TUTORIAL, 1);
        StartCoroutine(RollTutorialCoroutine());
    }

    private IEnumerator RollTutorialCoroutine()
    {
        bool cont = !PlayerPrefs.HasKey(BARREL_ROLL_TUTORIAL);
        while (cont)
        {
            // Fires once any missile is less than 30 units behind the player along z, or anywhere
            // ahead. A missile at z 80 with the player at 100 gives -20, which passes.
            if (gameMode.missiles.Any(x => x.transform.position.z - gameMode.GetPlayerJetController().gameObject.transform.position.z > -30))
            {
                cont = false;
                rollTutorialButton.SetActive(true);
                background.enabled = true;
                Time.timeScale = 0;
                lastSiblingIndex = rollButton.transform.GetSiblingIndex();
                rollButton.transform.parent = transform;
                rollButton.transform.SetAsFirstSibling();
                rollButton.gameObject.SetActive(true);
            }
            yield return null;
        }
    }

    public void RollTutorialOnClick()
    {
        rollTutorialButton.SetActive(false);
        background.enabled = false;
        Time.timeScale = 1;
        rollButton.GetComponentInChildren<Button>().onClick.Invoke();
        rollButton.transform.parent = transform.parent;
        rollButton.transform.SetSiblingIndex(lastSiblingIndex);
        PlayerPrefs.SetInt(BARREL_ROLL_TUTORIAL, 1);
        StartCoroutine(LoopTutorialCoroutine());
    }

    private IEnumerator LoopTutorialCoroutine()
    {
        // Without a loop LOOP_TUTORIAL stays unset and the flares step starts at once.
        if (gameMode.GetPlayerJetConfig().HaveLoop())
        {
            // Twenty seconds of scaled time pass before polling starts, and then LOOP_TUTORIAL is
            // checked again.
            yield return new WaitForSeconds(20);
            bool cont = !PlayerPrefs.HasKey(LOOP_TUTORIAL);
            while (cont)
            {
                // Needs no aerobatic running, a speed above the loop button's minimum, and a
                // missile within 150 units behind the player or anywhere ahead.
                if (gameMode.GetPlayerJetController().curAerobatic == null && gameMode.GetPlayerJetController().currentSpeed > loopButton.GetMinLoopSpeed() && gameMode.missiles.Any(x => x.transform.position.z - gameMode.GetPlayerJetController().gameObject.transform.position.z > -150))
                {
                    cont = false;
                    loopTutorialButton.SetActive(true);
                    background.enabled = true;
                    Time.timeScale = 0;
                    lastSiblingIndex = loopButton.transform.GetSiblingIndex();
                    loopButton.transform.parent = transform;
                    loopButton.transform.SetAsFirstSibling();
                    loopButton.gameObject.SetActive(true);
                }
                yield return null;
            }
        }
        else
        {
            StartCoroutine(FlaresTutorialCoroutine());
        }
    }

    public void LoopTutorialOnClick()
    {
        loopTutorialButton.SetActive(false);
        background.enabled = false;
        Time.timeScale = 1;

        loopButton.GetComponentInChildren<Button>().onClick.Invoke();
        loopButton.transform.parent = transform.parent;
        loopButton.transform.SetSiblingIndex(lastSiblingIndex);
        PlayerPrefs.SetInt(LOOP_TUTORIAL, 1);
        StartCoroutine(FlaresTutorialCoroutine());
    }

    private IEnumerator FlaresTutorialCoroutine()
    {
        // Without flares the coroutine ends at once and FLARES_TUTORIAL stays unset, so this step
        // is tried again on the next game start.
        if (gameMode.GetPlayerJetConfig().HaveFlares())
        {
            yield return new WaitForSeconds(20);
            bool cont = !PlayerPrefs.HasKey(FLARES_TUTORIAL);
            while (cont)
            {
                // Works like the loop check, but with a 200-unit window and no speed condition.
                if (gameMode.GetPlayerJetController().curAerobatic == null && gameMode.missiles.Any(x => x.transform.position.z - gameMode.GetPlayerJetController().gameObject.transform.position.z > -200))
                {
                    cont = false;
                    flaresTutorialButton.SetActive(true);
                    background.enabled = true;
                    Time.timeScale = 0;
                    lastSiblingIndex = flaresButton.transform.GetSiblingIndex();
                    flaresButton.transform.parent = transform;
                    flaresButton.transform.SetAsFirstSibling();
                    flaresButton.gameObject.SetActive(true);
                }
                yield return null;
            }
        }
    }

    public void FlaresTutorialOnClick()
    {
        flaresTutorialButton.SetActive(false);
        background.enabled = false;
        Time.timeScale = 1;
        flaresButton.GetComponentInChildren<Button>().onClick.Invoke();
        flaresButton.transform.parent = transform.parent;
        flaresButton.transform.SetSiblingIndex(lastSiblingIndex);
        // This is the last step, so nothing further is started.
        PlayerPrefs.SetInt(FLARES_TUTORIAL, 1);
    }

    /// <summary>
    /// Unsubscribes only when Initialize succeeded, matching the two handlers it added.
    /// </summary>
    private void OnDestroy()
    {
        if (isInitialized)
        {
            if (gameMode != null)
            {
                gameMode.OnGameStarted -= OnGameStarted;
                gameMode.OnGameOver -= OnGameOver;
            }
        }
    }
}
