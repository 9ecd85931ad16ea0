using UnityEngine;

// PLACEHOLDER (issue 5)
[RequireComponent(typeof(EnemyJetController))]
public class EnemyForwardAttackerJetInputController : MonoBehaviour
{
    public void SetTarget(PlayerJetController target) { }
}
