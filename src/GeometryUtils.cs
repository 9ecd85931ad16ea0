using UnityEngine;

public static class GeometryUtils
{

    /// <summary>
    /// Maps angle in range [0; 360] to [-180; 180], so if 315 degrees it returns -45 degrees.
    /// </summary>
    public static float Angle360ToSigned180(float angle)
    {
        // Only values above 360 are reduced, and negative input passes through unchanged. For
        // example, 725 becomes 5, and 315 becomes -45.
        if (angle > 360)
        {
            angle %= 360;
        }

        if (angle > 180)
        {
            angle -= 360;
        }

        return angle;
    }

}
