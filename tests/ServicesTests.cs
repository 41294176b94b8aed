/*
 * Tests the content and account services against a local HTTP server and files in the test's data
 * folder. The constructor resets AssetBundleManager's static state and picks a free loopback port
 * that the host map points bundles.example at. It then writes the served folder: a bundle config,
 * a zipped manifest and three zipped bundles, each with a .size file. Serve answers from that
 * folder until Dispose closes it, and tests that never call it find the server unreachable. Loader
 * and StartUp build the update UI and start the bundle loader; the remaining tests cover cloud
 * saves, sign-in and remote config through the game's singletons and events.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Bundles from a folder served over HTTP on loopback, saved games, remote config, sign-in.
// (The player name over saved games is tested in PlayerActionTests.)
public class ServicesTests : GameTest, IDisposable
{
    /// <summary>
    /// Static and instance members, public or not, for the reflection below.
    /// </summary>
    const BindingFlags BF = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    readonly string _dir, _root;
    readonly int _port;
    HttpListener _server;
    /// <summary>
    /// 200 000 bytes, large enough to arrive in several chunks.
    /// </summary>
    readonly byte[] _big = new byte[200000];

    public ServicesTests()
    {
        // Every static field of AssetBundleManager other than a constant is emptied, or reset to
        // false or null, so nothing loaded or subscribed by an earlier test remains.
        foreach (var f in typeof(AssetBundleManager).GetFields(BF & ~BindingFlags.Instance).Where(f => !f.IsLiteral))
        {
            var v = f.GetValue(null);
            if (v is IDictionary d) d.Clear(); else if (v is IList l) l.Clear(); else f.SetValue(null, f.FieldType == typeof(bool) ? (object)false : null);
        }
        // Bundles cached by the engine would otherwise skip the download.
        Caching.ClearCache();
        // Binding to port 0 lets the system choose a free port; the listener is stopped again and
        // only the number is kept for Serve.
        var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); _port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop();
        // UNITY_HOST_MAP sends requests for bundles.example to that loopback port.
        Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "bundles.example=" + IPAddress.Loopback + ":" + _port);
        _root = Path.Combine(DataPath, "server");
        _dir = Path.Combine(_root, "Android/com.example.app/Bundles/11");
        Directory.CreateDirectory(_dir);
        // The server's config: version 3, one base bundle and a size of 12.5.
        File.WriteAllText(Path.Combine(_dir, "BundlesConfig.txt"), "{\"version\":3,\"BaseBundles\":[\"base\"],\"Size\":\"12.5\"}");
        // The manifest lists each bundle with a 32-character hash, and the level line also names
        // base as its dependency.
        File.WriteAllBytes(Path.Combine(_dir, "Android"), Zip(("AssetBundleManifest", Encoding.UTF8.GetBytes(
            "base " + new string('a', 32) + "\nlevel " + new string('b', 32) + " base\nbig " + new string('c', 32)))));
        // Seed 1 gives the same bytes on every run.
        new System.Random(1).NextBytes(_big);
        Bundle("base", null, ("note.txt", new byte[] { 1, 2, 3 }));
        Bundle("level", null, ("Assets/Scenes/Island.unity", new byte[1]));
        Bundle("big", null, ("data.bytes", _big));
        // The Island scene creates IslandRoot when it loads; tests look for that object to know
        // the scene has loaded.
        UnityEngine.SceneManagement.SceneManager.Register("Island", () => new GameObject("IslandRoot"));
    }

    public new void Dispose()
    {
        // Closing the server also ends Serve's loop.
        _server?.Close();
        Environment.SetEnvironmentVariable("UNITY_HOST_MAP", null);
        // Clears the sign-in settings a test may have set, before the base cleanup.
        GooglePlayManager.DeviceAccounts = null; GooglePlayConnection.SignInSucceeds = null;
        base.Dispose();
    }

    static byte[] Zip(params (string name, byte[] data)[] entries)
    {
        var ms = new MemoryStream();
        // leaveOpen true keeps the stream usable after the archive is disposed, which is when the
        // archive finishes writing.
        using (var z = new ZipArchive(ms, ZipArchiveMode.Create, true))
            foreach (var e in entries) using (var s = z.CreateEntry(e.name).Open()) s.Write(e.data);
        return ms.ToArray();
    }

    void Bundle(string name, string size, params (string, byte[])[] entries)
    {
        var b = Zip(entries);
        File.WriteAllBytes(Path.Combine(_dir, name), b);
        // The .size file holds the real length unless a format is given: {0} becomes one byte
        // short, {1} one byte long, and text without a placeholder is written as it stands.
        File.WriteAllText(Path.Combine(_dir, name + ".size"), size == null ? b.Length.ToString() : string.Format(size, b.Length - 1, b.Length + 1));
    }

    // The game's server: the folder, over real HTTP, until the test ends.
    void Serve()
    {
        _server = new HttpListener();
        _server.Prefixes.Add("http://" + IPAddress.Loopback + ":" + _port + "/");
        _server.Start();
        // The task keeps this instance, so reassigning _server later does not change what it
        // listens on.
        var listener = _server;
        System.Threading.Tasks.Task.Run(async () =>
        {
            try
            {
                while (true)
                {
                    var c = await listener.GetContextAsync();
                    // The request path maps onto the served root; a missing file gets a 404.
                    var f = Path.Combine(_root, c.Request.Url.AbsolutePath.TrimStart('/'));
                    // The content length is set before writing, so the client knows the full size.
                    if (File.Exists(f)) { var b = File.ReadAllBytes(f); c.Response.ContentLength64 = b.Length; c.Response.OutputStream.Write(b); }
                    else c.Response.StatusCode = 404;
                    c.Response.Close();
                }
            }
            catch (Exception) { }
        });
    }

    /// <summary>
    /// A new object named after the component, unless a name is given.
    /// </summary>
    static T Make<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    string Local(string file) => Path.Combine(DataPath, file);
    string Cloud(string file) => Path.Combine(DataPath, "CloudSaves", file);

    Text _title, _message, _size;
    Image _progress;
    UpdateDataUIController _ui;

    /// <summary>
    /// Creates the update screen, fills its private text and image fields by reflection, and gives
    /// it to a new loader; the fields stay set for the asserts.
    /// </summary>
    BundlesLoader Loader()
    {
        _ui = Make<UpdateDataUIController>();
        Set(_ui, "_title", _title = Make<Text>()); Set(_ui, "_message", _message = Make<Text>());
        Set(_ui, "_size", _size = Make<Text>()); Set(_ui, "_progress", _progress = Make<Image>());
        var loader = Make<BundlesLoader>();
        Set(loader, "_uiController", _ui);
        return loader;
    }

    // Starts the bundle loader the way the game does: after the balance loads. Returns what it reported.
    bool? StartUp()
    {
        var loader = Loader();
        bool? connected = null;
        // Records the connected flag the loader reports once it has initialised.
        BundlesLoader.OnBundleLoaderInitialized += c => connected = c;
        // Creating the balance loader is what starts the bundle loader.
        Make<BalanceLoader>();
        // Allows up to 30 s for the report.
        Assert.True(Engine.RunUntil(() => connected.HasValue, 30));
        return connected;
    }

    [Fact]
    public void StartUpFetchesConfigManifestAndBaseBundles()
    {
        Serve();
        bool done = false;
        // Raised once every queued download has finished.
        AssetBundleManager.OnDownloadsDone += () => done = true;
        Assert.True(StartUp());
        // The server's config has been copied to the local data folder.
        Assert.Equal(3, JsonUtility.FromJson<BundlesConfig>(File.ReadAllText(Local("BundlesConfig.txt"))).version);
        Assert.Equal("12.5 MB", _size.text);
        Assert.True(Engine.RunUntil(() => done, 30));
        // The config version is stored once the downloads have finished.
        Assert.Equal(3, PlayerPrefs.GetInt("CONFIG_VERSION"));
        Assert.NotNull(AssetBundleManager.GetLoadedAssetBundle("base", out _));
        Assert.Equal(1f, _progress.fillAmount);
    }

    // A base bundle that fails to download leaves no version kept, so the next start fetches it again.
    [Fact]
    public void FailedBaseBundleKeepsNoVersion()
    {
        // Without the base file, the server answers 404 for it.
        File.Delete(Path.Combine(_dir, "base"));
        Serve();
        bool done = false;
        AssetBundleManager.OnDownloadsDone += () => done = true;
        Assert.True(StartUp());
        Assert.True(Engine.RunUntil(() => done, 30));
        Assert.False(PlayerPrefs.HasKey("CONFIG_VERSION"));
    }

    [Fact]
    public void SameVersionLoadsManifestButNoBundle()
    {
        Serve();
        // The stored version matches the server's 3.
        PlayerPrefs.SetInt("CONFIG_VERSION", 3);
        Assert.True(StartUp());
        Engine.Run(1);
        // base was never queued, and the update panel stays hidden.
        Assert.False(AssetBundleManager.IsFirstDownload.ContainsKey("base"));
        Assert.False(_ui.gameObject.activeSelf);
    }

    /// <summary>
    /// Serve is never called, so nothing listens and every case starts offline. With no cached
    /// config or version, the player is asked to connect and the panel stays up. A stored version
    /// alone gives the config error with the panel hidden. Both together give the network error,
    /// with version 2 taken from the cached file.
    /// </summary>
    [Theory]
    [InlineData(false, false, "You should connect to dowload content.", true, 0)]
    [InlineData(false, true, "Cant Load Config.", false, 0)]
    [InlineData(true, true, "Cannot connect to destination host", false, 2)]
    public void ServerAway(bool cachedConfig, bool storedVersion, string message, bool panelShown, int version)
    {
        if (cachedConfig) File.WriteAllText(Local("BundlesConfig.txt"), "{\"version\":2,\"BaseBundles\":[\"base\"]}");
        if (storedVersion) PlayerPrefs.SetInt("CONFIG_VERSION", 2);
        Assert.False(StartUp());
        Assert.Equal(message, _message.text);
        Assert.Equal(panelShown, _ui.gameObject.activeSelf);
        Assert.Equal(version, BundlesLoader.Instance.BundlesConfigVersion);
    }

    // The retry dialog is the game's first error: the error scene has loaded at the game's start.
    [Fact]
    public void SceneFromBundleWithRetryDialog()
    {
        // A local copy of the server's config, as an earlier start would leave it.
        File.WriteAllText(Local("BundlesConfig.txt"), File.ReadAllText(Path.Combine(_dir, "BundlesConfig.txt")));
        ErrorScene();
        // GameUIManager loads the registered error scene, which creates the dialog.
        Make<GameUIManager>();
        var loader = Loader();
        // A tenth of a second lets the error scene load.
        Engine.Run(0.1f);
        // Loads scene Island from bundle Level while the server is down.
        loader.StartCoroutine(loader.LoadSceneAnync("Level", "Island", UnityEngine.SceneManagement.LoadSceneMode.Additive));
        Assert.True(Engine.RunUntil(() => panel.activeSelf, 30));
        Assert.Contains("retry", text.text);
        // The server starts only now, so the retry has something to fetch.
        Serve();
        retry.onClick.Invoke();
        // The retry loads the bundle and the scene, and the dialog closes.
        Assert.True(Engine.RunUntil(() => GameObject.Find("IslandRoot") != null, 30));
        Assert.False(panel.activeSelf);
        UnityEngine.Object.Destroy(GameObject.Find("ErrorDialog")); // the game ends; the next one loads it again
        Engine.Frame();
        Make<GameUIManager>();
        Engine.Run(0.1f);
        Assert.NotNull(GameObject.Find("ErrorDialog"));
    }

    Text text; GameObject panel; Button retry;
    /// <summary>
    /// The scene builder keeps the dialog's message text, panel and retry button in fields for the
    /// tests; the panel starts hidden.
    /// </summary>
    void ErrorScene() => UnityEngine.SceneManagement.SceneManager.Register("ErrorScene", () =>
    {
        var dialog = Make<ErrorDialog>();
        text = Make<Text>(); panel = new GameObject("panel"); panel.SetActive(false); retry = Make<Button>();
        Set(dialog, "_titleText", Make<Text>()); Set(dialog, "_messageText", text); Set(dialog, "panel", panel);
        Set(dialog, "ActionButton", retry.gameObject); Set(dialog, "CloseButton", Make<Button>().gameObject);
    });

    // In the menu, offline, with or without the config of an earlier start: the dialog asks before any
    // scene load, and its retry loads the scene once.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void OfflineSceneLoadInTheMenuAsksToRetry(bool cachedConfig)
    {
        // In the true case, the local config matches the server's, as if fetched on an earlier
        // start.
        if (cachedConfig) File.WriteAllText(Local("BundlesConfig.txt"), File.ReadAllText(Path.Combine(_dir, "BundlesConfig.txt")));
        ErrorScene();
        var logs = new System.Collections.Generic.List<string>();
        // Every log line is kept, so the test can show that the load logs nothing from
        // LoadSceneAnync while it waits.
        Application.logMessageReceived += (line, stack, type) => logs.Add(line);
        var loader = Loader();
        loader.StartCoroutine(loader.LoadSceneAnync("Level", "Island", UnityEngine.SceneManagement.LoadSceneMode.Additive));
        // panel stays null until the error scene has been built.
        Assert.True(Engine.RunUntil(() => panel != null && panel.activeSelf, 30));
        Engine.Run(0.5f);
        Assert.DoesNotContain(logs, l => l.Contains("LoadSceneAnync"));
        Serve();
        retry.onClick.Invoke();
        Assert.True(Engine.RunUntil(() => GameObject.Find("IslandRoot") != null, 30));
        Engine.Run(0.5f);
        // Exactly one IslandRoot exists, so the scene loaded once.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "IslandRoot");
    }

    /// <summary>
    /// Loads one bundle directly. The manifest is read from the served folder's Android file, the
    /// source URL is set to the game's final bundles path, and the test waits for the download to
    /// end.
    /// </summary>
    void LoadFromServer(string bundle)
    {
        Serve();
        AssetBundleManager.AssetBundleManifestObject = AssetBundle.LoadFromMemory(File.ReadAllBytes(Path.Combine(_dir, "Android")))
            .LoadAsset<AssetBundleManifest>("assetbundlemanifest");
        AssetBundleManager.SetSourceAssetBundleURL(BundlesLoader.FINAL_BUNDLES_PATH);
        bool done = false;
        AssetBundleManager.OnDownloadsDone += () => done = true;
        AssetBundleManager.LoadAssetBundle(bundle, false);
        Assert.True(Engine.RunUntil(() => done, 30));
    }

    [Fact]
    public void DownloadFillsBufferChunkByChunkIntoABundle()
    {
        LoadFromServer("big");
        var bundle = AssetBundleManager.GetLoadedAssetBundle("big", out _);
        // The data asset must equal the seeded bytes, and the bundle is marked as a first
        // download.
        Assert.Equal(_big, bundle.LoadAsset<TextAsset>("data").bytes);
        Assert.True(AssetBundleManager.IsFirstDownload["big"]);
    }

    [Theory]
    [InlineData("{0}", "aborted")]
    [InlineData("{1}", "Not a valid asset bundle.")]
    [InlineData("x", "correct format")]
    public void DownloadFailsOnWrongSize(string size, string error)
    {
        // Rewrites the big bundle's .size file with the chosen format before serving.
        Bundle("big", size, ("data.bytes", _big));
        LoadFromServer("big");
        Assert.Null(AssetBundleManager.GetLoadedAssetBundle("big", out string e));
        // No bundle is kept, and the error gives the reason: one byte short aborts, one byte long
        // is not a valid bundle, and text fails the format.
        Assert.Contains(error, e);
    }

    /// <summary>
    /// Builds the services manager with its connection prompt and the listener whose text shows the
    /// sign-in result; the prompt object is returned so tests can check whether it is shown.
    /// </summary>
    GoogleServicesManager SignInObjects(out Text result, out GameObject prompt)
    {
        var services = Make<GoogleServicesManager>();
        services._UiController = Make<GooglePlayConnectionUIController>();
        prompt = services._UiController.gameObject;
        var listener = Make<GooglePlayConnectionListener>();
        Set(listener, "_text", result = Make<Text>());
        return services;
    }

    [Fact]
    public void CloudSavesFetchMissingFilesAndUploadExisting()
    {
        // Slot 0 selects the files SaveSlot0, Location0 and GameUltimate0.
        GALMEZA.Game.SaveLoadModule.SaveController.GlobalSaveId = 0;
        Directory.CreateDirectory(Cloud(""));
        foreach (var f in new[] { "SaveSlot0", "Location0", "GameUltimate0" }) File.WriteAllText(Cloud(f), "cloud " + f);
        // Only SaveSlot0 exists locally, and its content differs from the cloud copy.
        File.WriteAllText(Local("SaveSlot0"), "{\"WALLETSOFT\":\"5\"}");
        var services = SignInObjects(out _, out _);
        Make<CloudSavesLoader>();
        Engine.Frame();
        services.Connect();
        // Allows up to 5 s for the missing files to arrive.
        Assert.True(Engine.RunUntil(() => File.Exists(Local("GameUltimate0")), 5));
        Assert.Equal("cloud Location0", File.ReadAllText(Local("Location0")));
        // The existing local file is not overwritten by the cloud copy.
        Assert.Equal("{\"WALLETSOFT\":\"5\"}", File.ReadAllText(Local("SaveSlot0")));
        // Save(0) uploads the local file within a frame, replacing the cloud copy.
        CloudSavesLoader.Instance.Save(0);
        Engine.Frame();
        Assert.Equal("{\"WALLETSOFT\":\"5\"}", File.ReadAllText(Cloud("SaveSlot0")));
    }

    [Fact]
    public void NewPlayerSignInRestoresNothingAndHidesTheLoadingPanel()
    {
        // No cloud folder at all, as for a new player.
        var services = SignInObjects(out _, out _);
        var panel = Make<CloudLoaderUIController>();
        Set(Make<CloudSavesLoader>(), "uiController", panel);
        Engine.Frame();
        services.Connect();
        Engine.Run(0.5f);
        // The loading panel is hidden, no save is written, and no exception is thrown while the
        // empty result is handled.
        Assert.Equal((false, false), (panel.gameObject.activeSelf, File.Exists(Local("SaveSlot0"))));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SignInWithAccountDialogShowsResultAndIcon()
    {
        // Two accounts on the device for the selection dialog.
        GooglePlayManager.DeviceAccounts = new System.Collections.Generic.List<string> { "first@x", "last@x" };
        var services = SignInObjects(out var result, out var prompt);
        // The prompt is hidden first, to show that the game opens it by itself on the next frame.
        prompt.SetActive(false);
        var player = Make<GooglePlayUIController>(); player.image = Make<Image>();
        var indicator = Make<GPConnectionIndicator>(); indicator.icon = Make<Image>(); indicator.iconPanel = new GameObject("iconPanel");
        Engine.Frame();
        Assert.True(prompt.activeSelf);
        services.LoadAvalibleAccs();
        // The only open dialog is answered yes.
        AndroidDialog.Open.Single().Answer(AndroidDialogResult.YES);
        Engine.Run(0.2f);
        Assert.Equal("Connected!", result.text);
        Assert.False(prompt.activeSelf);
        // The player's name is expected to be last, from the second account.
        Assert.Equal("last", GooglePlayManager.Instance.player.name);
        Assert.NotNull(player.image.sprite);
        Assert.True(indicator.iconPanel.activeSelf);
        // Disconnect hides the connection icon panel by the next frame.
        services.Disconnect();
        Engine.Frame();
        Assert.False(indicator.iconPanel.activeSelf);
    }

    [Fact]
    public void FailedSignInShowsCodeAndRestoresNothing()
    {
        GooglePlayConnection.SignInSucceeds = false;
        var services = SignInObjects(out var result, out _);
        bool restored = false;
        Action onOk = () => restored = true;
        // OnConnectionSucseed is static, so the handler is removed after the run.
        GoogleServicesManager.OnConnectionSucseed += onOk;
        services.Connect();
        Engine.Run(0.2f);
        GoogleServicesManager.OnConnectionSucseed -= onOk;
        Assert.Equal("Connection failed with code: SIGN_IN_FAILED", result.text);
        Assert.False(restored);
    }

    /// <summary>
    /// The defaults as the class first holds them, read once so that each RemoteConfig call can
    /// undo changes made by earlier tests.
    /// </summary>
    static readonly object OriginalDefaults = typeof(FirebaseRemoteConfig).GetField("_defaultsValues", BF).GetValue(null);

    // Starts the remote config with `fetched` served by Firebase (null: the fetch fails) and waits for the fetch.
    void RemoteConfig(string fetched)
    {
        typeof(FirebaseRemoteConfig).GetField("_defaultsValues", BF).SetValue(null, OriginalDefaults);
        Firebase.RemoteConfig.FirebaseRemoteConfig.Reset();
        // The fetch reads this local file; when no file is written, the fetch fails.
        Firebase.RemoteConfig.FirebaseRemoteConfig.FetchFile = Local("firebase.txt");
        if (fetched != null) File.WriteAllText(Local("firebase.txt"), fetched);
        var config = Make<FirebaseRemoteConfig>();
        Engine.Frame();
        // Steps frames until the private _fetch field becomes null, for at most 5 s.
        Assert.True(System.Threading.SpinWait.SpinUntil(() => { Engine.Frame(); return config.GetType().GetField("_fetch", BF).GetValue(config) == null; }, 5000));
    }

    [Fact]
    public void RemoteConfigFetchActivatesAndCaches()
    {
        RemoteConfig("production_ip=http://fetched.example\nfeature=on");
        Assert.Equal("http://fetched.example", FirebaseRemoteConfig.GetString("production_ip"));
        Assert.Equal("on", FirebaseRemoteConfig.GetString("feature"));
        // The fetched pairs are cached as XML in the RemoteConfig file.
        var cache = GALMEZA.Patterns.Base.XmlSerial.ReadXml<PairArray>(Local("RemoteConfig"));
        Assert.Contains(cache.pairs, p => p.key == "feature" && p.value == "on");
    }

    // The fetch is handled on the game's thread, where the engine's paths may be read.
    [Fact]
    public void RemoteConfigFetchIsHandledOnTheGameThread()
    {
        int thread = 0;
        // Records the thread that logs the fetch completion.
        Application.logMessageReceived += (line, stack, type) => { if (line.StartsWith("Fetch completed")) thread = Environment.CurrentManagedThreadId; };
        RemoteConfig("feature=on");
        // It must be the test's own thread, the one that runs Engine.Frame.
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
    }

    [Fact]
    public void RemoteConfigFailedFetchKeepsTheCachedFile()
    {
        // A cached value, as an earlier run would leave it.
        GALMEZA.Patterns.Base.XmlSerial.WriteXml(Local("RemoteConfig"), new PairArray(new[] { new Pair("production_ip", "http://cached.example") }));
        RemoteConfig(null);
        // The failed fetch leaves the cached value readable.
        Assert.Equal("http://cached.example", FirebaseRemoteConfig.GetString("production_ip"));
    }
}
