// Unity stand-in: the player loop's driver (not Unity API): tests and the host step simulated frames with it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal sealed class InvokeCall
        {
            internal MonoBehaviour target;
            internal MethodInfo method;
            internal double due;
            internal float rate;
        }

        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        internal static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static double s_FixedTime;
        static bool s_Quit;

        // Simulated seconds per frame.
        public static float FrameStep { get; set; } = 1f / 30f;

        public static int FrameCount { get; private set; }

        public static bool QuitRequested
        {
            get { return s_Quit; }
        }

        // Runs on the loop's thread at the start of the next frame.
        public static void Post(Action action)
        {
            s_Posted.Enqueue(action);
        }

        public static void Step()
        {
            FrameCount++;
            Time.Advance(FrameStep);
            Input.BeginFrame();
            for (int n = s_Posted.Count; n > 0 && s_Posted.TryDequeue(out Action action); n--)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            while (s_PendingStart.Count > 0)
            {
                MonoBehaviour[] starting = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (MonoBehaviour b in starting)
                {
                    if (!b.m_Destroyed && b.m_On && !b.m_Started)
                    {
                        b.m_Started = true;
                        b.Send(b.messages.Start, null);
                    }
                }
            }
            s_FixedTime += Time.deltaTime;
            // Fixed steps run for as long as the accumulated time allows. There is no cap like
            // Unity's Time.maximumDeltaTime, so a large FrameStep runs many FixedUpdate rounds in
            // a single frame.
            while (s_FixedTime >= Time.FixedStep)
            {
                s_FixedTime -= Time.FixedStep;
                Time.s_InFixedStep = true;
                SendAll(m => m.FixedUpdate, null, true);
                ResumeCoroutines(Coroutine.Wait.FixedUpdate);
                Time.s_InFixedStep = false;
            }
            SendAll(m => m.Update, null, true);
            ResumeCoroutines(Coroutine.Wait.NextFrame);
            RunInvokes();
            SendAll(m => m.LateUpdate, null, true);
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_On && b.messages.OnPostRender != null)
                {
                    Camera camera = b.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                        b.Send(b.messages.OnPostRender, null);
                }
            }
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            while (s_DestroyQueue.Count > 0)
            {
                Object[] dying = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in dying)
                    Object.DestroyNow(o);
            }
            Input.EndFrame();
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        public static void Steps(int frames)
        {
            for (int i = 0; i < frames; i++)
                Step();
        }

        // Stops early when Application.Quit() was called; paced, each frame waits for the wall clock to catch up.
        public static void RunFor(float seconds, bool pacedToWallClock = false)
        {
            Stopwatch clock = Stopwatch.StartNew();
            int frames = (int)Math.Ceiling(seconds / FrameStep - 1e-3);
            for (int i = 1; i <= frames && !s_Quit; i++)
            {
                Step();
                if (pacedToWallClock)
                {
                    double wait = i * (double)FrameStep - clock.Elapsed.TotalSeconds;
                    if (wait > 0)
                        Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (double t = 0; !done(); t += FrameStep)
            {
                if (t >= maxSeconds)
                    return false;
                Step();
            }
            return true;
        }

        // The phone going to the background (true) or coming back (false): OnApplicationFocus and OnApplicationPause.
        public static void SetPaused(bool paused)
        {
            if (paused)
                SendAll(m => m.OnApplicationFocus, false, false);
            SendAll(m => m.OnApplicationPause, paused, false);
            if (!paused)
                SendAll(m => m.OnApplicationFocus, true, false);
        }

        // Destroys every object and starts time, input, the quit flag and the PlayerPrefs cache afresh.
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && s_GameObjects.Exists(g => !g.m_Destroyed); pass++)
            {
                foreach (GameObject g in s_GameObjects.ToArray())
                {
                    if (g.m_Transform.m_Parent == null)
                        g.DestroyTree();
                }
                s_GameObjects.RemoveAll(g => g.m_Destroyed);
            }
            foreach (GameObject g in s_GameObjects)
                g.m_Destroyed = true;
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            while (s_Posted.TryDequeue(out Action _))
            {
            }
            Resources.s_Cache.Clear();
            FrameCount = 0;
            s_FixedTime = 0;
            s_Quit = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.s_Values = null;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        internal static void Quit()
        {
            if (s_Quit)
                return;
            s_Quit = true;
            SendAll(m => m.OnApplicationQuit, null, false);
        }

        internal static void SendAll(Func<Messages, MethodInfo> message, object arg, bool startedOnly)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                MethodInfo m = message(b.messages);
                if (m != null && b.m_On && !b.m_Destroyed && (b.m_Started || !startedOnly))
                    b.Send(m, arg);
            }
        }

        static void ResumeCoroutines(Coroutine.Wait kind)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done)
                    continue;
                Coroutine.Wait wait = c.m_Wait == Coroutine.Wait.Seconds ? Coroutine.Wait.NextFrame : c.m_Wait;
                if (wait != kind)
                    continue;
                if (kind == Coroutine.Wait.NextFrame && (c.m_YieldFrame >= FrameCount || (c.m_Wait == Coroutine.Wait.Seconds && Time.s_Time < c.m_ResumeAt)))
                    continue;
                c.Advance();
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string methodName, float time, float rate)
        {
            MethodInfo m = Messages.Find(target.GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeCall { target = target, method = m, due = Time.s_Time + time, rate = rate });
        }

        // Invoke runs on scaled time, also for disabled or inactive scripts, as in Unity.
        static void RunInvokes()
        {
            foreach (InvokeCall call in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(call) || Time.s_Time < call.due)
                    continue;
                if (call.rate > 0f)
                    call.due += call.rate;
                else
                    s_Invokes.Remove(call);
                call.target.Send(call.method, null);
            }
        }
    }
}
