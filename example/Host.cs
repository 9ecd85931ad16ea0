using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: starts the game and runs the frame loop on typed commands.
/// </summary>
public static class Host
{
    /// <summary>
    /// Starts the game afresh at firstScene; afterReset, if given, runs on the empty engine before
    /// the scene loads (the program reads the saved PlayerPrefs there).
    /// </summary>
    public static void Start(string firstScene = "Startup", Action afterReset = null)
    {
        Engine.Reset();
        afterReset?.Invoke();
        Scenes.Register();
        SceneManager.LoadScene(firstScene);
        Engine.Step();
    }

    /// <summary>
    /// Runs one command line. A click or toggle happens within a frame, before Update, as Unity's
    /// event system handles it. Returns false for a line it does not know.
    /// </summary>
    public static bool Execute(string line)
    {
        var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return true;
            case "click":
                var button = Find<Button>(arg);
                if (button == null || !button.interactable)
                {
                    Console.WriteLine("No active, interactable button " + arg);
                    return true;
                }
                Engine.Step(button.onClick.Invoke);
                return true;
            case "toggle":
                var toggle = Find<Toggle>(arg);
                if (toggle == null)
                {
                    Console.WriteLine("No active toggle " + arg);
                    return true;
                }
                Engine.Step(() => toggle.isOn = true);
                return true;
            case "slide":
                var slider = Find<Slider>(arg);
                if (slider == null || !slider.interactable)
                {
                    Console.WriteLine("No active, interactable slider " + arg);
                    return true;
                }
                Engine.Step(() => slider.value = float.Parse(words[2], CultureInfo.InvariantCulture));
                return true;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
                Engine.Step();
                return true;
            case "axis":
                // The name may hold a space, as "Mouse X" does: the value is the last word.
                Input.SetAxis(string.Join(" ", words, 1, words.Length - 2), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
                return true;
            case "platform":
                Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), arg);
                return true;
            case "tilt":
                // The device's attitude as the gyroscope reports it, from Euler angles in degrees.
                Input.gyro.attitude = Quaternion.Euler(float.Parse(words[1], CultureInfo.InvariantCulture),
                    float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                return true;
            case "screen":
                Console.Write(Screen());
                return true;
        }
        return false;
    }

    public static T Find<T>(string name) where T : Component
    {
        return Engine.Objects.Where(go => go.activeInHierarchy && go.name == name)
            .Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>
    /// Each active Text, Button, Toggle and Slider with its state, and the GUI labels of the last
    /// frame.
    /// </summary>
    public static string Screen()
    {
        var s = new System.Text.StringBuilder();
        foreach (var go in Engine.Objects.Where(go => go.activeInHierarchy).ToList())
        {
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled) s.AppendLine("Text " + go.name + ": " + text.text);
            var button = go.GetComponent<Button>();
            if (button != null) s.AppendLine("Button " + go.name + (button.interactable ? "" : " (disabled)"));
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) s.AppendLine("Toggle " + go.name + (toggle.isOn ? " on" : " off"));
            var slider = go.GetComponent<Slider>();
            if (slider != null) s.AppendLine("Slider " + go.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        }
        foreach (var label in GUI.labels) s.AppendLine("Label: " + label);
        return s.ToString();
    }
}
