// Stand-in for the engine: Time, Random, Debug, Input, Application, Screen, SystemInfo, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // The clock the host steps: a fixed step per frame, so runs repeat exactly.
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This follows the stepped game clock, whereas in Unity it is read from the real clock and
        /// keeps advancing regardless of game time.
        /// </summary>
        public static float realtimeSinceStartup => time;
        public static int frameCount { get; internal set; }
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed 0 gives the same sequence on every run, whereas Unity seeds its generator
        /// differently at each start.
        /// </summary>
        internal static System.Random _rng = new System.Random(0);

        // The maximum is included.
        public static float Range(float min, float max)
        {
            return min + (float)(_rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)) * (max - min);
        }

        // The maximum is excluded.
        public static int Range(int min, int max)
        {
            return max <= min ? min : _rng.Next(min, max);
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message, "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, "");
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception, exception.StackTrace ?? "");
        }

        // The message with its level (an exception with its stack), and to Application.logMessageReceived.
        static void Write(LogType type, object message, string stackTrace)
        {
            Console.WriteLine("[" + type + "] " + message);
            Application.Logged(message + "", stackTrace, type);
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    // What the host feeds in; "down" and "up" hold for one frame.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>(), _keysUp = new HashSet<KeyCode>();
        internal static readonly bool[] _buttons = new bool[3], _buttonsDown = new bool[3], _buttonsUp = new bool[3];

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButton(int button) => _buttons[button];
        public static bool GetMouseButtonDown(int button) => _buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => _buttonsUp[button];
        public static bool GetKey(KeyCode key) => _keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);

        internal static void EndFrame()
        {
            _keysDown.Clear();
            _keysUp.Clear();
            Array.Clear(_buttonsDown);
            Array.Clear(_buttonsUp);
        }

        internal static void Clear()
        {
            EndFrame();
            _keys.Clear();
            Array.Clear(_buttons);
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Logged(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static string dataPath => EngineHost.DataPath;
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }

        // No browser: the URL is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => EngineHost.DeviceId;
    }

    // Kept in a file under the persistent data path, written on each change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                _values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return _values;
            }
        }

        internal static void Reload()
        {
            _values = null;
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            // Ints are stored as text, so a string saved under the key that parses as a whole
            // number is read back as an int, whereas Unity gives the default when the key holds a
            // string.
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value.ToString());

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) => Set(key, value);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in Values)
            {
                lines.Add(kv.Key + "\t" + kv.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }
    }
}
