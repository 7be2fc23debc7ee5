/*
 * Plays the die sound at this object's position through AudioManager.
 */
using UnityEngine;

public class AudioAnimationFear : MonoBehaviour
{
    public AudioEvent die;

    public void Die()
    {
        AudioManager.Play(die, transform.position);
    }
}
