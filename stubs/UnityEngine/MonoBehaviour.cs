// Stand-in for the Unity engine (Unity can't be had here): MonoBehaviour and its coroutines, run by
// the frame loop of Engine on a simulated clock.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the routine up to its first yield at once; an inactive object starts none, as in
        /// the engine.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // WaitForFixedUpdate has no case of its own, so it falls to the default and resumes
            // like yield null on the next frame, whereas Unity resumes it after the next physics
            // step.
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && coroutines.Contains(routine)) routine.End();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            var co = coroutines.Find(c => c.root == routine);
            if (co != null) co.End();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in coroutines.ToArray()) co.End();
        }

        internal override Component Copy()
        {
            var b = (MonoBehaviour)base.Copy();
            b.coroutines = new List<Coroutine>();
            return b;
        }

        internal override void Destroyed()
        {
            StopAllCoroutines();
            base.Destroyed();
        }
    }

    /// <summary>
    /// A running routine: a stack of enumerators, since a yielded IEnumerator runs inside the one
    /// that yielded it, on the same owner.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly IEnumerator root;
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int frame;
        double resumeAt;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void End()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready
        {
            get
            {
                return !done && Time.frameCount > frame && Engine.clock + 1e-6 >= resumeAt && (waitFor == null || waitFor.done);
            }
        }

        internal void Step()
        {
            waitFor = null;
            resumeAt = 0;
            frame = Time.frameCount;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    End();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) End();
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case Coroutine other:
                        waitFor = other;
                        return;
                    case WaitForSeconds w:
                        resumeAt = Engine.clock + w.seconds;
                        return;
                    // WaitForSecondsRealtime counts on the same simulated Engine.clock as
                    // WaitForSeconds here, while Unity measures it in real, unscaled time.
                    case WaitForSecondsRealtime w:
                        resumeAt = Engine.clock + w.seconds;
                        return;
                    default:
                        return;
                }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate
    {
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }
}
