/*
 * Desktop mouse input: the Mouse X and Mouse Y axes drive steering, and attitude is always
 * identity because no gyroscope is read.
 */
using UnityEngine;
using CnControls;

public class StandaloneSimpleMouseVirtualInput : AbstractSimpleVirtualInput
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
            return Input.GetAxis("Mouse X");
        }
    }

    public override float Vertical
    {
        get
        {
            return Input.GetAxis("Mouse Y");
        }
    }
}
