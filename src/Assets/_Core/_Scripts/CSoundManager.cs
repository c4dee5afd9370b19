using UnityEngine;

namespace game
{
	//sounds and their volumes
	public static class CSoundManager
	{
		//plays clip on source, stopped after time seconds when time > 0
		public static void StartSound(MonoBehaviour owner, AudioSource source, AudioClip clip, float time)
		{
			if (source == null || clip == null) return;
			source.clip = clip;
			source.Play();
			if (time > 0)
				owner.StartCoroutine(CommonIncludes.doAfterSeconds(time, () => { if (source) source.Stop(); }));
		}

		//the click: the sound source on the main camera
		public static void buttonClick()
		{
			var camera = Camera.main;
			var source = camera ? camera.GetComponent<AudioSource>() : null;
			if (source) source.Play();
		}

		//volumes from the profile's sound_volume and music_volume (the source on "music")
		public static void SetAllSoundVolume()
		{
			foreach (var source in Object.FindObjectsOfType<AudioSource>())
				source.volume = CProfileManager.getProperty(source.name == "music" ? "music_volume" : "sound_volume") / 100f;
		}

		public static void SetAllSoundPause(bool pause)
		{
			foreach (var source in Object.FindObjectsOfType<AudioSource>())
			{
				if (pause) source.Pause();
				else source.UnPause();
			}
		}
	}
}
