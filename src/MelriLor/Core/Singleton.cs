using UnityEngine;

namespace MelriLor.Core
{
    /// <summary>
    /// Base of a scene component with one instance; Instance is found in the scene on first use.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                }
                return s_instance;
            }
        }
    }
}
