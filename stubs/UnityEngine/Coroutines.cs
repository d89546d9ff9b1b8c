// Stand-in for the Unity engine (not Unity's code): coroutines and what they can wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // Waits scaled time (Time.time); the same instance may be yielded again and again.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Waits unscaled time (Time.unscaledTime).
    public class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // A routine stepped once a frame after LateUpdate and the trigger messages. It waits a frame on null (or anything
    // unknown), scaled time on WaitForSeconds, unscaled on WaitForSecondsRealtime, an AsyncOperation until done, a Coroutine until it ends; a yielded
    // IEnumerator runs as a nested coroutine of the same behaviour, the outer one going on when it ends.
    public sealed class Coroutine : YieldInstruction
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        private object current;
        private int yieldFrame;
        private double waitUntil;
        // The coroutine waiting for this one, resumed as soon as this one ends.
        private Coroutine parent;
        // Started by a yielded IEnumerator: stops with its parent.
        private bool nested;

        private Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            owner.coroutines.RemoveAll(c => c.done);
            owner.coroutines.Add(co);
            running.Add(co);
            co.Advance();
            return co;
        }

        internal void Stop()
        {
            if (done)
            {
                return;
            }
            done = true;
            Coroutine child = current as Coroutine;
            if (child != null && child.nested && child.parent == this)
            {
                child.Stop();
            }
        }

        private bool Ready
        {
            get
            {
                if (current is WaitForSeconds)
                {
                    return Time.frameCount > yieldFrame && Time.timeAsDouble >= waitUntil - 1e-4;
                }
                if (current is WaitForSecondsRealtime)
                {
                    return Time.frameCount > yieldFrame && Time.unscaledTimeAsDouble >= waitUntil - 1e-4;
                }
                if (current is Coroutine)
                {
                    return ((Coroutine)current).done;
                }
                if (current is AsyncOperation)
                {
                    return ((AsyncOperation)current).isDone;
                }
                return Time.frameCount > yieldFrame;
            }
        }

        private void Advance()
        {
            while (!done)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Runtime.Report(e);
                    more = false;
                }
                if (done)
                {
                    return;
                }
                if (!more)
                {
                    done = true;
                    if (parent != null && !parent.done && ReferenceEquals(parent.current, this))
                    {
                        parent.Advance();
                    }
                    return;
                }
                current = routine.Current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds)
                {
                    waitUntil = Time.timeAsDouble + ((WaitForSeconds)current).seconds;
                }
                else if (current is WaitForSecondsRealtime)
                {
                    waitUntil = Time.unscaledTimeAsDouble + ((WaitForSecondsRealtime)current).waitTime;
                }
                Coroutine child = current as Coroutine;
                IEnumerator inner = current as IEnumerator;
                if (inner != null)
                {
                    child = Start(owner, inner);
                    child.nested = true;
                    current = child;
                }
                if (child == null)
                {
                    return;
                }
                if (!child.done)
                {
                    if (child.parent == null)
                    {
                        child.parent = this;
                    }
                    return;
                }
            }
        }

        internal static void StepAll()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.Ready)
                {
                    co.Advance();
                }
            }
            running.RemoveAll(c => c.done);
        }

        internal static void StopAll()
        {
            foreach (Coroutine co in running)
            {
                co.done = true;
            }
            running.Clear();
        }
    }
}
