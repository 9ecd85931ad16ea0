// Stand-in for Unity's events (UnityEngine.Events): UnityAction, UnityEvent, UnityEvent<T0>.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners wired in the inspector (persistent) come first and survive RemoveAllListeners;
    // listeners added from script follow.
    public abstract class UnityEventBase<TAction> where TAction : class
    {
        readonly List<TAction> persistent = new List<TAction>();
        [System.NonSerialized] readonly List<TAction> runtime = new List<TAction>();

        public void AddListener(TAction call) => runtime.Add(call);
        public void RemoveAllListeners() => runtime.Clear();

        // Stub-only: a listener as the inspector would wire it.
        public void AddPersistentListener(TAction call) => persistent.Add(call);

        // A copy, so a listener may add or remove listeners while the event runs.
        protected List<TAction> Calls()
        {
            var all = new List<TAction>(persistent);
            all.AddRange(runtime);
            return all;
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (var call in Calls()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var call in Calls()) call(arg0); }
    }
}
