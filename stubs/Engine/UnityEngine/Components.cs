// Stand-in for the game engine (Unity): transforms, camera, renderers, animator, audio, particles and assets (no drawing, no sound).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale in a parent hierarchy; foreach runs over the children in order.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized]
        internal Transform _Parent;
        [NonSerialized]
        internal List<Transform> _Children = new List<Transform>();
        internal Vector3 _LocalPosition;
        internal Quaternion _LocalRotation = Quaternion.identity;
        internal Vector3 _LocalScale = new Vector3(1, 1, 1);

        internal Transform Root => _Parent == null ? this : _Parent.Root;
        internal Vector3 LossyScale => _Parent == null ? _LocalScale : Vector3.Scale(_Parent.LossyScale, _LocalScale);

        public Transform parent
        {
            get { return _Parent; }
            set { SetParent(value, true); }
        }

        public Vector3 localPosition
        {
            get { return _LocalPosition; }
            set { _LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _LocalScale; }
            set { _LocalScale = value; }
        }

        public Vector3 position
        {
            get { return _Parent == null ? _LocalPosition : _Parent.position + _Parent.rotation * Vector3.Scale(_Parent.LossyScale, _LocalPosition); }
            set { _LocalPosition = _Parent == null ? value : Divide(_Parent.rotation.Inverse() * (value - _Parent.position), _Parent.LossyScale); }
        }

        public Quaternion rotation
        {
            get { return _Parent == null ? _LocalRotation : _Parent.rotation * _LocalRotation; }
            set { _LocalRotation = (_Parent == null ? value.Normalized() : _Parent.rotation.Inverse() * value.Normalized()).Normalized(); }
        }

        public void Rotate(Vector3 eulers)
        {
            _LocalRotation = (_LocalRotation * Quaternion.Euler(eulers)).Normalized();
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _Parent))
            {
                return;
            }

            for (var t = parent; t != null; t = t._Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("A transform cannot become a child of itself.");
                    return;
                }
            }

            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = LossyScale;
            var wasActive = gameObject.activeInHierarchy;

            _Parent?._Children.RemoveAll(c => ReferenceEquals(c, this));
            _Parent = parent;
            parent?._Children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                _LocalScale = parent == null ? worldScale : Divide(worldScale, parent.LossyScale);
            }

            Engine.ParentChanged(gameObject, wasActive);
        }

        /// <summary>A descendant by path "a/b/c" (inactive ones too), or null.</summary>
        public Transform Find(string n)
        {
            var current = this;
            foreach (var part in n.Split('/'))
            {
                current = current._Children.Find(c => c.gameObject._Name == part);
                if (current == null)
                {
                    return null;
                }
            }

            return current;
        }

        public IEnumerator GetEnumerator() => _Children.ToArray().GetEnumerator();

        private static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    /// <summary>Anchors are taken as centred, so anchoredPosition is the local x/y position.</summary>
    public sealed class RectTransform : Transform
    {
        internal Vector2 _SizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return _LocalPosition; }
            set { _LocalPosition = new Vector3(value.x, value.y, _LocalPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return _SizeDelta; }
            set { _SizeDelta = value; }
        }
    }

    /// <summary>
    /// Orthographic only: the screen centre is the camera position and the screen height covers
    /// 2 * orthographicSize world units.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// A new camera starts orthographic in this stub, whereas Unity's starts in perspective;
        /// orthographicSize defaults to 5 in both.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first active camera tagged MainCamera, else the first active camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in Engine.Objects)
                {
                    var camera = go.activeInHierarchy && !go._Destroyed ? go.GetComponent<Camera>() : null;
                    if (camera != null && camera.enabled)
                    {
                        if (go._Tag == "MainCamera")
                        {
                            return camera;
                        }

                        first = first ?? camera;
                    }
                }

                // When no enabled camera is tagged MainCamera, this stub falls back to the first
                // active enabled camera; Unity's Camera.main returns null in that case.
                return first;
            }
        }

        internal Vector2 WorldSize => new Vector2(2f * orthographicSize * Screen.width / Screen.height, 2f * orthographicSize);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var centre = transform.position;
            var size = WorldSize;
            // The camera's rotation is ignored and z is simply added to the camera's z, whereas
            // Unity maps the point through the camera's full transform.
            return new Vector3(centre.x + (position.x / Screen.width - 0.5f) * size.x, centre.y + (position.y / Screen.height - 0.5f) * size.y, centre.z + position.z);
        }
    }

    public class Material : Object
    {
        internal Color _Color = Color.white;
        internal Dictionary<string, Vector2> _Offsets = new Dictionary<string, Vector2>();

        internal Material()
        {
            _Name = "Default-Material";
        }

        internal Material(Material source)
        {
            _Name = source._Name + " (Instance)";
            _Color = source._Color;
            _Offsets = new Dictionary<string, Vector2>(source._Offsets);
        }

        public Color color
        {
            get { return _Color; }
            set { _Color = value; }
        }

        public Vector2 GetTextureOffset(string name) => _Offsets.TryGetValue(name, out var offset) ? offset : Vector2.zero;

        public void SetTextureOffset(string name, Vector2 value)
        {
            _Offsets[name] = value;
        }
    }

    /// <summary>material makes (once) a copy of the shared material that only this renderer uses.</summary>
    public class Renderer : Component
    {
        internal Material _SharedMaterial;
        [NonSerialized]
        internal Material _Material;
        internal string _SortingLayerName = "Default";
        internal bool _Enabled = true;

        public Material sharedMaterial
        {
            get { return _SharedMaterial ?? (_SharedMaterial = new Material()); }
            set
            {
                _SharedMaterial = value;
                _Material = null;
            }
        }

        public Material material
        {
            get { return _Material ?? (_Material = _SharedMaterial = new Material(sharedMaterial)); }
            set { _Material = _SharedMaterial = value; }
        }

        public string sortingLayerName
        {
            get { return _SortingLayerName; }
            set { _SortingLayerName = value; }
        }

        public bool enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public sealed class Sprite : Object
    {
        internal Sprite(string name)
        {
            _Name = name;
        }
    }

    /// <summary>No sound data: only the name.</summary>
    public sealed class AudioClip : Object
    {
        internal AudioClip(string name)
        {
            _Name = name;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        internal RuntimeAnimatorController(string name)
        {
            _Name = name;
        }
    }

    public class TextAsset : Object
    {
        internal readonly string _Text;

        internal TextAsset(string name, string text)
        {
            _Name = name;
            _Text = text;
        }

        public string text => _Text;
    }

    public struct AnimatorStateInfo
    {
        internal float _Length;

        public float length => _Length;
    }

    /// <summary>Keeps the parameters it is given; states do not play, each lasts one second.</summary>
    public sealed class Animator : Behaviour
    {
        [NonSerialized]
        internal Dictionary<int, object> _Parameters = new Dictionary<int, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>FNV-1a, so a name always gives the same id.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                var hash = (int)2166136261;
                foreach (var c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }

                return hash;
            }
        }

        public void SetInteger(int id, int value)
        {
            _Parameters[id] = value;
        }

        public void SetTrigger(int id)
        {
            _Parameters[id] = true;
        }

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        /// <summary>
        /// Any layer reports a one-second state here, whereas Unity reports the length of the state
        /// that is actually playing.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { _Length = 1f };
    }

    /// <summary>Plays nothing; keeps the state a script can read back.</summary>
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized]
        private bool _Playing;
        [NonSerialized]
        private bool _Paused;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        /// <summary>
        /// After Play, isPlaying stays true until Stop, even when loop is off or the clip is null;
        /// Unity turns it false once a non-looping clip ends.
        /// </summary>
        public bool isPlaying => _Playing && !_Paused;

        public void Play()
        {
            _Playing = true;
            _Paused = false;
        }

        public void Stop()
        {
            _Playing = false;
            _Paused = false;
        }

        public void Pause()
        {
            _Paused = true;
        }

        public void UnPause()
        {
            _Paused = false;
        }
    }

    /// <summary>Emits nothing; the modules are views whose setters write through to the system.</summary>
    public sealed class ParticleSystem : Component
    {
        [NonSerialized]
        private bool _Playing;
        internal MinMaxGradient _StartColor;
        internal bool _ForceEnabled;
        internal MinMaxCurve _ForceX;

        public bool isPlaying => _Playing;
        public MainModule main => new MainModule(this);
        public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule(this);

        public void Play()
        {
            _Playing = true;
        }

        public void Stop()
        {
            _Playing = false;
        }

        public struct MainModule
        {
            private readonly ParticleSystem _System;

            internal MainModule(ParticleSystem system)
            {
                _System = system;
            }

            public MinMaxGradient startColor
            {
                get { return _System._StartColor; }
                set { _System._StartColor = value; }
            }
        }

        public struct ForceOverLifetimeModule
        {
            private readonly ParticleSystem _System;

            internal ForceOverLifetimeModule(ParticleSystem system)
            {
                _System = system;
            }

            public bool enabled
            {
                get { return _System._ForceEnabled; }
                set { _System._ForceEnabled = value; }
            }

            public MinMaxCurve x
            {
                get { return _System._ForceX; }
                set { _System._ForceX = value; }
            }
        }

        public struct MinMaxCurve
        {
            internal float _Constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { _Constant = constant };
        }

        public struct MinMaxGradient
        {
            internal Gradient _Gradient;

            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient { _Gradient = gradient };
        }
    }
}
