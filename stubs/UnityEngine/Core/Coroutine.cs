// Stand-in for UnityEngine's coroutines and yield instructions (Unity engine): Coroutine, WaitForSeconds(Realtime),
// WaitUntil, WaitWhile, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, and the scheduler.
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
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal EngineCoroutines.Wait wait;
        internal int waitFrame;
        internal double resumeAt;
        internal Coroutine waitingOn;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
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

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => m_Predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_WaitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0)
                {
                    m_WaitUntil = Time.unscaledTimeD + waitTime;
                }
                bool wait = Time.unscaledTimeD + Time.Epsilon < m_WaitUntil;
                if (!wait)
                {
                    Reset();
                }
                return wait;
            }
        }

        public override void Reset()
        {
            m_WaitUntil = -1;
        }
    }

    internal static class EngineCoroutines
    {
        internal enum Wait
        {
            Frame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine
        }

        private static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" +
                    (owner ? owner.name : "null") + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.owner == (object)owner && match(co))
                {
                    Finish(co);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine co in s_Running)
            {
                co.done = true;
            }
            s_Running.Clear();
        }

        // Resumes the coroutines whose wait of the given stage is over (Frame covers null, WaitForSeconds, nested
        // custom instructions and waits on other coroutines).
        internal static void RunStage(Wait stage)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (!co.owner || co.owner.destroying)
                {
                    Finish(co);
                    continue;
                }
                if (IsReady(co, stage))
                {
                    Advance(co);
                }
            }
        }

        private static bool IsReady(Coroutine co, Wait stage)
        {
            switch (co.wait)
            {
                case Wait.Frame:
                    return stage == Wait.Frame && co.waitFrame < Time.frameCount;
                case Wait.Seconds:
                    return stage == Wait.Frame && co.waitFrame < Time.frameCount && Time.timeD + Time.Epsilon >= co.resumeAt;
                case Wait.Coroutine:
                    return stage == Wait.Frame && (co.waitingOn == null || co.waitingOn.done);
                default:
                    return stage == co.wait;
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        ResumeWaiters(co);
                        return;
                    }
                    continue;
                }
                co.waitFrame = Time.frameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        co.wait = Wait.Seconds;
                        co.resumeAt = Time.timeD + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.wait = Wait.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        co.wait = Wait.FixedUpdate;
                        return;
                    case Coroutine other when other.done:
                        continue;
                    case Coroutine other:
                        co.wait = Wait.Coroutine;
                        co.waitingOn = other;
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    // Any value not matched above, null included, resumes after one frame; Unity
                    // instead waits until a yielded AsyncOperation is done.
                    default:
                        co.wait = Wait.Frame;
                        return;
                }
            }
        }

        // A coroutine that waited on `finished` goes on at once, as in Unity.
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (!co.done && co.wait == Wait.Coroutine && co.waitingOn == finished && co.owner && !co.owner.destroying)
                {
                    Advance(co);
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            s_Running.Remove(co);
        }
    }
}
