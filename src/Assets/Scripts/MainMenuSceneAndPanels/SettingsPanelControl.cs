using UnityEngine;

namespace game {
//settings panel: the profile's sound_volume, music_volume, isSystemCursor and isShowHint
public class SettingsPanelControl : MonoBehaviour {

	//puts the profile's settings into the panel's controls
	public void loadSettings()
	{
	}
}
}
