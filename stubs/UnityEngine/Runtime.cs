// Stand-in for the Unity engine: time, rendering data, settings, logging, gizmos and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 in this stub, so every frame has the same length; Unity measures each
        /// frame's real time.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    // A blank placeholder for art: only its name
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Animator : Component
    {
        string state;

        /// <summary>
        /// This stub only stores the state name; Unity's Play starts that animation state.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
    }

    /// <summary>
    /// An orthographic camera of size 5: the screen's height shows ten world units.
    /// </summary>
    public class Camera : Component
    {
        const float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                GameObject tagged = GameObject.FindGameObjectWithTag("MainCamera");
                return tagged == null ? null : tagged.GetComponent<Camera>();
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Resolution screen = Screen.currentResolution;
            float pixelsPerUnit = screen.height / (2f * orthographicSize);
            Vector3 offset = position - transform.position;
            return new Vector3(screen.width / 2f + offset.x * pixelsPerUnit, screen.height / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static Resolution currentResolution { get; private set; } = Mode(1920, 1080);
        public static bool fullScreen = true;

        public static Resolution[] resolutions { get { return new[] { Mode(1280, 720), Mode(1600, 900), Mode(1920, 1080) }; } }

        static Resolution Mode(int width, int height) { return new Resolution { width = width, height = height, refreshRate = 60 }; }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        static int level = 2;

        public static string[] names { get { return new[] { "Low", "Medium", "High" }; } }

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only in this stub, so values are lost when the process ends; Unity saves
        /// them.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) { ints[key] = value; }
        public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int value) ? value : defaultValue; }
    }

    public static class Application
    {
        /// <summary>
        /// Always true in this stub; in Unity it is false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>
    /// The editor's view of a selected object: each shape drawn is written out with its colour.
    /// </summary>
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius) { Console.WriteLine($"wire sphere at {center} radius {radius:0.##} {color}"); }
        public static void DrawWireCube(Vector3 center, Vector3 size) { Console.WriteLine($"wire cube at {center} size {size} {color}"); }
        public static void DrawCube(Vector3 center, Vector3 size) { Console.WriteLine($"cube at {center} size {size} {color}"); }
        public static void DrawLine(Vector3 from, Vector3 to) { Console.WriteLine($"line from {from} to {to} {color}"); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loaded at the end of the frame
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}
