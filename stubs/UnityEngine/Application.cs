// Stand-in for the Unity engine's Application: loading the levels the host registered, and the player's state.
namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";

        // False (a player build) unless the host sets it.
        public static bool isEditor { get; set; }

        public static void LoadLevel(string name)
        {
            LoadLevel(Engine.levels.FindIndex(level => level.Key == name), name);
        }

        public static void LoadLevel(int index)
        {
            LoadLevel(index, index.ToString());
        }

        // During a frame the level loads at the frame's end; from the host, at once.
        private static void LoadLevel(int index, string name)
        {
            if (index < 0 || index >= Engine.levels.Count)
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (Engine.inFrame) Engine.pendingLevel = index;
            else Engine.Load(index);
        }
    }
}
