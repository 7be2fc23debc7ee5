/*
 * Starts the assigned TutorialHint when the character's own object enters this trigger; other
 * colliders are ignored.
 */
using UnityEngine;

public class TriggerTutorialHint : MonoBehaviour {

    [SerializeField]
    private TutorialHint _tutorial;

	void Awake () 
    {
	}
	
	void Start () 
    {
	}
	
	void Update () 
    {
	}

    private void OnTriggerEnter(Collider c)
    {
        if(c.gameObject == Character.Instance.gameObject)
        {
            if(_tutorial != null)
            {
                _tutorial.StartTutorial();
            }
        }
    }
}
