// Stand-in for the Unity engine's player loop: the start and the tests call Frame() to run one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();
        static List<Action> endOfFrame = new List<Action>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        public static float step = 0.02f;
        public static bool InFrame { get; private set; }

        class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public Action action;
            public double at;
            public float repeat;
        }

        public static void Frame()
        {
            InFrame = true;
            // Each frame moves time by exactly step seconds, however long the frame really took,
            // while Unity measures the time between frames.
            Time.Advance(step);
            Each(mb => !mb.started, mb =>
            {
                mb.started = true;
                mb.Call("Start");
            });
            // Exactly one FixedUpdate per frame here; Unity runs as many fixed steps as the
            // elapsed time calls for, possibly none.
            Each(mb => mb.started, mb => mb.Call("FixedUpdate"));
            Resume(c => c.waitFor is WaitForFixedUpdate);
            Each(mb => mb.started, mb => mb.Call("Update"));
            RunTimers();
            Resume(c => !(c.waitFor is WaitForEndOfFrame));
            Each(mb => mb.started, mb => mb.Call("LateUpdate"));
            // These resume right after LateUpdate, as nothing is rendered here; in Unity they wait
            // until the frame has been rendered.
            Resume(c => c.waitFor is WaitForEndOfFrame);
            operations.RemoveAll(op => op.isDone);
            while (endOfFrame.Count > 0)
            {
                var actions = endOfFrame;
                endOfFrame = new List<Action>();
                foreach (var a in actions)
                    a();
            }
            behaviours.RemoveAll(mb => mb.destroyed);
            coroutines.RemoveAll(c => c.done);
            InFrame = false;
        }

        public static void ApplicationPause(bool pause)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed)
                    mb.Call("OnApplicationPause", pause);
        }

        public static void ApplicationQuit()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed)
                    mb.Call("OnApplicationQuit");
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Frame();
            }
            return condition();
        }

        public static void Reset()
        {
            foreach (var g in GameObject.live.Where(g => g.transform.parent == null).ToArray())
                Object.DestroyImmediate(g);
            behaviours.Clear();
            coroutines.Clear();
            timers.Clear();
            endOfFrame.Clear();
            operations.Clear();
            SceneManagement.SceneManager.Reset();
            Debug.logger.logEnabled = true;
            Debug.logger.filterLogType = LogType.Log;
        }

        static void Each(Func<MonoBehaviour, bool> filter, Action<MonoBehaviour> action)
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.isActiveAndEnabled && filter(mb))
                    action(mb);
        }

        internal static void AtEndOfFrame(Action action)
        {
            endOfFrame.Add(action);
        }

        internal static void Track(AsyncOperation op)
        {
            operations.Add(op);
        }

        internal static void After(float seconds, Action action)
        {
            timers.Add(new Timer { action = action, at = Time.timeAsDouble + seconds, repeat = -1f });
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            timers.Add(new Timer { owner = owner, method = method, at = Time.timeAsDouble + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == owner && (method == null || t.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return timers.Any(t => t.owner == owner && (method == null || t.method == method));
        }

        static void RunTimers()
        {
            foreach (var t in timers.Where(t => t.at <= Time.timeAsDouble).ToArray())
            {
                if (t.repeat > 0f)
                    t.at += t.repeat;
                else
                    timers.Remove(t);
                if (t.action != null)
                    t.action();
                else if (t.owner)
                {
                    if (t.owner.gameObject.activeInHierarchy)
                        t.owner.Call(t.method);
                }
                else
                    timers.Remove(t);
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine co, IEnumerator routine, string methodName)
        {
            foreach (var c in coroutines)
                if (c.owner == owner && (c == co || (routine != null && c.routine == routine) || (methodName != null && c.methodName == methodName)))
                    c.done = true;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            if (ReferenceEquals(owner, null))
                return;
            foreach (var c in coroutines)
                if (ReferenceEquals(c.owner, owner))
                    c.done = true;
        }

        static void Resume(Func<Coroutine, bool> phase)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || (c.yieldFrame == Time.frameCount && !(c.waitFor is WaitForEndOfFrame)) || !phase(c))
                    continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (Ready(c))
                    Step(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.waitFor)
            {
                case WaitForSeconds _:
                    return Time.timeAsDouble >= c.until;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done)
                    return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        foreach (var parent in coroutines.Where(p => !p.done && ReferenceEquals(p.waitFor, c)).ToArray())
                            if (!parent.owner.destroyed && parent.owner.gameObject.activeInHierarchy)
                                Step(parent);
                    }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitFor = current;
                c.yieldFrame = Time.frameCount;
                if (current is WaitForSeconds w)
                    c.until = Time.timeAsDouble + w.seconds;
                return;
            }
        }
    }
}
