/*
 * Shows the latest frame time in milliseconds and its fps as green top-left text through OnGUI.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{

    float deltaTime = 0.0f;

    void Update()
    {
        deltaTime = Time.deltaTime;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 5 / 100;
        style.normal.textColor = new Color(0.0f, 1.0f, 0.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        // Both figures come from one frame and are not averaged: 0.02 s shows 20.0 ms (50 fps).
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
