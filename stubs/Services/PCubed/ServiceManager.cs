// Stand-in for the game server's service registry: the remote config, user and messaging services.
using System;
using System.Collections.Generic;
using MelriLor.PCubed.Services;

namespace MelriLor.Core.Networking
{
    public class ServiceManager
    {
        private readonly Dictionary<Type, object> m_services = new Dictionary<Type, object>
        {
            { typeof(RemoteConfigService), new RemoteConfigService() },
            { typeof(UserService), new UserService() },
            { typeof(MessagingService), new MessagingService() },
        };

        /// <summary>
        /// Null for a service the server does not offer.
        /// </summary>
        public T GetService<T>() where T : class
        {
            object service;
            m_services.TryGetValue(typeof(T), out service);
            return service as T;
        }
    }
}
