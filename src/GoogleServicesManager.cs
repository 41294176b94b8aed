/*
 * Connects to Google Play services and tells the rest of the game when a connection succeeds. At
 * start the connection UI is shown only if no connection exists yet. Any connection result hides
 * it, and a success raises OnConnectionSucseed, which CloudSavesLoader uses to load cloud saves.
 * Context-menu commands connect, disconnect or list device accounts; once the accounts are loaded,
 * a dialog lists them and can sign in with the last one.
 */
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;
public class GoogleServicesManager : SingletonMonoBehaviour<GoogleServicesManager>
{
    /// <summary>
    /// Raised only after a successful connection result; a failure only logs its code.
    /// </summary>
    public static event Action OnConnectionSucseed;
    public GooglePlayConnectionUIController _UiController;
    [SerializeField] private bool ConnectOnStart = true;

    private void OnEnable()
    {
        GooglePlayConnection.ActionConnectionResultReceived += ConnectionResultListener;
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded += ActionAvailableDeviceAccountsLoaded;
    }

    private void Start()
    {
        _UiController.SetActive(!Singleton<GooglePlayConnection>.Instance.IsConnected);
    }

    private void OnDisable()
    {
        GooglePlayConnection.ActionConnectionResultReceived -= ConnectionResultListener;
        GooglePlayManager.ActionAvailableDeviceAccountsLoaded -= ActionAvailableDeviceAccountsLoaded;
    }

    [ContextMenu("Connect")]
    public void Connect()
    {
        Singleton<UM_GameServiceManager>.Instance.Connect();
    }

    [ContextMenu("Disconnect")]
    public void Disconnect()
    {
        Singleton<UM_GameServiceManager>.Instance.Disconnect();
    }

    [ContextMenu("LoadAvalibleAccs")]
    public void LoadAvalibleAccs()
    {
        Singleton<GooglePlayManager>.Instance.RetrieveDeviceGoogleAccounts();
    }

    private void ConnectionResultListener(GooglePlayConnectionResult result)
    {
        // The connection UI is hidden on both success and failure.
        if (_UiController)
            _UiController.SetActive(false);

        if (result.IsSuccess)
        {
            Debug.Log("[GoogleServices] : Connected!");
            if (OnConnectionSucseed != null)
                OnConnectionSucseed();
        }
        else
        {
            Debug.Log("Cnnection failed with code: " + result.code);
        }
    }

    void ActionAvailableDeviceAccountsLoaded(List<string> accounts)
    {
        string accsLog = "Device contains following google accounts:\n";
        // Builds the message from GooglePlayManager.deviceGoogleAccountList, one account per line
        // below the header.
        foreach (string acc in Singleton<GooglePlayManager>.Instance.deviceGoogleAccountList)
        {
            accsLog += acc + "\n";
        }


        // Closing the dialog calls SighDialogComplete with the chosen result.
        AndroidDialog dialog = AndroidDialog.Create("Accounts Loaded", accsLog, "Sign With Last one", "Do Nothing");
        dialog.ActionComplete += SighDialogComplete;
    }

    /// <summary>
    /// Choosing YES signs in with the last account in the list; with no account it does nothing.
    /// </summary>
    void SighDialogComplete(AndroidDialogResult res)
    {
        if (res == AndroidDialogResult.YES && Singleton<GooglePlayManager>.Instance.deviceGoogleAccountList.Count > 0)
        {
            Singleton<GooglePlayConnection>.Instance.Connect(
                Singleton<GooglePlayManager>.Instance.deviceGoogleAccountList[
                    Singleton<GooglePlayManager>.Instance.deviceGoogleAccountList.Count - 1]);
        }
    }
}
