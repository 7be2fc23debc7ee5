/*
 * Holds the Fear's facing side (RIGHT at first) and scared flag (true at first); Instance searches
 * the scene whenever it has no instance yet and gives null if there is none.
 */
using UnityEngine;

public class TheFear : MonoBehaviour
{
    public enum SideFacing
    {
        LEFT,
        RIGHT
    }

    static TheFear _instance;

    SideFacing _side = SideFacing.RIGHT;
    bool _scared = true;

    public static TheFear Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(TheFear)) as TheFear;
            }

            return _instance;
        }
    }

    public SideFacing Side
    {
        get { return _side; }
        set { _side = value; }
    }

    public bool Scared
    {
        get { return _scared; }
        set { _scared = value; }
    }
}
