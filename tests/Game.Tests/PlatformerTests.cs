/*
 * Drives the platformer through scripted key presses, taps and waits, then checks scene names,
 * shown objects, saved preferences and static game state. PlatformerTests covers the menus, stage
 * select, pause, retry, game over and stage clear, and starts each test from a scene through
 * Start, which also resets static flags that would otherwise carry over from the test before.
 * PlatformerStageTests loads Stage1 and tests movement, the camera, coins, lives and hazards
 * inside it. Both classes keep the found player in static fields, so each test must call its setup
 * before it uses them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The platformer, played from the scenes the start builds.</summary>
public class PlatformerTests
{
	/// <summary>
	/// Set again on every Start; the tests read its audio source after the music and menu taps.
	/// </summary>
	static GameMaster master;
	/// <summary>
	/// Assigned only when Start loads a stage scene; after a menu start it keeps whatever an
	/// earlier test left, so WalkTo is only usable after a stage start.
	/// </summary>
	static GameObject timmy;

	/// <summary>
	/// The saved callback goes to Play.Start, and the tests use it to seed PlayerPrefs, such as
	/// stage stars, before the scene reads them.
	/// </summary>
	static void Start(string scene = null, System.Action saved = null)
	{
		Play.Start("platformer", scene, saved);
		master = Host.Find("GameMaster").GetComponent<GameMaster>();
		// Sound and music are forced off after the load, so the tests run silent whatever the
		// saved preferences say; the pause, stage-end and extra-life flags are static and are
		// cleared so one test's end state cannot leak into the next.
		GameMaster.isSoundOn = 0;
		GameMaster.isMusicOn = 0;
		HUDScript.paused = false;
		HUDScript.stageEnd = false;
		TK_Controlls.giveExtraLife = false;
		// StageSel also starts with "Stage", so it is left out; for Stage1 or Stage2 the player
		// object is looked up.
		if (scene != null && scene.StartsWith("Stage") && scene != "StageSel") timmy = Host.Find("Timmy");
	}

	/// <summary>
	/// Button and lock states are checked by the name of the texture on the object's GUITexture.
	/// </summary>
	static string Texture(string name)
	{
		return Host.Find(name).GetComponent<GUITexture>().texture.name;
	}

	static string Text(string name)
	{
		return Host.Find(name).GetComponent<GUIText>().text;
	}

	/// <summary>Walks right until the player is at x, then stops.</summary>
	static void WalkTo(float x)
	{
		Host.Command("press D");
		// Waits in steps of 0.02 seconds, capped at 500 steps (10 seconds), so a blocked player
		// cannot hang the test; the loop ends once x is reached or passed, so the player may stop
		// a little beyond x.
		for (int i = 0; i < 500 && timmy.transform.position.x < x; i++) Host.Wait(0.02f);
		Host.Command("release D");
	}

	[Fact]
	public void SplashFadesToTheMenuWithTheGameMasterKeptAndItsMusicLater()
	{
		// Saved stars of 3 and 2 give the total of 5, and MusicOn 1 shows as on, as checked right
		// after the start.
		Play.Start("platformer", null, () =>
		{
			PlayerPrefs.SetInt("stage1", 3);
			PlayerPrefs.SetInt("stage2", 2);
			PlayerPrefs.SetInt("MusicOn", 1);
		});
		GameMaster first = Host.Find("GameMaster").GetComponent<GameMaster>();
		Assert.Equal(5, GameMaster.totalStars);
		Assert.Equal(1, GameMaster.isMusicOn);
		// After 2.5 seconds the splash is still up, and by 3 seconds the menu has loaded.
		Host.Wait(2.5f);
		Assert.Equal("Splash", Application.loadedLevelName);
		Host.Wait(0.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The same instance, and only one live object named GameMaster, survives the scene load.
		Assert.Same(first, Host.Find("GameMaster").GetComponent<GameMaster>());
		Assert.Single(EngineLoop.Live(), g => g.name == "GameMaster");
		// A scene that brings its own GameMaster keeps the one already there.
		new GameObject("GameMaster").AddComponent<GameMaster>();
		Host.Wait(0.1f);
		Assert.Single(EngineLoop.Live(), g => g.name == "GameMaster");
		Assert.Same(first, Host.Find("GameMaster").GetComponent<GameMaster>());
		// The menu clip is already playing here, but at volume 0.
		Assert.Equal("MenuMusic", first.audio.clip.name);
		Assert.True(first.audio.isPlaying);
		Assert.Equal(0f, first.audio.volume);
	}

	[Fact]
	public void MainMenuSwitchesSavesOpensCreditsAndExits()
	{
		Start("MainMenu");
		// With music off from Start, the first tap saves MusicOn as 1 while the button shows
		// But_Music_Off and the volume stays 0; the second tap raises the volume to 0.2, compared
		// to two decimals.
		Host.Command("tap But_Music");
		Host.Wait(0.02f);
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
		Assert.Equal("But_Music_Off", Texture("But_Music"));
		Assert.Equal(0f, master.audio.volume);
		Host.Command("tap But_Music");
		Host.Wait(0.02f);
		Assert.Equal(0.2f, master.audio.volume, 2);
		Host.Command("tap But_Sfx");
		Host.Wait(0.02f);
		Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));

		// Credits replace the menu buttons; after closing them, But_Play comes back only after a
		// half-second wait.
		Host.Command("tap But_Credits");
		Assert.True(Play.Shown("Screen_Credits"));
		Assert.False(Play.Shown("But_Play"));
		Host.Command("tap But_CloseCredits");
		Host.Wait(0.5f);
		Assert.True(Play.Shown("But_Play"));
		Assert.False(Play.Shown("Screen_Credits"));

		// More Games opens the ad script's URL, checked as the last URL opened; Exit asks to quit
		// only after a delay, hence the 0.7 second wait.
		Host.Command("tap But_MoreGames");
		Assert.Equal(ADScript.moreGamesUrl, Application.openedURLs.Last());
		Host.Command("tap But_Exit");
		Host.Wait(0.7f);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void PlayGoesToStageSelectWhereLockedStagesRefuseAndOpenOnesLoad()
	{
		// With stage1 saved at 2 stars, the select screen shows Stars2 on stage 1, stage 2
		// unlocked and stage 3 locked, and tapping the locked stage leaves the scene on StageSel.
		Start("MainMenu", () => PlayerPrefs.SetInt("stage1", 2));
		Host.Command("tap But_Play");
		Host.Wait(1);
		Assert.Equal("StageSel", Application.loadedLevelName);
		Host.Wait(0.2f);
		Assert.Equal("Stars2", Texture("But_Stage1"));
		Assert.Equal("Unlocked", Texture("Lock_Stage2"));
		Assert.Equal("Locked", Texture("Lock_Stage3"));
		Host.Command("tap But_Stage3");
		Host.Wait(1.2f);
		Assert.Equal("StageSel", Application.loadedLevelName);
		Host.Command("tap But_Stage2");
		Host.Wait(1.2f);
		Assert.Equal("Stage2", Application.loadedLevelName);
	}

	[Fact]
	public void StageSelectBackReturnsToTheMenu()
	{
		Start("StageSel");
		Host.Command("tap But_Back");
		Host.Wait(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void HudPausesContinuesAndLeavesFromThePause()
	{
		Start("Stage1");
		// Pausing stops time with timeScale 0 and swaps the button texture; Continue sets
		// timeScale back to 1.
		Host.Command("tap Hud_Pause");
		Assert.True(Play.Shown("Screen_Pause"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Pause_Off", Texture("Hud_Pause"));
		Host.Command("tap P_Continue");
		Assert.False(Play.Shown("Screen_Pause"));
		Assert.Equal(1f, Time.timeScale);

		Host.Command("tap Hud_Pause");
		// Leaving from the pause loads StageSel, where an ad with a close button appears 0.7
		// seconds later and stops time again until it is closed.
		Host.Command("tap P_StageSel");
		Host.Wait(1);
		Assert.Equal("StageSel", Application.loadedLevelName);
		Host.Wait(0.7f);
		Assert.True(Play.Shown("Btn_CloseAd"));
		Assert.Equal(0f, Time.timeScale);
		Host.Command("tap Btn_CloseAd");
		Assert.False(Play.Shown("Btn_CloseAd"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void EverySecondRetryShowsTheInterstitial()
	{
		Start("Stage1");
		// The first retry reloads Stage1 with no ad; the second retry shows it.
		Host.Command("tap Hud_Pause");
		Host.Command("tap P_Retry");
		Host.Wait(1.5f);
		Assert.Equal("Stage1", Application.loadedLevelName);
		Assert.False(Play.Shown("Btn_CloseAd"));
		Host.Command("tap Hud_Pause");
		Host.Command("tap P_Retry");
		Host.Wait(1.5f);
		Assert.True(Play.Shown("Btn_CloseAd"));
	}

	[Fact]
	public void LosingTheLastLifeIsGameOver()
	{
		Start("Stage1");
		// With one life left, walking to x 21 passes the enemy that the stage test meets before x
		// 20.3, so the lives drop to 0 and the game over screen replaces the HUD.
		LifeCount.lifesLeft = 1;
		WalkTo(21);
		Host.Wait(2);
		Assert.Equal(0, LifeCount.lifesLeft);
		Assert.True(Play.Shown("Screen_GameOver"));
		Assert.False(Play.Shown("HudElements"));
		Host.Command("tap GO_Exit");
		Host.Wait(1);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void TheExitClearsTheStageWithStarsSavedAndLeadsToTheNext()
	{
		Start("Stage1");
		// All coins are marked collected and the player is placed just before the exit at x 80,
		// which earns three stars; "4 / 4" shows the stage has four coins.
		CoinCount.actualCoins = CoinCount.totalCoins;
		timmy.transform.position = new Vector3(78, 0.5f, 0);
		WalkTo(80);
		Host.Wait(3.5f);
		Assert.True(Play.Shown("Screen_StageClear"));
		Assert.True(Play.Shown("Star3"));
		Assert.Equal("4 / 4", Text("Txt_FinalCoins"));
		// The stars are saved a moment after the clear screen appears, hence the extra 0.1
		// seconds; canGetHit is false once the stage has ended.
		Host.Wait(0.1f);
		Assert.Equal(3, PlayerPrefs.GetInt("stage1"));
		Assert.False(TK_Controlls.canGetHit);

		// Next loads Stage2 and adds one to RateCount.
		Host.Command("tap SC_Next");
		Host.Wait(1.1f);
		Assert.Equal("Stage2", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("RateCount"));
	}

	[Fact]
	public void ALostLifeOrAMissedCoinCostsAStar()
	{
		// With 3 stars already saved, two lives left and coins uncollected, the clear shows
		// crosses on stars 2 and 3 and one star, yet the saved value stays 3, so a worse run never
		// lowers the record.
		Start("Stage1", () => PlayerPrefs.SetInt("stage1", 3));
		LifeCount.lifesLeft = 2;
		timmy.transform.position = new Vector3(78, 0.5f, 0);
		WalkTo(80);
		Host.Wait(3.5f);
		Assert.True(Play.Shown("Cross2"));
		Assert.True(Play.Shown("Cross3"));
		Assert.Equal(1, Host.Find("HUDScript").GetComponent<HUDScript>().starGet);
		Assert.Equal(3, PlayerPrefs.GetInt("stage1"));
	}
}

/// <summary>A platformer stage: the player, coins, lives and the hazards along the way.</summary>
public class PlatformerStageTests
{
	/// <summary>
	/// Filled by Stage, which every test in this class calls first.
	/// </summary>
	static GameObject timmy;
	static TK_Controlls player;
	static Rigidbody2D body;

	static void Stage()
	{
		// Unlike Start in the menu tests, this resets only sound and the stage-end and extra-life
		// flags.
		Play.Start("platformer", "Stage1");
		GameMaster.isSoundOn = 0;
		HUDScript.stageEnd = false;
		TK_Controlls.giveExtraLife = false;
		timmy = Host.Find("Timmy");
		player = timmy.GetComponent<TK_Controlls>();
		body = timmy.GetComponent<Rigidbody2D>();
	}

	static void WalkTo(float x)
	{
		// Picks D or A by the side of the player that x lies on, and also stops as soon as
		// canGetHit turns false, so a hit ends the walk instead of carrying on past the enemy; the
		// 500-step cap limits it to 10 seconds.
		string key = x > timmy.transform.position.x ? "D" : "A";
		Host.Command("press " + key);
		for (int i = 0; i < 500 && TK_Controlls.canGetHit && (key == "D" ? timmy.transform.position.x < x : timmy.transform.position.x > x); i++) Host.Wait(0.02f);
		Host.Command("release " + key);
	}

	[Fact]
	public void ThePlayerWalksTurnsJumpsOnceInTheAirAndStomps()
	{
		Stage();
		// Holding D for 0.2 seconds carries the player past x 3, and a tap on the left pad turns
		// it, seen as facingRight false and a negative x scale.
		Host.Command("press D");
		Host.Wait(0.2f);
		Host.Command("release D");
		Assert.True(timmy.transform.position.x > 3);
		Host.Command("press Pad_Left");
		Host.Wait(0.1f);
		Host.Command("release Pad_Left");
		Assert.False(player.facingRight);
		Assert.True(timmy.transform.localScale.x < 0);

		// A jump sets the vertical velocity to exactly 700.
		Host.Command("press Space");
		Host.Command("release Space");
		Assert.Equal(700f, body.velocity.y);
		// Two physics steps in one frame leave the jump to that frame's Update.
		body.velocity = new Vector2(0, 0);
		Host.Command("press Space");
		EngineLoop.Step(Time.fixedDeltaTime * 2);
		Assert.Equal(700f, body.velocity.y);
		Host.Command("release Space");

		// Off the ground: one more jump, then no more, and a stomp from the down pad.
		timmy.transform.position = new Vector3(2, 5, 0);
		body.velocity = new Vector2(0, 0);
		Host.Command("press Pad_Up");
		Host.Command("release Pad_Up");
		Assert.Equal(700f, body.velocity.y);
		// The pad jump in the air uses up the double jump, so the next Space leaves the velocity
		// at 0.
		Assert.True(player.doubleJump);
		body.velocity = new Vector2(0, 0);
		Host.Command("press Space");
		Host.Command("release Space");
		Assert.Equal(0f, body.velocity.y);
		timmy.transform.position = new Vector3(2, 5, 0);
		// With doubleJump cleared in the air, Pad_Down sets the stomp speed of -1400, twice the
		// jump speed.
		player.doubleJump = false;
		Host.Command("press Pad_Down");
		Host.Wait(0.02f);
		Assert.Equal(-1400f, body.velocity.y);
	}

	[Fact]
	public void TheCameraFollowsAheadAndASignShowsItsHint()
	{
		Stage();
		// After 2 seconds to settle, the camera sits at the player plus (3, 1, -10) when facing
		// right and plus (-3, 1, -10) after walking back left, so it leads in the facing
		// direction.
		Transform cam = Host.Find("Main Camera").transform;
		WalkTo(11);
		Host.Wait(2);
		Assert.Equal(timmy.transform.position + new Vector3(3, 1, -10), cam.position);
		// The sign near x 11 shows its bubble and hint text; walking back to 9 hides it.
		Assert.True(Play.Shown("SignBubble"));
		Assert.Equal("Jump over the goblins, or stomp on them!", Host.Find("Txt_Sign").GetComponent<GUIText>().text);
		WalkTo(9);
		Assert.False(Play.Shown("SignBubble"));
		Host.Wait(2);
		Assert.Equal(timmy.transform.position + new Vector3(-3, 1, -10), cam.position);
	}

	[Fact]
	public void CoinsCountOnceAndTheChestReleasesItsCoins()
	{
		Stage();
		Assert.Equal("0 / 4", Host.Find("Txt_Coins").GetComponent<GUIText>().text);
		// Coin1 lies before x 3.2; it counts at once, but its object is gone only after another
		// half second.
		WalkTo(3.2f);
		Host.Wait(0.1f);
		Assert.Equal(1, CoinCount.actualCoins);
		Host.Wait(0.5f);
		Assert.Null(GameObject.Find("Coin1"));
		// Reaching x 8 opens the chest: its top turns non-kinematic and chest coins appear,
		// bringing the count to "4 / 4" within a second.
		WalkTo(8);
		Assert.True(Play.Shown("ChestCoin1"));
		Assert.False(Host.Find("ChestTop").GetComponent<Rigidbody2D>().isKinematic);
		Host.Wait(1);
		Assert.Equal("4 / 4", Host.Find("Txt_Coins").GetComponent<GUIText>().text);
	}

	[Fact]
	public void TouchingAnEnemyCostsALifeAndTheLastCheckpointBringsThePlayerBack()
	{
		Stage();
		// Passing x 15.5 raises Flag1; the enemy met before 20.3 costs a life, leaves a corpse and
		// hides the player sprite, and 1.5 seconds later the player is back at the flag's point
		// (15, 0.5), open to hits again a second after that.
		WalkTo(15.5f);
		Assert.True(Play.Shown("Flag1"));
		WalkTo(20.3f);
		Assert.Equal(2, LifeCount.lifesLeft);
		Assert.NotNull(GameObject.Find("TimmyCorpse(Clone)"));
		Assert.False(timmy.GetComponent<SpriteRenderer>().enabled);
		Host.Wait(1.5f);
		Assert.Equal(new Vector3(15, 0.5f, 0), timmy.transform.position);
		Assert.Equal("x2", Host.Find("Txt_Lives").GetComponent<GUIText>().text);
		Assert.Equal("1", Host.Find("Txt_Deaths").GetComponent<GUIText>().text);
		Host.Wait(1);
		Assert.True(TK_Controlls.canGetHit);
	}

	[Fact]
	public void AStompKillsAWalkerAndWaterMakesThePlayerSwim()
	{
		Stage();
		// Walking from x 27 to 29 enters water, which lowers the gravity scale to 0.2; holding
		// Space swims up at speed 4 instead of the 700 jump.
		timmy.transform.position = new Vector3(27, 0.5f, 0);
		WalkTo(29);
		Assert.True(player.swimming);
		Assert.Equal(0.2f, body.gravityScale);
		Host.Command("press Space");
		Host.Wait(0.1f);
		Assert.Equal(4f, body.velocity.y);
		Host.Command("release Space");
		// Going on to 35.2 leaves the water and comes down on LowWalker, which is destroyed
		// without costing a life.
		WalkTo(35.2f);
		Assert.False(player.swimming);
		Host.Wait(1);
		Assert.Null(GameObject.Find("LowWalker"));
		Assert.Equal(3, LifeCount.lifesLeft);
	}

	[Fact]
	public void FireHazardsShootAtThePlayerInRange()
	{
		Stage();
		// At x 38 a fire hazard shoots within half a second; the test then waits, with a limit of
		// 10, for a hit to bring the lives to 2.
		timmy.transform.position = new Vector3(38, 0.5f, 0);
		Host.Wait(0.5f);
		Assert.NotNull(GameObject.Find("FireBallLeft(Clone)"));
		Play.WaitFor(() => LifeCount.lifesLeft <= 2, 10);
		Assert.Equal(2, LifeCount.lifesLeft);

		timmy.transform.position = new Vector3(69, 0.5f, 0);
		// canGetHit is set back by hand because the hit leaves the player open to no further hits
		// for a while; at x 69 a gun and a dispenser both fire within 2.2 seconds.
		TK_Controlls.canGetHit = true;
		Host.Wait(2.2f);
		Assert.NotNull(GameObject.Find("GunFire(Clone)"));
		Assert.NotNull(GameObject.Find("DispenserFire(Clone)"));
	}

	[Fact]
	public void BlocksPlatformsAndKillBoxesDoWhatTheyAreMadeFor()
	{
		Stage();
		// At x 47.5 Stompy triggers once: it turns non-kinematic and falls, and can no longer
		// trigger.
		timmy.transform.position = new Vector3(47.5f, 0.5f, 0);
		Host.Wait(0.6f);
		Assert.True(Host.Find("Stompy").GetComponent<StompyScript>().triggered);
		Assert.False(Host.Find("Stompy").GetComponent<Rigidbody2D>().isKinematic);
		Assert.False(Host.Find("Stompy").GetComponent<StompyScript>().canTrigger);

		// At x 54.5 FallBlock rattles first, falls after half a second, and later plays its Spawn
		// state.
		timmy.transform.position = new Vector3(54.5f, 0.5f, 0);
		Host.Wait(0.1f);
		Animator block = Host.Find("FallBlock").GetComponent<Animator>();
		Assert.True(block.GetBool("Rattle"));
		Host.Wait(0.5f);
		Assert.False(Host.Find("FallBlock").GetComponent<Rigidbody2D>().isKinematic);
		Host.Wait(2);
		Assert.Contains("Spawn", block.played);

		// At x 58 the moving platform rises above 0.5.
		timmy.transform.position = new Vector3(58, 0.5f, 0);
		Host.Wait(1.5f);
		Assert.True(Host.Find("Platform").transform.position.y > 0.5f);

		// Standing at x 76 throws the player upward at the jump speed of 700.
		timmy.transform.position = new Vector3(76, 0.5f, 0);
		Host.Wait(0.05f);
		Assert.Equal(700f, body.velocity.y);

		// A plain body dropped at (55, -3) is destroyed within 0.1 seconds by the kill box there.
		GameObject rock = new GameObject("Rock");
		rock.AddComponent<BoxCollider2D>();
		rock.AddComponent<Rigidbody2D>();
		rock.transform.position = new Vector3(55, -3, 0);
		Host.Wait(0.1f);
		Assert.Null(GameObject.Find("Rock"));
	}
}
