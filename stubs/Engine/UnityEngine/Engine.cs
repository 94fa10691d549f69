// Stand-in for the game engine (Unity): the object registry, life cycle, cloning and frame loop behind EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>Live (scene) game objects in creation order; prefab content is not here.</summary>
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> PendingDestroys = new List<KeyValuePair<Object, double>>();

        private static readonly Dictionary<(Type, string), MethodInfo> _Methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<Type, FieldInfo[]> _Fields = new Dictionary<Type, FieldInfo[]>();

        internal static void LogException(Exception e) => EngineHost.Log?.Invoke("[Error] " + e);

        #region Messages

        /// <summary>
        /// The method the engine would call: found by name along the type hierarchy (most derived
        /// first), without parameters or with one that takes the argument.
        /// </summary>
        private static MethodInfo FindMethod(Type type, string name, Type argument)
        {
            if (!_Methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition)
                        .Where(m => m.GetParameters().Length == 0 || (argument != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(argument)))
                        .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                }

                _Methods[(type, name)] = method;
            }

            return method;
        }

        /// <summary>Calls the message; an exception is logged, as the engine does. A returned IEnumerator runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour behaviour, string name, object argument = null)
        {
            var method = FindMethod(behaviour.GetType(), name, argument?.GetType());
            if (method == null)
            {
                return;
            }

            try
            {
                var arguments = method.GetParameters().Length == 1 ? new[] { argument } : null;
                // Any message that returns an IEnumerator is started as a coroutine here,
                // including Update, FixedUpdate and LateUpdate, whereas Unity refuses those three
                // as coroutines and logs a script error instead of running them.
                if (method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null) is IEnumerator routine)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        /// <summary>To every script on the object, enabled or not (as collision messages are).</summary>
        internal static void SendMessage(GameObject go, string name, object argument)
        {
            foreach (var behaviour in go._Components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour._Destroyed)
                {
                    Send(behaviour, name, argument);
                }
            }
        }

        #endregion

        #region Life cycle

        /// <summary>Awake the first time, then OnEnable when enabled and still active.</summary>
        internal static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour._Awoken)
            {
                behaviour._Awoken = true;
                Send(behaviour, "Awake");
            }

            if (!behaviour._Destroyed && behaviour._Enabled && !behaviour._EnableCalled && behaviour._GameObject.activeInHierarchy)
            {
                behaviour._EnableCalled = true;
                Send(behaviour, "OnEnable");
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (var behaviour in go._Components.OfType<MonoBehaviour>().ToArray())
            {
                if (go._Destroyed || !go.activeInHierarchy)
                {
                    return;
                }

                if (!behaviour._Destroyed)
                {
                    Wake(behaviour);
                }
            }

            foreach (var child in go.transform._Children.ToArray())
            {
                if (child.gameObject._ActiveSelf && !go._Destroyed && go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        /// <summary>OnDisable for enabled scripts and an end to every coroutine, down the hierarchy.</summary>
        private static void Deactivate(GameObject go)
        {
            foreach (var behaviour in go._Components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour._EnableCalled)
                {
                    behaviour._EnableCalled = false;
                    Send(behaviour, "OnDisable");
                }

                StopCoroutines(behaviour);
            }

            foreach (var child in go.transform._Children.ToArray())
            {
                if (child.gameObject._ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (go._Asset || go._Destroyed)
            {
                return;
            }

            if (active)
            {
                Activate(go);
            }
            else
            {
                Deactivate(go);
            }
        }

        /// <summary>enabled changed: OnEnable/OnDisable for an awoken script on an active object (coroutines go on).</summary>
        internal static void EnabledChanged(Behaviour changed)
        {
            if (!(changed is MonoBehaviour behaviour) || behaviour._Destroyed || behaviour._GameObject._Asset || !behaviour._Awoken || !behaviour._GameObject.activeInHierarchy)
            {
                return;
            }

            if (behaviour._Enabled && !behaviour._EnableCalled)
            {
                behaviour._EnableCalled = true;
                Send(behaviour, "OnEnable");
            }
            else if (!behaviour._Enabled && behaviour._EnableCalled)
            {
                behaviour._EnableCalled = false;
                Send(behaviour, "OnDisable");
            }
        }

        /// <summary>Under a prefab an object becomes prefab content; otherwise activity follows the new parent.</summary>
        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            var parent = go.transform._Parent;
            if (parent != null && parent.gameObject._Asset && !go._Asset)
            {
                MakeAsset(go);
                return;
            }

            if (!go._Asset && !go._Destroyed && go.activeInHierarchy != wasActive)
            {
                ActivationChanged(go, !wasActive);
            }
        }

        private static void MakeAsset(GameObject go)
        {
            go._Asset = true;
            Objects.RemoveAll(o => ReferenceEquals(o, go));
            foreach (var behaviour in go._Components.OfType<MonoBehaviour>())
            {
                StopCoroutines(behaviour);
                Behaviours.RemoveAll(b => ReferenceEquals(b, behaviour));
            }

            foreach (var child in go.transform._Children)
            {
                MakeAsset(child.gameObject);
            }
        }

        /// <summary>AddComponent&lt;RectTransform&gt;: the RectTransform takes the Transform's place in the hierarchy.</summary>
        internal static RectTransform ReplaceTransform(GameObject go)
        {
            var old = go.transform;
            var rect = new RectTransform
            {
                _GameObject = go,
                _LocalPosition = old._LocalPosition,
                _LocalRotation = old._LocalRotation,
                _LocalScale = old._LocalScale,
                _Parent = old._Parent,
                _Children = old._Children
            };
            foreach (var child in rect._Children)
            {
                child._Parent = rect;
            }

            if (old._Parent != null)
            {
                old._Parent._Children[old._Parent._Children.FindIndex(c => ReferenceEquals(c, old))] = rect;
            }

            go._Components[0] = rect;
            old._Destroyed = true;
            return rect;
        }

        private static void StopCoroutines(MonoBehaviour behaviour)
        {
            foreach (var coroutine in Coroutines)
            {
                if (ReferenceEquals(coroutine._Owner, behaviour))
                {
                    coroutine.Stop();
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }

            if (obj is GameObject go)
            {
                if (go._Dying)
                {
                    return;
                }

                go._Dying = true;
                if (!go._Asset)
                {
                    Deactivate(go);
                    CallOnDestroy(go);
                }

                go.transform._Parent?._Children.RemoveAll(c => ReferenceEquals(c, go.transform));
                MarkDestroyed(go);
                Objects.RemoveAll(o => o._Destroyed);
                Behaviours.RemoveAll(b => b._Destroyed);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour && !component._GameObject._Asset)
                {
                    if (behaviour._EnableCalled)
                    {
                        behaviour._EnableCalled = false;
                        Send(behaviour, "OnDisable");
                    }

                    StopCoroutines(behaviour);
                    if (behaviour._Awoken)
                    {
                        Send(behaviour, "OnDestroy");
                    }
                }

                component._GameObject._Components.RemoveAll(c => ReferenceEquals(c, component));
                component._Destroyed = true;
                Behaviours.RemoveAll(b => b._Destroyed);
            }
            else
            {
                obj._Destroyed = true;
            }
        }

        private static void CallOnDestroy(GameObject go)
        {
            foreach (var behaviour in go._Components.OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour._Destroyed && behaviour._Awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
            }

            foreach (var child in go.transform._Children.ToArray())
            {
                CallOnDestroy(child.gameObject);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            go._Destroyed = true;
            foreach (var component in go._Components)
            {
                component._Destroyed = true;
                if (component is MonoBehaviour behaviour)
                {
                    StopCoroutines(behaviour);
                }
            }

            foreach (var child in go.transform._Children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        #endregion

        #region Instantiate

        /// <summary>
        /// Copies the object (or the component's object) with its children and components. Fields
        /// are copied as the engine serialises them (public or [SerializeField], of a serialisable
        /// type); references into the copied hierarchy point at the copies. The copy is a live scene
        /// object: Awake/OnEnable run when it is active.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            var source = original as GameObject ?? (original as Component)?._GameObject;
            if (source == null)
            {
                return original.CloneAsset();
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(source, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }

            clone._Name = source._Name + "(Clone)";
            clone.transform._LocalPosition = position ?? source.transform.position;
            clone.transform._LocalRotation = (rotation ?? source.transform.rotation).Normalized();
            Register(clone);
            if (clone._ActiveSelf)
            {
                Activate(clone);
            }

            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source._Name, true, source.transform.GetType()) { _Asset = false, _ActiveSelf = source._ActiveSelf, _Tag = source._Tag };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source._Components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy._GameObject = go;
                go._Components.Add(copy);
                map[component] = copy;
            }

            foreach (var child in source.transform._Children)
            {
                var childCopy = CloneTree(child.gameObject, map).transform;
                childCopy._Parent = go.transform;
                go.transform._Children.Add(childCopy);
            }

            return go;
        }

        private static void Register(GameObject go)
        {
            Objects.Add(go);
            Behaviours.AddRange(go._Components.OfType<MonoBehaviour>());
            foreach (var child in go.transform._Children)
            {
                Register(child.gameObject);
            }
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var field in Fields(from.GetType()))
            {
                field.SetValue(to, Remap(field.GetValue(from), map, depth));
            }
        }

        /// <summary>Engine types: every field not marked [NonSerialized]; scripts: the fields the engine serialises.</summary>
        private static FieldInfo[] Fields(Type type)
        {
            if (!_Fields.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && (t.Assembly == typeof(Engine).Assembly
                            || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType)))));
                }

                _Fields[type] = fields = list.ToArray();
            }

            return fields;
        }

        private static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.Assembly == typeof(Engine).Assembly)
            {
                return !typeof(Delegate).IsAssignableFrom(type);
            }

            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && !type.GetElementType().IsArray && Serializable(type.GetElementType());
            }

            if (type.IsGenericType)
            {
                return type.GetGenericTypeDefinition() == typeof(List<>) && Serializable(type.GetGenericArguments()[0]);
            }

            return type.Assembly != typeof(object).Assembly && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type)
                && type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object Remap(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                    // A null field stays null in the copy, whereas Unity's serializer gives a null
                    // field of a serialisable custom class a new instance when the object is
                    // instantiated.
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out var copy) ? copy : obj;
                case string _:
                    return value;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(part => part.Target != null && map.TryGetValue(part.Target, out var target)
                        ? Delegate.CreateDelegate(part.GetType(), target, part.Method) : part).ToArray());
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(Remap(array.GetValue(i), map, depth), i);
                    }

                    return arrayCopy;
            }

            var type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var listCopy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    listCopy.Add(Remap(item, map, depth));
                }

                return listCopy;
            }

            if (depth < 8 && (type.Assembly == typeof(Engine).Assembly || Serializable(type)))
            {
                var deep = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, deep, map, depth + 1);
                return deep;
            }

            return value;
        }

        #endregion

        #region Frame loop and scenes

        private static void RunStarts()
        {
            foreach (var behaviour in Behaviours.ToArray())
            {
                if (!behaviour._Destroyed && behaviour._Awoken && !behaviour._Started && behaviour.isActiveAndEnabled)
                {
                    behaviour._Started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        private static void Run(string message)
        {
            foreach (var behaviour in Behaviours.ToArray())
            {
                if (!behaviour._Destroyed && behaviour._Started && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, message);
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (coroutine._Owner._Destroyed || !coroutine._Owner._GameObject.activeInHierarchy)
                {
                    coroutine.Stop();
                }
                else if (coroutine.Ready)
                {
                    coroutine.Step();
                }
            }

            Coroutines.RemoveAll(c => c._Done);
        }

        internal static void Frame(float deltaTime, Func<Action> nextQueued)
        {
            Time._FrameCount++;
            // Unlike Unity, which first caps a frame's delta at Time.maximumDeltaTime (a third of
            // a second by default), this uses the whole delta, so the fixed-step loop has no cap.
            // For example, a 1 s frame at timeScale 1 with fixedDeltaTime 0.02 runs FixedUpdate
            // and the physics step 50 times here, where Unity would run about 16.
            Time._DeltaTime = deltaTime * Time.timeScale;
            Time._Time += Time._DeltaTime;
            Time._Realtime += deltaTime;
            Input.BeginFrame();

            for (var action = nextQueued(); action != null; action = nextQueued())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }

            RunStarts();
            while (Time.fixedDeltaTime > 0 && Time._FixedTime + Time.fixedDeltaTime <= Time._Time + 1e-6)
            {
                Time._FixedTime += Time.fixedDeltaTime;
                Time._InFixedStep = true;
                try
                {
                    Run("FixedUpdate");
                    Physics2D.Step(Time.fixedDeltaTime);
                }
                finally
                {
                    Time._InFixedStep = false;
                }
            }

            RunStarts();
            Run("Update");
            RunCoroutines();
            Run("LateUpdate");

            var due = PendingDestroys.Where(p => p.Value <= Time._Time).ToList();
            PendingDestroys.RemoveAll(p => p.Value <= Time._Time);
            foreach (var pending in due)
            {
                DestroyNow(pending.Key);
            }

            Input.EndFrame();
        }

        private static void DestroyRoots(bool keepPersistent)
        {
            foreach (var root in Objects.ToArray())
            {
                if (!root._Destroyed && root.transform._Parent == null && !(keepPersistent && root._DontDestroy))
                {
                    DestroyNow(root);
                }
            }
        }

        internal static void LoadScene(string name)
        {
            DestroyRoots(true);
            EngineHost._ActiveScene = name;
            // A name that was never registered throws KeyNotFoundException here, whereas Unity
            // logs an error and loads nothing.
            EngineHost._Scenes[name]();
        }

        /// <summary>Destroys everything (scripts created by OnDestroy too) and clears the loop state.</summary>
        internal static void Reset()
        {
            for (var i = 0; i < 10 && Objects.Count > 0; i++)
            {
                DestroyRoots(false);
            }

            Objects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            PendingDestroys.Clear();
            Physics2D.Reset();
            Time.Reset();
            Input.Reset();
            EventSystem.current = null;
        }

        #endregion
    }
}
