// Stand-in for UnityEngine.PlayerPrefs: typed keys kept in <persistentDataPath>/playerprefs.txt, one
// `key=type:value` line each (type i, f or s; backslash, newline, carriage return and '=' escaped as
// \\ \n \r \q). The file is read on first use, and again whenever persistentDataPath points elsewhere,
// and written on each Set, Delete and Save. Written for this project from the game's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object s_Lock = new object();
        static string s_File;
        static Dictionary<string, object> s_Values = new Dictionary<string, object>();

        static string FilePath { get { return Application.persistentDataPath + "/playerprefs.txt"; } }

        // The values of the file persistentDataPath names now.
        static Dictionary<string, object> Values()
        {
            string file = FilePath;
            if (file != s_File)
            {
                s_File = file;
                s_Values = Read(file);
            }
            return s_Values;
        }

        static Dictionary<string, object> Read(string file)
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(file)) return values;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0 || line.Length < eq + 3 || line[eq + 2] != ':') continue;
                string key = Unescape(line.Substring(0, eq));
                string raw = Unescape(line.Substring(eq + 3));
                switch (line[eq + 1])
                {
                    case 'i': int i; if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) values[key] = i; break;
                    case 'f': float f; if (float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) values[key] = f; break;
                    case 's': values[key] = raw; break;
                }
            }
            return values;
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var pair in s_Values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(pair.Key)).Append('=').Append(type).Append(':').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(s_File, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\q");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
                char n = s[++i];
                sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n == 'q' ? '=' : n);
            }
            return sb.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock)
            {
                object v;
                return Values().TryGetValue(key, out v) && v is T t ? t : defaultValue;
            }
        }

        static void Set(string key, object value)
        {
            lock (s_Lock)
            {
                Values()[key] = value;
                Write();
            }
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key)
        {
            lock (s_Lock) return Values().ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                if (Values().Remove(key)) Write();
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                Values();
                Write();
            }
        }
    }
}
