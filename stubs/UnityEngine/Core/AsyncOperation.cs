// Stand-in for the Unity engine: UnityEngine.AsyncOperation, finished by the frame loop on a later frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        Action<AsyncOperation> m_Completed;

        public bool isDone => m_IsDone;

        public float progress => m_Progress;

        public int priority { get; set; }

        /// <summary>
        /// The stub only stores this value, unlike Unity, which holds a scene load at progress 0.9
        /// until it is true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone)
                    value(this);
                else
                    m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            m_Progress = 1f;
            m_IsDone = true;
            Action<AsyncOperation> handler = m_Completed;
            m_Completed = null;
            if (handler != null)
                Messages.Guard(() => handler(this));
        }
    }
}
