/*
 * Drives the in-stage HUD, polling each frame the GUI_ButtonSmall flags on the pause, game-over
 * and stage-clear screens and forwarding them to the persistent GameMaster. It also watches shared
 * statics set by other scripts. When LifeCount.lifesLeft reaches zero it opens the game-over
 * screen. When the player sets HUDScript.stageEnd at the exit, it runs the stage-clear sequence,
 * which awards stars and hands them to LevelScores for saving. Pause works through Time.timeScale,
 * so routes out of a paused screen reset it to 1 before a scene change.
 */
using UnityEngine;
using System.Collections;

public class HUDScript : MonoBehaviour {
	
	public GameObject hudElements;
	
	public Texture2D pauseOn,pauseOff;
	
	public GUI_ButtonSmall hud_Pause;
	public static bool paused = false;

	
	//Pause Menu
	
	public static bool stageEnd;
	/// <summary>
	/// Passed to GameMaster.songToPlay in Start, so each stage picks its own music track.
	/// </summary>
	public int songNr = 1;
	
	public GameObject pauseScreen;
	public GUI_ButtonSmall p_Cont,p_Retry,p_Exit, p_MoreGames,p_SFX,p_Music, p_StageSel;
	
	
	
	
	//GameOver Menu
	
	public GameObject gameOverScreen;
	public GUI_ButtonSmall gO_Retry,gO_MoreGames,gO_SFX,gO_Music,gO_Exit,gO_StageSel,gO_VideoAD;
	public bool videoAdPossible = true;
	
	public GameObject videoButton;

	
	//StageClearWindow
	
	public GameObject stageClearWindow;
	
	//StageClear Menu
	
	public GameObject stageClearScreen;
	public GUI_ButtonSmall sC_Next,sC_Retry,sC_Rate,sC_MoreGames,sC_SFX,sC_Music,sC_Exit,sC_StageSel;
	
	
	private bool canGameOver = true;
	private bool canPause = true;
	
	public GameObject cross2, cross3;
	
	public GameObject star1,star2,star3;
	public GameObject bStar1, bStar2, bStar3;
	public AudioClip starS, crossS;
	
	
	private GameMaster gmObject;
	
	public int starGet = 0;
	
	public bool vidAlreadyDisplayed;
	
	void Awake() {
		
		// Finds the kept GameMaster by object name, so that object must be named exactly
		// GameMaster.
		gmObject = GameObject.Find("GameMaster").GetComponent<GameMaster>();
		
	}
	
	
	void Start () {
		// Statics outlive scene loads, so a retry from the pause screen would start paused.
		paused = false;
		newLife = false;
		noNewLife = false;
		
		videoButton.SetActive(false);


		
		// Records the current build index and its saved best score before any stars are awarded.
		LevelScores.SetStage();

		
		gmObject.songToPlay = songNr;
		gmObject.ChangeMusic();
		
	}
	
	
	void Update () {
		
		//Buttons
		
		if (hud_Pause.isPressed && canPause) {
			
			Pause();
		}
		
		// The HUD pause button and the pause screen's continue button both toggle through Pause.
		if (p_Cont.isPressed && canPause) {
			
			Pause();
		}
		
		
		
		//MoreGames
		
		if (p_MoreGames.isPressed || gO_MoreGames.isPressed || sC_MoreGames.isPressed) {
			
			gmObject.ShowMoreApps();
		}
		
		
		
		//Retry
		
		if (p_Retry.isPressed || gO_Retry.isPressed || sC_Retry.isPressed) {
			
			gmObject.ReloadLevel();
			// GameMaster's coroutines wait in scaled time. A fade started while paused at
			// timeScale 0 would never finish, so the scale is reset here.
			Time.timeScale = 1f;
		}
		
		
		//Game Over and New life
		
		if (LifeCount.lifesLeft == 0 && canGameOver) {
			
			// canGameOver latches, so the game-over coroutine starts only once. canPause blocks
			// pausing over the game-over screen.
			canGameOver = false;
			canPause = false;
			StartCoroutine(GO_Start());
		}
		
		
		// videoAdPossible allows one press of the video button per stage load.
		if (gO_VideoAD.isPressed && videoAdPossible) {
			
			videoAdPossible = false;
			StartCoroutine(VideoAD());
			

		}	

		
		
		
		
		
		
		//SFX
		
		if (p_SFX.isPressed || gO_SFX.isPressed || sC_SFX.isPressed) {
			
			// Toggles between 0 and 1, where 0 is the setting under which sound effects play. This
			// flips the static only; nothing here writes it to PlayerPrefs.
			if (GameMaster.isSoundOn == 0) {
				
				GameMaster.isSoundOn = 1;
			
			} else {
				
				GameMaster.isSoundOn = 0;
			}
			
		}
		
				
		//Music
		
		if (p_Music.isPressed || gO_Music.isPressed || sC_Music.isPressed) {
			
			// Flips the music setting; GameMaster.Update drops the volume to 0 while it is 1.
			if (GameMaster.isMusicOn == 0) {
				
				GameMaster.isMusicOn = 1;
			
			} else {
				
				GameMaster.isMusicOn = 0;
			}
			
		}
		
		
		//StageClear
		
		if (stageEnd) {
			
			// The flag is cleared before handling, so the stage-clear sequence starts once.
			// Setting canGetHit to false stops the player's input and damage during it.
			stageEnd = false;
			StageEnd();
			TK_Controlls.canGetHit = false;
		}
		
		//StageSel
		
		if (sC_StageSel.isPressed || p_StageSel.isPressed || gO_StageSel.isPressed) {
			
			// Resets timeScale in case this press came from the pause screen.
			Time.timeScale = 1f;
			gmObject.ToStSel();
			
		}
		
		//Exit
		
		if (p_Exit.isPressed || gO_Exit.isPressed || sC_Exit.isPressed) {
			
			Time.timeScale = 1f;
			gmObject.ToMainMenu();
		}
		
		//Next
		if (sC_Next.isPressed) {
			
			gmObject.ToNextStage();
			
		}
		
		
		
		
		
	}
	
	
	
	/// <summary>
	/// Toggles pause: timeScale 0 freezes physics and scaled waits, and the pause button's texture
	/// swaps.
	/// </summary>
	private void Pause() {
		
		if (!paused) {
			
			paused = true;
			Time.timeScale = 0f;
			hud_Pause.guiTexture.texture = pauseOff;
			pauseScreen.SetActive(true);
			
		} else {
			
			Time.timeScale = 1f;
			paused = false;
			hud_Pause.guiTexture.texture = pauseOn;
			pauseScreen.SetActive(false);
			
			// Clearing both flags keeps the same press from being read again in the next Update
			// and pausing straight back.
			hud_Pause.isPressed = false;
			p_Cont.isPressed = false;
		}
	}
	
	
	private void StageEnd() {
		
		stageEnd = false;
		canPause = false;
		StartCoroutine(SC_Start());
	}
	
	
	/// <summary>
	/// Waits one second, then shows the game-over screen again; no life is restored here.
	/// </summary>
	IEnumerator VideoAD() {
		
		yield return new WaitForSeconds(1f);
		
		
		gameOverScreen.SetActive(true);
	}
	
	
	public static bool newLife;
	public static bool noNewLife;
	
	
	/// <summary>
	/// Restores one life and reopens pausing and game over. It then sets
	/// TK_Controlls.giveExtraLife, so the player's next Update respawns it at the last checkpoint.
	/// videoAdPossible stays false, so the offer is spent.
	/// </summary>
	IEnumerator NewLife() {
		
		yield return new WaitForSeconds(1f);
		
		
		LifeCount.lifesLeft++;
		canGameOver = true;
		canPause = true;
		
		gameOverScreen.SetActive(false);
		
		hudElements.SetActive(true);
		
		TK_Controlls.giveExtraLife = true;
		gmObject.didFinishVideo = false;
		
		videoAdPossible = false;
		
	}
	
	
	
	
	//Game Over and Stage Clear
	
	IEnumerator GO_Start() {
		yield return new WaitForSeconds(1.4f);
		
		gameOverScreen.SetActive(true);
		hudElements.SetActive(false);
		
	}
	
	/// <summary>
	/// Awards stars 0.4 s apart: the first always, the second if every coin was collected, the
	/// third only with all 3 lives left. Example: all coins but one death gives starGet 2. The
	/// result goes to LevelScores.starScore along with doSave, and LevelScores saves it on its next
	/// Update.
	/// </summary>
	IEnumerator SC_Start() {
		
		yield return new WaitForSeconds(1f);
		stageClearWindow.SetActive(true);
		
		yield return new WaitForSeconds(0.4f);
		
		starGet ++;
		bStar1.SetActive(true);
		
		if (GameMaster.isSoundOn == 0) {
			
			AudioSource.PlayClipAtPoint(starS, transform.position);
		}
		
		yield return new WaitForSeconds(0.4f);

		
		if (CoinCount.actualCoins == CoinCount.totalCoins) {
			
			starGet ++;
			bStar2.SetActive(true);
			
			if (GameMaster.isSoundOn == 0) {
				AudioSource.PlayClipAtPoint(starS, transform.position);
			}
			
			}	else  {
			
			cross2.SetActive(true);
			
			if (GameMaster.isSoundOn == 0) {
				AudioSource.PlayClipAtPoint(crossS, transform.position);
			}
			
		}
		
		yield return new WaitForSeconds(0.4f);
		
		if (LifeCount.lifesLeft == 3) {
			
			starGet ++;
			bStar3.SetActive(true);
			
			if (GameMaster.isSoundOn == 0) {
				AudioSource.PlayClipAtPoint(starS, transform.position);
			}
			
			} else {
			
			cross3.SetActive(true);
			
			if (GameMaster.isSoundOn == 0) {
				AudioSource.PlayClipAtPoint(crossS, transform.position);
			}
			
		}
		
		yield return new WaitForSeconds(0.2f);
		
		LevelScores.starScore = starGet;
		LevelScores.doSave = true;
		
		
		yield return new WaitForSeconds(0.5f);
		
		stageClearScreen.SetActive(true);
		
		
		
	}
	
}
