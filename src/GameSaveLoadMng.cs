using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using Thrift.Protocol;
using UnityEngine;

/// <summary>
/// Saves objects as JSON files under Application.persistentDataPath and reads them back. Only the
/// members tagged [TDataMember] are written, fields as well as properties.
/// </summary>
public static class GameSaveLoadMng
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        IncludeFields = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { KeepDataMembers } }
    };

    static void KeepDataMembers(JsonTypeInfo typeInfo)
    {
        if (typeInfo.Kind != JsonTypeInfoKind.Object)
        {
            return;
        }

        for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
        {
            var provider = typeInfo.Properties[i].AttributeProvider;
            if (provider == null || !provider.IsDefined(typeof(TDataMemberAttribute), true))
            {
                typeInfo.Properties.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// A path that is not full is taken under Application.persistentDataPath.
    /// </summary>
    static string GetFullPath(string path, bool isFullPath)
    {
        return isFullPath ? path : Path.Combine(Application.persistentDataPath, path);
    }

    public static void saveStringToFile<T>(string path, T data, bool isFullPath)
    {
        File.WriteAllText(GetFullPath(path, isFullPath), JsonSerializer.Serialize(data, options));
    }

    /// <summary>
    /// Returns null when there is no such file.
    /// </summary>
    public static T loadStringFromFile<T>(string path, bool isFullPath) where T : class
    {
        string file = GetFullPath(path, isFullPath);
        if (!File.Exists(file))
        {
            return null;
        }

        return JsonSerializer.Deserialize<T>(File.ReadAllText(file), options);
    }
}
