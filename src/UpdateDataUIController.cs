using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel shown while game data (config, bundles) is checked and downloaded.
/// </summary>
public class UpdateDataUIController : MonoBehaviour
{
    [SerializeField] private GameObject _panel;
    [SerializeField] private GameObject _offlinePanel;
    [SerializeField] private Text _title;
    [SerializeField] private Text _message;
    [SerializeField] private Text _size;
    [SerializeField] private Image _progress;

    public void SetActive(bool state)
    {
        (_panel ? _panel : gameObject).SetActive(state);
    }

    public void SetStateOffline(bool state)
    {
        if (_offlinePanel) _offlinePanel.SetActive(state);
    }

    public void SetTitle(string title)
    {
        if (_title) _title.text = title;
    }

    public void SetMessage(string message)
    {
        if (_message) _message.text = message;
    }

    /// <summary>
    /// size is the download size in MB as the config gives it, e.g. "56.8".
    /// </summary>
    public void SetSizeText(string size)
    {
        if (_size) _size.text = size + " MB";
    }

    public void UpdateProgress(float progress)
    {
        if (_progress) _progress.fillAmount = progress;
    }
}
