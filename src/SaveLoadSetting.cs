using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps the player's settings as XML (root "Settings") in a file beside the saves.
/// </summary>
public static class SaveLoadSetting
{
    public const string FILE_NAME = "Settings.xml";

    public static string FilePath => Path.Combine(Application.persistentDataPath, FILE_NAME);

    /// <summary>
    /// Applies the saved settings; false when none were saved (or the file can't be read).
    /// </summary>
    public static bool Load()
    {
        if (!File.Exists(FilePath)) return false;
        SettingsSerializable settings;
        try
        {
            using (var stream = File.OpenRead(FilePath))
                settings = (SettingsSerializable)new XmlSerializer(typeof(SettingsSerializable)).Deserialize(stream);
        }
        catch (System.InvalidOperationException e)
        {
            Debug.LogError("[SaveLoadSetting] Damaged settings: " + e.Message);
            return false;
        }
        AutoSingletonMonoBehaviour<SettingsController>.Instance.SetupSettings(settings);
        return true;
    }

    public static void Save(SettingsSerializable settings)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        using (var stream = File.Create(FilePath))
            new XmlSerializer(typeof(SettingsSerializable)).Serialize(stream, settings);
    }
}
