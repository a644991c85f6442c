// Stand-in for the Unity engine: Object.Instantiate (clones a hierarchy with its components, or an asset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return CloneAsset(original, map);

            GameObject root = CloneTree(source, map);
            root.m_ActiveSelf = false;
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                if (pair.Key is Component c)
                {
                    (c as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                    Serializer.CopyFields(c, pair.Value, map);
                }
            foreach (Object o in map.Values)
                if (o is ISerializationCallbackReceiver receiver)
                    Messages.Guard(receiver.OnAfterDeserialize);

            Transform t = root.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldSpace && position == null)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            if (position != null)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            if (source.m_ActiveSelf)
                root.SetActive(true);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            if (src.m_Transform is RectTransform)
                dst.m_Transform.ReplaceWith(new RectTransform());
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.m_Transform] = dst.m_Transform;
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component sc = src.m_Components[i];
                Component dc = (Component)Activator.CreateInstance(sc.GetType(), true);
                dc.m_GameObject = dst;
                if (sc is Behaviour sb)
                    ((Behaviour)dc).m_Enabled = sb.m_Enabled;
                dst.m_Components.Add(dc);
                Lifecycle.Register(dc);
                map[sc] = dc;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject c = CloneTree(child.m_GameObject, map);
                c.m_Transform.m_Parent = dst.m_Transform;
                dst.m_Transform.m_Children.Add(c.m_Transform);
            }
            return dst;
        }

        static Object CloneAsset(Object original, Dictionary<Object, Object> map)
        {
            Object copy = (Object)Serializer.CreateRaw(original.GetType());
            map[original] = copy;
            (original as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            Serializer.CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            if (copy is ISerializationCallbackReceiver receiver)
                Messages.Guard(receiver.OnAfterDeserialize);
            if (copy is ScriptableObject)
            {
                Messages.Send(copy, "Awake");
                Messages.Send(copy, "OnEnable");
            }
            return copy;
        }
    }
}
