// Stand-in for the Unity engine: the live objects, activation messages (Awake/OnEnable/OnDisable) and destruction.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        // Creation order; destroyed entries are dropped at the end of each frame.
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        static readonly List<(Object obj, double due)> s_PendingDestroy = new List<(Object, double)>();

        // While a scene is being built no messages are sent; Awake/OnEnable follow once it is complete.
        static int s_Loading;

        internal static void Register(GameObject go) => s_Objects.Add(go);

        internal static void Register(Component c) => s_Components.Add(c);

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < s_Objects.Count; i++)
                if (!s_Objects[i].m_Destroyed)
                    yield return s_Objects[i];
        }

        // Sends Awake (first time the object is active) and OnEnable/OnDisable when the component's
        // active-and-enabled state changed.
        internal static void Refresh(Component c)
        {
            GameObject go = c.m_GameObject;
            if (go == null || c.m_Destroyed || c is Transform || s_Loading > 0)
                return;
            bool goActive = go.activeInHierarchy;
            if (goActive && !c.m_Awoken)
            {
                c.m_Awoken = true;
                Messages.Send(c, "Awake");
                if (c.m_Destroyed)
                    return;
                goActive = go.activeInHierarchy;
            }
            bool activeAndEnabled = goActive && (!(c is Behaviour b) || b.m_Enabled);
            if (activeAndEnabled == c.m_EnabledState)
                return;
            c.m_EnabledState = activeAndEnabled;
            Messages.Send(c, activeAndEnabled ? "OnEnable" : "OnDisable");
        }

        internal static void BuildScene(Action build)
        {
            s_Loading++;
            try
            {
                build();
            }
            finally
            {
                s_Loading--;
            }
            if (s_Loading == 0)
                foreach (GameObject go in s_Objects.ToArray())
                    if (go.m_Transform.m_Parent == null)
                        RefreshHierarchy(go);
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (go.m_Destroyed || s_Loading > 0)
                return;
            foreach (Component c in go.m_Components.ToArray())
                Refresh(c);
            if (!go.activeInHierarchy)
                CoroutineRunner.StopAllOn(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                RefreshHierarchy(child.m_GameObject);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (Object.IsNull(obj))
                return;
            s_PendingDestroy.Add((obj, Time.s_Time + Math.Max(0f, t)));
        }

        internal static void ProcessDestroys()
        {
            if (s_PendingDestroy.Count == 0)
                return;
            var due = s_PendingDestroy.FindAll(e => e.due <= Time.s_Time + 1e-9);
            s_PendingDestroy.RemoveAll(e => e.due <= Time.s_Time + 1e-9);
            foreach (var e in due)
                DestroyNow(e.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            if (obj is GameObject go)
                DestroyGameObject(go);
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                Disable(c);
                if (c.m_Awoken)
                    Messages.Send(c, "OnDestroy");
                Forget(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Messages.Send(obj, "OnDisable");
                    Messages.Send(obj, "OnDestroy");
                }
                obj.m_Destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    Disable(c);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    if (c.m_Awoken && !c.m_Destroyed)
                        Messages.Send(c, "OnDestroy");
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null)
                parent.m_Children.Remove(go.m_Transform);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components)
                    Forget(c);
                g.m_Destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                Collect(child.m_GameObject, tree);
        }

        static void Disable(Component c)
        {
            if (!c.m_EnabledState || c.m_Destroyed)
                return;
            c.m_EnabledState = false;
            Messages.Send(c, "OnDisable");
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                CoroutineRunner.StopAll(mb);
                Invoker.Cancel(mb, null);
            }
            c.m_Destroyed = true;
        }

        // Drops destroyed entries (end of frame).
        internal static void Compact()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
        }

        // Destroys every root object (all of them, or those not kept by DontDestroyOnLoad).
        internal static void DestroyRoots(bool keepDontDestroyOnLoad)
        {
            List<GameObject> roots = s_Objects.FindAll(go => !go.m_Destroyed && go.m_Transform.m_Parent == null && !(keepDontDestroyOnLoad && go.m_DontDestroyOnLoad));
            // The whole scene is disabled before any of it is destroyed, as an unloading scene is.
            List<GameObject> tree = new List<GameObject>();
            foreach (GameObject go in roots)
                Collect(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                    Disable(c);
            foreach (GameObject go in roots)
                DestroyNow(go);
            Compact();
        }

        internal static void Clear()
        {
            DestroyRoots(false);
            s_Objects.Clear();
            s_Components.Clear();
            s_PendingDestroy.Clear();
        }

        // ---- finding ----

        // Objects of that type on active GameObjects, in creation order.
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            bool wantGameObject = type == typeof(GameObject) || type == typeof(Object);
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (wantGameObject)
                    yield return go;
                for (int i = 0; i < go.m_Components.Count; i++)
                    if (type.IsInstanceOfType(go.m_Components[i]))
                        yield return go.m_Components[i];
            }
        }

        internal static IEnumerable<GameObject> FindByNameOrPath(string nameOrPath)
        {
            if (string.IsNullOrEmpty(nameOrPath))
                yield break;
            bool fromRoot = nameOrPath[0] == '/';
            string path = nameOrPath.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            string rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (GameObject go in LiveObjects())
            {
                // Inactive objects are matched too, whereas Unity's GameObject.Find returns only
                // active ones.
                if (go.name != first || (fromRoot && go.m_Transform.m_Parent != null))
                    continue;
                GameObject hit = rest == null ? go : go.m_Transform.Find(rest)?.m_GameObject;
                if (hit != null)
                    yield return hit;
            }
        }
    }
}
