/*
 * Loads scenes by name, but only names on a serialized list, and each load replaces the current
 * scene. Initialize sets the manager to Ready and hooks Unity's sceneLoaded callback, so
 * OnSceneWasLoaded fires after each single-mode load. LoadScene and LoadSceneAsync throw until
 * Initialize has run. Both raise OnSceneStartLoading and then OnSceneIsLoadAndPreparedToSwitch
 * before the new scene takes over. The async path holds activation at Unity's 0.9 progress mark
 * until the second event has been raised.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameScenesManager : AbstractComponentManager
    {

        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public event Action OnSceneStartLoading = delegate { };
        public event Action OnSceneIsLoadAndPreparedToSwitch = delegate { };
        public event Action OnSceneWasLoaded = delegate { };

        /// <summary>
        /// Names are matched with List.Contains, so they must equal the scene names exactly, case
        /// included.
        /// </summary>
        [SerializeField] private List<string> _availableScenes;

        public override void Initialize(Action callback)
        {
            if (_currentState == ManagerStates.NotInitialize)
            {
                _currentState = ManagerStates.Initialization;

                if(_availableScenes == null)
                {
                    _availableScenes = new List<string>();
                }
            }
            SceneManager.sceneLoaded += OnSceneLoaded;
            _currentState = ManagerStates.Ready;

            Debug.Log("GameScenes manager is ready.");

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Additive loads are ignored. Only single-mode loads, which replace the whole scene, raise
        /// OnSceneWasLoaded.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if(mode == LoadSceneMode.Single)
            {
                OnSceneWasLoaded();
            }
        }

        public void LoadScene(string sceneName)
        {
            if (_currentState != ManagerStates.Ready)
            {
                throw new Exception("GameScenes manager is not ready yet.");
            }

            if (_availableScenes.Contains(sceneName))
            {
                OnSceneStartLoading();   
                // In the synchronous path both events run back to back with no frame between them,
                // before Unity starts the load.
                OnSceneIsLoadAndPreparedToSwitch();
                SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
            }
            else
            {
                Debug.Log("Scene " + sceneName + " is not available.");
            }

        }

        public void LoadSceneAsync(string sceneName)
        {
            if (_currentState != ManagerStates.Ready)
            {
                throw new Exception("GameScenes manager is not ready yet.");
            }

            if (_availableScenes.Contains(sceneName))
            {
                StartCoroutine(LoadSceneAsyncCoroutine(sceneName));
            }
            else
            {
                Debug.Log("Scene " + sceneName + " is not available.");
            }
        }

        IEnumerator LoadSceneAsyncCoroutine(string sceneName)
        {
            OnSceneStartLoading();
            var async = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
            // With activation off, Unity stops progress at 0.9 and does not switch scenes, so the
            // loop below ends at exactly that point.
            async.allowSceneActivation = false;
            while (async.progress < 0.9f)
            {

                 yield return null;
            }
            OnSceneIsLoadAndPreparedToSwitch();
            // Re-enabling activation lets Unity finish the switch, after which sceneLoaded reaches
            // OnSceneLoaded and OnSceneWasLoaded fires.
            async.allowSceneActivation = true;
        }

    }
