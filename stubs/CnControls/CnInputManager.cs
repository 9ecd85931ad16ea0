// Stand-in for CN Controls' input manager (CnControls): with no on-screen joystick here, axes come from Input.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName)
        {
            return Input.GetAxis(axisName);
        }
    }
}
