// Stand-in for Easy Save 3 (ES3): keys saved as JSON in one file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    /// <summary>The default save file, as ES3 names it.</summary>
    public const string DefaultFileName = "SaveFile.es3";
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver(),
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
    };

    static string PathOf(string file) => Path.IsPathRooted(file) ? file : Path.Combine(Application.persistentDataPath, file);
    static JObject Read(string file)
    {
        string p = PathOf(file);
        return File.Exists(p) ? JObject.Parse(File.ReadAllText(p)) : new JObject();
    }

    public static void Save<T>(string key, T value) => Save(key, value, DefaultFileName);
    public static void Save<T>(string key, T value, string filePath)
    {
        var root = Read(filePath);
        root[key] = JToken.FromObject(value, JsonSerializer.Create(settings));
        File.WriteAllText(PathOf(filePath), root.ToString(Formatting.Indented));
    }

    public static T Load<T>(string key) => Load<T>(key, DefaultFileName);
    public static T Load<T>(string key, string filePath)
    {
        var root = Read(filePath);
        // A missing file reads as an empty object here, so Load throws KeyNotFoundException; Easy
        // Save 3 throws FileNotFoundException when the file does not exist.
        if (!root.TryGetValue(key, out var token)) throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + filePath + "\"");
        return token.ToObject<T>(JsonSerializer.Create(settings));
    }
    public static T Load<T>(string key, T defaultValue) => KeyExists(key) ? Load<T>(key) : defaultValue;

    public static bool KeyExists(string key) => KeyExists(key, DefaultFileName);
    public static bool KeyExists(string key, string filePath) => Read(filePath).ContainsKey(key);
    public static void DeleteFile() => DeleteFile(DefaultFileName);
    public static void DeleteFile(string filePath) { if (File.Exists(PathOf(filePath))) File.Delete(PathOf(filePath)); }
}
