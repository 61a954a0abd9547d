// Stand-in for Unity's AsyncOperation (UnityEngine): an operation a coroutine can wait for, headless.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;

        public virtual bool isDone { get { return true; } }

        public virtual float progress { get { return isDone ? 1f : 0f; } }

        public bool allowSceneActivation { get; set; } = true;

        // Fired by the loop once isDone; a handler added after that is called at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                    return;
                }
                if (m_Completed == null)
                {
                    EngineLoop.s_Operations.Add(this);
                }
                m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            Action<AsyncOperation> handlers = m_Completed;
            m_Completed = null;
            try
            {
                handlers?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
