// Stand-in for Unity's YieldInstruction, Coroutine, WaitForSeconds and AsyncOperation (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Coroutines advance from Engine.Step: each resumes, after the frame it yielded in, once its
    /// WaitForSeconds time, finished Coroutine or done AsyncOperation allows, and a yielded
    /// IEnumerator runs nested on its stack.
    /// </summary>
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal LoadSceneMode mode;
        internal int frame;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int frame;
        double wakeTime;
        Func<bool> until;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            this.root = root;
            stack.Push(root);
        }

        // Never in the frame it yielded; a small tolerance absorbs the float sum of frame times.
        internal bool Due => Time.frameCount > frame && Time.t >= wakeTime - 1e-5 && (until == null || until());

        // Runs to the next yield; a yielded IEnumerator runs inside this one.
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Fail(e); done = true; return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested) { stack.Push(nested); continue; }
                frame = Time.frameCount;
                wakeTime = yielded is WaitForSeconds wait ? Time.t + wait.seconds : 0;
                until = yielded is Coroutine other ? () => other.done : yielded is AsyncOperation op ? () => op.isDone : (Func<bool>)null;
                return;
            }
        }
    }
}
