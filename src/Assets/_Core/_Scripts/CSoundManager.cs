using UnityEngine;

namespace game
{
	//sounds and their volumes
	public static class CSoundManager
	{
		//plays clip on source, stopped after time seconds when time > 0
		public static void StartSound(MonoBehaviour owner, AudioSource source, AudioClip clip, float time)
		{
		}

		public static void buttonClick()
		{
		}

		//volumes from the profile's sound_volume and music_volume
		public static void SetAllSoundVolume()
		{
		}

		public static void SetAllSoundPause(bool pause)
		{
		}
	}
}
