/*
 * Persistent scene controller: one instance survives scene loads, plays the menu and stage music,
 * and runs each scene change as a coroutine. Each coroutine fades the screen out, loads the target
 * scene and, for some transitions, spawns an interstitialContainer prefab afterwards. Settings and
 * star totals live in statics read from PlayerPrefs at startup and shared with the HUD and player
 * scripts. HUDScript calls the public To* and ReloadLevel methods on button presses, and sets
 * songToPlay before calling ChangeMusic. Every transition relies on a SceneFading component on the
 * same GameObject.
 */
using UnityEngine;
using System.Collections;

public class GameMaster : MonoBehaviour {
	
	/// <summary>
	/// Build index that ToStage loads.
	/// </summary>
	public int levelToLoad;
	public int rateCounter;
	public int rateNever;
	public int rateLater;
	public int rated;
	
	public AudioClip moerp;
	public AudioClip doerp;
	
	/// <summary>
	/// Count reloads and stage advances since the last interstitial spawn; both start at zero each
	/// session and are not saved.
	/// </summary>
	public int cb_intCounter;
	public int cb_vidCounter;
	
	public static bool stateSound;
	public static bool stateMusic;
	
	public static int videoAdCounter, interAdCounter, totalStars, currentJewels;
	public int currentLevel;
	/// <summary>
	/// A value of 1 in isMusicOn mutes the music (see Update), while the shown scripts play sound
	/// effects only while isSoundOn is 0.
	/// </summary>
	public static int isSoundOn, isMusicOn;
	
	public bool didFinishVideo;
	
	public AudioClip menuMusic, gameMusic1, gameMusic2;
	public int songToPlay;
	
	public bool vidIntCached;
	public bool vidRewCached;
	public bool vidRewWatched;

	public GameObject interstitialContainer;

	static GameMaster kept;
	
	void Awake () {
	
		// A GameMaster kept from an earlier scene stays the only one; the scene's own copy goes.
		if (kept != null && kept != this) {
			Destroy(gameObject);
			return;
		}
		// The object is kept across loads, so its AudioSource keeps playing and the Go* coroutines
		// keep running after Application.LoadLevel. That is what lets them act on the newly loaded
		// scene.
		kept = this;
		DontDestroyOnLoad(transform.gameObject);

	}
	

	void Start () {
		
		
		// Sums the best star counts that LevelScores saves per build index (keys stage0 to
		// stage10). Absent keys read as 0, so stage1 = 3 and stage2 = 2 with nothing else saved
		// gives 5.
		totalStars = PlayerPrefs.GetInt("stage0") + PlayerPrefs.GetInt("stage1") + PlayerPrefs.GetInt("stage2") + PlayerPrefs.GetInt("stage3") 
			+ PlayerPrefs.GetInt("stage4") + PlayerPrefs.GetInt("stage5") + PlayerPrefs.GetInt("stage6") + PlayerPrefs.GetInt("stage7") +
				PlayerPrefs.GetInt("stage8") + PlayerPrefs.GetInt("stage9") + PlayerPrefs.GetInt("stage10");
		
		isSoundOn = PlayerPrefs.GetInt("SoundOn");
		isMusicOn = PlayerPrefs.GetInt("MusicOn");
		
		// Menu music starts three seconds after startup rather than at once.
		Invoke("StartMusic", 3f);
		
		
		
		
		rateCounter = PlayerPrefs.GetInt("RateCount");
		
		cb_intCounter = 0;
		cb_vidCounter = 0;

		rated = PlayerPrefs.GetInt("Rated");
		rateLater = PlayerPrefs.GetInt("RateLater");
		rateNever = PlayerPrefs.GetInt("RateNever");
	}
	
	
	void Update () {

	
		
		// Runs every frame, so a HUD toggle of isMusicOn takes effect on the next frame: 1 gives
		// volume 0, anything else 0.2.
		if (isMusicOn == 1) {
		
			audio.volume = 0f;
		} else {
		
			audio.volume = 0.2f;
		}
		
		

	}
	
	void StartMusic() {
	
		audio.clip = menuMusic;
		audio.Play();
	}
	
    
	
	/// <summary>
	/// Picks the clip by songToPlay: 0 is the menu track, 1 and 2 the two game tracks, and any
	/// other value leaves the current clip playing. Each match restarts playback, even of the same
	/// clip.
	/// </summary>
	public void ChangeMusic() {
		
		if (songToPlay == 1) {
			
			audio.clip = gameMusic1;
			audio.Play();
			
		}
		
		if (songToPlay == 2) {
			
			audio.clip = gameMusic2;
			audio.Play();
		}
		
		if (songToPlay == 0) {
			
			audio.clip = menuMusic;
			audio.Play();
		}
		
		
	}
	
	public static void Stars() {
		
	}
	
	/// <summary>
	/// The counter is raised after the coroutine starts but read only after the fade and load. So
	/// the second reload since the last spawn creates the interstitial: a count of 1 does nothing,
	/// 2 spawns it and resets to 0.
	/// </summary>
	public void ReloadLevel() {
		StartCoroutine(GoReload());
		cb_intCounter += 1;
	}
	

    public void ToMainMenu() {

        StartCoroutine(GoMain());
    }

    public void ToMainMenuNM() {

        StartCoroutine(GoMainNM());
    }

    /// <summary>
    /// Saves the raised rate count at once. The third call of ToNextStage or ToStage since the last
    /// spawn, when cb_vidCounter reaches 3, creates the interstitial after the load.
    /// </summary>
    public void ToNextStage() {

        rateCounter += 1;
        PlayerPrefs.SetInt("RateCount", rateCounter);
        cb_vidCounter += 1;
        StartCoroutine(GoNext());


    }

    public void ToStage() {

        rateCounter += 1;
        PlayerPrefs.SetInt("RateCount", rateCounter);
        cb_vidCounter += 1;
        StartCoroutine(GoStage());


    }

    public void ToStSel() {

        StartCoroutine(GoStSel());
    }

    public void ToStSelNM() {

        StartCoroutine(GoStSelNM());
    }

    public void ToExit() {

        StartCoroutine(GoExit());


    }
	
	
	
	IEnumerator GoMain() {
		
		audio.clip = menuMusic;
		audio.Play();
		
		
		// BeginFade returns fadeSpeed, and that value is used directly as the wait in seconds
		// before loading.
		float fadeTime = GetComponent<SceneFading>().BeginFade(1);
		yield return new WaitForSeconds(fadeTime);
		Application.LoadLevel("MainMenu");
		
		
		
	}
    /// <summary>
    /// Same as GoMain, without switching to the menu music.
    /// </summary>
    IEnumerator GoMainNM()
    {

        float fadeTime = GetComponent<SceneFading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        Application.LoadLevel("MainMenu");



    }

    IEnumerator GoReload()
    {
        
        float fadeTime = GetComponent<SceneFading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        // Reloads the current scene by build index, then waits a further 0.6 s in the new scene
        // before checking the counter.
        Application.LoadLevel(Application.loadedLevel);

        	

        yield return new WaitForSeconds(0.6f);
        
        
        
            if (cb_intCounter >= 2)
            {

                Instantiate(interstitialContainer, new Vector3(-0.7968392f, -3.584842f, 0.0f), Quaternion.identity);
                cb_intCounter = 0;
            }


        
    }


    IEnumerator GoNext()
    {
        yield return new WaitForSeconds(0.2f);
        float fadeTime = GetComponent<SceneFading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        // Loads the next scene in build order; the opening 0.2 s wait happens before the fade
        // begins.
        Application.LoadLevel(Application.loadedLevel + 1);
        yield return new WaitForSeconds(0.6f);

        
            if (cb_vidCounter >= 3)
            {


                Instantiate(interstitialContainer, new Vector3(-0.7968392f, -3.584842f, 0.0f), Quaternion.identity);
                cb_vidCounter = 0;
            }
        
    }


    IEnumerator GoStage()
    {
        yield return new WaitForSeconds(0.2f);
        float fadeTime = GetComponent<SceneFading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        Application.LoadLevel(levelToLoad);
        yield return new WaitForSeconds(0.6f);

        
            if (cb_vidCounter >= 3)
            {


                Instantiate(interstitialContainer, new Vector3(-0.7968392f, -3.584842f, 0.0f), Quaternion.identity);
                cb_vidCounter = 0;
            }
        
    }



    IEnumerator GoStSel()
    {
        
        // Unlike GoStSelNM, this switches to the menu music and spawns the interstitial after
        // every load, with no counter.
        audio.clip = menuMusic;
        audio.Play();
        float fadeTime = GetComponent<SceneFading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        Application.LoadLevel("StageSel");
        yield return new WaitForSeconds(0.6f);
     
            Instantiate(interstitialContainer, new Vector3(-0.7968392f, -3.584842f, 0.0f), Quaternion.identity);

        
    }

    IEnumerator GoStSelNM()
    {

        float fadeTime = GetComponent<SceneFading>().BeginFade(1);
        yield return new WaitForSeconds(fadeTime);
        Application.LoadLevel("StageSel");



    }

    IEnumerator GoExit()
    {
        
      
        // Waits 0.6 s of scaled time, then quits without a fade.
        yield return new WaitForSeconds(0.6f);
        Application.Quit();

    }
	
	
	
	public void ShowMoreApps()
	{
		Application.OpenURL(ADScript.moreGamesUrl);
	}
	
	public void ShowStaticInt() {
		
	}
	
	
}
