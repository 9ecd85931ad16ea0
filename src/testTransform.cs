using UnityEngine;

public class testTransform : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // 10 degrees per second around y, one full turn every 36 seconds.
        transform.Rotate(0, 10 * Time.deltaTime, 0);
	}

    protected void OnGUI()
    {

        // Font scales with screen width. Example: 1920 pixels gives size 48.
        GUI.skin.label.fontSize = Screen.width / 40;

        GUILayout.Label("forward: " + transform.position);
        GUILayout.Label("forward: " + transform.forward);
        GUILayout.Label("tight: " + transform.right);
        GUILayout.Label("up: " + transform.up);
    }
}
