/*
 * Tracks the player's lives in static state and mirrors them on three life icons. ResetLives,
 * called from Start, restores 3 lives and shows every icon.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Highscore
{
	public class Live : GenericSingletonClass<Live>
	{
	    public static int CurrentLives;
	    public GameObject[] Lives;
	    private static List<int> _RemovedLives;



	    public static void RemoveLive()
		{

		    CurrentLives--;
            // Die runs only on the hit that brings the count to exactly zero; every other hit
            // stuns the player and makes it flap.
            if (CurrentLives == 0)
            {
                Player.Die();
            }
            else
            {
                Player.Hit();
                Player.Flap();
            }

		    Instance.RefreshDisplay();

        }

	    public void RefreshDisplay()
	    {
	      
	            // Example: with 1 life, indices 2 and 1 are hidden and recorded, and index 0 stays
	            // shown. Lives needs at least three entries.
	            for (var i = 2; i > -1; i--)
	            {


                    if (i >= CurrentLives)
	                {
	                    if (!_RemovedLives.Contains(i))
	                    {
                            Lives[i].gameObject.SetActive(false);
	                        _RemovedLives.Add(i);

	                    }

	                }
	                else
	                {
	                    Lives[i].gameObject.SetActive(true);
	                }
	            }
	   
	    }

	    public static void ResetLives()
	    {
	        CurrentLives = 3;
	        _RemovedLives = new List<int>();
            Instance.RefreshDisplay();
        }

	    private void Start()
	    {
	        Live.ResetLives();
	    }


	    private void Update()
		{
		}

	}
}
