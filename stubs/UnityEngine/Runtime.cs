// Stand-in for UnityEngine's runtime services and assets: Time (follows FrameDriver), Input (what the example
// or a test sets), Debug (one line to standard output), Camera, RenderSettings, Light,
// Sprite, SpriteRenderer, AudioClip and Material.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return FrameDriver.time; } }
        public static float realtimeSinceStartup { get { return FrameDriver.time; } }
    }

    public static class Input
    {
        /// <summary>Set by the example or a test; back to false after each frame.</summary>
        public static bool anyKeyDown { get; set; }

        // Nothing moves a pointer here: it stays at the origin.
        public static Vector3 mousePosition { get; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }

        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
    }

    public sealed class Light : Behaviour
    {
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public class Material : Object
    {
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }
}
