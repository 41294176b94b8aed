/*
 * Tests the error dialog, the settings controller, the admin panel, tips and local notifications,
 * mostly by reading Unity state and captured log lines. The constructor records every log message,
 * clears the static tip block, and registers an ErrorScene whose builder creates an ErrorDialog
 * with a hidden panel, title and message texts, and three buttons set into its private fields.
 * Part, Label and Click reach into that panel by path, and Applied reads the current quality level
 * and global shader LOD. Settings sets the device name and memory, resets quality and LOD to known
 * values, then adds a SettingsController and runs one frame so its startup picks a preset.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static UiKit;
using Error = ErrorDialog.ErrorType;

public class UiShellTests : GameTest
{
    readonly List<string> _logs = new List<string>();

    public UiShellTests()
    {
        // Only the message text is kept; the stack and type are ignored.
        Application.logMessageReceived += (text, stack, type) => _logs.Add(text);
        // The tip test leaves the static block on, so each test instance clears it first.
        TipsController.SetBlock(false);
        SceneManager.Register("ErrorScene", () =>
        {
            var dialog = Add<ErrorDialog>("ErrorDialog");
            var panel = Obj("ErrorPanel", dialog, false);
            Set(dialog, "panel", panel);
            Set(dialog, "_titleText", Add<Text>("Title", panel.transform));
            Set(dialog, "_messageText", Add<Text>("Message", panel.transform));
            foreach (var button in new[] { "ActionButton", "CloseButton", "StoreButton" })
                Set(dialog, button, Add<Button>(button, panel.transform).gameObject);
        });
    }

    static GameObject Part(string name) => GameObject.Find("ErrorDialog").transform.Find("ErrorPanel/" + name).gameObject;
    static string Label(string name) => Part(name).GetComponent<Text>().text;
    static void Click(string name) => Part(name).GetComponent<Button>().onClick.Invoke();
    static (int, int) Applied => (QualitySettings.GetQualityLevel(), Shader.globalMaximumLOD);

    [Fact]
    public void ErrorDialogLoadsOnceAndItsButtonsRunWhatWasGiven()
    {
        var host = Add<LocalNotificationUIController>("Host");
        int loaded = 0;
        // Two requests for the same host: after a second of running, the callback count of 1 shows
        // the dialog loaded once.
        ErrorDialog.CreateInstance(host, () => loaded++);
        ErrorDialog.CreateInstance(host, () => loaded++);
        Engine.Run(1f);
        Assert.Equal(1, loaded);
        Assert.Single(Object.FindObjectsOfType<ErrorDialog>());

        bool acted = false;
        // CraftFail with an action shows the store, action and close buttons.
        ErrorDialog.Instance.SetError(Error.CraftFail, () => acted = true);
        Assert.Equal(("Craft failed", "Not enough resources! Do you wanna get it? Ads will be shown!"), (Label("Title"), Label("Message")));
        Assert.True(Part("StoreButton").activeSelf && Part("ActionButton").activeSelf && Part("CloseButton").activeInHierarchy);
        Click("ActionButton");
        Assert.True(acted);
        Click("CloseButton");
        // Closing hides the panel, so its title is no longer active in the hierarchy.
        Assert.False(Part("Title").activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }

    // The store button comes with the money, crystal and craft errors only; the plain overload hides it.
    [Theory]
    [InlineData(Error.NotEnoughtMoney, true)]
    [InlineData(Error.ShopSure, false)]
    public void StoreButtonShowsForMoneyCrystalAndCraftErrors(Error type, bool store)
    {
        // Here the scene is loaded directly, without CreateInstance.
        SceneManager.LoadScene("ErrorScene", LoadSceneMode.Additive);
        Engine.Frame();
        bool closed = false;
        // A null action hides the action button; the third argument runs on close.
        ErrorDialog.Instance.SetError(type, null, () => closed = true);
        Assert.Equal((store, false), (Part("StoreButton").activeSelf, Part("ActionButton").activeSelf));
        Click("CloseButton");
        Assert.True(closed && Part("Title").activeInHierarchy);
        // The title-and-message overload always hides the store button.
        ErrorDialog.Instance.SetError("Fishing", "You can't go fishing here.");
        Assert.False(Part("StoreButton").activeSelf);
    }

    static SettingsController Settings(string device, int memory)
    {
        SystemInfo.deviceName = device;
        SystemInfo.systemMemorySize = memory;
        // Quality 5 and LOD 999 are known start values, so any change in Applied comes from the
        // controller.
        QualitySettings.SetQualityLevel(5);
        Shader.globalMaximumLOD = 999;
        var settings = Add<SettingsController>("Settings");
        Engine.Frame();
        return settings;
    }

    [Fact]
    public void SettingsAreChosenAppliedSavedAndLoadedBack()
    {
        // A new game on this device gets quality 2 and LOD 200, and the LOD is written to the
        // settings file straight away.
        var settings = Settings("Pixel 7", 4096);
        Assert.Equal((2, 200), Applied);
        Assert.Contains("<ShaderLod>200</ShaderLod>", File.ReadAllText(SaveLoadSetting.FilePath));
        settings.SetSettings(1);
        settings.SetShaderLOD(150);
        settings.Save();

        // After the reset the data path is restored so the saved file is found, and IsNewGame
        // false makes startup load it instead of choosing a preset.
        Engine.Reset();
        Application.persistentDataPath = DataPath;
        GlobalGameManager.IsNewGame = false;
        settings = Settings("Pixel 7", 4096);
        Assert.Equal((1, 150), Applied);
        // SetDefaults brings back 2 and 200 and rewrites the file.
        settings.SetDefaults();
        Assert.Equal((2, 200), Applied);
        Assert.Contains("<ShaderLod>200</ShaderLod>", File.ReadAllText(SaveLoadSetting.FilePath));
        Assert.Empty(Engine.Exceptions);
    }

    // Low preset on the low-end device name (case-sensitive substring); quality 0 / LOD 100 and a toast
    // under 905 MB of memory; the default preset otherwise.
    [Theory]
    [InlineData("ZTE BLADE A310", 2048, 0, 100, 120, false)]
    [InlineData("zte blade a310", 2048, 2, 200, 60, false)]
    [InlineData("Pixel", 904, 0, 100, 60, true)]
    [InlineData("Pixel", 905, 2, 200, 60, false)]
    public void NewGamePresetFollowsDeviceNameAndMemory(string device, int memory, int quality, int lod, int autosave, bool toast)
    {
        // The low-end name also sets the default autosave period to 120 instead of 60, while low
        // memory alone does not.
        var settings = Settings(device, memory);
        Assert.Equal((quality, lod), Applied);
        Assert.Equal(autosave, settings.SettingsDefault.AutosavePeriod);
        Assert.Equal(toast, _logs.Contains("[Toast] Extra low graphics settings were applied for this device."));
    }

    [Fact]
    public void AdminPanelControlsReachTheirTargets()
    {
        var admin = Add<AdminPanelUIContoller>("AdminPanel");
        var player = Add<CharacterMove>("Player", null, false);
        player.flying = new Flying();
        var day = Add<DayCycleManager>("DayCycle");
        Add<ResolutionManager>("Resolution");
        Set(Add<GoogleServicesManager>("GoogleServices"), "_UiController", Add<GooglePlayConnectionUIController>("SignIn"));
        Engine.Frame();
        // The admin panel hides itself on its first frame.
        Assert.False(admin.gameObject.activeSelf);

        var fly = Add<Toggle>("Fly");
        fly.isOn = true;
        admin.SetFly(fly);
        // maxValue 600 keeps 250.7 inside the slider's range.
        Slider Slide(float value) { var s = Add<Slider>("Slider"); s.maxValue = 600; s.value = value; return s; }
        admin.SetTime(Slide(0.5f));
        admin.SetShaderLod(Slide(250.7f));
        admin.SetResolution(Slide(0.5f));
        Assert.True(player.flying.Enabled);
        Assert.Equal(0.5f, day.DayCycle.Percents, 3);
        // The LOD 250.7 is truncated to 250, and a resolution value of 0.5 gives 960 by 540.
        Assert.Equal((250, 960, 540), (Shader.globalMaximumLOD, Screen.width, Screen.height));

        // Each cloud step gets 0.2 s to complete before the next one runs.
        admin.Connect();
        Engine.Run(0.2f);
        admin.CloudSaveData();
        admin.CloudLoadData();
        Engine.Run(0.2f);
        admin.ShowAvalible();
        admin.ConnectShop();
        Assert.Equal("CHLEN", File.ReadAllText(Path.Combine(GooglePlaySavedGamesManager.Folder, "TEST_DATA")));
        foreach (var log in new[] { "[CloudServicesManager] Load: Snapshot loaded", "[SavedGamesUI] Saved Games: TEST_DATA", "[ShopManager] -> Connected. No purchases paid." })
            Assert.Contains(log, _logs);
        // The device account list is set only around LoadAvalible and reset to null afterwards;
        // the dialog's message must list the second account, and the dialog list is cleared so
        // later tests start empty.
        GooglePlayManager.DeviceAccounts = new List<string> { "a@example.com", "b@example.com" };
        admin.LoadAvalible();
        GooglePlayManager.DeviceAccounts = null;
        Assert.Contains("b@example.com", AndroidDialog.Open.Last().message);
        AndroidDialog.Open.Clear();
        Assert.Empty(Engine.Exceptions);
    }

    static TipsController Tips(out Text text)
    {
        var tips = Add<TipsController>("Tips");
        // The tip text and background go into private fields before the first frame.
        Set(tips, "_tipText", text = Add<Text>("TipText", tips));
        Set(tips, "_background", Add<Image>("Background", tips));
        Engine.Frame();
        return tips;
    }

    [Fact]
    public void TipShowsThreeSecondsABlockedTipStopsLaterOnesAStaticTipStays()
    {
        var tips = Tips(out var text);
        Assert.False(text.enabled);
        // The key is replaced by its longer text, which is still shown at 2.9 s and hidden by 3.1
        // s.
        tips.SetTip("Extra low settings.");
        Engine.Run(2.9f);
        Assert.Equal((true, "Extra low graphics settings were applied for this device."), (text.enabled, text.text));
        Engine.Run(0.2f);
        Assert.False(text.enabled);

        // A true second argument blocks later tips: the full-inventory tip neither replaces it nor
        // appears after it expires.
        tips.SetTip("Needs a workbench.", true);
        tips.SetTip("Inventory is full!");
        Assert.Equal("This recipe needs a workbench.", text.text);
        Engine.Run(3.1f);
        tips.SetTip("Inventory is full!");
        Assert.False(text.enabled);

        // Unblocking lets the static tip through; it and its background remain after 5 s.
        TipsController.SetBlock(false);
        tips.StartStaticTip("Tap the screen to move.");
        Engine.Run(5f);
        Assert.Equal((true, "Tap the screen to move."), (text.enabled, text.text));
        Assert.True(GameObject.Find("Background").GetComponent<Image>().enabled);
    }

    // A key with no text shows itself; an empty message shows nothing.
    [Theory]
    [InlineData("No such tip.", true)]
    [InlineData("", false)]
    public void TipWithoutTextShowsTheKeyAndAnEmptyOneNothing(string message, bool shown)
    {
        var tips = Tips(out var text);
        // An unknown key is shown as written, and an empty message leaves the text disabled.
        tips.SetTip(message);
        Engine.Frame();
        Assert.Equal(shown, text.enabled);
        if (shown) Assert.Equal(message, text.text);
    }

    [Fact]
    public void LocalNotificationIsScheduledAndCancelled()
    {
        var ui = Add<LocalNotificationUIController>("Notifications");
        // Counts the delivery log lines produced by LocalNotify.
        int Delivered() => _logs.Count(l => l.EndsWith("Notification: 10 second"));
        ui.LocalNotify();
        Engine.Run(10.5f);
        Assert.Equal(1, Delivered());
        // Cancelling right after scheduling means no second delivery within 11 s.
        ui.LocalNotify();
        ui.ClearAll();
        Engine.Run(11f);
        Assert.Equal(1, Delivered());
    }
}
