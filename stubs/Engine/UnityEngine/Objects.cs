// Stand-in for the game engine (Unity): objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns; a destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        private static int _NextId;

        [NonSerialized]
        internal int _Id = ++_NextId;
        [NonSerialized]
        internal bool _Destroyed;
        internal string _Name = "";

        public string name
        {
            get { return this is Component component ? component._GameObject?._Name : _Name; }
            set
            {
                if (this is Component component)
                {
                    component._GameObject._Name = value;
                }
                else
                {
                    _Name = value;
                }
            }
        }

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj._Destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !x;
            bool yNull = !y;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object obj ? this == obj : other == null && _Destroyed;
        public override int GetHashCode() => _Id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Copy of an asset (not a game object or component).</summary>
        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy._Id = ++_NextId;
            copy._Name = _Name + "(Clone)";
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

        /// <summary>Destroyed at the end of the frame (OnDisable, then OnDestroy).</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Destroyed at the end of the first frame that is t seconds (scaled time) later.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                Engine.PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time._Time + t));
            }
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        /// <summary>Keeps the object's root (and so the object) alive through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                // Any object here marks its root as kept, unlike Unity, which applies
                // DontDestroyOnLoad only to root game objects (or components on them) and logs a
                // warning otherwise.
                go.transform.Root.gameObject._DontDestroy = true;
            }
        }

        /// <summary>First component of type T on an active scene object.</summary>
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.Objects.ToArray())
            {
                if (go._Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }

                if (go is T t)
                {
                    found.Add(t);
                }

                found.AddRange(go._Components.OfType<T>());
            }

            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized]
        internal List<Component> _Components = new List<Component>();
        [NonSerialized]
        internal bool _ActiveSelf = true;
        [NonSerialized]
        internal string _Tag = "Untagged";
        /// <summary>Prefab content: no life cycle, not found, not updated.</summary>
        [NonSerialized]
        internal bool _Asset;
        [NonSerialized]
        internal bool _DontDestroy;
        [NonSerialized]
        internal bool _Dying;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, typeof(Transform))
        {
        }

        internal GameObject(string name, bool asset, Type transformType)
        {
            _Name = name;
            _Asset = asset;
            var transform = (Transform)Activator.CreateInstance(transformType, true);
            transform._GameObject = this;
            _Components.Add(transform);
            if (!asset)
            {
                Engine.Objects.Add(this);
            }
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)_Components[0];
        public bool activeSelf => _ActiveSelf;
        public bool activeInHierarchy => _ActiveSelf && (transform._Parent == null || transform._Parent.gameObject.activeInHierarchy);

        public string tag
        {
            get { return _Tag; }
            // Any string is accepted as a tag in this stub, unlike Unity, which throws when the
            // tag is not defined in the project's tag list.
            set { _Tag = value; }
        }

        public void SetActive(bool value)
        {
            if (_ActiveSelf == value)
            {
                return;
            }

            var was = activeInHierarchy;
            _ActiveSelf = value;
            if (was != activeInHierarchy)
            {
                Engine.ActivationChanged(this, !was);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }

            if (componentType == typeof(RectTransform) && !(transform is RectTransform))
            {
                return Engine.ReplaceTransform(this);
            }

            var component = (Component)Activator.CreateInstance(componentType, true);
            component._GameObject = this;
            _Components.Add(component);
            if (!_Asset && component is MonoBehaviour behaviour)
            {
                Engine.Behaviours.Add(behaviour);
                if (activeInHierarchy)
                {
                    Engine.Wake(behaviour);
                }
            }

            return component;
        }

        internal Component GetComponent(Type type) => _Components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => _Components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        /// <summary>This object first, active or not; then its children, inactive ones only when asked for.</summary>
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var own = GetComponent<T>();
            return own != null ? own : GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        /// <summary>Depth first, this object first; inactive objects only when asked for.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                Collect(this, includeInactive, found);
            }

            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            found.AddRange(go._Components.OfType<T>());
            foreach (var child in go.transform._Children.ToArray())
            {
                if (includeInactive || child.gameObject._ActiveSelf)
                {
                    Collect(child.gameObject, includeInactive, found);
                }
            }
        }

        /// <summary>
        /// Inactive objects are searched here too, unlike Unity, whose parameterless
        /// GetComponentInParent returns only components on active game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t._Parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }

            return default(T);
        }

        /// <summary>An active scene object by name, or by path "a/b" from a root.</summary>
        public static GameObject Find(string name)
        {
            var path = name.TrimStart('/').Split('/');
            foreach (var go in Engine.Objects.ToArray())
            {
                if (go._Destroyed || !go.activeInHierarchy || go._Name != path[0] || (path.Length > 1 && go.transform._Parent != null))
                {
                    continue;
                }

                var found = path.Length == 1 ? go.transform : go.transform.Find(string.Join("/", path.Skip(1)));
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }

            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized]
        internal GameObject _GameObject;

        public GameObject gameObject => _GameObject;
        public Transform transform => _GameObject.transform;

        public string tag
        {
            get { return _GameObject.tag; }
            set { _GameObject.tag = value; }
        }

        public T GetComponent<T>() => _GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => _GameObject.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => _GameObject.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _GameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>() => _GameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool _Enabled = true;

        public bool enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => _Enabled && _GameObject.activeInHierarchy;
    }

    /// <summary>
    /// Script base: the engine calls Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
    /// OnDisable, OnDestroy and the 2D collision and trigger messages by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool _Awoken;
        [NonSerialized]
        internal bool _Started;
        [NonSerialized]
        internal bool _EnableCalled;

        public static void print(object message) => Debug.Log(message);

        /// <summary>Runs the routine at once up to its first yield; the rest runs in later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!_GameObject.activeInHierarchy || _GameObject._Asset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }

            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _Seconds;

        public WaitForSeconds(float seconds)
        {
            _Seconds = seconds;
        }
    }

    /// <summary>Waits the given seconds of unscaled time.</summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        /// <summary>
        /// This class derives from YieldInstruction in this stub, unlike Unity, where
        /// WaitForSecondsRealtime is a CustomYieldInstruction and so also an IEnumerator.
        /// </summary>
        internal readonly float _Seconds;

        public WaitForSecondsRealtime(float time)
        {
            _Seconds = time;
        }
    }

    /// <summary>
    /// A running routine; nested IEnumerators run as part of it, a yielded Coroutine is waited for,
    /// any other yield waits one frame.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _Owner;
        private readonly Stack<IEnumerator> _Routines = new Stack<IEnumerator>();
        internal bool _Done;
        private int _ResumeFrame;
        private double _ResumeTime;
        private double _ResumeRealtime;
        private Coroutine _WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _Owner = owner;
            _Routines.Push(routine);
        }

        internal bool Ready => !_Done && Time._FrameCount >= _ResumeFrame && Time._Time >= _ResumeTime
            && Time._Realtime >= _ResumeRealtime && (_WaitFor == null || _WaitFor._Done);

        internal void Stop()
        {
            _Done = true;
            _Routines.Clear();
        }

        internal void Step()
        {
            while (!_Done)
            {
                var routine = _Routines.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    Stop();
                    return;
                }

                if (_Done)
                {
                    return;
                }

                if (!moved)
                {
                    _Routines.Pop();
                    if (_Routines.Count == 0)
                    {
                        _Done = true;
                    }

                    continue;
                }

                var current = routine.Current;
                if (current is IEnumerator nested)
                {
                    _Routines.Push(nested);
                    continue;
                }

                _ResumeFrame = Time._FrameCount + 1;
                _ResumeTime = 0;
                _ResumeRealtime = 0;
                _WaitFor = current as Coroutine;
                if (current is WaitForSeconds seconds)
                {
                    _ResumeTime = Time._Time + seconds._Seconds;
                }
                else if (current is WaitForSecondsRealtime realtime)
                {
                    _ResumeRealtime = Time._Realtime + realtime._Seconds;
                }

                return;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is held here, and AddComponent reads only this field, unlike
        /// Unity, whose RequireComponent also has constructors taking two or three types.
        /// </summary>
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
