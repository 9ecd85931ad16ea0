/*
 * Creates runtime scene objects for the game. Initialize turns the serialized list of jet prefabs
 * into a dictionary keyed by jet. Gameplay jets get the player's upgrades and, depending on the
 * mode, child destroy and flares colliders. Hangar jets lose their input, control, animation and
 * sound components and get a hangar animation instead. The manager also spawns one follow camera
 * at a time. Every public method throws until Initialize has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameInstancesManager : AbstractComponentManager {
    [System.Serializable]
    public struct PlayerJetPrefab {
        public Jets jet;
        public GameObject prefab;
    }

    [SerializeField]
    private GameObject cameraPrefab;
    private GameObject currentCamera;
    [SerializeField]
    private Vector3 destroyColliderOffset = new Vector3(0, 0, -50);
    [SerializeField]
    private GameObject destroyCollider;
    [SerializeField]
    private GameObject machineGun;
    [SerializeField]
    private GameObject flaresCollider;
    [SerializeField]
    private List<PlayerJetPrefab> playersJetsPrefabs;
    private Dictionary<Jets, GameObject> playersJetsPrefabsDictionary;

    public override void Initialize(System.Action callback) {
        // Only the state switch is guarded. Rebuilding the dictionary, setting Ready and invoking
        // the callback happen on every call.
        if(_currentState == ManagerStates.NotInitialize) {
            _currentState = ManagerStates.Initialization;

            if(playersJetsPrefabs == null) playersJetsPrefabs = new List<PlayerJetPrefab>();
        }

        playersJetsPrefabsDictionary = new Dictionary<Jets, GameObject>();
        foreach(PlayerJetPrefab prefab in playersJetsPrefabs) {
            // When two entries name the same jet, the later one wins.
            playersJetsPrefabsDictionary[prefab.jet] = prefab.prefab;
        }

        _currentState = ManagerStates.Ready;
        Debug.Log("GameInstances manager is ready.");
        if(callback != null) callback();
    }

    /// <summary>
    /// Returns null, after a log line, when no prefab is registered for the jet.
    /// </summary>
    public GameObject GetPlayerJetForGame(Jets jet, GameModes mode) {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("GameInstances manager is not ready yet.");

        if(playersJetsPrefabsDictionary.ContainsKey(jet)) {
            GameObject selectedJet = Instantiate(playersJetsPrefabsDictionary[jet]);

            selectedJet.GetComponent<JetConfigurator>().SetJetUpgrades(Managers.playerManager.GetJetUpgrades(jet));
            // The collider is spawned at the jet and parented to it, then moved in world space.
            // With the default offset, a jet at (0,0,100) gets its collider at (0,0,50).
            if(mode == GameModes.OneWayFlight || mode == GameModes.AirRings || mode == GameModes.Survival) {
                GameObject destroyCol = Instantiate(destroyCollider, selectedJet.transform.position, selectedJet.transform.rotation, selectedJet.transform);
                destroyCol.transform.position += destroyColliderOffset;
                selectedJet.GetComponent<PlayerJetController>().destroyCollider = destroyCol;
            }
            // Survival alone gets a flares collider, created inactive with its reference stored on
            // the controller.
            if(mode == GameModes.Survival) {
                GameObject flaresCol = Instantiate(flaresCollider, selectedJet.transform.position, selectedJet.transform.rotation, selectedJet.transform);
                selectedJet.GetComponent<PlayerJetController>().flaresCollider = flaresCol;
                selectedJet.GetComponent<PlayerJetController>().flaresCollider.SetActive(false);
            }
            return selectedJet;
        } else {
            Debug.Log("Prefab for " + jet.ToString() + " was not declare.");
        }
        return null;
    }

    public GameObject GetPlayerJetForHangar(Jets jet) {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("GameInstances manager is not ready yet.");

        if(playersJetsPrefabsDictionary.ContainsKey(jet)) {
            GameObject hangarJet = Instantiate(playersJetsPrefabsDictionary[jet]);

            // Unity's Destroy takes effect at the end of the frame, so these components still
            // exist while the rest of this method runs.
            Destroy(hangarJet.GetComponent<PlayerJetInputController>());
            Destroy(hangarJet.GetComponent<SimplePlayerJetAnimation>());
            Destroy(hangarJet.GetComponent<PlayerJetController>());
            Destroy(hangarJet.GetComponent<PlayerJetSounds>());
            // Passing true also removes sources on inactive children.
            foreach (AudioSource source in hangarJet.GetComponentsInChildren<AudioSource>(true)) {
                Destroy(source);
            }

            hangarJet.GetComponent<JetConfigurator>().SetJetUpgrades(Managers.playerManager.GetJetUpgrades(jet));
            hangarJet.AddComponent<PlayerJetHangarAnimation>();
            return hangarJet;
        } else {
            Debug.Log("Prefab for " + jet.ToString() + " was not declare.");
        }
        return null;
    }

    /// <summary>
    /// Checks the prefab first, then the controller; each failure throws NullReferenceException.
    /// </summary>
    public GameObject AttachCameraToPlayerJet(PlayerJetController jetController) {
        if(_currentState != ManagerStates.Ready) throw new System.Exception("GameInstances manager is not ready yet.");

        if(cameraPrefab == null) {
            throw new System.NullReferenceException("Camera prefab was not set.");
        }
        if(jetController != null) {
            // Destroys any earlier camera so only the latest one remains.
            if(currentCamera != null) Destroy(currentCamera);
            currentCamera = Instantiate(cameraPrefab);
            currentCamera.transform.position = jetController.gameObject.transform.position;
            currentCamera.transform.rotation = jetController.gameObject.transform.rotation;
            currentCamera.GetComponent<PlayerJetCamera>().target = jetController;
            return currentCamera;
        } else {
            throw new System.NullReferenceException("jetController can't be null.");
        }
    }
}
