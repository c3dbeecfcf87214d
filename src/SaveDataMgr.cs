using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Reads and writes the save files (playerData.json, additionData.json, fixSaveDataPart1.json)
/// as LitJson text under Application.persistentDataPath. Public fields and writable properties
/// are stored; private fields such as PlayerSaveData's money are not, which is why money travels
/// in its string fields.
/// </summary>
public class SaveDataMgr : Singlton<SaveDataMgr>
{
    /// <summary>
    /// The saved data, or the type's GetDefault when no file exists yet (or it is empty). A file
    /// that is not valid JSON for the type throws.
    /// </summary>
    public T LoadPlayerData<T>() where T : SaveJsonData, new()
    {
        T empty = new T();
        string path = GetFilePath(empty.GetFileName);
        if (!File.Exists(path))
        {
            return empty.GetDefault<T>();
        }
        string json = File.ReadAllText(path);
        if (string.IsNullOrWhiteSpace(json))
        {
            return empty.GetDefault<T>();
        }
        return JsonMapper.ToObject<T>(json);
    }

    /// <summary>
    /// Writes the whole object. The text goes to a temporary file first and then replaces the
    /// save, so a write cut short never leaves half a file behind.
    /// </summary>
    public void SavePlayerData<T>(T data) where T : SaveJsonData
    {
        string path = GetFilePath(data.GetFileName);
        string json = JsonMapper.ToJson(data);
        string tempPath = path + ".tmp";
        File.WriteAllText(tempPath, json);
        File.Move(tempPath, path, true);
    }

    private string GetFilePath(string fileName)
    {
        string folder = Application.persistentDataPath;
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        return Path.Combine(folder, fileName);
    }
}
