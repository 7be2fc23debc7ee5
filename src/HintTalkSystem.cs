using UnityEngine;

/// <summary>
/// The checkpoint's hint lines; Checkpoint only asks whether there are any.
/// </summary>
public class HintTalkSystem : MonoBehaviour
{
    public string[] _hints = new string[0];
}
