/*
 * A component whose Start, Update and LateUpdate bodies are all empty.
 */
using UnityEngine;

namespace Assets.Scripts.Highscore
{
    public class ReSkin : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }

        void LateUpdate()
        {

        }
    }
}
