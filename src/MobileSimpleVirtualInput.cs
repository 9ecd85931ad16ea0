/*
 * Mobile input: steering axes come from the CnControls on-screen input manager, and attitude comes
 * from the device gyroscope converted into Unity's coordinate convention.
 */
using UnityEngine;
using CnControls;

public class MobileSimpleVirtualInput : AbstractSimpleVirtualInput
{
    public override Quaternion gyroAttitude
    {
        get
        {
            return GyroToUnity(Input.gyro.attitude);
        }
    }

    public override float Horizontal
    {
        get
        {
            return CnInputManager.GetAxis("Horizontal");
        }
    }

    public override float Vertical
    {
        get
        {
            return CnInputManager.GetAxis("Vertical");
        }
    }

    #region HELPER METHODS
    static Quaternion GyroToUnity(Quaternion q)
    {
        // Negating z and w turns the gyroscope's right-handed rotation into Unity's left-handed
        // frame.
        return new Quaternion(q.x, q.y, -q.z, -q.w);
    }
    #endregion
}
