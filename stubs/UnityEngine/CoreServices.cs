// Stand-in for the Unity engine (not the engine itself): time, input, console, gizmos, platform, screen,
// orthographic cameras and scene loading. Values the host feeds are set through EngineHost (Host.cs).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>A fixed step of 1/60 s; the host steps frames, nothing waits on the real clock.</summary>
        public static float deltaTime => 1f / 60f;
        public static float time => (float)EngineHost.time;
    }

    public static class Input
    {
        internal static readonly HashSet<int> buttonsDown = new HashSet<int>();
        internal static readonly HashSet<string> keysDown = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Screen pixels, origin at the bottom left.</summary>
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
        public static bool GetKeyDown(string name) => keysDown.Contains(name);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
    }

    public static class Debug
    {
        internal static void Write(string line)
        {
            System.Console.WriteLine(line);
            EngineHost.Log.Add(line);
        }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        /// <summary>Drawn in the editor only: nothing here.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera on an active game object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in EngineHost.components)
                    if (c is Camera cam && !cam.destroyed && cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        // Orthographic mapping: the screen's height spans 2 * orthographicSize world units around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float k = orthographicSize / (Screen.height / 2f);
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            float k = (Screen.height / 2f) / orthographicSize;
            return new Vector3((w.x - c.x) * k + Screen.width / 2f, (w.y - c.y) * k + Screen.height / 2f, w.z - c.z);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene last asked for; nothing is loaded.</summary>
        public static string LastLoadedScene { get; internal set; }

        public static void LoadScene(string sceneName)
        {
            LastLoadedScene = sceneName;
            Debug.Log("LoadScene: " + sceneName);
        }
    }
}
