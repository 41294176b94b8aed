/*
 * While enabled, shows the result of each Google Play connection attempt in a UI text: a success
 * message or the failure code, and nothing at all when no text is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
public class GooglePlayConnectionListener : MonoBehaviour
{
    [SerializeField] private Text _text;

    private void OnEnable()
    {
        GooglePlayConnection.ActionConnectionResultReceived += ConnectionResultListener;
    }

    private void OnDisable()
    {
        GooglePlayConnection.ActionConnectionResultReceived -= ConnectionResultListener;
    }

    private void ConnectionResultListener(GooglePlayConnectionResult result)
    {
        if (!_text)
            return;
        _text.text = result.IsSuccess ? "Connected!" : "Connection failed with code: " + result.code;
    }
}
