// Stand-in for the game engine's coroutines and yield instructions: only what the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        // Runs at once up to the first yield, as the engine does.
        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.IsLive || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            running.Add(c);
            Advance(c);
            return c;
        }

        public static void Stop(Coroutine c)
        {
            if (c == null) return;
            c.done = true;
            running.Remove(c);
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.Where(c => c.owner == (object)owner).ToList()) Stop(c);
        }

        public static void Clear()
        {
            foreach (Coroutine c in running.ToList()) Stop(c);
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                EngineLoop.LogException(e);
                more = false;
            }
            if (!more || c.done)
            {
                Stop(c);
                return;
            }
            c.frame = Time.frameCount;
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.until = Time.now + w.seconds;
            else if (c.wait is IEnumerator nested) c.wait = Start(c.owner, nested);
        }

        public static void Tick()
        {
            foreach (Coroutine c in running.ToList())
            {
                if (c.done || c.frame >= Time.frameCount) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy)
                {
                    Stop(c);
                    continue;
                }
                bool ready;
                try
                {
                    ready = c.wait switch
                    {
                        WaitForSeconds _ => Time.now >= c.until - 1e-6,
                        WaitUntil u => u.predicate(),
                        Coroutine other => other.done,
                        AsyncOperation op => op.isDone,
                        _ => true, // null, a WWW (already done), anything else: the next frame
                    };
                }
                catch (Exception e)
                {
                    EngineLoop.LogException(e);
                    Stop(c);
                    continue;
                }
                if (ready) Advance(c);
            }
        }
    }
}
