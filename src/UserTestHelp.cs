/*
 * Posts two persistent help lines through Util.Debug, removes them after 15 seconds, and posts a
 * lives counter every frame.
 */
using UnityEngine;
using System.Collections;

public class UserTestHelp : MonoBehaviour {

    private const string HELP_TEXT = "All the socks have turned into monsters. Use the light to clear the room";
    private const string HELP_TEXT2 = "You die when you have hit a sock three times!";

    private void Start()
    {
        Util.Debug.Persistent(HELP_TEXT, string.Empty);
        Util.Debug.Persistent(HELP_TEXT2, string.Empty);
        StartCoroutine(ClearPersistentsCoroutine());
    }

    private IEnumerator ClearPersistentsCoroutine()
    {
        yield return new WaitForSeconds(15f);
        ClearPersistent(HELP_TEXT);
        ClearPersistent(HELP_TEXT2);
    }

    private void ClearPersistent(string text)
    {
        // The scan keeps the last matching index, so only one copy is removed; if there is no
        // match, nothing is removed.
        int i = -1;
        for (int j = 0; j < Util.Debug.DebugLinesPersistent.Count; j++)
        {
            if (Util.Debug.DebugLinesPersistent[j].line.Equals(text))
            {
                i = j;
            }
        }

        if (i != -1)
        {
            Util.Debug.DebugLinesPersistent.RemoveAt(i);
        }
    }

	void Update () 
    {
        // The subtraction happens before the string is joined: with one hit this shows "2/3".
        Util.Debug.Persistent("Lives left: ", 3-Character.Instance.NumberOfHits + "/3");
	}
}
