/*
 * At start, reparents this object under the Player-tagged object, if one exists.
 */
using UnityEngine;

public class AttachToPlayer : MonoBehaviour
{
    void Start()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            this.transform.parent = player.transform;
        }
    }
}
