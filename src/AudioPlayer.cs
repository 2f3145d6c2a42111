using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Audio
{
	/// <summary>
	/// Plays sound effects on its AudioSource: the button click, or a given clip.
	/// </summary>
	[RequireComponent (typeof(AudioSource))]
	public class AudioPlayer : Singleton<AudioPlayer>
	{
		public AudioClip buttonClip;

		private AudioSource audioSource;

		protected override void Awake ()
		{
			base.Awake ();
			audioSource = GetComponent<AudioSource> ();
		}

		public void PlaySFX (float volume)
		{
			PlaySFX (buttonClip, volume);
		}

		public void PlaySFX (AudioClip clip, float volume)
		{
			audioSource.PlayOneShot (clip, volume);
		}
	}
}
