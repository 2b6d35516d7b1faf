// Part of the Unity engine stand-in: value types, assets, yield instructions and the static services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running routine: the stack of nested IEnumerators and when it resumes.</summary>
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double resumeAt;
        internal long resumeFrame;
    }

    public class AsyncOperation : YieldInstruction { }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, WindowsEditor, Android }

    public enum CursorMode { Auto }

    public static class Application
    {
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameMain");

        /// <summary>
        /// Only prints the address and opens nothing, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => EngineLoop.Print("[OpenURL] " + url);

        public static void Quit()
        {
            // Only prints and sets a flag, so OnApplicationQuit is not sent, unlike Unity, where
            // quitting calls it on the scene's behaviours.
            EngineLoop.Print("[Quit]");
            EngineLoop.quitRequested = true;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            // Loads nothing: it prints, and the returned operation has no progress or completion
            // state, unlike Unity.
            EngineLoop.Print("[LoadLevelAsync] " + index);
            return new AsyncOperation();
        }
    }

    public static class Cursor
    {
        /// <summary>
        /// Prints the texture name and leaves the cursor unchanged, unlike Unity.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) =>
            EngineLoop.Print("[SetCursor] " + texture?.name);
    }

    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Print("[Debug.Log] " + message);
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}
