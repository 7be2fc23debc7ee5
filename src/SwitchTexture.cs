/*
 * Drives the material's "_Blend" float from a PlayerInteractionDistance found on this object, its
 * parent or its grandparent. While the player can interact, the blend ramps up from 0 to 1 over
 * switchTime, ramps back down, and repeats. When interaction stops, the blend resets to 1. For an
 * object under a parent named GEOMETRY_FEAR, the first and last FEAR_BLEND_THRESHOLD seconds of
 * each ramp are skipped.
 */
using UnityEngine;

public class SwitchTexture : MonoBehaviour {
    private const string GEOMETRY_FEAR = "geo_theFear";
    private const float FEAR_BLEND_THRESHOLD = 0.3f;
    public float switchTime;
    float _elapsedTime;
    float _elapsedTime2;
    bool _change;
    PlayerInteractionDistance _interactionObject;
    GameObject _player;

    void Start()
    {
        _player = Character.Instance.gameObject;
        _interactionObject = transform.GetComponent<PlayerInteractionDistance>();
        // The search stops at the grandparent; past that, Update has no source and does nothing.
        if(_interactionObject == null)
        {
            _interactionObject = transform.parent.GetComponent<PlayerInteractionDistance>();
            if(_interactionObject == null)
            {
                _interactionObject = transform.parent.parent.GetComponent<PlayerInteractionDistance>();
            }
        }
        ResetTexture();
    }
    void Update()
    {
        if(_interactionObject == null)
        {
            return;
        }
        bool temp = _interactionObject.CanInteract();
        // _change holds last frame's state, so the reset runs once when interaction ends, not
        // every frame.
        if (!temp && _change)
        {
            ResetTexture();                
            _change = temp;
        }
        else if(temp)
        {
            _change = temp;
            // Example with switchTime 2: the ramp up writes 0 to 1 over 2 s, then _elapsedTime2
            // counts from 2 down to 0.
            if (_elapsedTime < switchTime)
            {
                // Special texture case for the fear signaling fear - really annoying workaround
                if(transform.parent != null && transform.parent.name == GEOMETRY_FEAR && _elapsedTime < FEAR_BLEND_THRESHOLD)
                {
                    // For the fear, jumping to 0.3 s makes its ramp start at 0.15 when switchTime
                    // is 2.
                    _elapsedTime = FEAR_BLEND_THRESHOLD;
                }
                else
                {
                    renderer.material.SetFloat("_Blend", _elapsedTime / switchTime);
                }
                _elapsedTime += Time.deltaTime;
            }
            else
            {
                if (_elapsedTime2 > 0)
                {
                    if (transform.parent != null && transform.parent.name == GEOMETRY_FEAR && _elapsedTime2 < FEAR_BLEND_THRESHOLD)
                    {
                        // Setting _elapsedTime2 to one frame's delta means the subtraction below
                        // takes it to 0, so the next frame restarts the cycle.
                        _elapsedTime2 = Time.deltaTime;
                    }
                    else
                    {
                        renderer.material.SetFloat("_Blend", _elapsedTime2 / switchTime);
                    }
                    _elapsedTime2 -= Time.deltaTime;
                }
                else
                {
                    // Restarting both timers begins the next up-and-down cycle.
                    _elapsedTime = 0;
                    _elapsedTime2 = switchTime;
                }
            }
        }
    }

    private void ResetTexture()
    {
        _elapsedTime = 0;
        _elapsedTime2 = switchTime;
        renderer.material.SetFloat("_Blend", 1f);
    }

}
