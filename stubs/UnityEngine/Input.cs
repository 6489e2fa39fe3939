// Stand-in for the engine's Input and the device it reads: keys, mouse, touches, axes, the
// location service and the compass. The host feeds each frame's input; nothing is read from a
// real device.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Advance makes the next frame queued by Feed current, or an empty one when none waits, and
    /// every query below reads only that current frame.
    /// </summary>
    public enum KeyCode { None, Escape, Return, Space, LeftArrow, RightArrow, UpArrow, DownArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude, longitude, altitude, horizontalAccuracy;
        public double timestamp;
    }

    public class LocationService
    {
        bool started;
        internal bool hasFix;
        public bool isEnabledByUser => hasFix;
        public LocationServiceStatus status => !started ? LocationServiceStatus.Stopped : hasFix ? LocationServiceStatus.Running : LocationServiceStatus.Initializing;
        public LocationInfo lastData { get; internal set; }
        public void Start() => started = true;
        public void Stop() => started = false;
    }

    public class Compass
    {
        public float trueHeading;
    }

    public static class Input
    {
        class Frame
        {
            public Touch[] touches = new Touch[0];
            public bool mouseDown;
            public Vector3 mousePosition;
            public KeyCode[] keys = new KeyCode[0];
        }

        static readonly Queue<Frame> Queued = new Queue<Frame>();
        static Frame current = new Frame();
        static Vector3 lastMouse;

        public static LocationService location { get; } = new LocationService();
        public static Compass compass { get; } = new Compass();

        /// <summary>The host queues one frame of input: touches, a mouse press at a point, keys held.</summary>
        public static void Feed(Touch[] touches = null, Vector3? mouseDown = null, params KeyCode[] keys)
        {
            var f = new Frame { touches = touches ?? new Touch[0], keys = keys };
            if (mouseDown.HasValue) { f.mouseDown = true; f.mousePosition = mouseDown.Value; }
            Queued.Enqueue(f);
        }

        /// <summary>The host gives the device a location fix (and its time, seconds since 1970).</summary>
        public static void SetLocation(float latitude, float longitude, double timestamp)
        {
            location.hasFix = true;
            location.lastData = new LocationInfo { latitude = latitude, longitude = longitude, horizontalAccuracy = 5, timestamp = timestamp };
        }

        internal static bool HasQueued => Queued.Count > 0;

        internal static void Advance()
        {
            current = Queued.Count > 0 ? Queued.Dequeue() : new Frame();
            if (current.mouseDown) lastMouse = current.mousePosition;
        }

        public static Touch[] touches => current.touches;
        public static Touch GetTouch(int index) => current.touches[index];
        public static Vector3 mousePosition => lastMouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && current.mouseDown;
        /// <summary>
        /// Unlike Unity, where GetKeyDown holds only on the frame a press begins, this is true on
        /// every fed frame that lists the key, just like GetKey.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => current.keys.Contains(key);
        public static bool GetKey(KeyCode key) => current.keys.Contains(key);

        /// <summary>
        /// Unlike Unity, which smooths its axes and throws on an unknown name, this gives -1, 0 or
        /// 1 at once from the arrow keys, and 0 for any other name.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
            if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
            return 0;
        }

        internal static void Reset()
        {
            Queued.Clear();
            current = new Frame();
            location.hasFix = false;
            location.Stop();
        }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static List<string> OpenedURLs { get; } = new List<string>();

        /// <summary>No browser here: the address is printed and kept.</summary>
        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            System.Console.WriteLine("Opening " + url);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 320;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => System.Environment.MachineName;
    }
}
