// Stand-in for the device's permission prompts: what is requested is granted.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Core
{
    /// <summary>
    /// Each requested permission is granted at once and remembered by this instance, and the
    /// request event reports true; only permissions requested earlier count as allowed.
    /// </summary>
    public class PermissionsManager : Singleton<PermissionsManager>
    {
        public enum Permission
        {
            IOS_PHOTO_LIBRARY,
            IOS_PHOTO_LIBRARY_ADD_ONLY,
            WRITE_EXTERNAL_STORAGE,
            READ_EXTERNAL_STORAGE,
        }

        /// <summary>
        /// Raised with the answer when a request returns.
        /// </summary>
        public static event Action<bool> PermissionsRequestReturned;

        private readonly HashSet<Permission> m_granted = new HashSet<Permission>();

        public bool IsPermissionAllowed(params Permission[] permissions)
        {
            foreach (Permission permission in permissions)
            {
                if (!m_granted.Contains(permission))
                {
                    return false;
                }
            }
            return true;
        }

        public void RequestPermissions(params Permission[] permissions)
        {
            foreach (Permission permission in permissions)
            {
                m_granted.Add(permission);
                Debug.Log("Permissions: granted " + permission);
            }

            if (PermissionsRequestReturned != null)
            {
                PermissionsRequestReturned(true);
            }
        }
    }
}
