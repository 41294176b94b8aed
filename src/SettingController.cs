/*
 * Applies player settings to sound, sensitivity, autosave period, Unity quality level and global
 * shader LOD, keeping the live values in SettingsDefault. On start, when the game is new or the
 * settings Load returns false, it picks a preset by device name, drops to the lowest quality on
 * low-memory devices and saves the result. Because the settings are a struct, SetupSettings copies
 * the given preset into SettingsDefault, and every setter edits that copy.
 */
using GALMEZA.Patterns;
using UnityEngine;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// 	Controller for setting periods 
/// </summary>
public class SettingsController : AutoSingletonMonoBehaviour<SettingsController>
{
    public const int AUTOSAVE_DEFAULT_PERIOD = 60;

    /// <summary>
    /// Despite the name, these are the live settings that every setter writes and Save stores. The
    /// constructor arguments are sound, sensitivity, quality, autosave period and shader LOD.
    /// </summary>
    public SettingsSerializable SettingsDefault = new SettingsSerializable(true, 7, 2, AUTOSAVE_DEFAULT_PERIOD, 200);

    public SettingsSerializable SettingsLow = new SettingsSerializable(true, 7, 0, 120, 100);

    /// <summary>
    /// Substrings matched against SystemInfo.deviceName to choose SettingsLow.
    /// </summary>
    public string[] lowDevicies = new string[]{ "BLADE A310" };

    /// <summary>
    /// Runs in the editor when inspector values change, reapplying SettingsDefault.
    /// </summary>
    private void OnValidate()
    {
        SetupSettings(SettingsDefault);
    }

    void Start()
    {
        Debug.Log("Device Name: " + SystemInfo.deviceName);

        bool isNew = GlobalGameManager.IsNewGame || (!SaveLoadSetting.Load());

        if (isNew)
        {
            if (lowDevicies.Any(x=>SystemInfo.deviceName.Contains(x)))
            {
                SetupSettings(SettingsLow);
            }
            else
            {
                SetupSettings(SettingsDefault);
                
            }

            // systemMemorySize is in megabytes. Below 905, the quality drops to 0 and the LOD to
            // 100 after the preset is applied. SetOnlySettings leaves the LOD alone, hence the
            // separate call.
            if (SystemInfo.systemMemorySize < 905)
            {
                SetOnlySettings(0);
                SetShaderLOD(100);
                Debug.Log("[SettingsController] Device Name: " + SystemInfo.deviceName);
                SA.Common.Pattern.Singleton<AndroidNotificationManager>.Instance.ShowToastNotification(Localization.GetTip("Extra low settings."));
            }

            SaveLoadSetting.Save(SettingsDefault);
        }
    }

    public void SetDefaults()
    {
        SettingsDefault = new SettingsSerializable(true, 7, 2, AUTOSAVE_DEFAULT_PERIOD, 200);
        SetupSettings(SettingsDefault);
        SaveLoadSetting.Save(SettingsDefault);
    }

    public void Save()
    {
        SaveLoadSetting.Save(SettingsDefault);
    }

    public void SetupSettings(SettingsSerializable settings)
    {
        SetSound(settings.Sound);
        SetSensitivity(settings.Sensitivity);
        SetAutoSavePeriod(settings.AutosavePeriod);

        SetSettings(settings.GraphicsQuality);

        // Overrides the LOD that SetSettings derived: SettingsLow at quality 0 briefly sets LOD 0,
        // then its own 100 wins here and in the copy below.
        Shader.globalMaximumLOD = settings.ShaderLod;
        SettingsDefault = settings;
    }

    public void SetShaderLOD(int shaderLod)
    {
        SettingsDefault.ShaderLod = shaderLod;
        Shader.globalMaximumLOD = SettingsDefault.ShaderLod;
    }

    public void SetSound(bool enable)
    {
        SettingsDefault.Sound = enable;
    }

    public void SetSensitivity(int value)
    {
        SettingsDefault.Sensitivity = value;
    }

    public void SetOnlySettings(int value)
    {
        SettingsDefault.GraphicsQuality = value;

        QualitySettings.SetQualityLevel(value);
    }

    /// <summary>
    /// Ties shader LOD to quality: level 2 gives 200.
    /// </summary>
    public void SetSettings(int value)
    {
        SettingsDefault.GraphicsQuality = value;
        SettingsDefault.ShaderLod = value * 100;

        Shader.globalMaximumLOD = SettingsDefault.ShaderLod;
        QualitySettings.SetQualityLevel(value);
    }

    public void SetAutoSavePeriod(int value)
    {
        SettingsDefault.AutosavePeriod = value;
    }
}

/// <summary>
/// Serialized with the XmlRoot name Settings; because it is a value type, each assignment copies
/// it.
/// </summary>
[XmlRoot("Settings")]
[System.Serializable]
public struct SettingsSerializable
{
    public int ShaderLod;
    public bool Sound;
    public int Sensitivity;
    public int GraphicsQuality;

    public int AutosavePeriod;

    public SettingsSerializable(bool sound, int sensitivity, int graphicsQuality, int autosavePeriod, int shaderLod)
    {
        Sound = sound;
        Sensitivity = sensitivity;
        GraphicsQuality = graphicsQuality;
        AutosavePeriod = autosavePeriod;
        ShaderLod = shaderLod;
    }
}
