// Stand-in for Unity's GameObject (UnityEngine): name, tag, layer, active state, components, messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Objects register with Engine unless made as prefab assets, and activation changes reach
    /// scripts through Propagate; destruction runs OnDisable, then OnDestroy over the whole
    /// hierarchy before marking it dead.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset = Engine.assetMode; // a prefab: never live, only instantiated
        internal bool active = true, keep; // keep: DontDestroyOnLoad

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (!asset) Engine.objects.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.p is null || transform.p.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Propagate(!was);
        }

        // This object's activeInHierarchy became `on`: its scripts and its active children follow.
        internal void Propagate(bool on)
        {
            if (asset) return;
            foreach (var m in components.OfType<MonoBehaviour>().ToList())
                if (on) m.Wake(); else m.Deactivate();
            foreach (var child in transform.children.ToList())
                if (child.gameObject.active) child.gameObject.Propagate(on);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            Cloning.FillEmpty(c);
            Attach(c);
            (c as MonoBehaviour)?.Wake();
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour m && !asset) Engine.behaviours.Add(m);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Hierarchy().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is object; t = t.p)
                foreach (var c in t.gameObject.components) if (c is T found) return found;
            return default;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// The whole name is compared, so a name with slashes never matches a path here, unlike
        /// Unity, which treats such a name as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, where Unity throws a
        /// UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Message(new List<GameObject> { this }, methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Message(Hierarchy(), methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        // Any method of that name with 0 or 1 parameter, on the scripts of active objects.
        static void Message(List<GameObject> targets, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var g in targets.Where(g => g.activeInHierarchy))
                foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
                    received |= m.Send(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // This object and its descendants, parents first.
        internal List<GameObject> Hierarchy(List<GameObject> list = null)
        {
            list = list ?? new List<GameObject>();
            list.Add(this);
            foreach (var child in transform.children) child.gameObject.Hierarchy(list);
            return list;
        }

        // OnDisable then OnDestroy on every script of the hierarchy; then all of it is dead.
        internal void DestroyNow()
        {
            if (destroyed) return;
            var all = Hierarchy();
            var scripts = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var m in scripts) m.Deactivate();
            foreach (var m in scripts) if (m.awoken) m.Send("OnDestroy");
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            transform.p?.children.Remove(transform);
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Transform) return;
            if (c is MonoBehaviour m)
            {
                m.Deactivate();
                if (m.awoken) m.Send("OnDestroy");
            }
            components.Remove(c);
            c.destroyed = true;
        }
    }
}
