/*
 * Each frame, copies a target's position on the chosen axes, keeps this object's own value on the
 * others, then adds offset.
 */
using UnityEngine;

public class FollowToTarget : MonoBehaviour
{
    public string targetTag;
    public GameObject target;
    public bool X = true;
    public bool Y = true;
    public bool Z = true;
    public Vector3 offset = new Vector3(0,0,0);

    void Start()
    {
        // An inspector-assigned target takes priority; the tag lookup runs only once, in Start.
        if(target == null)
        {
           target = GameObject.FindGameObjectWithTag(targetTag);
        }
    }

    void Update()
    {
        if(target != null)
        {
            float x = X ? target.transform.position.x : this.transform.position.x;
            float y = Y ? target.transform.position.y : this.transform.position.y;
            float z = Z ? target.transform.position.z : this.transform.position.z;

            this.transform.position = new Vector3 (x,y,z) + offset;
        }
    }
}
