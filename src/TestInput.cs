using UnityEngine;

/// <summary>
/// Empty component. Attaching it changes nothing.
/// </summary>
public class TestInput : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
