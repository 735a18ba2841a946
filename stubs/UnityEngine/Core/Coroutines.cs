// Stand-in for Unity's coroutine scheduler and yield instructions (no engine here): runs iterators frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutine iterators by hand. Start registers a Coroutine and steps it at once, up to
    /// its first wait. Engine.Step calls Resume(false) after Update and Resume(true) after
    /// LateUpdate, and each call steps every coroutine whose wait is over. A Coroutine keeps a
    /// stack of iterators, so a yielded IEnumerator runs inline until it ends and then its parent
    /// goes on. A wait is kept as a resume time, an end-of-frame flag or a waitWhile predicate, and
    /// stopping a coroutine sets finished and drops it from the running list.
    /// </summary>
    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        /// <summary>
        /// Used directly as an iterator, it reports another step with a null Current while
        /// keepWaiting holds; when yielded, Step turns it into a wait instead, because that check
        /// comes before the IEnumerator one.
        /// </summary>
        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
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

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        /// <summary>
        /// The bottom entry is routine; each yielded IEnumerator is pushed above the one that
        /// yielded it.
        /// </summary>
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator routine;
        internal bool finished;

        // What the coroutine waits for before its next step.
        internal float resumeAt;
        internal Func<bool> waitWhile;
        internal bool atEndOfFrame;
        /// <summary>
        /// The frame of the last step, so Resume(false) does not step a coroutine again in the
        /// frame it was started or stepped.
        /// </summary>
        internal int steppedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            running.Add(c);
            // Code before the first yield runs inside this call.
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            // Matches only the outer iterator that was passed to Start, not a nested one. ToList
            // is needed because Finish removes entries from running.
            foreach (Coroutine c in running.Where(c => c.owner == owner && c.routine == routine).ToList())
            {
                Finish(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            // A Coroutine owned by another behaviour is left running.
            if (routine != null && routine.owner == owner)
            {
                Finish(routine);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.Where(c => ReferenceEquals(c.owner, owner)).ToList())
            {
                Finish(c);
            }
        }

        internal static void Clear()
        {
            running.Clear();
        }

        private static void Finish(Coroutine c)
        {
            c.finished = true;
            running.Remove(c);
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            // A coroutine runs only in the phase it waits for; in the Update phase it is also
            // skipped if it was already stepped this frame.
            if (c.atEndOfFrame != endOfFrame || (!endOfFrame && c.steppedFrame == Time.frameCount))
            {
                return false;
            }
            // For example, WaitForSeconds(0.1f) yielded at Time.time 1.0 sets resumeAt 1.1, so the
            // coroutine runs on the first frame whose time is at least 1.1.
            if (Time.time < c.resumeAt)
            {
                return false;
            }
            return c.waitWhile == null || !c.waitWhile();
        }

        // Resumes every coroutine whose wait is over: after Update (endOfFrame false) or at the end of the frame.
        internal static void Resume(bool endOfFrame)
        {
            // A copy, because steps can start or stop coroutines.
            foreach (Coroutine c in running.ToList())
            {
                // Skips a coroutine that an earlier step in this pass stopped.
                if (c.finished || !Ready(c, endOfFrame))
                {
                    continue;
                }
                Step(c);
            }
        }

        // Runs the coroutine until its next wait.
        private static void Step(Coroutine c)
        {
            // Clears the previous wait; the code below sets at most one new wait.
            c.resumeAt = 0f;
            c.waitWhile = null;
            c.atEndOfFrame = false;
            c.steppedFrame = Time.frameCount;
            while (!c.finished)
            {
                // Checked before every MoveNext, so a destroyed owner ends its coroutines.
                if (c.owner.destroyed)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    // The exception ends only this coroutine. Anything waiting on it sees finished
                    // and resumes.
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                // The routine stopped itself during MoveNext.
                if (c.finished)
                {
                    return;
                }
                if (!more)
                {
                    // A nested iterator is done, so its parent continues in this same step.
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is WaitForSeconds wait)
                {
                    c.resumeAt = Time.time + wait.seconds;
                    return;
                }
                if (yielded is WaitForEndOfFrame)
                {
                    // Ready ignores steppedFrame in the end-of-frame phase, so this resumes in the
                    // same frame's Resume(true).
                    c.atEndOfFrame = true;
                    return;
                }
                if (yielded is Coroutine inner)
                {
                    // Waits until the inner coroutine is finished; one that is already finished is
                    // resumed at the next Resume.
                    c.waitWhile = () => !inner.finished;
                    return;
                }
                if (yielded is AsyncOperation op)
                {
                    c.waitWhile = () => !op.isDone;
                    return;
                }
                if (yielded is CustomYieldInstruction custom)
                {
                    c.waitWhile = () => custom.keepWaiting;
                    return;
                }
                if (yielded is IEnumerator nested)
                {
                    // Runs the nested iterator at once, within this step.
                    c.stack.Push(nested);
                    continue;
                }
                // Null or any other value waits one frame, because of the steppedFrame check.
                return;
            }
        }
    }
}
