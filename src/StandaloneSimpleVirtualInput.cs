/*
 * Desktop input that steers with Unity's Horizontal and Vertical axes and always reports identity
 * attitude, since no gyroscope is read.
 */
using UnityEngine;
using CnControls;

public class StandaloneSimpleVirtualInput : AbstractSimpleVirtualInput
{
    public override Quaternion gyroAttitude
    {
        get
        {
            return Quaternion.identity;
        }
    }

    public override float Horizontal
    {
        get
        {
            return Input.GetAxis("Horizontal");
        }
    }

    public override float Vertical
    {
        get
        {
            return Input.GetAxis("Vertical");
        }
    }
}
