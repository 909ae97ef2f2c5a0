// Stand-in for the Unity engine (UnityEngine): time, log, input, application, GUI buttons, saves
// (PlayerPrefs in a file under the folder set by GAME_SAVE_DIR), yield instructions and small components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Simulation.Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Simulation.Write("WARNING: " + message); }
        public static void LogError(object message) { Simulation.Write("ERROR: " + message); }
    }

    public static class Input
    {
        /// <summary>True in the frame where the host pressed the phone's back key.</summary>
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && Simulation.backPressed; }
    }

    public static class Application
    {
        /// <summary>
        /// This is fixed to Android whatever the host runs on, whereas Unity reports the actual
        /// platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get { return PlayerPrefs.Folder; } }

        public static void OpenURL(string url)
        {
            Simulation.Write("[OpenURL] " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 720 by 1280, whereas Unity reports the current resolution.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class GUI
    {
        /// <summary>True when the host pressed the button with that text in this frame.</summary>
        public static bool Button(Rect position, string text) { return Simulation.guiPressed.Remove(text); }
    }

    /// <summary>Saves, kept in GAME_SAVE_DIR/prefs.txt (default ./save) so progress survives a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        public static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Environment.CurrentDirectory, "save") : dir;
            }
        }

        static string FilePath { get { return Path.Combine(Folder, "prefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return values;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] p = line.Split('\t');
                    if (p.Length < 3) continue;
                    string v = p[2].Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
                    values[p[0]] = p[1] == "I" ? int.Parse(v) : (object)v;
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once, whereas Unity only writes PlayerPrefs to
            // disk on Save or when the application quits.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "I" : "S") + "\t"
                + Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture).Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t")));
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

        /// <summary>Every save as "key = value" lines, sorted (the host's prefs command).</summary>
        public static string Dump()
        {
            return string.Join("\n", Values.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Key + " = " + kv.Value));
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class Animator : Behaviour
    {
        public string playing;
        public void Play(string stateName) { playing = stateName; }
        internal override string Describe() { return playing == null && enabled ? null : "anim=" + playing + (enabled ? "" : " (off)"); }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public void Play() { playing = true; }
        internal override string Describe() { return playing ? "playing" : null; }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }
}
