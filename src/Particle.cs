/*
 * Pushes a particle system to the left with a force that grows with the current level's speed.
 * Awake enables the force-over-lifetime module and sets its x component. Update applies the force
 * again only when the speed value changes. For example, speed 0 gives -0.75, and speed 4 gives
 * -0.75 × 2 = -1.5.
 */
using Assets.Scripts.Main;
using UnityEngine;

public class Particle : MonoBehaviour
{
    private ParticleSystem _ParticleSystem;

    private int _CurrentSpeed;

    // Use this for initialization
    void Awake ()
    {
        _ParticleSystem = GetComponent<ParticleSystem>();

        // The module is a struct handle, but its setters write straight to the particle system, so
        // the handle is never assigned back.
        var force = _ParticleSystem.forceOverLifetime;
        force.enabled = true;

        _CurrentSpeed =  GameController.CurrentLevel.GetSpeed();
        force.x = -0.75f*(1 + 0.25f*_CurrentSpeed);
    }

    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (_CurrentSpeed != GameController.CurrentLevel.GetSpeed())
        {
            _CurrentSpeed = GameController.CurrentLevel.GetSpeed();
            var force = _ParticleSystem.forceOverLifetime;
            // The same formula as in Awake.
            force.x = -0.75f*(1 + 0.25f*_CurrentSpeed);
        }
    }
}
