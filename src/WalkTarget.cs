using UnityEngine;

/// <summary>
/// The marker where the boy runs; while the finger is held it follows the finger.
/// </summary>
public class WalkTarget : BossSpawnFeedback
{
    public void HoldGoToPosition(Vector3 position)
    {
        if (appeared)
        {
            transform.position = position;
        }
        else
        {
            GoToPosition(position);
        }
    }

    public void EndHold(Vector3 position)
    {
        Disappear();
    }
}
