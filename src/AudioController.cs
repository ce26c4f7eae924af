using UnityEngine;

/// <summary>
/// Level sound: effects, announcer lines and music tracks picked by clip name, the pause dip and
/// the fade-out after a win.
/// </summary>
public class AudioController : MonoBehaviour
{
	public AudioSource musicSource;
	public AudioSource sfxSource;
	public AudioSource announcerSource;
	public AudioClip[] sfxClips;
	public AudioClip[] announcerClips;
	public AudioClip[] tracks;
	public float pauseVolume = 0.3f;
	public float fadeSpeed = 0.5f;
	public bool fadeTracks;

	void Start()
	{
		musicSource.mute = !GeneralConfig.allowMusic;
		sfxSource.mute = !GeneralConfig.allowAudio;
		announcerSource.mute = !GeneralConfig.allowAudio;
		musicSource.Play();
	}

	void Update()
	{
		if (fadeTracks)
			musicSource.volume = Mathf.MoveTowards(musicSource.volume, 0, fadeSpeed * Time.deltaTime);
	}

	public void PlayAudio(string sfxKey)
	{
		Play(sfxSource, sfxClips, sfxKey);
	}

	/// <summary>
	/// A positive value picks the line for that count, e.g. "Killstreak3", when there is one.
	/// </summary>
	public void PlayAnnouncer(string key, int value)
	{
		if (value <= 0 || !Play(announcerSource, announcerClips, key + value))
			Play(announcerSource, announcerClips, key);
	}

	public void PlayTrack(string trackKey)
	{
		fadeTracks = false;
		musicSource.volume = 1;
		Play(musicSource, tracks, trackKey);
	}

	public void ReduceMusicOnPause(bool paused)
	{
		musicSource.volume = paused ? pauseVolume : 1;
	}

	public void ToogleAudio()
	{
		sfxSource.mute = !sfxSource.mute;
		announcerSource.mute = sfxSource.mute;
	}

	public void ToogleMusic()
	{
		musicSource.mute = !musicSource.mute;
	}

	private bool Play(AudioSource source, AudioClip[] clips, string clipName)
	{
		foreach (AudioClip clip in clips)
		{
			if (clip.name == clipName)
			{
				source.clip = clip;
				source.Play();
				return true;
			}
		}
		return false;
	}
}
