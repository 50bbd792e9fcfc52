// Stand-in for the engine's Input, Time and Screen: the host sets the pointer, buttons and tilt before a frame.
namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static bool wasHeld;
        public static bool mouseHeld;
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && wasHeld; }
    }

    public static class Time
    {
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Screen
    {
        public static int height { get; set; } = 960;
    }
}
