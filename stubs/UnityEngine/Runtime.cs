// Stand-ins for Time, Application, Screen, Input, KeyCode and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Simulated time: each frame is 1/60 s, scaled by timeScale.</summary>
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get { return Engine.FrameCount; } }

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = unscaledDeltaTime = time = 0;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static int targetFrameRate = 60;

        /// <summary>Where PlayerPrefs is kept: $GAME_DATA_PATH, else a folder under the user's data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "cat-restaurant");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>The phone reports a network; a test may take it away.</summary>
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Set by Quit: the host stops.</summary>
        public static bool isQuitting { get; internal set; }

        /// <summary>The phone stand-in opens the address.</summary>
        public static void OpenURL(string url) { PhoneStandIn.OpenURL(url); }

        public static void Quit() { isQuitting = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size here is fixed. Unity reads it from the display and exposes it as
        /// read-only properties.
        /// </summary>
        public static int width = 640;
        public static int height = 1136;
    }

    public enum KeyCode
    {
        None,
        Escape,
    }

    /// <summary>What the host's commands set for the current frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        /// <summary>A key pressed and released in the coming frame.</summary>
        public static void PressKey(KeyCode key)
        {
            s_KeysUp.Add(key);
        }

        internal static void EndFrame()
        {
            s_KeysUp.Clear();
        }
    }

    /// <summary>Saved to PlayerPrefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_Values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return s_Values;
            }
        }

        internal static void Reload() { s_Values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

        /// <summary>
        /// Changes stay only in memory until Save writes the whole dictionary. Unity also writes
        /// PlayerPrefs when the application quits, but Quit here only sets isQuitting.
        /// </summary>
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }
    }
}
