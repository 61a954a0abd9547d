// Stand-in for Unity's MonoBehaviour (UnityEngine): messages by reflection, coroutines, Invoke, headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        sealed class Invocation
        {
            internal MonoBehaviour Owner;
            internal string Method;
            internal float Time, Rate;
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        // Every behaviour of the scene, in creation order (destroyed ones are swept at the end of each frame).
        internal static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<Invocation> s_Invocations = new List<Invocation>();
        internal bool m_Awoken, m_Live, m_Started, m_Dying;
        internal List<Coroutine> m_Coroutines;

        public static void print(object message) { Debug.Log(message); }

        // A parameterless method of that name, at any access level, on the class or a base class.
        internal static MethodInfo Method(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m))
            {
                return m;
            }
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            return s_Methods[(type, name)] = m;
        }

        // Exceptions are logged and the engine goes on, as in Unity.
        internal object Send(string message)
        {
            MethodInfo m = Method(GetType(), message);
            try
            {
                return m?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        bool Active { get { return !m_Dying && !m_Destroyed && gameObject.activeInHierarchy; } }

        // Brings the messages up to date with the object's activity and the enabled flag.
        internal void Refresh()
        {
            if (Active && !m_Awoken)
            {
                m_Awoken = true;
                Send("Awake");
            }
            bool live = m_Enabled && Active;
            if (live && !m_Live)
            {
                m_Live = true;
                if (!m_Started)
                {
                    s_StartQueue.Add(this);
                }
                Send("OnEnable");
            }
            else if (!live && m_Live)
            {
                m_Live = false;
                Send("OnDisable");
            }
            if (!Active)
            {
                StopAllCoroutines();
            }
        }

        internal void RunStart()
        {
            m_Started = true;
            if (Send("Start") is IEnumerator routine)
            {
                StartCoroutine(routine);
            }
        }

        // Runs at once up to the first yield.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            (m_Coroutines ??= new List<Coroutine>()).Add(c);
            Coroutine.s_All.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine?.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            m_Coroutines?.Find(c => c.m_Root == routine)?.Stop();
        }

        public void StopAllCoroutines()
        {
            if (m_Coroutines != null)
            {
                foreach (Coroutine c in m_Coroutines.ToArray())
                {
                    c.Stop();
                }
            }
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // A repeat rate of zero or less runs the method once here, which is how Invoke works;
            // Unity's InvokeRepeating throws for such a rate.
            s_Invocations.Add(new Invocation { Owner = this, Method = methodName, Time = UnityEngine.Time.time + time, Rate = repeatRate });
        }

        public void CancelInvoke(string methodName = null)
        {
            s_Invocations.RemoveAll(i => i.Owner == this && (methodName == null || i.Method == methodName));
        }

        public bool IsInvoking(string methodName)
        {
            return s_Invocations.Exists(i => i.Owner == this && i.Method == methodName);
        }

        internal static void RunInvocations()
        {
            foreach (Invocation i in s_Invocations.ToArray())
            {
                if (!Alive(i.Owner))
                {
                    s_Invocations.Remove(i);
                }
                else if (UnityEngine.Time.time >= i.Time && s_Invocations.Contains(i))
                {
                    if (i.Rate > 0f)
                    {
                        i.Time += i.Rate;
                    }
                    else
                    {
                        s_Invocations.Remove(i);
                    }
                    i.Owner.Send(i.Method);
                }
            }
        }

        internal static void Clear()
        {
            s_All.Clear();
            s_StartQueue.Clear();
            s_Invocations.Clear();
        }
    }
}
