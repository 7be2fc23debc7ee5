using UnityEngine;

/// <summary>
/// Plays the collapse event through the manager; the sound is not placed at the platform.
/// </summary>
public class FallingPlatform : MonoBehaviour
{
	#region References
	public AudioEvent collapse;
	#endregion

	// Use this for initialization
	private void Start ()
	{
	
	}
	
	// Update is called once per frame
	private void Update ()
	{
	
	}

	private void playCollapse()
	{
		AudioManager.Play(collapse);
	}
}
