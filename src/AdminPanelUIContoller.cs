/*
 * Panel that starts hidden and whose public handlers take the Toggle or Slider that fired them,
 * pushing values or presses into shared singleton managers for flying, day time, shader level,
 * resolution, account connection, cloud saves and shop connection.
 */
using UnityEngine;
using UnityEngine.UI;

using SA.Common.Pattern;

public class AdminPanelUIContoller : UIControllerParent {

	public const string SAVE_KEY = "TEST_DATA";

	void Start() {
		// Hidden on start, so its controls only respond once other code activates this object.
		gameObject.SetActive(false);
	}


	public void SetFly(Toggle toggle) {
		SingletonMonoBehaviour<CharacterMove>.Instance.flying.Enabled = toggle.isOn;
	}

	public void SetTime(Slider slider) {
		// Forcing the range to 0..1 before reading clamps the value, so it maps directly to the
		// cycle fraction, e.g. 0.5 sets Percents to 0.5.
		slider.minValue = 0f;
		slider.maxValue = 1;
		SingletonMonoBehaviour<DayCycleManager>.Instance.DayCycle.Percents = slider.value;
	}

	 
	public void SetShaderLod(Slider slider) {
		// The cast truncates toward zero, so 2.7 gives level 2.
		AutoSingletonMonoBehaviour<SettingsController>.Instance.SetShaderLOD((int)slider.value);
	}

	public void SetResolution(Slider slider) {
		SingletonMonoBehaviour<ResolutionManager>.Instance.UpdateResolution(slider);
	}


	public void Connect() {
		Singleton<GooglePlayConnection>.Instance.Connect ();
	}


	public void LoadAvalible() {
		SingletonMonoBehaviour<GoogleServicesManager>.Instance.LoadAvalibleAccs();
	}


	public void CloudSaveData() {
		// Writes the default-encoding bytes of a fixed literal under SAVE_KEY.
		AutoSingletonMonoBehaviour<CloudServicesManager>.Instance.SaveData(SAVE_KEY, System.Text.Encoding.Default.GetBytes("CHLEN"));
	}


	public void CloudLoadData() {
		// Reads back under the same key as CloudSaveData, passing null as the second argument.
		AutoSingletonMonoBehaviour<CloudServicesManager>.Instance.LoadData(SAVE_KEY, null);
	}

	public void ShowAvalible() {
		AutoSingletonMonoBehaviour<CloudServicesManager>.Instance.ShowSavedGamesUI();
	}


	public void ConnectShop() {
		AutoSingletonMonoBehaviour<ShopManager>.Instance.CallConnect();
	}

	public void ClearSaves() {
	}
}
