// Stand-in for the Unity engine: UnityEngine.GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        internal Transform m_Transform;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Lifecycle.Register(this);
            if (components != null)
                foreach (Type t in components)
                    AddComponent(t);
        }

        public GameObject gameObject => this;

        public Transform transform => m_Transform;

        /// <summary>
        /// Any int is accepted as the layer here, whereas Unity reports an error for a layer
        /// outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            // Any tag string is accepted in this stub, and CompareTag never checks its argument,
            // whereas Unity throws for a tag that is not defined in the project.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object silently ignores SetActive here, whereas Unity throws
            // MissingReferenceException when a destroyed GameObject is used.
            if (m_ActiveSelf == value || m_Destroyed)
                return;
            m_ActiveSelf = value;
            Lifecycle.RefreshHierarchy(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                    m_Transform.ReplaceWith(new RectTransform());
                return m_Transform;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + componentType.Name);
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null)
                        AddComponent(req);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Serializer.InitFields(c);
            c.m_GameObject = this;
            m_Components.Add(c);
            Lifecycle.Register(c);
            Lifecycle.Refresh(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T[] GetComponents<T>() => Collect<T>(typeof(T), false, false).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)FirstInChildren(typeof(T), includeInactive);

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(typeof(T), true, includeInactive).ToArray();

        // Only active objects are searched, as the engine does.
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (t.m_GameObject.activeInHierarchy && t.m_GameObject.GetComponent(typeof(T)) is T found)
                    return found;
            return default(T);
        }

        Component FirstInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return null;
            Component c = GetComponent(type);
            if (c != null)
                return c;
            foreach (Transform child in m_Transform.m_Children)
            {
                c = child.m_GameObject.FirstInChildren(type, includeInactive);
                if (c != null)
                    return c;
            }
            return null;
        }

        List<T> Collect<T>(Type type, bool children, bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInto(list, type, children, includeInactive);
            return list;
        }

        void CollectInto<T>(List<T> list, Type type, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    list.Add((T)(object)c);
            if (children)
                foreach (Transform child in m_Transform.m_Children)
                    child.m_GameObject.CollectInto(list, type, true, includeInactive);
        }

        // ---- messages ----

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        bool Deliver(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour && !c.m_Destroyed && Messages.Has(c.GetType(), methodName))
                {
                    received = true;
                    Messages.Call(c, methodName, value, false);
                }
            return received;
        }
    }
}
