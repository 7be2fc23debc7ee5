using UnityEngine;

public class SocksDefeatedCondition : MonoBehaviour
{
    /// <summary>
    /// Sized by the level; SpawnSocks fills it from index 1. Empty and destroyed slots are skipped.
    /// </summary>
    public Sock[] socks = new Sock[0];

    /// <summary>
    /// True when every sock still there is lit at the same time; those socks are then killed.
    /// </summary>
    public bool IsMet()
    {
        for (int i = 0; i < socks.Length; i++)
        {
            if (socks[i] != null && !socks[i].IsHit)
            {
                return false;
            }
        }

        for (int i = 0; i < socks.Length; i++)
        {
            if (socks[i] != null)
            {
                socks[i].Kill();
            }
        }

        return true;
    }
}
