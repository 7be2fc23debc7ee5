// Stand-in for the Unity engine's Screen: the screen size the host sets (1024 x 768 by default).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;

        internal static void Set(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
