// Stand-in for the game server's messaging service: there are no messages.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.PCubed.Services
{
    public class MessagingService
    {
        private readonly List<Message> m_messages = new List<Message>();

        public IEnumerable<Message> Messages
        {
            get { return m_messages; }
        }

        public void RefreshMessages(Action<bool> onComplete)
        {
            Debug.Log("PCubed: message refresh failed, server not reachable");
            if (onComplete != null)
            {
                onComplete(false);
            }
        }
    }
}
