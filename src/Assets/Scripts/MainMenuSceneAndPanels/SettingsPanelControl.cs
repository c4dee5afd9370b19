/*
 * Ties two sliders and two toggles to profile settings: loadSettings copies the stored values into
 * the controls, and any later change is turned into an int, written to the profile, saved and
 * applied to all sound volumes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game {
//settings panel: the profile's sound_volume, music_volume, isSystemCursor and isShowHint
public class SettingsPanelControl : MonoBehaviour {

	public Slider sound_slider, music_slider;
	public Toggle system_cursor_toggle, show_hint_toggle;

	/// <summary>
	/// Set while loadSettings fills the controls, so the change events those assignments raise are
	/// ignored instead of saving each value back.
	/// </summary>
	bool loading;

	void Awake()
	{
		sound_slider.onValueChanged.AddListener(v => save("sound_volume", Mathf.RoundToInt(v)));
		music_slider.onValueChanged.AddListener(v => save("music_volume", Mathf.RoundToInt(v)));
		system_cursor_toggle.onValueChanged.AddListener(b => save("isSystemCursor", b ? 1 : 0));
		show_hint_toggle.onValueChanged.AddListener(b => save("isShowHint", b ? 1 : 0));
	}

	//puts the profile's settings into the panel's controls
	public void loadSettings()
	{
		loading = true;
		sound_slider.value = CProfileManager.getProperty("sound_volume");
		music_slider.value = CProfileManager.getProperty("music_volume");
		system_cursor_toggle.isOn = CProfileManager.getProperty("isSystemCursor") == 1;
		show_hint_toggle.isOn = CProfileManager.getProperty("isShowHint") == 1;
		loading = false;
	}

	void save(string property, int value)
	{
		if (loading) return;
		CProfileManager.setProperty(property, value);
		CProfileManager.saveProfile();
		CSoundManager.SetAllSoundVolume();
	}
}
}
