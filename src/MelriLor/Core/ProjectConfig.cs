using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Core
{
    /// <summary>
    /// Holds one config object of each type for the project; a type asked for the first time gets
    /// a new one with its default values.
    /// </summary>
    public class ProjectConfig
    {
        private static ProjectConfig s_instance;

        private readonly Dictionary<Type, ScriptableObject> m_configs = new Dictionary<Type, ScriptableObject>();

        public static ProjectConfig Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ProjectConfig();
                }
                return s_instance;
            }
        }

        public T GetConfig<T>() where T : ScriptableObject
        {
            ScriptableObject config;
            m_configs.TryGetValue(typeof(T), out config);
            if (config == null)
            {
                config = ScriptableObject.CreateInstance<T>();
                m_configs[typeof(T)] = config;
            }
            return (T)config;
        }
    }
}
