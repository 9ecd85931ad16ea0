using UnityEngine;

// PLACEHOLDER (issue 4)
public class PlayerJetHangarAnimation : MonoBehaviour
{
}
