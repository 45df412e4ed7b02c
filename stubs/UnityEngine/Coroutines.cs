// Stand-in for the Unity engine: coroutines, yield instructions and MonoBehaviour.Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Fixed }
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal Wait wait;
        internal double until;
        internal int frame;
        internal bool done;
        internal Coroutine() { }
    }

    internal static class Scheduler
    {
        sealed class InvokeCall { public MonoBehaviour owner; public string name; public double due; public bool cancelled; }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();

        internal static void Clear() { running.Clear(); invokes.Clear(); }
        internal static void Compact() { running.RemoveAll(c => c.done); invokes.RemoveAll(i => i.cancelled); }

        internal static void InactiveError(MonoBehaviour mb, string what)
            => Debug.LogError($"Coroutine '{what}' couldn't be started because the the game object '{mb.gameObject.name}' is inactive!");

        // The first part runs at once, inside StartCoroutine, as Unity.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: routine is null"); return null; }
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { InactiveError(owner, methodName ?? routine.ToString()); return null; }
            var co = new Coroutine { owner = owner, methodName = methodName, routine = routine };
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { co.done = true; Engine.ScriptException(e); return; }
            if (co.done) return;
            if (!more) { co.done = true; return; }
            co.frame = Time.frameCount;
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.wait = Coroutine.Wait.Seconds; co.until = Time.now + w.seconds; break;
                case WaitForFixedUpdate _: co.wait = Coroutine.Wait.Fixed; break;
                // Yielding a Coroutine, or any other instruction not listed above, only waits one
                // frame in this stub. Unity instead waits for a yielded Coroutine to finish before
                // it resumes.
                default: co.wait = Coroutine.Wait.Frame; break;   // null, 0, any other value
            }
        }

        static void ResumeWhere(Func<Coroutine, bool> ready)
        {
            // Those ready when the pass starts; one stopped by another meanwhile does not go on.
            foreach (Coroutine co in running.FindAll(c => !c.done && ready(c)))
            {
                if (co.done) continue;
                if (!co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                Advance(co);
            }
        }

        internal static void ResumeFixed() => ResumeWhere(c => c.wait == Coroutine.Wait.Fixed);
        internal static void ResumeAfterUpdate() => ResumeWhere(c => c.frame < Time.frameCount
            && (c.wait == Coroutine.Wait.Frame || c.wait == Coroutine.Wait.Seconds && Time.now + 1e-7 >= c.until));

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in running)
                if (ReferenceEquals(co.owner, owner) && !co.done && which(co)) co.done = true;
        }

        // ---- Invoke (scaled time; it goes on while the object is inactive) ----
        internal static void AddInvoke(MonoBehaviour owner, string name, float time)
            => invokes.Add(new InvokeCall { owner = owner, name = name, due = Time.now + Math.Max(0f, time) });

        internal static void RunInvokes()
        {
            var due = invokes.FindAll(i => !i.cancelled && i.due <= Time.now + 1e-7);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (InvokeCall i in due)
            {
                i.cancelled = true;
                if (i.owner.destroyed) continue;
                if (!Engine.Call(i.owner, i.name, Array.Empty<object>()))
                    Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.name} couldn't be called.");
            }
        }
    }
}
