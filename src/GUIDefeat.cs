/*
 * Fills the defeat screen when Init runs. It plays the reward sound and shows the wave reached,
 * this run's best kill streak and the record stored under "RecordKillStreak", raising the record
 * when it is beaten. It also shows gems from the streak, which are displayed but not added to the
 * stored gem total here. Replay and menu clear the pause flag and load a scene.
 */
using UnityEngine;

public class GUIDefeat : MonoBehaviour
{
	public UILabel lbl_WaveCon;
	public UILabel lbl_Gems;
	public UILabel lbl_HighestCombo;
	public UILabel lbl_RecordCombo;
	public UISprite spr_Item;

	public UISprite fill_XpBar;
	public GameObject levelUp;

	int currentXp;
	int gemsEarned = 0;

	GameController game;
	AudioController audioController;
	WaveHandler waveHandler;
	RewardHandler rewardHandler;

	void Awake()
	{
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		audioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
		rewardHandler = game.GetComponent<RewardHandler>();
		waveHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
	}

	// Use this for initialization
	void Start()
	{
	}

	public void Init()
	{
		audioController.PlayAudio("Reward");

		lbl_WaveCon.text = waveHandler.WaveCurrentNum.ToString();
		lbl_HighestCombo.text = game.highestKillStreak.ToString();
		int pastRecord = PlayerPrefs.GetInt("RecordKillStreak");
		lbl_RecordCombo.text = pastRecord.ToString();
		if (game.highestKillStreak > pastRecord)
			PlayerPrefs.SetInt("RecordKillStreak", game.highestKillStreak);
		// If gemsPerCombo is 0.5, a streak of 7 gives 3.5, which is floored to 3. The total adds
		// up across repeated Init calls.
		gemsEarned += Mathf.FloorToInt(game.highestKillStreak * rewardHandler.gemsPerCombo);
		lbl_Gems.text = gemsEarned.ToString();
	}

	public void OnClickPowerUp()
	{
		Debug.Log("PowerUp");
	}

	public void OnClickReplay()
	{
		// Time scale is restored before reloading; for example, levelId 3 loads "Level3".
		Time.timeScale = 1f;
		GameController.isPaused = false;
		Application.LoadLevel("Level" + waveHandler.levelId.ToString());
	}

	public void OnClickMenu()
	{
		GameController.isPaused = false;
		Application.LoadLevel("MenuMain");
	}
}
