// Stand-in for the Unity engine: the platform side (Application, PlayerPrefs kept in a file,
// Debug to the console, and AndroidJavaClass / AndroidJavaObject that answer defaults).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        // Set by the host: the editor and no network by default (Engine.Reset restores them).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;

        // As Unity does, the scripts get OnApplicationQuit before the app ends; a second Quit does nothing.
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }

        internal static void Clear()
        {
            platform = RuntimePlatform.WindowsEditor;
            internetReachability = NetworkReachability.NotReachable;
        }
    }

    // Kept in a text file (one "kind<TAB>key<TAB>value" a line, escaped), loaded when first used.
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.prefs";
        static Dictionary<string, object> data;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return data;
                foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), value = Unescape(parts[2]);
                    if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) data[key] = i;
                    else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) data[key] = f;
                    else if (parts[0] == "s") data[key] = value;
                }
                return data;
            }
        }

        internal static void Reload() { data = null; }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);

        /// <summary>
        /// Save is the only code in this class that writes the file; Unity also writes PlayerPrefs
        /// on its own when the application quits.
        /// </summary>
        public static void Save()
        {
            var sb = new StringBuilder();
            var keys = new List<string>(Data.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string key in keys)
            {
                object v = data[key];
                string kind = v is int ? "i" : v is float ? "f" : "s";
                string text = v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Text(message));
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    // Java is not here: every call answers a default.
    public class AndroidJavaObject
    {
        protected readonly string className;

        protected AndroidJavaObject(string className) { this.className = className; }

        static T Answer<T>(string what)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(what);
            return default;
        }

        public void CallStatic(string methodName, params object[] args) { }
        /// <summary>
        /// For an AndroidJavaObject type this answers a new object named className.fieldName, so
        /// calls chained on it do nothing instead of hitting null; Unity reads the Java field.
        /// </summary>
        public T GetStatic<T>(string fieldName) { return Answer<T>($"{className}.{fieldName}"); }
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
