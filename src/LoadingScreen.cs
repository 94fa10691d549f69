/*
 * Animates a localized loading label with cycling dots and holds the completion action until the
 * screen has been up for at least one second, running it at most once.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    static LoadingScreen loadingController = null;

	public Text Loading;
	public Text TaskText;
	public Text ResultText;

	bool HasResult;
	private float _RefreshRate  = 0.3f;
	private float _CurrentTime;
    public Assets.Scripts.Highscore.MathTasks.MathTask Task;

    List<string> _Dots = new List<string>(new string[] { " ", ".", "..", "..." });

    int _Counter;
    string _LoadingText;
    private float _StartTime;

    public static bool Done = false;

    protected void Awake()
    {
        loadingController = this;
        _LoadingText = Assets.Scripts.GenericSingletonClass<Assets.Scripts.Main.LanguageController>.Instance.GetLocalizedValue("t_loading");
       
        Assets.Scripts.Main.GameController.UnPauseGame();

        // Unscaled, so the one-second minimum is measured regardless of Time.timeScale.
        _StartTime = Time.realtimeSinceStartup;
    }

    protected void OnDestroy()
    {
        if (loadingController != null)
        {
            loadingController = null;
        }
    }

    // Use this for initialization
    void Start()
    {
        _CurrentTime = ( Time.fixedTime + _RefreshRate);
        Loading.text = _LoadingText;
	}

	// Update is called once per frame
	void Update()
	{
        if (!HasResult && Time.time >= _CurrentTime)
        {
            _CurrentTime = Time.time + _RefreshRate;
            Loading.text = _LoadingText + _Dots[_Counter];
            _Counter++;
            // Cycles the index from 0 to 3 over the four entries, giving a blank, then one, two
            // and three dots.
            if(_Counter > 3)
            {
                _Counter = 0; 
            }
        }
    }

	public static void LoadingDone(System.Action action)
	{
		if (!Done)
		{
		    var currentTime = Time.realtimeSinceStartup;
		    
		    var startTime = loadingController != null ? loadingController._StartTime : 0;

		    var expired = currentTime - startTime;

            // A call 0.4 seconds after Awake waits the remaining 0.6; with no LoadingScreen alive
            // the start is 0, so the delay depends on time since startup.
            if (expired < 1)
		    {
		        Done = true;
		        Helper.Instance.Sleep(1 - expired, action);
		    }
		    else
		    {
		        Done = true;
                action.Invoke();
		    }
        }
	}
}
