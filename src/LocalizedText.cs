using UnityEngine;
using UnityEngine.UI;

// PLACEHOLDER (issue 3)
[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    public void SetLocalizedText(string key) { }
}
