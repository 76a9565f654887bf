// Stand-in for the Timers asset: timers known by their callback, on scaled time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Timers
{
    public class Timer
    {
        internal MonoBehaviour owner;
        internal UnityAction callback;
        internal float interval, elapsed;
        internal uint repeats, fired;

        public float ElapsedTime() { return elapsed; }
    }

    public static class TimersManager
    {
        static readonly List<Timer> timers = new List<Timer>();

        public static void SetTimer(MonoBehaviour owner, float interval, UnityAction callback)
        {
            SetTimer(owner, interval, 1u, callback);
        }

        public static void SetTimer(MonoBehaviour owner, float interval, uint repeats, UnityAction callback)
        {
            ClearTimer(callback);
            timers.Add(new Timer { owner = owner, interval = interval, repeats = repeats, callback = callback });
        }

        public static bool ClearTimer(UnityAction callback)
        {
            return timers.RemoveAll(t => t.callback.Equals(callback)) > 0;
        }

        public static Timer GetTimerByName(UnityAction callback)
        {
            return timers.FirstOrDefault(t => t.callback.Equals(callback));
        }

        public static float ElapsedTime(UnityAction callback)
        {
            var timer = GetTimerByName(callback);
            return timer == null ? 0f : timer.elapsed;
        }

        internal static void Tick()
        {
            foreach (var t in timers.ToList())
            {
                if (!timers.Contains(t)) continue;
                t.elapsed += Time.deltaTime;
                if (t.elapsed < t.interval) continue;
                t.fired++;
                if (t.fired >= t.repeats) timers.Remove(t);
                else t.elapsed -= t.interval;
                Scene.Guard(() => t.callback());
            }
        }

        internal static void RemoveDead() { timers.RemoveAll(t => t.owner != null && !Scene.Alive(t.owner)); }
        internal static void Clear() { timers.Clear(); }
    }
}
