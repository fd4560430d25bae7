// Stand-in for the Unity engine's yield instructions, waited for by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator routine;
        internal string methodName;
        internal object waitFor;
        internal int yieldFrame;
        internal double until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;

        public WaitForSecondsRealtime(float time)
        {
            until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<float> progressSource;
        internal Action onActivate;
        bool activated;

        public bool allowSceneActivation { get; set; } = true;

        public float progress => isDone ? 1f : Mathf.Min(progressSource != null ? progressSource() : 1f, allowSceneActivation ? 1f : 0.9f);

        public bool isDone
        {
            get
            {
                if (!activated && allowSceneActivation && (progressSource == null || progressSource() >= 1f))
                {
                    activated = true;
                    onActivate?.Invoke();
                }
                return activated;
            }
        }

        /// <summary>
        /// In this stub priority is only stored, while in Unity it decides the order in which
        /// pending asynchronous operations run.
        /// </summary>
        public int priority { get; set; }
    }
}
