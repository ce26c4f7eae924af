using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the session state: hero spawn, gold, kill streak, deaths, respawn countdown, pause and win
/// or lose. Input, wave and consumable handlers report back through it.
/// </summary>
public class GameController : MonoBehaviour
{
	public int targetFramerate;

	public TextAsset xmlSkills;
	public TextAsset xmlHeroes;
	public GameObject playerFab;
	
	public int xpPerStar;
	
	//respawn settings
	public float respawnTime;
	public float respawnTimeBase;
	public float respawnTimePerDeath;
	public float respawnTimePerWave;
	
	public int goldAmount;
	public float lowLifeThreshold;
	public float lowManaThreshold;
	/// <summary>
	/// Static copies of the inspector thresholds, filled in Awake, so other code can read them
	/// without a reference to this object.
	/// </summary>
	public static float _lowLifeThreshold;
	public static float _lowManaThreshold;
	
	//killstreak settings
	[HideInInspector]
	public int killStreak;
	[HideInInspector]
	public int highestKillStreak;
	private float streakMultiplier = 1.05f;
	private float streakRate = 3f;
	private float streakTimeElapsed;
	
	private GameObject markerPlayer;
	public Transform markGuide;
	
	private int stackGoldCount;
	public bool tutorialActive;

	public bool playerDead;
	
	[HideInInspector]
	public int deathCount;
	
	public delegate void EventTriggerCallback(GameObject obj, int eventCode);
	public EventTriggerCallback onTriggerEvent;


	//componenets
	private InputHandler inputHandler;			
	private WaveHandler waveHandler;			
	private ConsumableHandler consumableHandler;
	
	//other
	public AudioController audioController;
	public GUIController guiController;
	public CameraMove camMove;
	public CameraDrag camDrag;

	private Transform spawnPointPlayer;
	
	[HideInInspector]
	public Player player;
	
	public static bool isPaused = false;

	void Awake()
	{
		//Limit frame rate
		Application.targetFrameRate = targetFramerate;
		
		// isPaused is static and outlives a scene load, so it is reset here. Otherwise a level
		// loaded while paused would start frozen.
		isPaused = false;
		Time.timeScale = 1;
		
		_lowLifeThreshold = lowLifeThreshold;
		_lowManaThreshold = lowManaThreshold;
		
		inputHandler = GetComponent<InputHandler>();
		guiController = GameObject.FindGameObjectWithTag("GuiController").GetComponent<GUIController>();
		consumableHandler = GetComponent<ConsumableHandler>();
		waveHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
		
		camMove = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.GetComponent<CameraMove>();
		camDrag = camMove.gameObject.GetComponent<CameraDrag>();
		
		markerPlayer = transform.FindChild("PlayerGuide").gameObject;
		
		GameObject spawnPoints = GameObject.FindGameObjectWithTag("SpawnPoints");
		spawnPointPlayer = spawnPoints.transform.FindChild("SpawnPointPlayer");
	}

	void Start()
	{
		// The player must exist before the trigger event below, since listeners and Update both
		// use the player field.
		SpawnPlayer();
		
		//Gather and transfer trap selection info to GUI module
		consumableHandler.Setup();

		//Obtain gold gamount from wave handler
		goldAmount = waveHandler.startGold;
		
		//Start the music slideshow and trigger tutorial if it exists
		if (onTriggerEvent != null)
			onTriggerEvent(gameObject, 1);

		// While a tutorial is active, input stays off here and must be turned on elsewhere, for
		// example by StartGame.
		if (!tutorialActive)
			inputHandler.allowInput = true;
			
		if (GoogleAnalytics.instance)
			GoogleAnalytics.instance.LogScreen("Level " + waveHandler.levelId.ToString());
	}
	
	public IEnumerator StartGame()
	{
		// WaitForSeconds runs on scaled time, so this never resumes while Time.timeScale is 0.
		yield return new WaitForSeconds(1);
		
		//Execute any intro flags
		if (onTriggerEvent != null)
			onTriggerEvent(gameObject, 1);
			
		//Enable user input
		inputHandler.allowInput = true;
	}

	public void SpawnPlayer()
	{
		GameObject newPlayer = Instantiate(playerFab, spawnPointPlayer.position, spawnPointPlayer.rotation) as GameObject;
		player = newPlayer.GetComponent<Player>();
		player.Init(xmlSkills, xmlHeroes);
	
		camMove.Follow(player.transform);
	}



	void Update()
	{
		// Both timers only run while input is allowed. They freeze during a tutorial and after
		// GameOver.
		if (inputHandler.allowInput)
		{
			//Time elapsed in between accumulated earnings.
			if (streakTimeElapsed > 0)
			{
				streakTimeElapsed -= Time.deltaTime;
				
				if (streakTimeElapsed <= 0)
				{
					// Save the best streak before it is cleared when the window runs out.
					if (killStreak > highestKillStreak)
						highestKillStreak = killStreak;
					killStreak = 0;
				}
			}
			
			if (respawnTime > 0)
			{
				respawnTime -= Time.deltaTime;
				if (respawnTime <= 0)
				{
					// Clamp to zero so the respawn branch runs once per death.
					respawnTime = 0;
					guiController.ShowRespawnWindow(false);
					player.Respawn();
				}
			}
		}
	}

	public void PauseGame()
	{
		if (isPaused)
		{
			//Resume from pause
			audioController.ReduceMusicOnPause(false);
			Time.timeScale = 1;
			isPaused = false;
		}
		else
		{
			//Pause game
			audioController.ReduceMusicOnPause(true);
			Time.timeScale = 0;
			isPaused = true;
		}
	}

	public void ReloadLevel()
	{
		Time.timeScale = 1;
		isPaused = false;
		
		Application.LoadLevel("Level" + waveHandler.levelId.ToString());
	}
	
	public void OnUnitEvent(Enemy unit, int eventCode)
	{
		switch (eventCode)
		{
			case (int)EnemyEvent.KILL:
				//This event is triggered for an enemy is killed by the player
				player.RemoveEnemyFromTargets(unit);
				
				//Killstreak and earn gold
				if (streakTimeElapsed > 0)
				{
					goldAmount += unit.GoldBonus;
					audioController.PlayAudio("EarnGold");
					killStreak ++;
					audioController.PlayAnnouncer("Killstreak", killStreak);
				}
				else
				{
					audioController.PlayAudio("EarnGold");
					
					goldAmount += unit.GoldBonus;
				}
				streakTimeElapsed = streakRate;
				
				unit.KillThisEnemy();
				// Both KILL and REACH decrement this count, so each enemy must report only one of
				// them.
				waveHandler.enemiesOnLevel --;
				break;
				
			case (int)EnemyEvent.REACH:
				audioController.PlayAudio("LoseShield");
				//This event is triggered when an enemy pass the defeat line
				player.RemoveEnemyFromTargets(unit);
				unit.gameObject.SetActive(false);
				waveHandler.currentDefensePoints -= unit.ShieldValue;

				// Defeat when defense points reach zero or below.
				if (waveHandler.currentDefensePoints <= 0)
					GameOver("Lose");
				
				waveHandler.enemiesOnLevel --;
				break;
				
			case (int)EnemyEvent.SPAWN:
				FloatingBar fb = guiController.CreateFloatingBar();
				unit.hpFloatingbar = fb;
				fb.Follow(unit.transform);
				break;
		}
	}
	
	public void OnPlayerEvent(Player unit, int eventCode)
	{
		switch (eventCode)
		{
			case (int)PlayerEvent.DEATH:
				//The event is called if the Player unit dies
				audioController.PlayAnnouncer("PlayerDeath", 0);
				break;
				
			case (int)PlayerEvent.LEVELUP:
				markerPlayer.SetActive(false);
				break;
		}
	}
	
	//Played when player dies and level gold start to count down
	public void OnPlayerDeath()
	{
		playerDead = true;
		camMove.followTarget = false;
		
		//Reset the respawn time and add the corresponding bonus
		respawnTime = respawnTimeBase + (respawnTimePerDeath * deathCount) + (respawnTimePerWave * waveHandler.WaveCurrentNum);
		deathCount++;

		guiController.ShowRespawnWindow(true);
	}
	
	public void GameOver(string condition)
	{
		// Turning input off also stops the streak and respawn timers in Update, so a running streak
		// is saved as the best here.
		inputHandler.allowInput = false;
		if (killStreak > highestKillStreak)
			highestKillStreak = killStreak;
		
		switch (condition)
		{
			case "Win":
				if (onTriggerEvent != null)
					onTriggerEvent(gameObject, 2);
				
				// Invoke delays count scaled seconds: win audio at 2, HUD removed at 3, reward at
				// 4.
				player.Invoke("AudioGameWin", 2);

				player.AllowMove = false;
				player.allowAttack = false;
				guiController.Invoke("RemoveHud", 3);
				guiController.Invoke("RewardVictory", 4);
				audioController.fadeTracks = true;
				break;
			
			case "Lose":
				audioController.PlayAnnouncer("LoseGame", 0);
				guiController.RewardDefeat();
				break;
		}	
	}

}
