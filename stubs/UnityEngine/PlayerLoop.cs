// Stand-in for the Unity engine's player loop: the frame the host runs (Start, Update, coroutines, Invoke, tweens, end of frame, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal enum Phase { Idle, Start, Update, Coroutines, Invokes, Tweens, EndOfFrame, Destroy }

        internal sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public double due;
        }

        struct OneShot
        {
            public int frame;
            public Action action;
        }

        // Slack for comparing float durations against the clock.
        internal const double Epsilon = 1e-5;

        internal static double clock;
        internal static int frame;
        internal static Phase phase = Phase.Idle;

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static event Action stepTweens;
        static ExceptionDispatchInfo frameError;
        static readonly List<OneShot> oneShots = new List<OneShot>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static bool InFrame
        {
            get { return phase != Phase.Idle; }
        }

        // Runs one frame. An exception thrown by the game's code is logged and the frame goes on,
        // as in Unity; the first one is then rethrown to the host when the frame is over.
        public static void RunFrame(float deltaTime)
        {
            frame++;
            clock += deltaTime;
            Time.deltaTime = deltaTime;
            frameError = null;
            try
            {
                phase = Phase.Start;
                RunOneShots();
                RunStarts();

                // Only Update is sent; Unity also calls FixedUpdate and LateUpdate every frame,
                // which this loop never does.
                phase = Phase.Update;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started && !mb.destroyed && mb.enabledField && mb.gameObjectField.activeInHierarchy)
                        Guard(() => SendMessage(mb, "Update"));
                }

                phase = Phase.Coroutines;
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (c.IsDue(false)) Guard(c.Step);
                }

                phase = Phase.Invokes;
                RunInvokes();

                phase = Phase.Tweens;
                if (stepTweens != null) stepTweens();

                phase = Phase.EndOfFrame;
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (c.IsDue(true)) Guard(c.Step);
                }

                phase = Phase.Destroy;
                while (pendingDestroys.Count > 0)
                {
                    Object obj = pendingDestroys[0];
                    pendingDestroys.RemoveAt(0);
                    Guard(obj.DestroyNow);
                }
            }
            finally
            {
                phase = Phase.Idle;
                behaviours.RemoveAll(mb => mb.destroyed);
                coroutines.RemoveAll(c => c.finished || c.stopped || c.owner.destroyed);
            }
            ExceptionDispatchInfo error = frameError;
            frameError = null;
            if (error != null) error.Throw();
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (frameError == null) frameError = ExceptionDispatchInfo.Capture(e);
                Debug.Write(e.ToString(), LogType.Exception);
            }
        }

        // Runs `action` at the start of the next frame (never during the frame that registers it).
        internal static void RunNextFrame(Action action)
        {
            oneShots.Add(new OneShot { frame = frame, action = action });
        }

        static void RunOneShots()
        {
            List<OneShot> due = oneShots.FindAll(shot => shot.frame < frame);
            oneShots.RemoveAll(shot => shot.frame < frame);
            foreach (OneShot shot in due) Guard(shot.action);
        }

        static void RunStarts()
        {
            // By index: components created during a Start get theirs in the same pass.
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.started || !mb.awoken || mb.destroyed || !mb.enabledField || !mb.gameObjectField.activeInHierarchy) continue;
                mb.started = true;
                // The return value is discarded, so a Start that returns IEnumerator runs none of
                // its body here; Unity runs such a Start as a coroutine.
                Guard(() => SendMessage(mb, "Start"));
            }
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (invoke.owner.destroyed)
                {
                    invokes.Remove(invoke);
                    continue;
                }
                if (clock + Epsilon < invoke.due) continue;
                invokes.Remove(invoke);
                Guard(() => Call(invoke.method, invoke.owner));
            }
        }

        // The method of that name declared by the most derived type that has one, any visibility.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            }
            methodCache[key] = found;
            return found;
        }

        internal static void SendMessage(MonoBehaviour target, string message)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method != null) Call(method, target);
        }

        // Calls a parameterless method; an exception it throws comes out as itself.
        internal static object Call(MethodInfo method, object target)
        {
            try
            {
                return method.Invoke(target, null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    public class YieldInstruction
    {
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

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { NextFrame, Seconds, EndOfFrame }

        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal bool stopped;
        internal bool finished;
        readonly IEnumerator routine;
        Wait wait;
        int frameYielded;
        double resumeAt;
        int endOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal bool IsDue(bool atEndOfFrame)
        {
            if (finished || stopped || owner.destroyed) return false;
            if (atEndOfFrame) return wait == Wait.EndOfFrame && endOfFrame <= PlayerLoop.frame;
            if (PlayerLoop.frame <= frameYielded) return false;
            if (wait == Wait.NextFrame) return true;
            return wait == Wait.Seconds && PlayerLoop.clock + PlayerLoop.Epsilon >= resumeAt;
        }

        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch
            {
                finished = true;
                throw;
            }
            if (!more)
            {
                finished = true;
                return;
            }
            frameYielded = PlayerLoop.frame;
            object yielded = routine.Current;
            if (yielded is WaitForSeconds seconds)
            {
                wait = Wait.Seconds;
                resumeAt = PlayerLoop.clock + seconds.seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                wait = Wait.EndOfFrame;
                bool thisFrame = PlayerLoop.InFrame && PlayerLoop.phase < PlayerLoop.Phase.EndOfFrame;
                endOfFrame = thisFrame ? PlayerLoop.frame : PlayerLoop.frame + 1;
            }
            else
            {
                // Any other yield, including a Coroutine, resumes on the next frame; in Unity
                // yielding a Coroutine waits until that coroutine finishes.
                wait = Wait.NextFrame;
            }
        }
    }
}
