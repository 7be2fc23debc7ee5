/*
 * Rewrites the position through Z(0) every frame, edit mode included, and destroys the component
 * in Awake outside the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetZaxisToZero : MonoBehaviour {

	void Awake () 
    {
        if(!Application.isEditor)
        {
            Destroy(this);
        }
	}

	void Update () 
    {
        transform.position = transform.position.Z(0);
	}
}
