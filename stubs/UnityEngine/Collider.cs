// Stand-in for Unity's colliders and Rigidbody (UnityEngine): boxes for the plain physics of Physics.cs.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal abstract Vector3 HalfSize { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 HalfSize => size * 0.5f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 HalfSize => new Vector3(radius, radius, radius);
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        public int direction = 1; // 0 x, 1 y, 2 z

        internal override Vector3 HalfSize
        {
            get
            {
                float h = Mathf.Max(height / 2, radius);
                return new Vector3(direction == 0 ? h : radius, direction == 1 ? h : radius, direction == 2 ? h : radius);
            }
        }
    }

    // Colliders under a Rigidbody are one body: they do not trigger each other, and its object
    // also gets their trigger messages.
    public class Rigidbody : Component { }
}
