using UnityEngine;

/// <summary>
/// Logs Awake and Start so their order on a scene object can be seen.
/// </summary>
public class TestAwake : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        Debug.Log("Test awake");
	}

    void Start()
    {
        Debug.Log("Test start");
    }
	
}
