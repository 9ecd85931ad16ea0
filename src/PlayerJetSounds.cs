using UnityEngine;

// PLACEHOLDER (issue 5)
public class PlayerJetSounds : MonoBehaviour
{
    public void MissileApproach() { }
}
