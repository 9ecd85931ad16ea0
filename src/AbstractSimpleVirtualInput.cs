/*
 * Platform-neutral input contract: subclasses supply the steering axes and gyro attitude, while
 * acceleration always reads the device accelerometer directly.
 */
using UnityEngine;
using CnControls;

public abstract class AbstractSimpleVirtualInput
{
    public abstract float Horizontal { get; }
    public abstract float Vertical { get; }
    public abstract Quaternion gyroAttitude { get; }


    public Vector3 acceleration
    {
        get
        {
            return Input.acceleration;
        }
    }
}
