/*
 * Shifts target, or this object when target is unset, by relocationVector each time a
 * Player-tagged collider enters its trigger.
 */
using UnityEngine;

public class GroundFragmentRelocation : MonoBehaviour
{
    public Vector3 relocationVector;
    public GameObject target;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            Relocate();
        }
    }

    private void Relocate()
    {
        if (target != null)
        {
            target.transform.position += relocationVector;
        }
        else
        {
            transform.position += relocationVector;
        }
    }
}
