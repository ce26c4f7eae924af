using UnityEngine;

/// <summary>
/// Plays one of its clips by index on the AudioSource beside it, when sound is allowed.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
	public AudioClip[] clips;

	public void PlayAudio(int index, bool loop = false)
	{
		// Units share index tables, so a unit without that clip stays silent.
		if (index >= clips.Length)
			return;

		audio.clip = clips[index];
		audio.loop = loop;
		audio.mute = !GeneralConfig.allowAudio;
		audio.Play();
	}
}
