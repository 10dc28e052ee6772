using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush
{
	/// <summary>
	/// Scene-wide audio: named clips played as one-shots or as looping music, and a low-pass filter
	/// on the music that muffles it behind menus.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		public AudioClip[] clips;

		[Tooltip("Cut-off frequency the music is filtered down to")]
		public float filteredCutoff = 800f;

		private const float openCutoff = 22000f;

		private static SoundManager instance;
		private AudioSource sfxSource;
		private AudioSource musicSource;
		private AudioLowPassFilter lowPass;
		private Tween filterTween;

		void Awake()
		{
			instance = this;
			sfxSource = gameObject.AddComponent<AudioSource>();

			GameObject music = new GameObject("Music");
			music.transform.SetParent(transform);
			musicSource = music.AddComponent<AudioSource>();
			musicSource.loop = true;
			lowPass = music.AddComponent<AudioLowPassFilter>();
			lowPass.cutoffFrequency = openCutoff;
			lowPass.enabled = false;
		}

		private static AudioClip FindClip(string clipName)
		{
			if (!instance)
				return null;

			foreach (AudioClip clip in instance.clips)
			{
				if (clip != null && clip.name == clipName)
					return clip;
			}
			Debug.LogWarning("No sound named " + clipName);
			return null;
		}

		public static void PlayOneShot(string clipName)
		{
			PlayOneShot(FindClip(clipName));
		}

		public static void PlayOneShot(AudioClip clip)
		{
			if (instance && clip != null)
				instance.sfxSource.PlayOneShot(clip);
		}

		/// <summary>
		/// Switches the looping music to the named clip, unmuffled; the same clip keeps playing.
		/// </summary>
		public static void PlayMusic(string clipName)
		{
			AudioClip clip = FindClip(clipName);
			if (clip == null)
				return;

			StopLowPassFilter();
			if (instance.musicSource.clip == clip && instance.musicSource.isPlaying)
				return;

			instance.musicSource.clip = clip;
			instance.musicSource.Play();
		}

		/// <summary>
		/// Muffles the music over the given seconds of real time, so it also works while paused.
		/// </summary>
		public static void StartLowPassFilter(float seconds)
		{
			if (!instance)
				return;

			AudioLowPassFilter filter = instance.lowPass;
			SimpleTweener.Cancel(instance.filterTween);
			filter.enabled = true;
			instance.filterTween = SimpleTweener.PropertyTween(() => filter.cutoffFrequency,
				x => filter.cutoffFrequency = x, instance.filteredCutoff, seconds).UseRealTime(true);
		}

		public static void StopLowPassFilter()
		{
			if (!instance)
				return;

			SimpleTweener.Cancel(instance.filterTween);
			instance.lowPass.cutoffFrequency = openCutoff;
			instance.lowPass.enabled = false;
		}
	}
}
