// Stand-in for the Unity engine's GUI: draws nothing; a button reports the clicks the host makes on it
// during the next frame's GUI pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static readonly List<string> _clicks = new List<string>();

        // True once for each click the host made on a button with this text.
        public static bool Button(Rect position, string text)
        {
            return _clicks.Remove(text);
        }

        internal static void Click(string text)
        {
            _clicks.Add(text);
        }

        // Clicks last for one GUI pass.
        internal static void Clear()
        {
            _clicks.Clear();
        }
    }
}
