/*
 * Keeps one persistent loading overlay across scenes, shown while the scene manager loads and
 * hidden once loading ends; later copies destroy themselves.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {

    private static LoadingScreen instance;

    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            gameObject.SetActive(false);
            Managers.scenesManager.OnSceneStartLoading += () => gameObject.SetActive(true);
            Managers.scenesManager.OnSceneWasLoaded += () => gameObject.SetActive(false);
        }
        else
        {
            DestroyImmediate(gameObject);
        }
    }

}
