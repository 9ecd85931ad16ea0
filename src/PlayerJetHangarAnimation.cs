using UnityEngine;

/// <summary>
/// The hangar copy of a jet turns slowly about the vertical axis, on show.
/// </summary>
public class PlayerJetHangarAnimation : MonoBehaviour
{
    [SerializeField] private float turnDegreesPerSecond = 10f;

    private void Update()
    {
        transform.Rotate(0, turnDegreesPerSecond * Time.deltaTime, 0, Space.World);
    }
}
