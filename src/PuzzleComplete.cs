using UnityEngine;

/// <summary>
/// Begins when The Fear enters this trigger or on BeginPuzzle; is completed, once, when every
/// condition on this object is met, which makes this checkpoint safe and saves it so.
/// </summary>
public class PuzzleComplete : MonoBehaviour
{
    public bool completed;

    bool _begun;
    Checkpoint _checkpoint;
    SocksDefeatedCondition[] _conditions;

    void Start()
    {
        _checkpoint = GetComponent<Checkpoint>();
        _conditions = GetComponents<SocksDefeatedCondition>();
    }

    public void BeginPuzzle()
    {
        _begun = true;
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject == TheFear.Instance.gameObject)
        {
            BeginPuzzle();
        }
    }

    void Update()
    {
        if (!_begun || completed)
        {
            return;
        }

        for (int i = 0; i < _conditions.Length; i++)
        {
            if (!_conditions[i].IsMet())
            {
                return;
            }
        }

        completed = true;
        _checkpoint.Safe = true;

        PlayerPrefs.SetString("lastCheckpointSafe", "true");
        if (!PlayerPrefs.GetString("noSave").Equals("true"))
        {
            PlayerPrefs.SetString("CONTINUE_lastCheckpointSafe", "true");
        }
    }
}
