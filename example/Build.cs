using System;
using System.Collections.Generic;
using Assets.Scripts.Main;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Compact building of scene objects and prefabs. A scene's roots stay inactive until Wake, so
    /// every inspector field is wired before the first Awake, as when the engine loads a scene.
    /// </summary>
    public static class Build
    {
        static readonly List<KeyValuePair<GameObject, bool>> _Roots = new List<KeyValuePair<GameObject, bool>>();

        /// <summary>
        /// Ends of text edits (the inspector's "end edit" wiring); the type command calls them.
        /// </summary>
        public static readonly Dictionary<InputField, Action> EndEdit = new Dictionary<InputField, Action>();

        /// <summary>
        /// A new object under parent, or a scene root that wakes with Wake; inactive when active is false.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent == null)
            {
                go.SetActive(false);
                _Roots.Add(new KeyValuePair<GameObject, bool>(go, active));
            }
            else
            {
                go.transform.SetParent(parent.transform, false);
                go.SetActive(active);
            }
            return go;
        }

        /// <summary>
        /// Activates the roots built since the last call, in building order.
        /// </summary>
        public static void Wake()
        {
            var roots = _Roots.ToArray();
            _Roots.Clear();
            foreach (var root in roots)
            {
                root.Key.SetActive(root.Value);
            }
        }

        public static GameObject With<T>(this GameObject go, Action<T> set = null) where T : Component
        {
            var component = go.AddComponent<T>();
            if (set != null)
            {
                set(component);
            }
            return go;
        }

        public static GameObject With<T>(this GameObject go, out T component) where T : Component
        {
            component = go.AddComponent<T>();
            return go;
        }

        public static GameObject At(this GameObject go, float x, float y, float z = 0)
        {
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        public static GameObject Tag(this GameObject go, string tag)
        {
            go.tag = tag;
            return go;
        }

        /// <summary>
        /// A box collider of the given size, around the object or offset from it.
        /// </summary>
        public static GameObject Box(this GameObject go, float width, float height, bool trigger = false, float x = 0, float y = 0)
        {
            return go.With<BoxCollider2D>(b =>
            {
                b.size = new Vector2(width, height);
                b.offset = new Vector2(x, y);
                b.isTrigger = trigger;
            });
        }

        /// <summary>
        /// A UI text; with a key its TranslatedText fills it in the current language.
        /// </summary>
        public static Text Txt(string name, GameObject parent, string text = "", string key = null, bool active = true)
        {
            var go = Obj(name, parent, active).With<RectTransform>();
            var label = go.AddComponent<Text>();
            label.text = text;
            if (key != null)
            {
                go.AddComponent<TranslatedText>().TranslationKey = key;
            }
            return label;
        }

        public static Image Img(string name, GameObject parent, bool active = true)
        {
            return Obj(name, parent, active).With<RectTransform>().AddComponent<Image>();
        }

        /// <summary>
        /// A button with its image and, when given, a label and a click listener.
        /// </summary>
        public static Button Btn(string name, GameObject parent, UnityAction click = null, string label = null, string key = null, bool active = true)
        {
            var go = Obj(name, parent, active).With<RectTransform>();
            var button = go.AddComponent<Button>();
            button.image = go.AddComponent<Image>();
            if (label != null || key != null)
            {
                Txt("Label", go, label ?? "", key);
            }
            if (click != null)
            {
                button.onClick.AddListener(click);
            }
            return button;
        }

        /// <summary>
        /// A button whose click calls a public method of a component, bound when the button wakes:
        /// a prefab's clone calls its own copy (as the engine's stored button calls do).
        /// </summary>
        public static Button Call(string name, GameObject parent, Component target, string method, string label = null)
        {
            var button = Btn(name, parent, null, label);
            button.gameObject.With<ClickCall>(c =>
            {
                c.Target = target;
                c.Method = method;
            });
            return button;
        }

        /// <summary>
        /// A text input; endEdit runs when the type command has entered a text.
        /// </summary>
        public static InputField Input(string name, GameObject parent, Action<InputField> endEdit = null)
        {
            var go = Obj(name, parent).With<RectTransform>();
            var field = go.AddComponent<InputField>();
            Txt("Text", go);
            if (endEdit != null)
            {
                EndEdit[field] = () => endEdit(field);
            }
            return field;
        }

        /// <summary>
        /// A holder whose rect the scripts resize when they fill it with rows.
        /// </summary>
        public static Transform Holder(string name, GameObject parent)
        {
            return Obj(name, parent).With<RectTransform>().transform;
        }
    }

    /// <summary>
    /// Binds its button to Target's public method named Method when it wakes.
    /// </summary>
    public class ClickCall : MonoBehaviour
    {
        public Component Target;
        public string Method;

        void Awake()
        {
            var target = Target;
            var method = target.GetType().GetMethod(Method, Type.EmptyTypes);
            GetComponent<Button>().onClick.AddListener(() => method.Invoke(target, null));
        }
    }
}
