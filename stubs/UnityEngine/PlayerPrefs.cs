// Stand-in for Unity's UnityEngine: PlayerPrefs, in memory or in a file the host names.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine;

public static class PlayerPrefs
{
    static Dictionary<string, object> store = new();
    static string file;

    // One JSON array per line: [key, "i"|"f"|"s", value as invariant text].
    public static void UseFile(string path)
    {
        file = path;
        store = new();
        if (!File.Exists(path)) return;
        foreach (var line in File.ReadAllLines(path))
        {
            if (line.Length == 0) continue;
            var a = JsonSerializer.Deserialize<string[]>(line);
            store[a[0]] = a[1] == "i" ? int.Parse(a[2], CultureInfo.InvariantCulture)
                : a[1] == "f" ? float.Parse(a[2], CultureInfo.InvariantCulture) : a[2];
        }
    }

    public static void Save()
    {
        // Without UseFile, Save writes nothing and the values live only in memory, unlike Unity,
        // which writes them to disk.
        if (file is null) return;
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
        File.WriteAllLines(file, store.Select(kv => JsonSerializer.Serialize(new[]
            { kv.Key, kv.Value is int ? "i" : kv.Value is float ? "f" : "s", System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture) })));
    }

    internal static void Clear()
    {
        store = new();
        file = null;
    }

    public static int GetInt(string key, int defaultValue = 0) => store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => store.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
    public static string GetString(string key, string defaultValue = "") => store.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => store[key] = value;
    public static void SetFloat(string key, float value) => store[key] = value;
    public static void SetString(string key, string value) => store[key] = value ?? "";
    public static bool HasKey(string key) => store.ContainsKey(key);
    public static void DeleteKey(string key) => store.Remove(key);
    public static void DeleteAll() => store.Clear();
}
