using UnityEngine;

[ExecuteInEditMode]
public class CheckPointColorChange : MonoBehaviour {
    Checkpoint _cl;

    void Awake()
    {
        // Editor-only helper; in a build it removes itself before Start runs.
        if (!Application.isEditor)
        {
            Destroy(this);
        }
    }

	// Use this for initialization
	void Start () {
        _cl = GetComponent<Checkpoint>();
        _cl.UpdateMaterials();
	}
	
	// Update is called once per frame
	void Update () {
        // Runs every editor frame so toggling Safe in the inspector recolours the checkpoint
        // straight away.
        _cl.UpdateMaterials();
	}
}
