// Stand-in for Unity's Input, KeyCode and Gyroscope (UnityEngine): every value is set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        A, D, S, W,
        Mouse0, Mouse1
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Vector3 acceleration { get; set; }

        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool GetKey(KeyCode key) => held.Contains(key) || down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        // Host setters (stub-only).
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld && held.Add(key)) down.Add(key);
            else if (!isHeld) held.Remove(key);
        }

        // Down (and held) for one frame only.
        public static void PressKey(KeyCode key) => down.Add(key);

        // Called by the engine at the end of each frame: key-downs last one frame.
        internal static void EndFrame() => down.Clear();

        // Called by Engine.Reset.
        internal static void Reset()
        {
            axes.Clear(); held.Clear(); down.Clear();
            acceleration = Vector3.zero;
            gyro.enabled = false;
            gyro.attitude = Quaternion.identity;
        }
    }
}
