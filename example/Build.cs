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
        static readonly List<GameObject> _Hidden = new List<GameObject>();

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
            foreach (var hidden in _Hidden)
            {
                hidden.SetActive(false);
            }
            _Hidden.Clear();
        }

        /// <summary>
        /// Wakes with the scene and is hidden then, like a menu saved open in the scene and closed
        /// when it loads.
        /// </summary>
        public static GameObject WakeHidden(this GameObject go)
        {
            _Hidden.Add(go);
            return go;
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

        public static GameObject Box(this GameObject go, float width, float height, bool trigger = false)
        {
            return go.With<BoxCollider2D>(b =>
            {
                b.size = new Vector2(width, height);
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
        /// A button with its image and, when given, a label and a click listener. A listener on a
        /// component's method moves to the copy when a prefab is cloned, as stored button calls do.
        /// </summary>
        public static Button Btn(string name, GameObject parent, UnityAction click = null, string label = null)
        {
            var go = Obj(name, parent).With<RectTransform>().With<Image>();
            var button = go.AddComponent<Button>();
            if (label != null)
            {
                Txt("Label", go, label);
            }
            if (click != null)
            {
                button.onClick.AddListener(click);
            }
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
                go.AddComponent<EndEdit>().Done = () => endEdit(field);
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
    /// The input field's "end edit" call as a scene wires it; the type command makes it.
    /// </summary>
    public class EndEdit : MonoBehaviour
    {
        public Action Done;
    }
}
