// Stand-in for the Unity engine (UnityEngine.dll): coroutines. StartCoroutine runs the routine to its first yield;
// after that it goes on once a frame, after Update, when what it yielded is over: null (the next frame),
// WaitForSeconds (game time), another coroutine or IEnumerator (run as a coroutine of the same behaviour),
// or anything with an isDone property (WWW, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int readyFrame;
        internal float resumeAt;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly Dictionary<Type, PropertyInfo> isDone = new Dictionary<Type, PropertyInfo>();

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = mb, routine = routine };
            running.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            object y;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
                y = c.routine.Current;
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            c.readyFrame = Time.frameCount + 1;
            if (y is IEnumerator)
                y = Start(c.owner, (IEnumerator)y);
            else if (y is WaitForSeconds)
                c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
            c.wait = y;
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount < c.readyFrame) return false;
            object w = c.wait;
            if (w == null) return true;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            if (w is Coroutine) return ((Coroutine)w).done;
            PropertyInfo p;
            Type t = w.GetType();
            if (!isDone.TryGetValue(t, out p))
            {
                p = t.GetProperty("isDone", typeof(bool));
                isDone[t] = p;
            }
            return p == null || (bool)p.GetValue(w);
        }

        internal static void Run()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                // Only destruction ends a coroutine here. Unity also stops a behaviour's
                // coroutines when its game object is deactivated, but this stub keeps running them
                // while the object is inactive.
                if (c.owner.destroyed)
                {
                    c.done = true;
                    continue;
                }
                if (Ready(c)) Step(c);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine c in running)
                if (ReferenceEquals(c.owner, mb)) c.done = true;
        }
    }
}
