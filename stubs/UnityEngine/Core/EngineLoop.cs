// Stand-in for Unity's player loop (UnityEngine): runs frames on demand, headless and deterministic.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each frame advances time by exactly 1/60 s, however long it really took, where Unity
        /// measures the frame time from the clock; FixedUpdate keeps to 1/50 s steps against that
        /// fixed time.
        /// </summary>
        internal const float FrameStep = 1f / 60f, FixedStep = 1f / 50f;
        static readonly List<(Object obj, float time)> s_Destroy = new List<(Object, float)>();
        internal static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        static double s_FixedTime;

        // Set by Application.Quit.
        public static bool QuitRequested { get; internal set; }

        // Starts, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end-of-frame coroutines, then destruction.
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.s_Time += FrameStep;
            Input.NextFrame();
            List<MonoBehaviour> starts = MonoBehaviour.s_StartQueue;
            for (int i = 0; i < starts.Count; i++)
            {
                if (starts[i].m_Live && !starts[i].m_Started)
                {
                    starts[i].RunStart();
                }
            }
            starts.Clear();
            while (s_FixedTime + FixedStep <= Time.s_Time + 1e-6)
            {
                s_FixedTime += FixedStep;
                Time.s_InFixedStep = true;
                Broadcast("FixedUpdate");
                Time.s_InFixedStep = false;
            }
            Broadcast("Update");
            for (int i = 0; i < s_Operations.Count; i++)
            {
                AsyncOperation op = s_Operations[i];
                if (op.isDone)
                {
                    s_Operations.RemoveAt(i--);
                    op.Complete();
                }
            }
            PollCoroutines(false);
            MonoBehaviour.RunInvocations();
            Broadcast("LateUpdate");
            Coroutine.s_EndOfFrame++;
            PollCoroutines(true);
            while (true)
            {
                List<(Object obj, float time)> due = s_Destroy.FindAll(d => d.time <= Time.time);
                if (due.Count == 0)
                {
                    break;
                }
                s_Destroy.RemoveAll(d => d.time <= Time.time);
                foreach ((Object obj, float time) d in due)
                {
                    Object.DestroyNow(d.obj);
                }
            }
            GameObject.s_Scene.RemoveAll(g => g.m_Destroyed);
            MonoBehaviour.s_All.RemoveAll(m => m.m_Destroyed);
            Coroutine.s_All.RemoveAll(c => c.m_Done);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
            {
                RunFrame();
            }
        }

        // Runs frames until the condition holds (true), or maxFrames have run or the application quit (false).
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; !condition(); i++)
            {
                if (i >= maxFrames || QuitRequested)
                {
                    return false;
                }
                RunFrame();
            }
            return true;
        }

        // Destroys every object and starts time, input, screen and loaded assets afresh.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_Scene.ToArray())
            {
                if (go.transform.m_Parent is null)
                {
                    Object.DestroyNow(go);
                }
            }
            GameObject.s_Scene.Clear();
            MonoBehaviour.Clear();
            Coroutine.s_All.Clear();
            s_Destroy.Clear();
            s_Operations.Clear();
            s_FixedTime = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            // Reset always leaves the screen at 1920 by 1080 full screen.
            Screen.SetResolution(1920, 1080, true);
            Resources.Clear();
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_Destroy.Add((obj, Time.time + delay));
        }

        static void Broadcast(string message)
        {
            List<MonoBehaviour> all = MonoBehaviour.s_All;
            for (int i = 0, n = all.Count; i < n; i++)
            {
                if (all[i].m_Live && all[i].m_Started)
                {
                    all[i].Send(message);
                }
            }
        }

        static void PollCoroutines(bool endOfFrame)
        {
            List<Coroutine> all = Coroutine.s_All;
            for (int i = 0, n = all.Count; i < n; i++)
            {
                all[i].Poll(endOfFrame);
            }
        }
    }
}
