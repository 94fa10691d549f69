/*
 * A MonoBehaviour with no members, so attaching it adds no behavior.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Credits
{
    public class CreditsController : MonoBehaviour
    {



    }
}
