// Stand-in for the Unity engine's value types and services that src/ calls: colours, screen,
// application, log, random, WaitForSeconds, and the Animation, GUIText and Sprite components.
using System;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color blue { get { return new Color(0f, 0f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        static byte ToByte(float v) { return (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f); }

        /// <summary>
        /// This stub prints the colour as Color32 bytes, for example RGBA(255, 0, 0, 255), while
        /// Unity prints the float channels, as RGBA(1.000, 0.000, 0.000, 1.000).
        /// </summary>
        public override string ToString() { return ((Color32)this).ToString(); }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

        public override string ToString() { return string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a); }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        /// <summary>The monitor's resolution: a setting of the player, 1920x1080 by default.</summary>
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
        public static int width { get; private set; }
        public static int height { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen argument is ignored here, while Unity also switches the window
            // between fullscreen and windowed.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static void Quit() { Engine.quitRequested = true; }

        /// <summary>
        /// No browser is opened in this stub; the URL is only logged.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        public static float value { get { return (float)generator.NextDouble(); } }

        public static int Range(int min, int max) { return generator.Next(min, max); }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class UnityException : Exception
    {
        public UnityException() { }

        public UnityException(string message) : base(message) { }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Sprite : Object { }

    public class GUIText : Component
    {
        public string text = "";
    }

    /// <summary>No clips are played here; it records that one was started.</summary>
    public class Animation : Component
    {
        public bool isPlaying;

        public bool Play() { return isPlaying = true; }

        public void PlayQueued(string animation) { isPlaying = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
