// Stand-in for the Unity engine: the platform side (Application, PlayerPrefs kept in a file,
// Debug to the console, and AndroidJavaClass / AndroidJavaObject that record their calls).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        // Set by the host: the editor and no network by default (Engine.Reset restores them).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
        public static bool isEditor => platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor;

        // Recording: every url opened.
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void Quit() => Engine.QuitRequested = true;
        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Debug.Log("OpenURL " + url);
        }

        internal static void Clear()
        {
            platform = RuntimePlatform.WindowsEditor;
            internetReachability = NetworkReachability.NotReachable;
            OpenedURLs.Clear();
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
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();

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
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
        static string Text(object message) => message == null ? "Null" : message.ToString();
    }

    // Java is not here: every call is recorded in AndroidJavaObject.Calls and answers a default.
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Calls.Add($"new {className}({Args(args)})");
        }
        protected AndroidJavaObject(string className, bool record) { this.className = className; }

        static string Args(object[] args) => args == null ? "" : string.Join(", ", Array.ConvertAll(args, a => a?.ToString() ?? "null"));
        static T Answer<T>(string what)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(what, false);
            return default;
        }

        public void Call(string methodName, params object[] args) => Calls.Add($"{className}.{methodName}({Args(args)})");
        public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return Answer<T>($"{className}.{methodName}()"); }
        public void CallStatic(string methodName, params object[] args) => Calls.Add($"{className}.{methodName}({Args(args)})");
        public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return Answer<T>($"{className}.{methodName}()"); }
        public T Get<T>(string fieldName) { Calls.Add($"{className}.{fieldName}"); return Answer<T>($"{className}.{fieldName}"); }
        public void Set<T>(string fieldName, T value) => Calls.Add($"{className}.{fieldName} = {value}");
        public T GetStatic<T>(string fieldName) { Calls.Add($"{className}.{fieldName}"); return Answer<T>($"{className}.{fieldName}"); }
        public void SetStatic<T>(string fieldName, T value) => Calls.Add($"{className}.{fieldName} = {value}");
        public void Dispose() { }
        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { }
    }
}
