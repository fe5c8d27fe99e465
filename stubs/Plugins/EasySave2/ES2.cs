// Stand-in for the Easy Save 2 plug-in: ES2, ES2Reader, ES2Writer, ES2Settings over real files in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public class ES2Settings
{
    public enum EncryptionType { AES128 }
    /// <summary>
    /// Nothing in this stub reads these settings, so encrypt, encryptionType and encryptionPassword
    /// change nothing and files are always plain JSON; Easy Save 2 encrypts the saved data with the
    /// password when encrypt is true.
    /// </summary>
    public bool encrypt;
    public EncryptionType encryptionType = EncryptionType.AES128;
    public string encryptionPassword = "";
}

/// <summary>Whole-file operations. A relative path is a file under Application.persistentDataPath.
/// A file holds UTF-8 JSON {"tags":{tag: value}, "sequence":[untagged values]}.</summary>
public static class ES2
{
    public static bool Exists(string path) { return File.Exists(FullPath(path)); }

    public static void Delete(string path)
    {
        string p = FullPath(path);
        if (File.Exists(p)) File.Delete(p);
    }

    /// <summary>The file's bytes as stored.</summary>
    public static byte[] LoadRaw(string path, ES2Settings settings = null) { return File.ReadAllBytes(FullPath(path)); }

    public static void SaveRaw(byte[] bytes, string path, ES2Settings settings = null) { WriteFile(path, bytes); }

    internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions
    {
        IncludeFields = true,
        NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
    };

    internal static string FullPath(string path)
    {
        return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
    }

    internal static void WriteFile(string path, byte[] bytes)
    {
        string p = FullPath(path);
        string dir = Path.GetDirectoryName(p);
        if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
        File.WriteAllBytes(p, bytes);
    }

    internal static JsonObject Decode(byte[] bytes)
    {
        JsonObject root = JsonNode.Parse(bytes) as JsonObject;
        if (root == null) throw new InvalidDataException("ES2: not an ES2 file");
        if (!(root["tags"] is JsonObject)) root["tags"] = new JsonObject();
        if (!(root["sequence"] is JsonArray)) root["sequence"] = new JsonArray();
        return root;
    }

    internal static byte[] Encode(JsonObject root)
    {
        return Encoding.UTF8.GetBytes(root.ToJsonString());
    }
}

/// <summary>Reads a file (or bytes) once at Create; later changes to the file are not seen.</summary>
public class ES2Reader : IDisposable
{
    JsonObject tags;
    JsonArray sequence;
    int next;

    ES2Reader(JsonObject root) { tags = (JsonObject)root["tags"]; sequence = (JsonArray)root["sequence"]; }

    public static ES2Reader Create(string path) { return Create(path, null); }
    public static ES2Reader Create(string path, ES2Settings settings) { return new ES2Reader(ES2.Decode(File.ReadAllBytes(ES2.FullPath(path)))); }
    public static ES2Reader Create(byte[] bytes, ES2Settings settings) { return new ES2Reader(ES2.Decode(bytes)); }

    public bool TagExists(string tag) { return tags.ContainsKey(tag); }

    public T Read<T>(string tag)
    {
        JsonNode node;
        if (!tags.TryGetPropertyValue(tag, out node)) throw new KeyNotFoundException("ES2: tag '" + tag + "' does not exist");
        return node == null ? default(T) : node.Deserialize<T>(ES2.Json);
    }

    /// <summary>The next untagged value, in the order they were written.</summary>
    public T Read<T>()
    {
        if (next >= sequence.Count) throw new EndOfStreamException("ES2: no more untagged values");
        JsonNode node = sequence[next++];
        return node == null ? default(T) : node.Deserialize<T>(ES2.Json);
    }

    public T[] ReadArray<T>(string tag) { return Read<T[]>(tag); }
    public List<T> ReadList<T>(string tag) { return Read<List<T>>(tag); }
    public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string tag) { return Read<Dictionary<TKey, TValue>>(tag); }

    public void Dispose() { }
}

/// <summary>Queues writes and deletes; Save merges them into the file (other tags are kept) and clears the queue.</summary>
public class ES2Writer : IDisposable
{
    readonly string path;
    readonly List<KeyValuePair<string, JsonNode>> queued = new List<KeyValuePair<string, JsonNode>>();
    readonly HashSet<string> deleted = new HashSet<string>();
    readonly List<JsonNode> untagged = new List<JsonNode>();

    ES2Writer(string path) { this.path = path; }

    public static ES2Writer Create(string path) { return new ES2Writer(path); }
    public static ES2Writer Create(string path, ES2Settings settings) { return new ES2Writer(path); }

    public void Write<T>(T value, string tag) { Queue(tag, JsonSerializer.SerializeToNode(value, ES2.Json)); }
    public void Write<T>(T[] value, string tag) { Queue(tag, JsonSerializer.SerializeToNode(value, ES2.Json)); }
    public void Write<T>(List<T> value, string tag) { Queue(tag, JsonSerializer.SerializeToNode(value, ES2.Json)); }
    public void Write<TKey, TValue>(Dictionary<TKey, TValue> value, string tag) { Queue(tag, JsonSerializer.SerializeToNode(value, ES2.Json)); }

    /// <summary>An untagged value; the untagged values of one Save replace those in the file.</summary>
    public void Write<T>(T value) { untagged.Add(JsonSerializer.SerializeToNode(value, ES2.Json)); }

    public void Delete(string tag)
    {
        queued.RemoveAll(kv => kv.Key == tag);
        deleted.Add(tag);
    }

    void Queue(string tag, JsonNode node)
    {
        deleted.Remove(tag);
        queued.RemoveAll(kv => kv.Key == tag);
        queued.Add(new KeyValuePair<string, JsonNode>(tag, node));
    }

    public void Save()
    {
        JsonObject root = ES2.Exists(path) ? ES2.Decode(ES2.LoadRaw(path))
            : new JsonObject { ["tags"] = new JsonObject(), ["sequence"] = new JsonArray() };
        JsonObject tags = (JsonObject)root["tags"];
        foreach (string tag in deleted) tags.Remove(tag);
        foreach (KeyValuePair<string, JsonNode> kv in queued) tags[kv.Key] = kv.Value;
        if (untagged.Count > 0) root["sequence"] = new JsonArray(untagged.ToArray());
        ES2.WriteFile(path, ES2.Encode(root));
        queued.Clear();
        deleted.Clear();
        untagged.Clear();
    }

    public void Dispose() { queued.Clear(); deleted.Clear(); untagged.Clear(); }
}
