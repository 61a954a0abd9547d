// Stand-in for Unity's Screen, Resolution, QualitySettings and Cursor (UnityEngine): display settings, headless.
namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }

        public RefreshRate refreshRateRatio { get; set; }
    }

    public static class Screen
    {
        static RefreshRate s_Rate = new RefreshRate { numerator = 60, denominator = 1 };

        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRateRatio = s_Rate }; } }

        /// <summary>
        /// The size changes at once and fullscreen is ignored; Unity switches after the current
        /// frame ends and also applies the window mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, RefreshRate preferredRefreshRate)
        {
            SetResolution(width, height, true);
            s_Rate = preferredRefreshRate;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
