// Stand-in for UnityEngine's Screen, Resolution, Cursor, QualitySettings and legacy Input (Unity engine): plain static state, 1920x1080 by default.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static readonly Resolution Desktop = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        private static FullScreenMode _mode = FullScreenMode.FullScreenWindow;

        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        // The monitor's mode, which a windowed resolution change leaves as it is.
        public static Resolution currentResolution => Desktop;

        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            Desktop,
        };

        public static FullScreenMode fullScreenMode
        {
            get => _mode;
            set => _mode = value;
        }

        public static bool fullScreen
        {
            get => _mode != FullScreenMode.Windowed;
            set => _mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
            _mode = fullscreenMode;
        }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;
        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    // Legacy input: the same mouse as the Input System's Mouse.current (screen pixels), which the input feed moves.
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get
            {
                Vector2 p = UnityEngine.InputSystem.Mouse.current.position.ReadValue();
                return new Vector3(p.x, p.y, 0f);
            }
        }
    }
}
