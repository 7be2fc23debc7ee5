/*
 * On level load, collects the Checkpoint components under the object named "Checkpoints", requires
 * their ids to run 1..n without gaps, moves the character and TheFear to the saved checkpoint from
 * PlayerPrefs and marks the checkpoints before it safe. maxId ends as the number of checkpoints.
 */
using UnityEngine;
using System;

public class CheckPointController : MonoBehaviour
{
    const string CHECKPOINT_CONTAINER_NAME = "Checkpoints";

    public GameObject currentCheckPoint;

    GameObject _checkpointContainer;
    Checkpoint[] _checkpoints;
    int[] _checkpointIds;

    public static int maxId;


    void Awake()
    {
        _checkpointContainer = GameObject.Find(CHECKPOINT_CONTAINER_NAME);
        if (_checkpointContainer == null)
        {
            // Without a container the saved checkpoint id is deleted and setup stops, leaving
            // _checkpoints null.
            PlayerPrefs.DeleteKey("lastCheckpointId");
            Debug.LogWarning("THE CHECKPOINTER CONTAINER IS NULL!!" +
                "\nMake sure that the checkpoint container's" +
                "\nname is \"Checkpoints\"!");
            return;
        }

        _checkpoints = _checkpointContainer.GetComponentsInChildren<Checkpoint>();
        _checkpointIds = new int[_checkpoints.Length];

        for (int i = 0; i < _checkpoints.Length; i++)
        {
            _checkpointIds[i] = _checkpoints[i].Id;
        }

        // Only the id copy is sorted, for the consecutive check; _checkpoints stays in child
        // order.
        QuickSort.Sort(_checkpointIds, 0, _checkpointIds.Length - 1);

        if(!CheckConsecutive(_checkpointIds))
        {
            throw new ArgumentException(
                "Checkpoint ID values must be consecutive!\n" +
                " +Also make sure the first checkpoint id is 1" +
                " not 0!", 
                "_checkpointIds");
        }

        // GetInt returns 0 when the key is absent; ids start at 1, so nothing is moved and no
        // checkpoint is marked safe.
        int lastCheckpoint = PlayerPrefs.GetInt("lastCheckpointId");

        Checkpoint cp;
        if((cp = FindCheckpoint(lastCheckpoint)))
        {
            Character.Instance.transform.position = cp.gameObject.transform.position;
            // TheFear is placed one unit left of and below the checkpoint.
            TheFear.Instance.transform.position = cp.gameObject.transform.position + new Vector3(-1.0f, -1.0f, 0.0f);
        }

        // Example: saved id 3 marks 1 and 2 safe, and 3 too only if lastCheckpointSafe is "true".
        for (int i = 0; i < _checkpoints.Length; i++)
        {
            if(_checkpoints[i].Id <= lastCheckpoint)
            {
                if(_checkpoints[i].Id == lastCheckpoint)
                {
                    if(PlayerPrefs.GetString("lastCheckpointSafe").Equals("true"))
                    {
                        _checkpoints[i].Safe = true;
                    }
                }
                else
                {
                    _checkpoints[i].Safe = true;
                }
            }
        }

        maxId = _checkpoints.Length;

    }

    /// <summary>
    /// Example: {1,2,3} passes, {1,3} and {0,1} fail; an empty array throws on arr[0].
    /// </summary>
    bool CheckConsecutive(int[] arr)
    {
        if(arr[0] != 1)
        {
            return false;
        }

        for(int i = 0; i < arr.Length - 1; i++)
        {
            if(arr[i + 1] - arr[i] != 1)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Linear scan; returns null when no id matches.
    /// </summary>
    Checkpoint FindCheckpoint(int id)
    {
        for(int i = 0; i < _checkpointIds.Length; i++)
        {         
            if(_checkpoints[i].Id == id)
            {
                return _checkpoints[i];
            }
        }

        return null;
    }
}
