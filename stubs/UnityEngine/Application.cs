// Stand-in for UnityEngine.Application (Unity is not here): the loaded level; LoadLevel and Quit are requests to the host.
namespace UnityEngine
{
    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        /// <summary>The host loads the level after the current frame (Engine.PendingLevel).</summary>
        public static void LoadLevel(int index) { Engine.PendingLevel = index; }

        public static void Quit() { Engine.QuitRequested = true; }
    }
}
