// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners, and the calls
// that a prefab sets in the inspector.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TCall> where TCall : Delegate
    {
        readonly List<TCall> m_Calls = new List<TCall>();

        public void AddListener(TCall call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(TCall call)
        {
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        // A copy: listeners added or removed during Invoke take effect from the next Invoke.
        protected TCall[] Calls => m_Calls.ToArray();
    }

    // A call set in the inspector (a prefab's "persistentCalls"): a public method of an object, with one fixed argument
    // or none.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object argument;

        internal void Invoke()
        {
            object[] args = argument == null ? new object[0] : new[] { argument };
            target.GetType().GetMethod(method, Array.ConvertAll(args, a => a.GetType())).Invoke(target, args);
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        // Invoked after the listeners that code adds, as Unity does.
        List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void Invoke()
        {
            foreach (UnityAction call in Calls)
            {
                call();
            }
            foreach (PersistentCall call in persistentCalls)
            {
                call.Invoke();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls)
            {
                call(arg0);
            }
        }
    }
}
