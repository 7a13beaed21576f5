// Stand-in for the game engine's input, time, screen, application and physics services: not the
// engine. The host feeds the input; the frame loop turns it into the engine's per-frame state and
// GUI events. Physics knows only sphere colliders and the plain top-down view of Camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8
    }

    public class Event
    {
        public static Event current { get; set; }

        public EventType type { get; set; }
        public int button { get; set; }
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public KeyCode keyCode { get; set; }
    }

    public static class Input
    {
        private static readonly bool[] Held = new bool[3];
        private static readonly bool[] WasHeld = new bool[3];
        private static readonly bool[] NextHeld = new bool[3];
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> NextKeys = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static Vector3 _mouse;
        private static Vector3 _nextMouse;
        private static float _nextScroll;
        private static Touch[] _touches = new Touch[0];
        private static Vector2[] _nextTouches = new Vector2[0];

        public static Vector3 mousePosition
        {
            get { return _mouse; }
        }

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return Held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Held[button] && !WasHeld[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !Held[button] && WasHeld[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }

        /// <summary>"Mouse X" and "Mouse Y" are the frame's pointer movement times 0.1.</summary>
        public static float GetAxis(string axisName)
        {
            float value;
            // An axis name that is not set up gives 0 here, where Unity throws an
            // ArgumentException. Before the first BeginFrame even the mouse axes read 0.
            Axes.TryGetValue(axisName, out value);
            return value;
        }

        // The host's side: what the next frame sees.

        public static void FeedMouse(Vector2 position)
        {
            _nextMouse = position;
        }

        public static void FeedButton(int button, bool held)
        {
            NextHeld[button] = held;
        }

        public static void FeedKey(KeyCode key)
        {
            NextKeys.Add(key);
        }

        public static void FeedScroll(float amount)
        {
            _nextScroll = amount;
        }

        /// <summary>The fingers held in the next frame, by position; none lifts them all.</summary>
        public static void FeedTouches(params Vector2[] positions)
        {
            _nextTouches = positions;
        }

        internal static Vector2 GuiPosition
        {
            get { return new Vector2(_mouse.x, Screen.height - _mouse.y); }
        }

        internal static List<Event> BeginFrame()
        {
            var events = new List<Event>();
            var delta = _nextMouse - _mouse;
            _mouse = _nextMouse;
            Axes["Mouse X"] = delta.x * 0.1f;
            Axes["Mouse Y"] = delta.y * 0.1f;
            Axes["Mouse ScrollWheel"] = _nextScroll;
            _nextScroll = 0;
            for (var b = 0; b < 3; b++)
            {
                WasHeld[b] = Held[b];
                Held[b] = NextHeld[b];
                if (Held[b] && !WasHeld[b])
                {
                    events.Add(new Event { type = EventType.MouseDown, button = b, mousePosition = GuiPosition });
                }
                else if (!Held[b] && WasHeld[b])
                {
                    events.Add(new Event { type = EventType.MouseUp, button = b, mousePosition = GuiPosition });
                }
                else if (Held[b] && delta.magnitude > 0)
                {
                    events.Add(new Event { type = EventType.MouseDrag, button = b, mousePosition = GuiPosition, delta = new Vector2(delta.x, -delta.y) });
                }
            }
            if (Axes["Mouse ScrollWheel"] != 0)
            {
                events.Add(new Event { type = EventType.ScrollWheel, mousePosition = GuiPosition, delta = new Vector2(0, -3 * Axes["Mouse ScrollWheel"]) });
            }
            KeysDown.Clear();
            foreach (var key in NextKeys)
            {
                KeysDown.Add(key);
                events.Add(new Event { type = EventType.KeyDown, keyCode = key, mousePosition = GuiPosition });
            }
            NextKeys.Clear();
            var previous = _touches;
            // Fingers are matched by array position, so fingerId is that index. A finger already
            // down is Moved even when it stays still, where Unity reports Stationary, and a lifted
            // finger simply drops out with no Ended or Canceled phase.
            _touches = _nextTouches.Select((p, i) => new Touch
            {
                fingerId = i,
                position = p,
                deltaPosition = i < previous.Length ? p - previous[i].position : Vector2.zero,
                phase = i < previous.Length ? TouchPhase.Moved : TouchPhase.Began
            }).ToArray();
            return events;
        }

        internal static void EndFrame()
        {
            for (var b = 0; b < 3; b++)
            {
                WasHeld[b] = Held[b];
            }
            KeysDown.Clear();
        }

        internal static void Clear()
        {
            for (var b = 0; b < 3; b++)
            {
                Held[b] = WasHeld[b] = NextHeld[b] = false;
            }
            NextKeys.Clear();
            _nextTouches = new Vector2[0];
            _touches = new Touch[0];
            _nextScroll = 0;
        }
    }

    public static class Time
    {
        internal static float Now;
        internal static float FrameStep = 0.05f;

        public static float time
        {
            get { return Now; }
        }

        public static float deltaTime
        {
            // This is a fixed step that the host sets, not the measured length of the last frame
            // as in Unity.
            get { return FrameStep; }
        }
    }

    public static class Screen
    {
        internal static int Width = 1280;
        internal static int Height = 720;
        internal static float Dpi;

        public static int width
        {
            get { return Width; }
        }

        public static int height
        {
            get { return Height; }
        }

        public static float dpi
        {
            get { return Dpi; }
        }
    }

    public static class Application
    {
        private static string _persistentDataPath;

        /// <summary>
        /// The folder that the setting GAME_DATA_PATH names, by default one under the user's home;
        /// made on first use.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "phantom-board-game");
                    Directory.CreateDirectory(_persistentDataPath);
                }
                return _persistentDataPath;
            }
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        public static void LoadLevel(int index)
        {
            Engine.LoadScene(index);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Messages go to standard error with a plain prefix, not to the Unity console, and
            // carry no stack trace or context object.
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, TextAsset> Files = new Dictionary<string, TextAsset>();

        /// <summary>
        /// The asset that the host registered under the path; else, for text, the file
        /// Resources/path.txt beside the program, as the engine reads its Resources folders.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var asset = Engine.LoadResource(path) as T;
            if (asset != null || !typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return asset;
            }
            TextAsset text;
            if (!Files.TryGetValue(path, out text))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                text = File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
                Files[path] = text;
            }
            return text as T;
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public static class Physics
    {
        /// <summary>The nearest sphere collider that the ray passes through.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            var best = float.MaxValue;
            foreach (var sphere in Engine.ActiveComponents<SphereCollider>().Where(s => s.enabled))
            {
                var scale = sphere.transform.lossyScale;
                var radius = sphere.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
                var toCentre = sphere.transform.position - ray.origin;
                var along = Vector3.Dot(toCentre, ray.direction);
                var miss2 = toCentre.sqrMagnitude - along * along;
                if (along < 0 || miss2 > radius * radius)
                {
                    continue;
                }
                // A ray starting inside a sphere whose centre lies ahead still hits it, at a
                // negative distance, whereas Unity does not report colliders that contain the
                // ray's origin. No layer mask, length limit or surface normal is handled.
                var distance = along - Mathf.Sqrt(radius * radius - miss2);
                if (distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { collider = sphere, distance = distance, point = ray.origin + ray.direction * distance };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.ActiveComponents<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        /// <summary>A plain top-down view: screen (x, y) looks straight down on world (x, z).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            // Unlike Unity, this ignores the camera's transform, its orthographic flag and
            // orthographicSize. One pixel is one world unit, so screen (3, 4) gives a ray straight
            // down from (3, 10000, 4).
            return new Ray(new Vector3(position.x, 10000f, position.y), Vector3.down);
        }
    }
}
