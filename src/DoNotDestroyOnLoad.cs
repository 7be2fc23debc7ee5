/*
 * Keeps its object across scene loads only if it carries a Checkpoint already Safe at Awake.
 */
using UnityEngine;

public class DoNotDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        //need to have checkpoint here
        if(GetComponent<Checkpoint>())
        {
            if(GetComponent<Checkpoint>().Safe)
            {
                DontDestroyOnLoad(gameObject);
            }
        }
    }
}
