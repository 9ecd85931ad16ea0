// Part of the stand-in for Unity's Object.Instantiate (UnityEngine): copies a hierarchy, with the
// fields that Unity's serializer would carry, re-pointing references into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloning
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            var t = root.transform;
            t.Link(parent);
            if (position != null) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent == null || worldPositionStays) { t.position = source.transform.position; t.rotation = source.transform.rotation; }
            foreach (var go in root.Hierarchy())
                foreach (var m in go.components.OfType<MonoBehaviour>().ToList()) m.Wake();
            return (Object)map[original];
        }

        // New objects and components (constructors run, so unserialized fields keep their initialisers).
        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.lp = source.transform.lp;
            go.transform.lr = source.transform.lr;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).behaviourEnabled = b.behaviourEnabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children) CloneTree(child.gameObject, map).transform.Link(go.transform);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // A null field of a plain [Serializable] class stays null in this stub. Unity's
            // serializer gives such a field a new default instance.
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map) ?? Empty(f.FieldType));
        }

        // As Unity's serializer: a null serialized list or array is an empty one.
        internal static void FillEmpty(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
                if (f.GetValue(c) == null && Empty(f.FieldType) is object empty) f.SetValue(c, empty);
        }

        static object Empty(Type t) =>
            t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : IsList(t) ? Activator.CreateInstance(t) : null;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // Fields below the engine's own classes that Unity would serialize.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (!serializedFields.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ValueType) && t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Serialized));
                serializedFields[type] = fields = list.ToArray();
            }
            return fields;
        }

        // Game scripts: public or [SerializeField] fields of serializable types. The stand-in's own
        // types keep their state in plain fields, so all of theirs count (delegates too: the
        // inspector-wired listeners of UnityEvent); [NonSerialized] never does.
        static bool Serialized(FieldInfo f)
        {
            bool stub = f.DeclaringType.Assembly == stubs;
            if (f.IsDefined(typeof(NonSerializedAttribute)) || !stub && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))) return false;
            var t = f.FieldType;
            if (t.IsArray) t = t.GetArrayRank() == 1 ? t.GetElementType() : typeof(object);
            else if (IsList(t)) t = t.GetGenericArguments()[0];
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == stubs
                || stub && typeof(Delegate).IsAssignableFrom(t)
                || !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out var clone) ? clone : o;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(call => call.Target != null && map.TryGetValue(call.Target, out var target)
                        ? Delegate.CreateDelegate(call.GetType(), target, call.Method) : call).ToArray());
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var copy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) copy.Add(Copy(item, map));
                    return copy;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            // A struct arrives boxed afresh by GetValue, so it is filled in place.
            var result = type.IsValueType ? value : Activator.CreateInstance(type, true);
            CopyFields(value, result, map);
            return result;
        }
    }
}
