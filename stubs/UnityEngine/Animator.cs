// Stand-in for the game engine's Animator: remembers what was played, and calls the host's timed events (the clips' animation events); only what the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly List<Animator> playing = new List<Animator>();

        // The last state played or triggered, and every one so far.
        [NonSerialized] public string state;
        [NonSerialized] public List<string> history = new List<string>();

        List<(string state, float seconds, string method)> events = new List<(string, float, string)>();
        [NonSerialized] List<(double due, string method)> pending = new List<(double, string)>();

        public void Play(string stateName) => Enter(stateName);

        public void SetTrigger(string name) => Enter(name);

        // Host API: when the state is played or triggered, the method is called by name on this
        // object after the given seconds of scaled time.
        public void AddEvent(string state, float seconds, string method) => events.Add((state, seconds, method));

        void Enter(string name)
        {
            state = name;
            history.Add(name);
            foreach (var e in events.Where(e => e.state == name))
                pending.Add((Time.now + e.seconds, e.method));
            if (pending.Count > 0 && !playing.Contains(this)) playing.Add(this);
        }

        internal static void Clear() => playing.Clear();

        internal static void Tick()
        {
            foreach (Animator a in playing.ToList())
            {
                var due = a.pending.Where(p => p.due <= Time.now + 1e-6).ToList();
                a.pending.RemoveAll(p => p.due <= Time.now + 1e-6);
                if (a.destroyed || a.pending.Count == 0) playing.Remove(a);
                if (a.destroyed || !a.go.IsLive || !a.go.activeInHierarchy || !a.isEnabled) continue;
                foreach (var p in due)
                    EngineLoop.SendMessage(a.go, p.method, null, false);
            }
        }
    }
}
