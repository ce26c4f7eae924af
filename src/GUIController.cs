/*
 * Drives the in-level HUD. Awake finds the game controller, camera rig, consumable, trap and wave
 * handlers. FixedUpdate then polls them every physics step to refresh the bars, cooldown fills,
 * potion counts, gold, wave text, kill streak, respawn timer and trap buttons. Button handlers
 * forward presses to the player, consumable handler, trap handler, camera rig or wave handler, and
 * several of them do nothing while the game is paused. SetupCosts and SetupIcons must run before
 * the first FixedUpdate, because the trap button refresh indexes trapCosts and trapIcons.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIController : MonoBehaviour
{
	public GameObject cameraMinimap;
	public GameObject panel_Pause;
	public GameObject panel_Hud;
	public GameObject spr_BlackFade;
	public GameObject loadingBg;
	public GameObject releaseBtn;
	public RepeatTutorial repeatTutorial;
	public PopupAmount popupAmount;
	public GemShopController gemShop;

	public UILabel lbl_NextWave;
	public UISpriteToggle toggle_music;
	public UISpriteToggle toggle_audio;

	public UISprite fill_HpBar;
	public UISprite fill_MpBar;
	public UILabel lbl_GoldPoints;
	public UILabel lbl_WaveCon;
	public UILabel lbl_DefensePoints;
	public UILabel lbl_LevelChar;
	public UILabel lbl_HpPotion;
	public UILabel lbl_MpPotion;

	public GameObject respawnWindow;
	public UILabel lbl_respawnTime;
	public UILabel lbl_respawnItemAmt;

	public UISprite fill_HpPotioncd;
	public UISprite fill_MpPotioncd;

	public GUIReward rewardVictory;
	public GUIDefeat rewardDefeat;

	public UILabel lbl_Trap1Cost;
	public UILabel lbl_Trap2Cost;
	public UILabel lbl_Trap3Cost;
	public UILabel lbl_Trap4Cost;

	public UISprite spr_Trap1;
	public UISprite spr_Trap2;
	public UISprite spr_Trap3;
	public UISprite spr_Trap4;
	public UISprite spr_SellTrap;

	public GameObject killStreak;
	public UILabel lbl_killStreak;

	public UISprite fill_CdSkill1;
	public UISprite fill_CdSkill2;

	public UISpriteToggle toggleMusic;
	public UISpriteToggle toggleAudio;
	public UISpriteToggle toggleBag;
	public Transform bagItems;

	public UISprite[] sprs_Status;

	public GameObject prefabFloatingBar;
	public Transform panel_Floating;

	/// <summary>
	/// Set by SelectSell; while no wave is running it picks the pressed or idle sprite for the sell
	/// button.
	/// </summary>
	bool sellingTrap;
	/// <summary>
	/// True after SelectTrap with 1 to 4 and false after 0; while it is true, FixedUpdate leaves
	/// the trap sprites alone so the selected button keeps its "_Down" look.
	/// </summary>
	bool placingTrap;

	/// <summary>
	/// Base sprite names for the four trap buttons; "_Up", "_Down" or "_Inactive" is appended to
	/// pick a state.
	/// </summary>
	string[] trapIcons;
	/// <summary>
	/// Gold cost per trap button, indexed from 0 in button order.
	/// </summary>
	int[] trapCosts;

	GameController game;
	CharacterHealth charPlayer;
	CameraDrag camDrag;
	ConsumableHandler consumableHandler;
	TrapHandler trapHandler;
	WaveHandler waveHandler;

	/// <summary>
	/// The tween pair of the warning now showing; ShowNextWaveWarning ends any live pair before it
	/// adds a new one.
	/// </summary>
	TweenAlpha tween_NextWaveWarning1;
	TweenScale tween_NextWaveWarning2;


	void Awake()
	{
		game = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		// CameraDrag sits on the parent of the main camera, not on the camera itself.
		camDrag = GameObject.FindGameObjectWithTag("MainCamera").transform.parent.GetComponent<CameraDrag>();
		consumableHandler = game.GetComponent<ConsumableHandler>();
		trapHandler = game.GetComponent<TrapHandler>();
		waveHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
	}

	// Use this for initialization
	void Start()
	{
		// Each toggle reports to OnToggleEvent and starts from the stored sound setting.
		toggleMusic.Init(OnToggleEvent, GeneralConfig.allowMusic);
		toggleAudio.Init(OnToggleEvent, GeneralConfig.allowAudio);
		toggleBag.Init(OnToggleEvent, false);
		// PlayerPrefs.GetInt returns 0 for a hero whose level was never saved.
		lbl_LevelChar.text = PlayerPrefs.GetInt(PrefsKeys.CharLevel(CharController.heroId)).ToString();

		SetupSkillStatus();
		// Invoke names the method by string, so renaming StartFade breaks the fade-in that comes
		// one second after start.
		Invoke("StartFade", 1);
	}

	/// <summary>
	/// Hides each skill button whose stored status is 0, which is also the value when no status was
	/// ever saved. During the tutorial it changes nothing.
	/// </summary>
	public void SetupSkillStatus()
	{
		if (game.tutorialActive)
			return;

		int st1 = PlayerPrefs.GetInt(PrefsKeys.Skill1StatusByHero(CharController.heroId.ToString()));
		int st2 = PlayerPrefs.GetInt(PrefsKeys.Skill2StatusByHero(CharController.heroId.ToString()));

		if (st1 == 0)
			fill_CdSkill1.transform.parent.gameObject.SetActive(false);

		if (st2 == 0)
			fill_CdSkill2.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Keeps the array for the affordability checks, so it needs at least four entries. A cost of 0
	/// leaves that label's scene text as it is.
	/// </summary>
	public void SetupCosts(int[] costs)
	{
		trapCosts = costs;
		if (costs[0] != 0)
			lbl_Trap1Cost.text = costs[0].ToString();
		if (costs[1] != 0)
			lbl_Trap2Cost.text = costs[1].ToString();
		if (costs[2] != 0)
			lbl_Trap3Cost.text = costs[2].ToString();
		if (costs[3] != 0)
			lbl_Trap4Cost.text = costs[3].ToString();
	}

	/// <summary>
	/// Every button starts in its "_Up" state; for example, an icon name X becomes sprite "X_Up".
	/// </summary>
	public void SetupIcons(string[] icons)
	{
		trapIcons = icons;
		spr_Trap1.spriteName = icons[0] + "_Up";
		spr_Trap2.spriteName = icons[1] + "_Up";
		spr_Trap3.spriteName = icons[2] + "_Up";
		spr_Trap4.spriteName = icons[3] + "_Up";
	}

	void FixedUpdate()
	{
		fill_CdSkill1.fillAmount = game.player.CooldownSkill1Amplitude;
		fill_CdSkill2.fillAmount = game.player.CooldownSkill2Amplitude;

		// The fill is the remaining cooldown over the full cooldown; for example, 3 of 10 seconds
		// left gives 0.3.
		fill_HpPotioncd.fillAmount = consumableHandler.currentPotionHpCd / consumableHandler.potionHpCooldown;
		fill_MpPotioncd.fillAmount = consumableHandler.currentPotionMpCd / consumableHandler.potionMpCooldown;

		// The player's health component is fetched lazily, so the step that caches it leaves the
		// bars unchanged until the next step.
		if (charPlayer)
		{
			fill_HpBar.fillAmount = charPlayer.HealthPercent;
			fill_MpBar.fillAmount = charPlayer.ManaPercent;
		} else
		{
			charPlayer = game.player.GetComponent<CharacterHealth>();
		}

		// A count of zero shows "BUY" so that pressing the potion leads to a purchase.
		if (consumableHandler.potionsHp == 0)
			lbl_HpPotion.text = "BUY";
		else
			lbl_HpPotion.text = consumableHandler.potionsHp.ToString();

		if (consumableHandler.potionsMp == 0)
			lbl_MpPotion.text = "BUY";
		else
			lbl_MpPotion.text = consumableHandler.potionsMp.ToString();


		lbl_GoldPoints.text = game.goldAmount.ToString();
		// The counter stays as it is until a wave number is nonzero, then shows sub-wave progress
		// such as "Wave 2 / 5".
		if (waveHandler.WaveCurrentNum != 0)
			lbl_WaveCon.text = "Wave " + waveHandler.SubWaveCurrentNum.ToString() + " / " + waveHandler.SubWaveTotalNum.ToString();
		lbl_DefensePoints.text = waveHandler.currentDefensePoints.ToString();

		if (game.killStreak > 0)
		{
			// SetActive is only called when the badge must change state.
			if (!killStreak.activeSelf)
				killStreak.SetActive(true);
			lbl_killStreak.text = game.killStreak.ToString();
		} else
		{
			if (killStreak.activeSelf)
				killStreak.SetActive(false);
		}

		if (respawnWindow.activeSelf)
		{
			// The timer is floored, so 4.7 seconds shows "4".
			lbl_respawnTime.text = Mathf.FloorToInt(game.respawnTime).ToString();
			lbl_respawnItemAmt.text = consumableHandler.respawnItem.ToString();
		}

		// During a wave the sell button looks inactive whatever sellingTrap is.
		if (waveHandler.WaveStarted)
		{
			spr_SellTrap.spriteName = "ibtn_SellTrap_inactive";
		} else
		{
			if (sellingTrap)
				spr_SellTrap.spriteName = "ibtn_SellTrap_pressed";
			else
				spr_SellTrap.spriteName = "ibtn_SellTrapidle";
		}

		// Each button shows up when gold covers its cost and inactive otherwise; with 150 gold, a
		// 200 cost trap is inactive and a 100 cost trap is up.
		if (!placingTrap)
		{
			if (game.goldAmount >= trapCosts[0])
				spr_Trap1.spriteName = trapIcons[0] + "_Up";
			else
				spr_Trap1.spriteName = trapIcons[0] + "_Inactive";

			if (game.goldAmount >= trapCosts[1])
				spr_Trap2.spriteName = trapIcons[1] + "_Up";
			else
				spr_Trap2.spriteName = trapIcons[1] + "_Inactive";

			if (game.goldAmount >= trapCosts[2])
				spr_Trap3.spriteName = trapIcons[2] + "_Up";
			else
				spr_Trap3.spriteName = trapIcons[2] + "_Inactive";

			if (game.goldAmount >= trapCosts[3])
				spr_Trap4.spriteName = trapIcons[3] + "_Up";
			else
				spr_Trap4.spriteName = trapIcons[3] + "_Inactive";
		}
	}

	public void OnClickRespawnItem()
	{
		// The window closes only when the consumable handler reports that the item was used.
		bool canUse = consumableHandler.OnClickRess();
		if (canUse)
			ShowRespawnWindow(false);
	}

	public void ShowRespawnWindow(bool doShow)
	{
		respawnWindow.SetActive(doShow);
	}

	/// <summary>
	/// 0 clears the selection and 1 to 4 press that button, counted from 1 while the arrays count
	/// from 0. Any other value changes neither sprites nor placingTrap. Afterwards every
	/// unaffordable button is forced to "_Inactive", including the one just pressed.
	/// </summary>
	public void SelectTrap(int _trap)
	{
		switch (_trap)
		{
			case 0:
				spr_Trap1.spriteName = trapIcons[0] + "_Up";
				spr_Trap2.spriteName = trapIcons[1] + "_Up";
				spr_Trap3.spriteName = trapIcons[2] + "_Up";
				spr_Trap4.spriteName = trapIcons[3] + "_Up";
				placingTrap = false;
				break;
			case 1:
				spr_Trap1.spriteName = trapIcons[0] + "_Down";
				spr_Trap2.spriteName = trapIcons[1] + "_Up";
				spr_Trap3.spriteName = trapIcons[2] + "_Up";
				spr_Trap4.spriteName = trapIcons[3] + "_Up";
				placingTrap = true;
				break;
			case 2:
				spr_Trap1.spriteName = trapIcons[0] + "_Up";
				spr_Trap2.spriteName = trapIcons[1] + "_Down";
				spr_Trap3.spriteName = trapIcons[2] + "_Up";
				spr_Trap4.spriteName = trapIcons[3] + "_Up";
				placingTrap = true;
				break;
			case 3:
				spr_Trap1.spriteName = trapIcons[0] + "_Up";
				spr_Trap2.spriteName = trapIcons[1] + "_Up";
				spr_Trap3.spriteName = trapIcons[2] + "_Down";
				spr_Trap4.spriteName = trapIcons[3] + "_Up";
				placingTrap = true;
				break;
			case 4:
				spr_Trap1.spriteName = trapIcons[0] + "_Up";
				spr_Trap2.spriteName = trapIcons[1] + "_Up";
				spr_Trap3.spriteName = trapIcons[2] + "_Up";
				spr_Trap4.spriteName = trapIcons[3] + "_Down";
				placingTrap = true;
				break;
		}
		if (game.goldAmount < trapCosts[0])
			spr_Trap1.spriteName = trapIcons[0] + "_Inactive";
		if (game.goldAmount < trapCosts[1])
			spr_Trap2.spriteName = trapIcons[1] + "_Inactive";
		if (game.goldAmount < trapCosts[2])
			spr_Trap3.spriteName = trapIcons[2] + "_Inactive";
		if (game.goldAmount < trapCosts[3])
			spr_Trap4.spriteName = trapIcons[3] + "_Inactive";
	}

	public void SelectSell(bool select)
	{
		if (select)
			sellingTrap = true;
		else
			sellingTrap = false;
	}
	
	public void OnPressAction()
	{
		// actionDown is set before Attack runs. Unlike the skill buttons, this does not check for
		// pause.
		game.player.actionDown = true;
		game.player.Attack();
	}

	public void OnHoldAction()
	{
	}

	public void OnClickSkill1()
	{
		// Skill and potion presses are ignored while the game is paused.
		if (GameController.isPaused)
			return;

		game.player.Skill1();
	}

	public void OnClickSkill2()
	{
		if (GameController.isPaused)
			return;

		game.player.Skill2();
	}

	public void OnClickHpPotion()
	{
		if (GameController.isPaused)
			return;

		consumableHandler.OnClickHpPotion();
	}

	public void OnClickMpPotion()
	{
		if (GameController.isPaused)
			return;

		consumableHandler.OnClickMpPotion();
	}

	public void OnClickRess()
	{
		if (GameController.isPaused)
			return;

		consumableHandler.OnClickRess();
	}

	public void OnClickTrap1()
	{
		// Passes the button number counted from 1, with no pause check.
		trapHandler.OnPressTrap(1);
	}

	public void OnClickTrap2()
	{
		trapHandler.OnPressTrap(2);
	}

	public void OnClickTrap3()
	{
		trapHandler.OnPressTrap(3);
	}

	public void OnClickTrap4()
	{
		trapHandler.OnPressTrap(4);
	}

	public void OnClickRemoveTrap()
	{
		if (GameController.isPaused)
			return;

		// Clears any pending placement before traps are removed.
		trapHandler.ClearTrapSelection();
		trapHandler.RemoveTraps();
	}

	public void OnClickTurnLeft()
	{
		camDrag.RotateCamLeft();
	}

	public void OnClickTurnRight()
	{
		camDrag.RotateCamRight();
	}

	public void OnClickReleaseWave()
	{
		waveHandler.StartNextWave();
	}

	/// <summary>
	/// Hides the HUD and minimap and then pauses; OnClickResume restores both and calls PauseGame
	/// again.
	/// </summary>
	public void OnClickOption()
	{
		trapHandler.ClearTrapSelection();
		panel_Hud.SetActive(false);
		cameraMinimap.SetActive(false);
		game.PauseGame();
		panel_Pause.SetActive(true);
	}

	public void OnClickQuit()
	{
		// The pause panel is hidden before QuitGame shows the loading background.
		panel_Pause.SetActive(false);
		QuitGame();
	}

	public void OnClickRestart()
	{
		game.ReloadLevel();
	}
	
	public void OnClickResume()
	{
		panel_Pause.SetActive(false);
		cameraMinimap.SetActive(true);
		game.PauseGame();
		panel_Hud.SetActive(true);
	}

	/// <summary>
	/// The wave counter is hidden and the next-wave label pops from scale 0 to 1 in 0.1 seconds. It
	/// stays fully visible for 2 seconds, then fades over 0.5 seconds.
	/// </summary>
	public void ShowNextWaveWarning()
	{
		// A warning still showing ends first, so its pair of tweens is destroyed before the new one.
		if (tween_NextWaveWarning1 != null)
			OnCompleteTweenNextWave();
		lbl_WaveCon.gameObject.SetActive(false);
		lbl_NextWave.alpha = 1;

		// A fresh tween is added per warning; the finish callback destroys both.
		tween_NextWaveWarning1 = lbl_NextWave.gameObject.AddComponent<TweenAlpha>();
		tween_NextWaveWarning1.from = 1;
		tween_NextWaveWarning1.to = 0;
		tween_NextWaveWarning1.duration = 0.5f;
		tween_NextWaveWarning1.delay = 2;
		// NGUI calls this method by name on eventReceiver when the fade ends, so it must keep this
		// exact name.
		tween_NextWaveWarning1.callWhenFinished = "OnCompleteTweenNextWave";
		tween_NextWaveWarning1.eventReceiver = gameObject;

		lbl_NextWave.transform.localScale = Vector3.one;
		tween_NextWaveWarning2 = lbl_NextWave.gameObject.AddComponent<TweenScale>();
		tween_NextWaveWarning2.from = Vector3.zero;
		tween_NextWaveWarning2.to = Vector3.one;
		tween_NextWaveWarning2.duration = 0.1f;
	}

	public void OnCompleteTweenNextWave()
	{
		// Removes both added tweens and brings the wave counter back; it is called either when the
		// fade ends or early by a new warning.
		Destroy(tween_NextWaveWarning1);
		Destroy(tween_NextWaveWarning2);
		lbl_WaveCon.gameObject.SetActive(true);
	}

	public void OnMouseOverGui()
	{
	}

	public void OnMouseOutGui()
	{
	}

	//consumables
	public void ShowPopupToBuyItem(List<string> itemInfo)
	{
		// The player's choice in the popup goes to the consumable handler's OnPopupEvent.
		popupAmount.Init(consumableHandler.OnPopupEvent, itemInfo);
	}

	//gems
	public void ShowGemShop()
	{
	}

	//--------------------------------------
	public void ShowReleaseBtn(bool doShow)
	{
		releaseBtn.SetActive(doShow);
	}

	public FloatingBar CreateFloatingBar()
	{
		GameObject bar = Instantiate(prefabFloatingBar) as GameObject;
		// Setting transform.parent keeps world scale, so the scale is reset to one under the
		// floating panel.
		bar.transform.parent = panel_Floating;
		bar.transform.localScale = Vector3.one;
		return bar.GetComponent<FloatingBar>();
	}

	public void StartFade()
	{
		// A new TweenAlpha is added on every call and fades the black overlay from opaque to clear
		// in 1.5 seconds.
		TweenAlpha tweenAlpha = spr_BlackFade.AddComponent<TweenAlpha>();
		tweenAlpha.from = 1;
		tweenAlpha.to = 0;
		tweenAlpha.duration = 1.5f;
		tweenAlpha.PlayForward();
	}

	public void RemoveHud()
	{
		panel_Hud.gameObject.SetActive(false);
		cameraMinimap.SetActive(false);
	}

	public void RewardVictory()
	{
		// Victory only stops player movement; defeat pauses the game instead.
		game.player.AllowMove = false;
		rewardVictory.gameObject.SetActive(true);
		rewardVictory.Init();
	}

	public void RewardDefeat()
	{
		if (!GameController.isPaused)
			game.PauseGame();
		rewardDefeat.gameObject.SetActive(true);
		rewardDefeat.Init();
	}

	public void QuitGame()
	{
		// Pauses first and then clears the pause flag, so the menu scene starts with isPaused
		// false.
		if (!GameController.isPaused)
			game.PauseGame();
		loadingBg.SetActive(true);
		GameController.isPaused = false;
		Application.LoadLevel("MenuMain");
	}

	/// <summary>
	/// Music and audio flip their GeneralConfig flag and redraw the toggle from that flag, ignoring
	/// isChecked. For the bag, a false isChecked sets the toggle checked and moves the items to the
	/// origin, and a true one unchecks it and moves them to x 300.
	/// </summary>
	public void OnToggleEvent(UISpriteToggle toggle, bool isChecked)
	{
		if (toggle == toggleMusic)
		{
			game.audioController.ToogleMusic();
			GeneralConfig.allowMusic = !GeneralConfig.allowMusic;
			toggleMusic.ToggleTo(GeneralConfig.allowMusic);
		}
		else if (toggle == toggleAudio)
		{
			game.audioController.ToogleAudio();
			GeneralConfig.allowAudio = !GeneralConfig.allowAudio;
			toggleAudio.ToggleTo(GeneralConfig.allowAudio);
		}
		else if (toggle == toggleBag)
		{
			toggleBag.ToggleTo(!isChecked);
			if (!isChecked)
				bagItems.localPosition = Vector3.zero;
			else
				bagItems.localPosition = new Vector3(300, 0, 0);
		}
	}
}
