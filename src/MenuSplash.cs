/*
 * Writes default saved progress on the very first run and handles the splash menu buttons: loading
 * the main menu scene, flipping the shared music and sound flags, swapping the menu and credits
 * panels, and wiping saved data. The reset path deletes all stored preferences, then reruns Awake,
 * which sees the first-play flag as 0 again and rewrites the defaults.
 */
using UnityEngine;

public class MenuSplash : MonoBehaviour
{
	public UISpriteToggle toogle_Music;
	public UISpriteToggle toogle_Audio;
	public AudioSource audioSource;

	public GameObject loading;
	
	public GameObject group_Menu;
	public GameObject group_Credits;
	
	void Awake()
	{
		//Handle first play settings
		int firstPlay = PlayerPrefs.GetInt("FirstPlay");
		// GetInt returns 0 for a key that was never saved, so this block runs once; FirstPlay is
		// set last to mark the defaults as written.
		if (firstPlay == 0)
		{
			//Rifter
			PlayerPrefs.SetInt("SelectedHero", 1);
			PlayerPrefs.SetInt(PrefsKeys.CharLevel(1), 1);
			PlayerPrefs.SetInt(PrefsKeys.Skill1StatusByHero("1"), 1);
			//Keep only one level as open (level1)
			PlayerPrefs.SetInt("SceneryLevelProfile", 1);
			// Trap slots 0, 1 and 2 hold trap ids 1, 10 and 8, and each of those ids gets status 2
			// below.
			PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot("0"), 1);
			PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot("1"), 10);
			PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot("2"), 8);
			PlayerPrefs.SetInt(PrefsKeys.TrapStatus("1"), 2);
			PlayerPrefs.SetInt(PrefsKeys.TrapStatus("10"), 2);
			PlayerPrefs.SetInt(PrefsKeys.TrapStatus("8"), 2);
			PlayerPrefs.SetInt(PrefsKeys.ItemAmount("1"), 3);
			PlayerPrefs.SetInt(PrefsKeys.ItemAmount("2"), 3);
			PlayerPrefs.SetInt("FirstPlay", 1);
		}
	}

	void Start()
	{
		if (GoogleAnalytics.instance)
			GoogleAnalytics.instance.LogScreen("Menu Splash");
	}
	
	public void OnClickPlay()
	{
		loading.SetActive(true);
		Application.LoadLevel("MenuMain");
	}
	
	public void OnClickMusic()
	{
		// Toggle state 2 goes with off and 1 with on; this screen's own source is muted to match
		// so the change is heard at once.
		if (GeneralConfig.allowMusic)
		{
			toogle_Music.ToggleTo(2);
			GeneralConfig.allowMusic = false;
			audioSource.mute = true;
		}
		else
		{
			toogle_Music.ToggleTo(1);
			GeneralConfig.allowMusic = true;
			audioSource.mute = false;
		}
	}
	
	public void OnClickAudio()
	{
		if (GeneralConfig.allowAudio)
		{
			toogle_Audio.ToggleTo(2);
			GeneralConfig.allowAudio = false;
		}
		else
		{
			toogle_Audio.ToggleTo(1);
			GeneralConfig.allowAudio = true;
		}
	}
	
	public void OnClickCredits()
	{
		group_Menu.SetActive(false);
		group_Credits.SetActive(true);
	}
	
	public void OnClickDoneCredits()
	{
		group_Menu.SetActive(true);
		group_Credits.SetActive(false);
	}
	
	public void OnClickResetData()
	{
		PlayerPrefs.DeleteAll();
		// Awake runs again so a wiped profile starts with the first-play defaults.
		Awake();
	}
	
	public void OnClickFacebook()
	{
		Application.OpenURL("http://www.facebook.com/ExampleGameStudio");
	}
}
