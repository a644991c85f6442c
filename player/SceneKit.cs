using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Small helpers the scene builders use to make objects and to set fields as the inspector would.
    /// </summary>
    public static class SceneKit
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// A new UI object (with a RectTransform) under parent.
        /// </summary>
        public static GameObject Node(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.SetActive(active);
            return go;
        }

        public static GameObject Node(string name, GameObject parent, bool active = true)
        {
            return Node(name, parent != null ? parent.transform : null, active);
        }

        /// <summary>
        /// A new object under parent holding a component of type T.
        /// </summary>
        public static T Node<T>(string name, GameObject parent, bool active = true) where T : Component
        {
            return Node(name, parent, active).AddComponent<T>();
        }

        public static Text Label(string name, GameObject parent, string text = "")
        {
            var label = Node<Text>(name, parent);
            label.text = text;
            return label;
        }

        public static Button ButtonNode(string name, GameObject parent, UnityAction onClick)
        {
            var button = Node<Button>(name, parent);
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        /// <summary>
        /// A list of new objects under parent, named prefix0, prefix1, ...
        /// </summary>
        public static GameObject[] Nodes(string prefix, GameObject parent, int count)
        {
            var nodes = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                nodes[i] = Node(prefix + i, parent);
            }
            return nodes;
        }

        /// <summary>
        /// A copy of a template placed under parent, as a prefab instance in a scene.
        /// </summary>
        public static GameObject Place(GameObject template, GameObject parent, string name)
        {
            GameObject go = UnityEngine.Object.Instantiate(template);
            go.transform.SetParent(parent.transform, false);
            go.name = name;
            return go;
        }

        public static Sprite SpriteAsset(string name)
        {
            return new Sprite { name = name };
        }

        public static AudioClip AudioAsset(string name)
        {
            return AudioClip.Create(name, 44100, 1, 44100, false);
        }

        /// <summary>
        /// An Animation holding blank clips of the given names (the first is its default clip).
        /// </summary>
        public static Animation Clips(GameObject go, params string[] clips)
        {
            Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
            foreach (string clip in clips)
            {
                animation.AddClip(new AnimationClip { name = clip }, clip);
            }
            if (clips.Length > 0)
            {
                animation.clip = animation.GetClip(clips[0]);
            }
            return animation;
        }

        /// <summary>
        /// Sets a serialized field by name, private ones too, as the inspector does.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Fields);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>
        /// Gives each still-empty serialized engine-typed field of the component a blank placeholder: a
        /// child object (with the component the field wants) named after the field, or a blank asset.
        /// </summary>
        public static void Fill(Component component)
        {
            for (Type t = component.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)
                        || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        || f.FieldType.Assembly != typeof(GameObject).Assembly
                        || !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (f.GetValue(component) as UnityEngine.Object != null)
                    {
                        continue;
                    }
                    object placeholder = Placeholder(f.FieldType, component.gameObject, Pretty(f.Name));
                    if (placeholder != null)
                    {
                        f.SetValue(component, placeholder);
                    }
                }
            }
        }

        static object Placeholder(Type type, GameObject parent, string name)
        {
            if (type == typeof(GameObject))
            {
                return Node(name, parent);
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return Node(name, parent).transform;
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                Component c = Node(name, parent).AddComponent(type);
                if (c is Animation animation)
                {
                    Clips(animation.gameObject, name);
                }
                return c;
            }
            if (type == typeof(Sprite))
            {
                return SpriteAsset(name);
            }
            if (type == typeof(AudioClip))
            {
                return AudioAsset(name);
            }
            if (type == typeof(AnimationClip))
            {
                return new AnimationClip { name = name };
            }
            return null;
        }

        static string Pretty(string field)
        {
            string name = field.StartsWith("m_") ? field.Substring(2) : field.TrimStart('_');
            return name.Length > 0 ? char.ToUpperInvariant(name[0]) + name.Substring(1) : field;
        }
    }
}
