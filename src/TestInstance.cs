using UnityEngine;

public class TestInstance : MonoBehaviour {

	public GameObject testAwake;
    //! при добавлении этого класса в объект на сцене, происходит Awake у TestAwake
	// Use this for initialization
	public void Start () {
		// Instantiate runs the clone's Awake before it returns, so its log appears before OK.
		Instantiate(testAwake);
        Debug.Log("OK");
	}
}
