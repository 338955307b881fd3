// Stand-in for UnityEngine's Debug, Application, Screen and Cursor (Unity is not rebuilt here).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        // The game's trace lines are not printed; errors and exceptions always are.
        public static void Log(object message) { }
        /// <summary>
        /// Warnings are dropped too; Unity prints them.
        /// </summary>
        public static void LogWarning(object message) { }
        public static void LogError(object message) { Engine.Log("Error: " + (message?.ToString() ?? "Null")); }
        public static void LogException(Exception exception) { Engine.Log("Exception: " + exception); }
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".orcoparc");
        public static string dataPath { get; } = Path.Combine(AppContext.BaseDirectory, "Assets");
        // The host always plays: there is no editor here.
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Only sets a flag; Unity closes the player itself.
        /// </summary>
        public static void Quit() { Engine.quitRequested = true; }
        public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
