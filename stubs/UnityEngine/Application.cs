// Stand-in for the Unity engine's Application, Screen and Debug. The host sets the two folders;
// what would reach the operating system is printed; the log goes to Player.log in the
// persistent-data folder, as the engine's player log does, and errors to standard error too.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string streamingAssetsPath;
        public static string persistentDataPath;

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("Quit");
            EngineLoop.quit = true;
        }
    }

    public static class Screen
    {
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Console.WriteLine($"SetResolution {width}x{height} fullscreen={fullscreen}");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write("Log: " + message);
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
            Console.Error.WriteLine("Error: " + message);
        }

        private static void Write(string line)
        {
            if (string.IsNullOrEmpty(Application.persistentDataPath)) return;
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), line + Environment.NewLine);
        }
    }
}
