using UnityEngine;

/// <summary>
/// Menu music, muted when music is off.
/// </summary>
public class AudioControllerMenu : MonoBehaviour
{
	public AudioSource musicSource;

	void Start()
	{
		musicSource.mute = !GeneralConfig.allowMusic;
		musicSource.Play();
	}

	public void ToogleMusic()
	{
		musicSource.mute = !musicSource.mute;
	}
}
