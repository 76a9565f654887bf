// Stand-in for the Unity player's loop: scenes, frames, Start/Update, coroutines and Invoke.
// EngineLoop is not Unity's: the host and the tests use it to load scenes and step frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Scene
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float at; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static bool loading;
        internal static int frame;

        // As Unity does, an exception in a script's callback is logged and the player goes on.
        internal static void Guard(Action call)
        {
            try { call(); }
            catch (Exception e)
            {
                while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("exception: " + e);
            }
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return roots.ToList().SelectMany(r => r.transform.Subtree()).Select(t => t.gameObject);
        }

        internal static void Register(Component c)
        {
            if (c is Behaviour b)
            {
                behaviours.Add(b);
                if (!loading && b.gameObject.activeInHierarchy) b.Activate();
            }
        }

        internal static bool Alive(Behaviour b)
        {
            return roots.Contains(b.transform.root.gameObject);
        }

        // Runs a coroutine until its next yield.
        internal static void Step(Coroutine co, MonoBehaviour owner)
        {
            co.waitingOn = null;
            co.startedFrame = frame;
            while (!co.done && co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                co.waitingOn = y;
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitingOn)
            {
                case WaitForSeconds _: return Time.time >= co.waitUntil;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        internal static void Frame(float dt)
        {
            frame++;
            // Frames from EngineLoop.Frame all pass FrameTime, so time moves in 1/60 s steps
            // instead of Unity's measured frame times.
            Time.Advance(dt);
            foreach (var b in behaviours.ToList())
                if (!b.started && b.awoken && b.isActiveAndEnabled && Alive(b)) { b.started = true; b.Call("Start"); }
            foreach (var b in behaviours.ToList())
                if (b.started && b.isActiveAndEnabled && Alive(b)) b.Call("Update");
            foreach (var mb in behaviours.OfType<MonoBehaviour>().ToList())
            {
                foreach (var co in mb.coroutines.ToList())
                    if (!co.done && co.startedFrame < frame && Ready(co)) Step(co, mb);
                mb.coroutines.RemoveAll(c => c.done);
            }
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(inv);
                var m = Behaviour.Find(inv.target.GetType(), inv.method);
                // An Invoke whose method name is not found is dropped silently, where Unity logs
                // an error.
                if (m != null) Guard(() => m.Invoke(inv.target, null));
            }
            Timers.TimersManager.Tick();
            Input.keysDown.Clear();
        }
    }

    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        // Builds the named scene's objects; the host sets it.
        public static Action<string> SceneBuilder;
        public static bool QuitRequested { get; internal set; }
        internal static string pendingScene;

        public static void LoadScene(string sceneName)
        {
            pendingScene = null;
            foreach (var root in Scene.roots.Where(r => !Scene.kept.Contains(r)).ToList())
                Object.Destroy(root);
            Scene.behaviours.RemoveAll(b => !Scene.Alive(b));
            Scene.invokes.RemoveAll(i => !Scene.Alive(i.target));
            Timers.TimersManager.RemoveDead();
            Scene.loading = true;
            SceneBuilder(sceneName);
            Scene.loading = false;
            foreach (var b in Scene.behaviours.ToList())
                if (!b.awoken && b.gameObject.activeInHierarchy) b.Activate();
        }

        public static void Frame()
        {
            Scene.Frame(FrameTime);
            // A scene asked for during this frame is built at the end of that frame, so
            // LoadSceneAsync finishes sooner than Unity's.
            if (pendingScene != null) LoadScene(pendingScene);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

        public static IEnumerable<GameObject> Objects() { return Scene.AllObjects(); }

        // Sends a message such as OnApplicationPause to every active behaviour.
        public static void Broadcast(string method, params object[] args)
        {
            foreach (var b in Scene.behaviours.ToList())
                if (b.isActiveAndEnabled && Scene.Alive(b)) b.Call(method, args);
        }

        // Clears every static of the engine, for a fresh start (tests).
        public static void Reset()
        {
            Scene.roots.Clear();
            Scene.kept.Clear();
            Scene.behaviours.Clear();
            Scene.invokes.Clear();
            Timers.TimersManager.Clear();
            Time.Reset();
            Input.keysDown.Clear();
            QuitRequested = false;
            pendingScene = null;
        }
    }
}
