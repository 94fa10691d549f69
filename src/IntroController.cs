/*
 * Tracks the live intro object in a static field and runs a given action once, after a short
 * delay.
 */
using Assets.Scripts;
using UnityEngine;

public class IntroController : MonoBehaviour
{
    static IntroController introController = null;
    public static bool Done;
    protected void Awake()
    {
        introController = this;
    }

    protected void OnDestroy()
    {
        if (introController != null)
        {
            introController = null;
        }
    }

    protected void OnDisable()
    {
    }

    protected void OnEnable()
    {
    }

    protected void Start()
    {
    }

    protected void Update()
    {
    }

    public static void LoadingDone(System.Action action)
    {
        // Done is static, so later calls are ignored until something resets it.
        if (!Done)
        {
            Helper.Instance.Sleep(0.1f, action);
            Done = true;
        }
    }
}
