using UnityEngine;

/// <summary>
/// Test mover: 100 units per second while W is held.
/// </summary>
public class MoveForward : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
        if(Input.GetKey(KeyCode.W))
        {
            transform.Translate(this.transform.forward * Time.deltaTime * 100, Space.World);
        }

	}
}
