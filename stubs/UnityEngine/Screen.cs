// Stand-in for UnityEngine.Screen and Resolution (Unity is not here): a 1024 x 768 screen with a few resolutions.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static bool fullScreen { get; set; }

        public static Resolution currentResolution => new Resolution { width = width, height = height };

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 800, height = 600 },
            new Resolution { width = 1024, height = 768 },
            new Resolution { width = 1280, height = 1024 },
        };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }

        /// <summary>Back to 1024 x 768, windowed (called by GUI.Reset).</summary>
        internal static void ResetState() => SetResolution(1024, 768, false);
    }
}
