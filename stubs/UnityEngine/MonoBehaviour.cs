// Stand-in for Unity's MonoBehaviour (UnityEngine): messages found by name (any access), coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Messages are found by reflection on the script type and its bases below MonoBehaviour,
    /// cached per type and name, and any exception is logged and added to Engine.errors. Awake and
    /// Start run once each, OnEnable and OnDisable alternate, and coroutines live in Engine's list
    /// until marked done.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), (MethodInfo method, bool takesArgument)> messages =
            new Dictionary<(Type, string), (MethodInfo, bool)>();

        internal bool awoken, started, onEnabled; // onEnabled: OnEnable sent and OnDisable not yet

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && c.root == routine) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }

        // The object became active (or the script enabled): Awake the first time, then OnEnable.
        internal void Wake()
        {
            if (destroyed || go.asset || !go.activeInHierarchy) return;
            if (Engine.deferred != null) { Engine.deferred.Add(this); return; }
            if (!awoken) { awoken = true; Send("Awake"); }
            if (behaviourEnabled && !onEnabled && !destroyed && go.activeInHierarchy) { onEnabled = true; Send("OnEnable"); }
        }

        internal void Sleep()
        {
            if (onEnabled) { onEnabled = false; Send("OnDisable"); }
        }

        internal void Deactivate()
        {
            Sleep();
            StopAllCoroutines();
        }

        internal void TryStart()
        {
            if (!started && awoken && !destroyed && isActiveAndEnabled) { started = true; Send("Start"); }
        }

        // Calls the named method if the script has one; an exception is logged and kept, as Unity logs it.
        internal bool Send(string message, object argument = null)
        {
            var type = GetType();
            if (!messages.TryGetValue((type, message), out var found))
            {
                for (var t = type; found.method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found.method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                found.takesArgument = found.method?.GetParameters().Length == 1;
                messages[(type, message)] = found;
            }
            if (found.method == null) return false;
            try
            {
                found.method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, found.takesArgument ? new[] { argument } : null, null);
            }
            catch (Exception e)
            {
                Engine.Fail(e);
            }
            return true;
        }
    }
}
