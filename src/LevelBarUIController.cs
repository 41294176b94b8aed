/*
 * Shows player level and progress from one float: the integer part is the level and the fraction
 * is the bar fill, so 4.35 shows "4 level" and fills 0.35. It refreshes on enable if a
 * PlayerLevelManager exists, on player start and on each experience gain.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBarUIController : MonoBehaviour
{
    [SerializeField] private Image _fillImage;
    [SerializeField] private Text _levelText;
    public const string LEVEL_LOCALIZATION_KEY = "level";
    public const string LEVEL_FORMAT = "{0} " + LEVEL_LOCALIZATION_KEY;
    public void UpdateValue(float value)
    {
        _levelText.text = string.Format(LEVEL_FORMAT, (int)value);
        _fillImage.fillAmount = value % 1;
    }

    public void OnEnable()
    {
        PlayerStats.OnPlayerStart += PlayerStart;
        PlayerLevelManager.OnAddExperience += UpdateValue;
        if (SingletonMonoBehaviour<PlayerLevelManager>.Instance)
            SingletonMonoBehaviour<PlayerLevelManager>.Instance.UpdateUI();
    }

    public void PlayerStart()
    {
        SingletonMonoBehaviour<PlayerLevelManager>.Instance.UpdateUI();
    }
    public void OnDisable()
    {
        PlayerStats.OnPlayerStart -= PlayerStart;
        PlayerLevelManager.OnAddExperience -= UpdateValue;
    }
}
