/*
 * Sets DoNotPlay once the character's collider enters this trigger; nothing here clears it, and an
 * optional green cube marks the trigger in the editor.
 */
using UnityEngine;

public class LastLevelMusicTrigger : MonoBehaviour
{
	[SerializeField] private bool _debugGizmos = false;
	public bool DoNotPlay = false;

	private Character _character;


	// Use this for initialization
	void Start ()
	{
		_character = Character.Instance;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.Equals(_character.gameObject))
		{
			DoNotPlay = true;
		}
	}

	void OnDrawGizmos()
	{
		if (_debugGizmos == true)
		{
			Gizmos.color = Color.green;
			Gizmos.DrawCube(transform.position, new Vector3(1, 1, 1));
		}
	}
}
