/*
 * Keeps the chosen game mode and environment scene, and starts a round with them. SetGameMode
 * destroys any previous mode instance and clones the prefab registered for the requested GameModes
 * value under this object. SetGameEnvironment stores a scene name, and StartGame asks the scenes
 * manager to load that scene asynchronously. When the load completes, the OnSceneWasLoaded handler
 * finds an AbstractGameEnvironment in the new scene and passes it to the mode instance's
 * Initialize. So a mode must be set before StartGame, or the loaded scene is only logged about.
 * The remaining queries forward to the current instance and return an empty list, false or zero
 * when no instance exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameplayManager : AbstractComponentManager
    {
        #region Structure

        /// <summary>
        /// Pairs a GameModes value with the prefab to clone for it. It is serializable so the list
        /// can be filled in the inspector.
        /// </summary>
        [Serializable]
        public struct GameModesDescription
        {
            public GameModes name;
            public AbstractComponentGameMode gameModeInstance;

        }

        #endregion

        public GameModes currentGameMode
        {
            get
            {
                return _currentGameMode;
            }
        }

        public string currentGameEnvironment
        {
            get
            {
                return _currentGameEnvironment;
            }
        }

        /// <summary>
        /// Exists and Find both stop at the first entry with a matching name, so a later duplicate
        /// entry is never used.
        /// </summary>
        [SerializeField] private List<GameModesDescription> gameModes;

        private GameModes _currentGameMode;

        private string _currentGameEnvironment;

        private AbstractComponentGameMode _currentGameModeInstance;

        public override void Initialize(Action callback)
        {
            if (_currentState == ManagerStates.NotInitialize)
            {
                _currentState = ManagerStates.Initialization;

                if(gameModes == null)
                {
                    gameModes = new List<GameModesDescription>();
                }
                // Managers.scenesManager must already exist here. Unlike the scenes manager, this
                // Initialize runs its callback only on the first call.
                Managers.scenesManager.OnSceneWasLoaded += OnSceneWasLoaded;
                _currentState = ManagerStates.Ready;

                Debug.Log("Gameplay manager is ready.");

                if (callback != null)
                {
                    callback();
                }
            }
        }

        private void OnSceneWasLoaded()
        {
            if (_currentGameModeInstance != null)
            {
                // If the loaded scene has no AbstractGameEnvironment, the mode instance stays
                // uninitialized and nothing is logged.
                var env = FindObjectOfType<AbstractGameEnvironment>();
                if (env != null)
                {
                    _currentGameModeInstance.Initialize(env);
                }
            }
            else
            {
                Debug.Log("Current gamemode instance do not set.");
            }
        }

        public void StartGame()
        {
            // No check is made here. A null or unlisted name is only logged by the scenes manager,
            // and nothing loads.
            Managers.scenesManager.LoadSceneAsync(_currentGameEnvironment);
        }

        public void SetGameEnvironment(string env)
        {
            _currentGameEnvironment = env;
            
        }

        public void SetGameMode(GameModes mode)
        {
            if (_currentState != ManagerStates.Ready)
            {
                throw new Exception("Gameplay manager is not ready yet.");
            }

            if (!gameModes.Exists(x => x.name == mode))
            {
                Debug.Log("Can't find this game mode.");
                return;
            }

            // A mode cannot be swapped mid-round. The caller has to end the round before choosing
            // another mode.
            if(_currentGameModeInstance != null && _currentGameModeInstance.IsPlaying())
            {
                Debug.Log("Can't change game mode while current mode is playing");
                return;
            }

            if (_currentGameModeInstance != null)
            {
                Destroy(_currentGameModeInstance.gameObject);
            }

            // The Exists check above ensures Find returns a real entry, though its prefab field
            // may still be unassigned.
            var prefab = gameModes.Find(x => x.name == mode).gameModeInstance;

            if(prefab == null)
            {
                Debug.Log("Can't find prefab for this game mode.");
                return;
            }

            // The clone is parented under this manager. The mode value and instance are stored
            // only once the clone exists, so earlier returns leave the previous choice in place.
            var go = Instantiate(prefab.gameObject, gameObject.transform);
            _currentGameMode = mode;
            _currentGameModeInstance = go.GetComponent<AbstractComponentGameMode>();
        }

        public List<AbstractComponentGameMode.Rewards> GetRewardsFromLastGame()
        {
            // Rewards are only handed out once the round has finished. Otherwise an empty list
            // comes back, never null.
            if(_currentGameModeInstance != null && _currentGameModeInstance.GameWasFinished())
            {
                return _currentGameModeInstance.GetRewardsForGame();
                
            }

            return new List<AbstractComponentGameMode.Rewards>();
        }

        public bool GameWasFinished()
        {
            if (_currentGameModeInstance != null)
            {
                return _currentGameModeInstance.GameWasFinished();
            }

            return false;
        }

        public int GetScore()
        {
            if (_currentGameModeInstance != null)
            {
                return _currentGameModeInstance.GetPlayerScore();
            }

            return 0;
        }
    }
