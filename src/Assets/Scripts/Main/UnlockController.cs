/*
 * Declares a MonoBehaviour component that has no members of its own.
 */
using Assets.Scripts.Model;
using UnityEngine;

namespace Assets.Scripts.Main
{


    internal class UnlockController : MonoBehaviour
    {
  

    }
}
