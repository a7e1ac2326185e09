// Stand-in for the Unity engine (UI/Events/Input): Input as fed by the player; the first touch also drives the mouse, as on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Only these key codes exist here, with the same numbers as in Unity; any other Unity key
    /// cannot be named.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, Alpha0 = 48, A = 97, B = 98, C = 99, D = 100, F = 102, K = 107, L = 108, O = 111, P = 112, S = 115 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly bool[] buttonHeld = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3];
        static Vector2 mouseDelta;
        static float scroll;

        static Input() { PlayerLoop.FrameEnd += NextFrame; }

        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) => buttonHeld[button];
        public static bool GetMouseButtonDown(int button) => buttonDown[button];
        public static bool GetMouseButtonUp(int button) => buttonUp[button];

        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index) => touchList[index];

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        // Mouse axes are the pointer's movement this frame times Unity's default sensitivity 0.1.
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return mouseDelta.x * 0.1f;
                case "Mouse Y": return mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return scroll;
                // Any axis name not matched above gives 0 here, Horizontal and Vertical included.
                // Unity throws an ArgumentException for an axis not set up in its input settings,
                // and by default moves Horizontal and Vertical with the keys.
                default: return 0f;
            }
        }

        public static LocationService location { get; } = new LocationService();
        public static Compass compass { get; } = new Compass();
        public static Gyroscope gyro { get; } = new Gyroscope();

        // --- fed by the player ---

        public static void FeedMousePosition(float x, float y)
        {
            var p = new Vector2(x, y);
            mouseDelta += p - (Vector2)mousePosition;
            mousePosition = new Vector3(x, y, 0f);
        }

        public static void FeedMouseButton(int button, bool pressed)
        {
            if (buttonHeld[button] == pressed) return;
            buttonHeld[button] = pressed;
            if (pressed) buttonDown[button] = true; else buttonUp[button] = true;
        }

        public static void FeedScroll(float delta) => scroll += delta;

        // The phone turned to face this heading (degrees from north).
        public static void FeedHeading(float degrees) => compass.trueHeading = compass.magneticHeading = degrees;

        // A key pressed this frame: down and held now, up on the next frame.
        public static void FeedKey(KeyCode key)
        {
            keysDown.Add(key);
            keysHeld.Add(key);
        }

        public static void FeedTouch(int fingerId, TouchPhase phase, float x, float y)
        {
            var p = new Vector2(x, y);
            int i = touchList.FindIndex(t => t.fingerId == fingerId);
            if (phase == TouchPhase.Began || i < 0)
            {
                if (i >= 0) touchList.RemoveAt(i);
                touchList.Add(new Touch { fingerId = fingerId, position = p, phase = TouchPhase.Began });
            }
            else
            {
                Touch t = touchList[i];
                t.deltaPosition += p - t.position;
                t.position = p;
                if (t.phase != TouchPhase.Began || phase != TouchPhase.Moved) t.phase = phase;
                touchList[i] = t;
            }
            if (touchList.Count > 0 && touchList[0].fingerId == fingerId)
            {
                FeedMousePosition(x, y);
                FeedMouseButton(0, phase != TouchPhase.Ended && phase != TouchPhase.Canceled);
            }
        }

        // Runs after each frame: one-frame states end, ended touches go, the others become Stationary.
        public static void NextFrame()
        {
            keysUp.Clear();
            keysUp.UnionWith(keysHeld);
            keysHeld.Clear();
            keysDown.Clear();
            for (int b = 0; b < 3; b++) buttonDown[b] = buttonUp[b] = false;
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++)
                touchList[i] = new Touch { fingerId = touchList[i].fingerId, position = touchList[i].position, phase = TouchPhase.Stationary };
            mouseDelta = Vector2.zero;
            scroll = 0f;
        }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude { get; }
        public float longitude { get; }
    }

    // The phone has no location permission: starting the service fails and no fix ever comes.
    public class LocationService
    {
        public bool isEnabledByUser => false;
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData => default;
        public void Start() => status = LocationServiceStatus.Failed;
        public void Stop() => status = LocationServiceStatus.Stopped;
    }

    public class Compass
    {
        public bool enabled { get; set; }
        public float trueHeading { get; internal set; }
        public float magneticHeading { get; internal set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        /// <summary>
        /// The attitude is fixed at identity here, whatever the enabled flag or the heading fed in;
        /// Unity reports the device's measured orientation.
        /// </summary>
        public Quaternion attitude => Quaternion.identity;
    }
}
