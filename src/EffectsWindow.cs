using UnityEngine;

// PLACEHOLDER (issue 4)
public class EffectsWindow : MonoBehaviour
{
    public void YesButton() { }
    public void NoButton() { }
}
