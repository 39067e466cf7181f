using System.IO;
using Newtonsoft.Json;

/// <summary>
/// Writes data as JSON to persistentDataPathInternal/folderName/fileName.json. The full path goes
/// into the data's dataFullPath member, where it has one, before writing.
/// </summary>
public class ORJsonSerializer<T>
{
    // The same placeholder key that ZALVITIAJsonParser decrypts with.
    const string aesKey = "<AES_KEY_PLACEHOLDER>";

    /// <summary>
    /// Saves a player's item: an earlier file of the same name is kept and the new one gets a number.
    /// </summary>
    public void SerializeData(string fileName, string folderName, T data)
    {
        SerializeData(fileName, folderName, data, false, false, false);
    }

    public void SerializeData(string fileName, string folderName, T data, bool indented, bool overwrite, bool encrypt)
    {
        string folder = AndroidDataPathHelper.persistentDataPathInternal + "/" + folderName;
        Directory.CreateDirectory(folder);

        string path = folder + "/" + fileName + ".json";
        for (int i = 1; !overwrite && File.Exists(path); i++)
        {
            path = folder + "/" + fileName + "_" + i + ".json";
        }

        var pathField = typeof(T).GetField("dataFullPath");
        if (pathField != null)
        {
            pathField.SetValue(data, path);
        }

        string json = JsonConvert.SerializeObject(data, indented ? Formatting.Indented : Formatting.None);
        if (encrypt)
        {
            json = OREncryption.EncryptText(json, aesKey);
        }
        File.WriteAllText(path, json);
    }
}
