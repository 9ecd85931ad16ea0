using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera's local position, fading out over the given time, then puts it back.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private Coroutine shaking;
    private Vector3 restPosition;

    public void Shake(float duration, float amount)
    {
        if (shaking != null) StopCoroutine(shaking);
        else restPosition = transform.localPosition;
        shaking = StartCoroutine(ShakeCoroutine(duration, amount));
    }

    IEnumerator ShakeCoroutine(float duration, float amount)
    {
        for (float time = 0; time < duration; time += Time.deltaTime)
        {
            transform.localPosition = restPosition + Random.onUnitSphere * amount * (1 - time / duration);
            yield return null;
        }
        transform.localPosition = restPosition;
        shaking = null;
    }
}
