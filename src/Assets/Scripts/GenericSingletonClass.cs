using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Base of the scene-wide singletons: Instance is the live component of type T, found in the
    /// scene or, when there is none, added to a new GameObject named after T.
    /// </summary>
    public class GenericSingletonClass<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _Instance;

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so a scene load finds or makes a new one.
                if (_Instance == null)
                {
                    _Instance = FindObjectOfType<T>();
                    if (_Instance == null)
                    {
                        _Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }

                return _Instance;
            }
        }
    }
}
