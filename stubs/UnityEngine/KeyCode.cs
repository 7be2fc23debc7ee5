// Stand-in for the Unity engine's KeyCode: the keyboard keys the host can press (Unity's numbers).
namespace UnityEngine
{
    public enum KeyCode
    {
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}
