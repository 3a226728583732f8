// Stand-in for the Unity engine: time, screen, input, saved values and the application, as the game's scripts call them.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>
        /// A fixed 1/60 s per frame times timeScale, where Unity measures the real frame time.
        /// </summary>
        public static float deltaTime { get { return timeScale / 60f; } }
    }

    public static class Screen
    {
        public static int sleepTimeout;

        /// <summary>
        /// Fixed at 800 by 480 here, while Unity reports the real display.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 480; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static readonly Dictionary<string, int> values = File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            int value;
            values.TryGetValue(key, out value);
            return value;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void Save()
        {
            File.WriteAllLines(FileName, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Device.Print("vibrate");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Device.Print("log: " + message);
        }
    }

    public enum SystemLanguage { English, Russian }

    public static class Application
    {
        public static int levelCount { get { return Device.Levels.Count; } }

        public static SystemLanguage systemLanguage
        {
            // Any UI culture other than Russian reports English here, while Unity tells many more
            // languages apart.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }

        public static void LoadLevel(int index)
        {
            Device.NextLevel = index;
        }

        public static void Quit()
        {
            Device.Quitting = true;
            Device.Print("quit");
        }
    }

    public enum KeyCode { Space, A, Q, W, LeftControl, F1, F2 }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        internal static KeyCode[] keys = new KeyCode[0];
        internal static KeyCode[] lastKeys = new KeyCode[0];
        internal static Vector2? mouse;
        internal static bool click;

        public static Touch[] touches { get; internal set; } = new Touch[0];

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !lastKeys.Contains(key);
        }
    }
}
