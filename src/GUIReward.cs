/*
 * Runs the victory screen. Init works out stars from defense points and gems from streak, deeds
 * and newly earned stars, then stores gems, level, xp, record, unlocked traps and the next
 * playable level in PlayerPrefs and saves. ShowStars reveals the stars over time and then starts
 * the xp bar animation in Update, which calls CheckLevelUp each time the bar passes 100. The
 * animation is display only, since Init has already written the stored values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIReward : MonoBehaviour
{
	public TextAsset xmlUnlockables;
	public UILabel lbl_LevelName;
	public UILabel lbl_Gems;
	public UILabel lbl_HighestCombo;
	public UILabel lbl_RecordCombo;
	public UILabel lbl_deeds1;
	public UILabel lbl_deeds2;
	public UILabel lbl_deeds3;
	public UISprite fill_XpBar;
	public UISprite spr_Star1;
	public UISprite spr_Star2;
	public UISprite spr_Star3;

	public UILabel lbl_LevelsReceived;
	public GameObject levelUp;

	int charLevel;
	int currentXp;
	int starsEarned;
	int gemsEarned;

	/// <summary>
	/// Set at the end of RoutineShowStars and cleared once curXp reaches targetXp.
	/// </summary>
	bool startEffect;
	float curXp;
	float targetXp;
	int levelsReceived;

	GameController game;
	AudioController audioController;
	WaveHandler waveHandler;
	RewardHandler rewardHandler;
	ConsumableHandler consumableHandler;

	void Awake()
	{
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		audioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
		rewardHandler = game.GetComponent<RewardHandler>();
		waveHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
		consumableHandler = game.GetComponent<ConsumableHandler>();
	}

	void Update()
	{
		if (startEffect)
		{
			// The bar fills at 40 xp per second, so a full bar of 100 takes 2.5 seconds.
			curXp += Time.deltaTime * 40f;
			fill_XpBar.fillAmount = curXp / 100;
			if (curXp >= 100)
			{
				curXp = 0;
				// After a wrap, CheckLevelUp takes 100 off targetXp so the target stays measured
				// against the new bar.
				CheckLevelUp();
			}
			if (curXp >= targetXp)
			{
				curXp = targetXp;
				startEffect = false;
			}
		}
	}

	public void Init()
	{
		currentXp = PlayerPrefs.GetInt("xpPoints");
		charLevel = PlayerPrefs.GetInt(PrefsKeys.CharLevel(CharController.heroId));

		// The bar starts from the xp stored before this win.
		curXp = currentXp;
		fill_XpBar.fillAmount = curXp/100;
		lbl_LevelName.text = waveHandler.levelName;
		// Sets starsEarned and also adds xpPerStar for each star to currentXp.
		CheckStars();
		lbl_HighestCombo.text = game.highestKillStreak.ToString();
		// This screen's record key is "HighestKillStreak".
		int pastRecord = PlayerPrefs.GetInt("HighestKillStreak");
		lbl_RecordCombo.text = pastRecord.ToString();
		if (game.highestKillStreak > pastRecord)
			PlayerPrefs.SetInt("HighestKillStreak", game.highestKillStreak);

		//--gems--//
		gemsEarned += Mathf.FloorToInt(game.highestKillStreak * rewardHandler.gemsPerCombo);
		// Each deed that is met shows its row and adds its gems.
		if (GloriousDeed1())
		{
			lbl_deeds1.transform.parent.gameObject.SetActive(true);
			lbl_deeds1.text = rewardHandler.gemsDeed1.ToString();
			gemsEarned += rewardHandler.gemsDeed1;
		}
		if (GloriousDeed2())
		{
			lbl_deeds2.transform.parent.gameObject.SetActive(true);
			lbl_deeds2.text = rewardHandler.gemsDeed2.ToString();
			gemsEarned += rewardHandler.gemsDeed2;
		}
		if (GloriousDeed3())
		{
			lbl_deeds3.transform.parent.gameObject.SetActive(true);
			lbl_deeds3.text = rewardHandler.gemsDeed3.ToString();
			gemsEarned += rewardHandler.gemsDeed3;
		}

		//if this is the last played level, update it to the next level
		int newLevelProfile = PlayerPrefs.GetInt("SceneryLevelProfile");
		// Finishing the newest level raises the stored profile; finishing level 4 with profile 4
		// stores 5, while replaying an older level leaves it as it is.
		if (waveHandler.levelId >= newLevelProfile)
			PlayerPrefs.SetInt("SceneryLevelProfile", waveHandler.levelId + 1);

		//--stars--//

		int xpPoints = 0;
		// Star xp and gems are paid only for improvement; a best of 1 and a new 3 give 2 times
		// game.xpPerStar.
		int pastStars = PlayerPrefs.GetInt(PrefsKeys.StarsOnLevel(waveHandler.levelId));
		if(starsEarned > pastStars)
		{
			xpPoints = (starsEarned - pastStars) *  game.xpPerStar;
			PlayerPrefs.SetInt(PrefsKeys.StarsOnLevel(waveHandler.levelId), starsEarned);
			// Thresholds are cumulative: three stars pay the one, two and three star gems
			// together, less those a stored best already paid.
			if (starsEarned >= 3 && pastStars < 3)
				gemsEarned += rewardHandler.gemsStar3;
			if (starsEarned >= 2 && pastStars < 2)
				gemsEarned += rewardHandler.gemsStar2;
			if (starsEarned >= 1 && pastStars < 1)
				gemsEarned += rewardHandler.gemsStar1;
		}
		lbl_Gems.text = gemsEarned.ToString();
		int gemPoints = PlayerPrefs.GetInt("GemPoints") + gemsEarned;
		PlayerPrefs.SetInt("GemPoints", gemPoints);

		// At the top level, neither xp nor level is stored.
		if (charLevel < CharController.maxCharLevel)
		{
			currentXp += xpPoints;
			targetXp = currentXp;
			// Each 100 xp is one level, up to the top level; e.g. 80 plus 150 gives two levels with
			// 30 left.
			while (currentXp >= 100 && charLevel < CharController.maxCharLevel)
			{
				currentXp -= 100;
				charLevel += 1;
			}
			PlayerPrefs.SetInt(PrefsKeys.CharLevel(CharController.heroId), charLevel);
			PlayerPrefs.SetInt("xpPoints", currentXp);
		}

		// Unlocks are written before the single Save call, so they are flushed together.
		CheckUnlockables();
		PlayerPrefs.Save();
	}

	void CheckLevelUp()
	{
		// A level is counted only when at least 100 xp of target remains when the bar wraps.
		if (targetXp >= 100)
		{
			targetXp -= 100;
			levelsReceived += 1;
			lbl_LevelsReceived.text = "+" + levelsReceived.ToString();
			levelUp.SetActive(true);
		}
	}

	public void PlayVictoryAudio()
	{
		audioController.PlayTrack("Victory");
		audioController.PlayAudio("Reward");
	}

	public void OnClickReplay()
	{
		Time.timeScale = 1f;
		GameController.isPaused = false;
		Application.LoadLevel("Level" + waveHandler.levelId.ToString());
	}

	public void OnClickMenu()
	{
		GameController.isPaused = false;
		Application.LoadLevel("MenuMain");
	}

	void CheckStars()
	{
		spr_Star1.gameObject.SetActive(false);
		spr_Star2.gameObject.SetActive(false);
		spr_Star3.gameObject.SetActive(false);

		// The ratio of current to total defense points picks the stars: 1 or more gives three, 0.5
		// or more gives two, and anything lower gives one. For example, 12 of 20 is 0.6, which
		// gives two. No outcome gives zero stars.
		float defensePointsPercent = (float)waveHandler.currentDefensePoints / (float)waveHandler.totalDefensePoints;
		if (defensePointsPercent >= 1)
		{
			starsEarned = 3;
			currentXp += 3 * rewardHandler.xpPerStar;
		}
		else if (defensePointsPercent >= 0.50f)
		{
			starsEarned = 2;
			currentXp += 2 * rewardHandler.xpPerStar;
		}
		else
		{
			starsEarned = 1;
			currentXp += 1 * rewardHandler.xpPerStar;
		}
	}

	public void ShowStars()
	{
		StartCoroutine(RoutineShowStars());
	}

	IEnumerator RoutineShowStars()
	{
		// Star one appears after a second, and each further star after another half second.
		yield return new WaitForSeconds(1);
		spr_Star1.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		if (starsEarned >= 2)
			spr_Star2.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		if (starsEarned >= 3)
			spr_Star3.gameObject.SetActive(true);
		startEffect = true;
	}

	public void CheckUnlockables()
	{
		XMLHandler xmlHandler = new XMLHandler(xmlUnlockables);
		// Each entry holds a type first and an id second; only the "trap" type is handled.
		List<List<string>> unlockables = xmlHandler.GetUnlockablesByLevel(waveHandler.levelId.ToString());

		for (int i = 0; i < unlockables.Count; i++)
		{
			switch(unlockables[i][0])
			{
				case "trap":
					int status = PlayerPrefs.GetInt(PrefsKeys.TrapStatus(unlockables[i][1]));
					// A trap with status 0 is marked 1, and the unlockedTrap flag is raised for
					// other code to read.
					if (status == 0)
					{
						GeneralConfig.unlockedTrap = true;
						PlayerPrefs.SetInt(PrefsKeys.TrapStatus(unlockables[i][1]), 1);
					}
					break;
			}
		}
	}

	public bool GloriousDeed1()
	{
		// Met only when the player never died.
		if (game.deathCount > 0)
			return false;
		return true;
	}

	public bool GloriousDeed2()
	{
		// Met only when no defense points were lost.
		if (waveHandler.currentDefensePoints < waveHandler.totalDefensePoints)
			return false;
		return true;
	}

	public bool GloriousDeed3()
	{
		return false;
	}
}
