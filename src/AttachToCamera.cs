/*
 * At start, parents this object under the CameraHolder-tagged object, centring local x and z but
 * keeping local y.
 */
using UnityEngine;

public class AttachToCamera : MonoBehaviour
{
    void Start()
    {
        var theCamera = GameObject.FindGameObjectWithTag("CameraHolder");
        if (theCamera != null)
        {
            this.transform.parent = theCamera.transform;
            transform.localPosition = new Vector3(0, transform.localPosition.y, 0);
        }
    }
}
