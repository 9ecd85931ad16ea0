using UnityEngine;

// PLACEHOLDER (issue 5)
public class CameraShake : MonoBehaviour
{
    public void Shake(float duration, float amount) { }
}
