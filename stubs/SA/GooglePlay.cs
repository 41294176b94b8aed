// Stand-in for Stan's Assets Android Native / Ultimate Mobile: Google Play sign-in (GooglePlayConnection,
// GooglePlayManager, GooglePlayerTemplate, UM_GameServiceManager). Sign-in answers one frame after Connect:
// it fails when env var SA_SIGN_IN is "fail" (or the host sets GooglePlayConnection.SignInSucceeds = false),
// otherwise it succeeds. Device accounts come from env var SA_ACCOUNTS (comma separated) or
// GooglePlayManager.DeviceAccounts set by the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public enum GP_ConnectionResultCode { SUCCESS = 0, SERVICE_MISSING = 1, SERVICE_VERSION_UPDATE_REQUIRED = 2, SERVICE_DISABLED = 3, SIGN_IN_REQUIRED = 4, INVALID_ACCOUNT = 5, RESOLUTION_REQUIRED = 6, NETWORK_ERROR = 7, INTERNAL_ERROR = 8, CANCELED = 13, SIGN_IN_FAILED = 17 }

public class GooglePlayConnectionResult
{
    public GP_ConnectionResultCode code;
    public GooglePlayConnectionResult(GP_ConnectionResultCode code) { this.code = code; }
    public bool IsSuccess => code == GP_ConnectionResultCode.SUCCESS;
}

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    /// <summary>HOST: null = follow env var SA_SIGN_IN ("fail" fails); true/false forces the outcome.</summary>
    public static bool? SignInSucceeds;

    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };

    GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;
    /// <summary>Kept by the live instance, so a fresh engine (Engine.Reset) starts signed out.</summary>
    public static GPConnectionState State => HasInstance ? Instance._state : GPConnectionState.STATE_DISCONNECTED;
    public bool IsConnected => _state == GPConnectionState.STATE_CONNECTED;
    public static bool IsSignInAllowed => SignInSucceeds ?? !string.Equals(Environment.GetEnvironmentVariable("SA_SIGN_IN"), "fail", StringComparison.OrdinalIgnoreCase);

    public void Connect() { Connect(null); }

    public void Connect(string accountName)
    {
        if (_state == GPConnectionState.STATE_CONNECTED || _state == GPConnectionState.STATE_CONNECTING) return;
        SetState(GPConnectionState.STATE_CONNECTING);
        StartCoroutine(Answer(accountName));
    }

    IEnumerator Answer(string accountName)
    {
        yield return null;
        if (IsSignInAllowed)
        {
            var manager = Singleton<GooglePlayManager>.Instance;
            manager.SetPlayer(accountName ?? manager.deviceGoogleAccountList.LastOrDefault() ?? "Player");
            SetState(GPConnectionState.STATE_CONNECTED);
            ActionConnectionResultReceived(new GooglePlayConnectionResult(GP_ConnectionResultCode.SUCCESS));
        }
        else
        {
            SetState(GPConnectionState.STATE_DISCONNECTED);
            ActionConnectionResultReceived(new GooglePlayConnectionResult(GP_ConnectionResultCode.SIGN_IN_FAILED));
        }
    }

    public void Disconnect()
    {
        if (_state == GPConnectionState.STATE_DISCONNECTED) return;
        SetState(GPConnectionState.STATE_DISCONNECTED);
    }

    void SetState(GPConnectionState s) { _state = s; }
}

/// <summary>The signed-in player; its icon arrives one frame after sign-in as a blank texture (no art here).</summary>
public class GooglePlayerTemplate
{
    public string name;
    public Texture2D icon;
    public event Action<Texture2D> SmallPhotoLoaded = delegate { };
    public GooglePlayerTemplate(string name) { this.name = name; }
    internal void LoadPhotos()
    {
        icon = new Texture2D(96, 96); SmallPhotoLoaded(icon);
    }
}

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    /// <summary>HOST: the device's Google accounts; null = env var SA_ACCOUNTS (comma separated).</summary>
    public static List<string> DeviceAccounts;

    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded = delegate { };
    public static event Action<GooglePlayerTemplate> OnPlayerDataRecived = delegate { };

    public GooglePlayerTemplate player;
    public List<string> deviceGoogleAccountList = new List<string>();

    public void RetrieveDeviceGoogleAccounts()
    {
        deviceGoogleAccountList = DeviceAccounts != null ? new List<string>(DeviceAccounts)
            : (Environment.GetEnvironmentVariable("SA_ACCOUNTS") ?? "").Split(',').Select(a => a.Trim()).Where(a => a.Length > 0).ToList();
        ActionAvailableDeviceAccountsLoaded(deviceGoogleAccountList);
    }

    internal void SetPlayer(string account)
    {
        player = new GooglePlayerTemplate(account.Split('@')[0]);
        OnPlayerDataRecived(player);
        StartCoroutine(LoadPhotos(player));
    }

    IEnumerator LoadPhotos(GooglePlayerTemplate p)
    {
        yield return null;
        p.LoadPhotos();
        OnPlayerDataRecived(p);
    }
}

/// <summary>Ultimate Mobile's cross-platform game service: on Android it hands on to GooglePlayConnection.</summary>
public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    public void Connect() { Singleton<GooglePlayConnection>.Instance.Connect(); }
    public void Disconnect() { Singleton<GooglePlayConnection>.Instance.Disconnect(); }
}

public static class SA_TextureExtensions
{
    /// <summary>A sprite covering the whole texture, pivot in the middle.</summary>
    public static Sprite ToSprite(this Texture2D texture) =>
        Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
}
