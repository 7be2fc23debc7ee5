/*
 * A PlayerInteractionDistance whose interaction is gated by a flag. StartTutorial sets the flag
 * only on its first call and EndTutorial clears it. BossBattle sets it again with a 100-unit
 * range.
 */
using UnityEngine;

public class TutorialHint : PlayerInteractionDistance 
{
    public bool startTutorial;

    private bool _enabled;
    private bool _once;

    public void StartTutorial()
    {
        if (!_once)
        {
            _once = true;
            startTutorial = true;
            _enabled = true;
        }
    }

    public void EndTutorial()
    {
        _enabled = false;
        startTutorial = false;
    }

    public void BossBattle()
    {
        distance = 100f;
        _enabled = true;
    }

    public override bool CanInteract()
    {
        return _enabled && Vector3.Distance(Character.Instance.transform.position, transform.position) <= distance;
    }
}
