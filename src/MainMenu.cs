/*
 * Reads GUI_ButtonSmall presses each frame and acts on them. Play, exit and more-games call the
 * GameMaster object, credits swap the button group for the credits panel, and the sound and music
 * buttons toggle GameMaster's static flags.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {
	 
	public GUI_ButtonSmall but_Play;
	public GUI_ButtonSmall but_sfx;
	public GUI_ButtonSmall but_music;
	public GUI_ButtonSmall but_exit;
	public GUI_ButtonSmall but_moregames;

	public GUI_ButtonSmall but_credits;
	public GUI_ButtonSmall but_twit;
	public GUI_ButtonSmall but_faceb;
	public GUI_ButtonSmall but_gogplus;
	public GameObject buttons;
	
	public GameObject ratemepls;
	public GUI_ButtonSmall but_never;
	public GUI_ButtonSmall but_later;
	public GUI_ButtonSmall but_ok;

	public GameObject creditsyo;
	public GUI_ButtonSmall creds;

	GameMaster gmObject;
	bool canCloseCreds=true;

	// Use this for initialization
	void Start () {
		// Needs a scene object named GameMaster with a GameMaster component; otherwise Find
		// returns null and this line throws.
		gmObject=GameObject.Find("GameMaster").GetComponent<GameMaster>();	
	}
	
	// Update is called once per frame
	void Update () {



		if (but_Play.isPressed) {
		gmObject.ToStSelNM();

		}

		if (but_exit.isPressed) {
		gmObject.ToExit();
		}

		if (but_moregames.isPressed) {
			gmObject.ShowMoreApps();
				}

		// Hides the main buttons while credits show; the press is cleared by hand, since the hidden
		// button no longer clears it.
		if (but_credits.isPressed) {
			but_credits.isPressed=false;
			canCloseCreds=true;
		buttons.SetActive(false);
		creditsyo.SetActive(true);
		}

		// canCloseCreds lets only one CloseCreds start per opening of the credits.
		if (creds.isPressed && canCloseCreds) {
			canCloseCreds=false;
			creds.isPressed=false;
			StartCoroutine(CloseCreds());

		}



		if (but_sfx.isPressed) {
			// Switches between 0 (on) and 1 (off); the button saves the new value to PlayerPrefs
			// on its next Update.
			if (GameMaster.isSoundOn==0) {
			GameMaster.isSoundOn=1;		
			}
			else {
				GameMaster.isSoundOn=0;
			}
		}

			if (but_music.isPressed) {
			if (GameMaster.isMusicOn==0) {
			GameMaster.isMusicOn=1;
			}
			else {
				GameMaster.isMusicOn=0;
			}
		}
	}

	IEnumerator CloseCreds() {
		creditsyo.SetActive(false);
		yield return new WaitForSeconds(0.4f);
		buttons.SetActive(true);
	}
}
