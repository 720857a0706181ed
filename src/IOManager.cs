using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Keeps the user's prefs in a file under Application.persistentDataPath.
/// </summary>
public class IOManager : Singleton<IOManager>
{
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

    private static string UserPrefPath
    {
        get { return Path.Combine(Application.persistentDataPath, "UserPref.json"); }
    }

    public void SaveUserPref(UserPref pref)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(UserPrefPath, JsonSerializer.Serialize(pref, Options));
    }

    /// <summary>
    /// What SaveUserPref last wrote; new prefs on a first run.
    /// </summary>
    public UserPref LoadUserPref()
    {
        return File.Exists(UserPrefPath) ? JsonSerializer.Deserialize<UserPref>(File.ReadAllText(UserPrefPath), Options) : new UserPref();
    }
}
