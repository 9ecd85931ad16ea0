using UnityEngine;

// PLACEHOLDER (issue 5)
public class PlayerJetInputController : MonoBehaviour
{
    public void SaveStartAngles() { }
}
