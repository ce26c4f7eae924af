// The platformer's scenes as the editor would have saved them: the splash with the GameMaster,
// the main menu, the stage select and one plain layout that serves Stage1 to Stage12. Buttons are
// old-GUI textures, each at its own place on the screen; no art.
using System.Text;
using UnityEngine;

/// <summary>
/// Builds every scene of the game in code, picking the layout from the scene name, with every
/// screen element placed on its own screen slot. Objects reference each other only through the
/// fields filled in here.
/// </summary>
public static class PlatformerScenes
{
	/// <summary>
	/// The stage numbers match their indices: Splash is at 0, Stage1 to Stage12 sit at 1 to 12, and
	/// the two menus follow at 13 and 14.
	/// </summary>
	public static readonly string[] BuildOrder =
	{
		"Splash", "Stage1", "Stage2", "Stage3", "Stage4", "Stage5", "Stage6", "Stage7", "Stage8",
		"Stage9", "Stage10", "Stage11", "Stage12", "MainMenu", "StageSel"
	};

	/// <summary>
	/// The next free screen slot for Texture. Every textured element in the scene being built takes
	/// one slot in turn. The counter is shared by Master, the menus, the HUD and the joystick, so
	/// the order of the calls decides where each element lands.
	/// </summary>
	static int buttonSlot;

	/// <summary>
	/// Build reads buttonSlot and the scene name, so it only needs to be registered once through
	/// this method.
	/// </summary>
	public static void Install()
	{
		EngineLoop.BuildOrder = BuildOrder;
		EngineLoop.SceneBuilder = Build;
	}

	static void Build(string scene)
	{
		// Resets the slot counter so that each scene's layout starts again at the top-left corner
		// rather than continuing from the last scene built.
		buttonSlot = 0;
		// The GameMaster is made only when none can be found, and its two ad textures take slots 0
		// and 1 of the scene being built at that moment.
		if (GameObject.Find("GameMaster") == null) Master();
		// "StageSel" also starts with "Stage", so it must be tested before the StartsWith branch,
		// or the stage select would get a stage layout. A name matching no branch gets nothing but
		// the GameMaster check.
		if (scene == "Splash") Make.Obj("Splash").AddComponent<Splashing>().delay = 2;
		else if (scene == "MainMenu") MainMenu();
		else if (scene == "StageSel") StageSelect();
		else if (scene.StartsWith("Stage")) Stage();
	}

	static void Master()
	{
		GameObject go = Make.Obj("GameMaster");
		go.AddComponent<AudioSource>();
		go.AddComponent<SceneFading>().fadeOutTexture = Make.Texture("Black");
		GameMaster master = go.AddComponent<GameMaster>();
		// Each clip is read by its position, which follows the order of the names passed, so a
		// name added here must also move the indices below.
		AudioClip[] clips = Make.Clips("MenuMusic", "GameMusic1", "GameMusic2", "Moerp", "Doerp");
		master.menuMusic = clips[0];
		master.gameMusic1 = clips[1];
		master.gameMusic2 = clips[2];
		master.moerp = clips[3];
		master.doerp = clips[4];
		GameObject ad = Make.Prefab("Interstitial");
		// The close button is created before the ad texture, so it gets the lower slot.
		ad.AddComponent<InterStitial>().closeButton = Texture(ad.transform, "Btn_CloseAd", "Ad_Close");
		Texture(ad.transform, "Ad", "Ad_Interstitial");
		master.interstitialContainer = ad;
	}

	/// <summary>A texture at its own place on the screen, so taps on it hit only it.</summary>
	static GUITexture Texture(Transform parent, string name, string texture)
	{
		// The element is parented under parent, and its screen place comes from pixelInset alone.
		GUITexture tex = Make.Obj(name, parent).AddComponent<GUITexture>();
		tex.texture = Make.Texture(texture);
		int slot = buttonSlot++;
		// Slots fill rows of 12 from the left, 80 pixels apart, with rows 60 pixels apart. Each
		// element is 70 by 50, which leaves a 10-pixel gap so no two overlap. For example, slot 13
		// gives column 1 and row 1, so x = 90 and y = 70.
		tex.pixelInset = new Rect(10 + (slot % 12) * 80, 10 + (slot / 12) * 60, 70, 50);
		return tex;
	}

	static GUI_ButtonSmall Button(Transform parent, string name)
	{
		// The name is used for both the object and its texture, so every button needs a texture of
		// the same name.
		GUITexture tex = Texture(parent, name, name);
		tex.gameObject.AddComponent<Animator>();
		tex.gameObject.AddComponent<AudioSource>();
		GUI_ButtonSmall button = tex.gameObject.AddComponent<GUI_ButtonSmall>();
		button.smallButton = true;
		// Every button gets its own clip array and reads its first entry.
		button.buttonS = Make.Clips("ButtonClick")[0];
		return button;
	}

	static GUI_ButtonSmall Switch(Transform parent, string name, bool music)
	{
		GUI_ButtonSmall button = Button(parent, name);
		// A switch is either the sound-effects switch or the music switch, never both.
		button.isSFX = !music;
		button.isMusic = music;
		// The on and off textures are found by suffixing the button name, for example "But_Sfx_On"
		// and "But_Sfx_Off".
		button.isOn = Make.Texture(name + "_On");
		button.isOff = Make.Texture(name + "_Off");
		return button;
	}

	static GUIText Text(Transform parent, string name, string text = "")
	{
		// The text defaults to empty for counters, whose components write their own text.
		GUIText guiText = Make.Obj(name, parent).AddComponent<GUIText>();
		guiText.text = text;
		return guiText;
	}

	// ---- menus ----

	static void MainMenu()
	{
		Transform ui = Make.Obj("Menu").transform;
		GameObject buttons = Make.Obj("Buttons", ui);
		// Both screens start inactive, but buttons are still created under them, and those buttons
		// take slots now.
		GameObject credits = Make.Inactive(Make.Obj("Screen_Credits", ui));
		GameObject rate = Make.Inactive(Make.Obj("Screen_RateMe", ui));
		// Buttons first, so their presses are set before the menu reads them in the same frame.
		GUI_ButtonSmall play = Button(buttons.transform, "But_Play");
		GUI_ButtonSmall sfx = Switch(buttons.transform, "But_Sfx", false);
		GUI_ButtonSmall music = Switch(buttons.transform, "But_Music", true);
		GUI_ButtonSmall exit = Button(buttons.transform, "But_Exit");
		GUI_ButtonSmall more = Button(buttons.transform, "But_MoreGames");
		GUI_ButtonSmall creditsButton = Button(buttons.transform, "But_Credits");
		GUI_ButtonSmall twit = Button(buttons.transform, "But_Twitter");
		GUI_ButtonSmall face = Button(buttons.transform, "But_Facebook");
		GUI_ButtonSmall plus = Button(buttons.transform, "But_GooglePlus");
		GUI_ButtonSmall never = Button(rate.transform, "But_Never");
		GUI_ButtonSmall later = Button(rate.transform, "But_Later");
		GUI_ButtonSmall ok = Button(rate.transform, "But_Ok");
		Text(credits.transform, "Txt_Credits", "Made by the game's team");
		GUI_ButtonSmall closeCredits = Button(credits.transform, "But_CloseCredits");
		// The banner is a plain texture with ADScript on it, not a GUI_ButtonSmall.
		Texture(ui, "AdBanner", "Ad_MoreGames").gameObject.AddComponent<ADScript>();

		// MainMenu is created only after every button and screen exists, so all its fields can be
		// filled at once.
		MainMenu menu = Make.Obj("MainMenu", ui).AddComponent<MainMenu>();
		menu.but_Play = play;
		menu.but_sfx = sfx;
		menu.but_music = music;
		menu.but_exit = exit;
		menu.but_moregames = more;
		menu.but_credits = creditsButton;
		menu.but_twit = twit;
		menu.but_faceb = face;
		menu.but_gogplus = plus;
		menu.buttons = buttons;
		menu.ratemepls = rate;
		menu.but_never = never;
		menu.but_later = later;
		menu.but_ok = ok;
		menu.creditsyo = credits;
		menu.creds = closeCredits;
	}

	static void StageSelect()
	{
		Transform ui = Make.Obj("StageSelect").transform;
		// Back takes the first free slot, before the stage buttons.
		GUI_ButtonSmall back = Button(ui, "But_Back");
		GUI_ButtonSmall[] stages = new GUI_ButtonSmall[12];
		StButStars[] stars = new StButStars[12];
		// Each stage button is followed at once by its lock texture, so stage i uses slots 2i+1
		// and 2i+2 after Back's slot 0. Stage 6's lock, at slot 12, wraps to the second row at x =
		// 10, y = 70.
		for (int i = 0; i < 12; i++)
		{
			stages[i] = Button(ui, "But_Stage" + (i + 1));
			stars[i] = stages[i].gameObject.AddComponent<StButStars>();
			// The stage key is lower-case, "stage1" to "stage12", unlike the button names.
			stars[i].stageNr = "stage" + (i + 1);
			stars[i].star1 = Make.Texture("Stars1");
			stars[i].star2 = Make.Texture("Stars2");
			stars[i].star3 = Make.Texture("Stars3");
			// Stage 1 is marked as the dummy and has no previous stage. Each later stage points at
			// the one before it, forming a chain from stage 12 back to stage 1.
			stars[i].isDummy = i == 0;
			stars[i].prevStage = i == 0 ? null : stars[i - 1];
			// The lock is a child of its stage button and is linked to that stage's stars.
			StageLocked locked = Texture(stages[i].transform, "Lock_Stage" + (i + 1), "Lock").gameObject.AddComponent<StageLocked>();
			locked.texLocked = Make.Texture("Locked");
			locked.texUnlocked = Make.Texture("Unlocked");
			locked.starbutts = stars[i];
		}
		Text(ui, "Txt_TotalStars").gameObject.AddComponent<DisplayStars>();
		StageSelection select = Make.Obj("StageSelection", ui).AddComponent<StageSelection>();
		select.backBut = back;
		// The arrays are 0-based and the fields 1-based, so stages[0] goes to s01.
		select.s01 = stages[0]; select.stb01 = stars[0];
		select.s02 = stages[1]; select.stb02 = stars[1];
		select.s03 = stages[2]; select.stb03 = stars[2];
		select.s04 = stages[3]; select.stb04 = stars[3];
		select.s05 = stages[4]; select.stb05 = stars[4];
		select.s06 = stages[5]; select.stb06 = stars[5];
		select.s07 = stages[6]; select.stb07 = stars[6];
		select.s08 = stages[7]; select.stb08 = stars[7];
		select.s09 = stages[8]; select.stb09 = stars[8];
		select.s10 = stages[9]; select.stb10 = stars[9];
		select.s11 = stages[10]; select.stb11 = stars[10];
		select.s12 = stages[11]; select.stb12 = stars[11];
	}

	// ---- a stage ----

	static GameObject Body(string name, Transform parent, Vector3 position, Vector2 size, bool trigger, string tag = null)
	{
		// The position is set in world space after parenting, so a child made here ignores its
		// parent's offset at creation.
		GameObject go = Make.Obj(name, parent, tag);
		go.transform.position = position;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = size;
		box.isTrigger = trigger;
		return go;
	}

	/// <summary>
	/// The mask is recomputed on every read: it is one bit at the index of the layer named
	/// "Ground".
	/// </summary>
	static int GroundMask { get { return 1 << LayerMask.NameToLayer("Ground"); } }

	static void Stage()
	{
		// The ground is 100 wide around x = 40, so it spans -10 to 90. Its top is at y = 0, which
		// is why objects of height 1 are placed at y = 0.5.
		GameObject ground = Body("Ground", null, new Vector3(40, -0.5f, 0), new Vector2(100, 1), false, "Ground");
		// Only the floor is moved onto the Ground layer. The wall shares the tag but not the
		// layer, so GroundMask matches the floor alone.
		ground.layer = LayerMask.NameToLayer("Ground");
		Body("Wall", null, new Vector3(-3, 1, 0), new Vector2(1, 4), false, "Ground");
		// The HUD is built before the joystick and takes its 28 slots first. With the GameMaster
		// already present, the pads start at slot 28, that is column 4 of row 2, at x = 330 and y
		// = 130.
		Hud();

		// checkpoints
		CheckpointS[] spawns = new CheckpointS[6];
		// The checkpoint x positions, in the order they are met. Checkpoint i is tagged "Spawn"
		// plus i.
		float[] spawnX = { 15, 25, 38, 50, 62, 72 };
		for (int i = 0; i < 6; i++)
		{
			GameObject point = Body("Checkpoint" + (i + 1), null, new Vector3(spawnX[i], 0.5f, 0), new Vector2(1, 2), true, "Spawn" + (i + 1));
			spawns[i] = point.AddComponent<CheckpointS>();
			spawns[i].flag = Make.Inactive(Make.Obj("Flag" + (i + 1), point.transform));
			// Each checkpoint reads the first entry of its own clip array.
			spawns[i].activateS = Make.Clips("Checkpoint")[0];
		}

		// the player
		GameObject timmy = Body("Timmy", null, new Vector3(0, 0.5f, 0), new Vector2(1, 1), false, "Player");
		timmy.AddComponent<Animator>();
		timmy.AddComponent<SpriteRenderer>();
		timmy.AddComponent<Rigidbody2D>();
		TK_Controlls player = timmy.AddComponent<TK_Controlls>();
		// The ground probe sits at offset (0, -0.5), at the foot of the 1 by 1 player box.
		player.groundCheck = Make.Obj("GroundCheck", timmy.transform, new Vector3(0, -0.5f, 0)).transform;
		player.whatIsGround = GroundMask;
		GameObject corpse = Make.Prefab("TimmyCorpse");
		corpse.AddComponent<Rigidbody2D>();
		corpse.AddComponent<TimmyCorpse>();
		// The corpse prefab carries a DelayKill with a delay of 2.
		corpse.AddComponent<DelayKill>().delay = 2;
		player.corpse = corpse;
		player.poof = Make.Inactive(Make.Obj("PlayerPoof", timmy.transform));
		Transform pad = Make.Obj("Joystick").transform;
		player.butLeft = Texture(pad, "Pad_Left", "Pad_Left").gameObject.AddComponent<JoyStick>();
		player.butRight = Texture(pad, "Pad_Right", "Pad_Right").gameObject.AddComponent<JoyStick>();
		player.butDown = Texture(pad, "Pad_Down", "Pad_Down").gameObject.AddComponent<JoyStick>();
		player.butUp = Texture(pad, "Pad_Up", "Pad_Up").gameObject.AddComponent<JoyStick>();
		// The spawn fields follow the checkpoint order, so spawn1 is the one at x = 15 and spawn6
		// the one at x = 72.
		player.spawn1 = spawns[0]; player.spawn2 = spawns[1]; player.spawn3 = spawns[2];
		player.spawn4 = spawns[3]; player.spawn5 = spawns[4]; player.spawn6 = spawns[5];
		AudioClip[] sounds = Make.Clips("Jump", "Die", "Water", "Exit", "Enemy");
		player.jumpS = sounds[0]; player.dieS = sounds[1]; player.waterS = sounds[2]; player.exitS = sounds[3]; player.enemyS = sounds[4];

		GameObject cam = Make.Obj("Main Camera", null, "MainCamera");
		// The camera is orthographic, and both offsets put it at z = -10, behind the sprites at z
		// = 0.
		cam.AddComponent<Camera>().orthographic = true;
		CameraFollow follow = cam.AddComponent<CameraFollow>();
		follow.fuckingtarget = timmy.transform;
		follow.offsetright = new Vector3(3, 1, -10);
		// The left offset mirrors the right one in x only.
		follow.offsetleft = new Vector3(-3, 1, -10);
		follow.posDamping = 10;

		// coins and a chest
		for (int i = 0; i < 2; i++)
			Coin("Coin" + (i + 1), null, new Vector3(3 + i * 2, 0.5f, 0));
		GameObject chestObj = Body("Chest", null, new Vector3(8, 0.5f, 0), new Vector2(1, 1), true);
		ChestScript chest = chestObj.AddComponent<ChestScript>();
		chest.chestTop = Make.Obj("ChestTop", chestObj.transform);
		// The lid is kinematic, so it stays put until something changes that.
		chest.chestTop.AddComponent<Rigidbody2D>().isKinematic = true;
		chest.poof = Make.Inactive(Make.Obj("ChestPoof", chestObj.transform));
		chest.openS = Make.Clips("ChestOpen")[0];
		// The array length must match the loop below, which fills both entries.
		chest.coins = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			// The chest coins start inactive at the chest's own world position and are parented to
			// it.
			GameObject coin = Make.Inactive(Coin("ChestCoin" + (i + 1), chestObj.transform, new Vector3(8, 0.5f, 0)));
			coin.AddComponent<Rigidbody2D>();
			coin.AddComponent<ChestCoin>();
			chest.coins[i] = coin;
		}

		// The sign is a 2 by 2 trigger at x = 11. Its bubble and text start hidden.
		GameObject signObj = Body("Sign", null, new Vector3(11, 0.5f, 0), new Vector2(2, 2), true);
		TutSign sign = signObj.AddComponent<TutSign>();
		sign.bubble = Make.Inactive(Make.Obj("SignBubble", signObj.transform));
		sign.contents = Make.Inactive(Make.Obj("SignText", signObj.transform));
		Text(sign.contents.transform, "Txt_Sign", "Jump over the goblins, or stomp on them!");

		Walker("Walker", new Vector3(20, 0.5f, 0), 0.5f);
		// A walker passing under the player's feet meets its kill box, not its body: a stomp.
		Walker("LowWalker", new Vector3(35, -0.6f, 0), 0.5f);
		// The water is a trigger spanning x = 28 to 32, between the two walkers.
		Body("Water", null, new Vector3(30, 0.5f, 0), new Vector2(4, 2), true, "Water");
		Spitter(new Vector3(44, 0.5f, 0));
		Stompy(new Vector3(48, 1.5f, 0));
		FallBlock(new Vector3(55, 0.5f, 0));
		Platform(new Vector3(58, 0.5f, 0));
		// The dispenser has no collider. It sits 3 units up, at x = 66.
		GameObject dispenser = Make.Obj("FireDispenser");
		dispenser.transform.position = new Vector3(66, 3, 0);
		FireDispenser fire = dispenser.AddComponent<FireDispenser>();
		fire.spawnPos = Make.Obj("DispenserMouth", dispenser.transform).transform;
		// A speed of 0 is passed for the dispenser's ball, where the gun's ball gets -4.
		fire.firePrefab = FireBall("DispenserFire", 0);
		fire.delay = 3;
		GameObject gunObj = Body("FireGun", null, new Vector3(70, 0.5f, 0), new Vector2(6, 2), true);
		gunObj.AddComponent<Animator>();
		FireGun gun = gunObj.AddComponent<FireGun>();
		// The mouth is placed at offset (3, 0), the right edge of the 6-unit-wide gun body.
		gun.spawnPoint = Make.Obj("GunMouth", gunObj.transform, new Vector3(3, 0, 0)).transform;
		gun.fireBall = FireBall("GunFire", -4);
		gun.poof = Make.Fx("GunPoof");
		// The gun's poof carries a DelayKill with a delay of 1.
		gun.poof.AddComponent<DelayKill>().delay = 1;
		gun.delay = 2;
		Body("KillBox", null, new Vector3(76, 0.5f, 0), new Vector2(1, 1), true, "KillBox");
		Body("Exit", null, new Vector3(80, 0.5f, 0), new Vector2(1, 2), true, "Exit");
		// The destroyer is a solid box spanning x = 50 to 60 at y = -3, below the ground's bottom
		// edge at y = -1, under the fall block at x = 55.
		Body("BottomDestroyer", null, new Vector3(55, -3, 0), new Vector2(10, 1), false).AddComponent<DestroyEverything>();
	}

	static GameObject Coin(string name, Transform parent, Vector3 position)
	{
		GameObject coin = Body(name, parent, position, new Vector2(0.5f, 0.5f), true, "Coin");
		// Body has already placed the coin, so this sets the same world position again.
		coin.transform.position = position;
		coin.AddComponent<Animator>();
		// Every coin gets its own clip array and uses its first entry.
		coin.AddComponent<CoinCollect>().pickupS = Make.Clips("Pickup")[0];
		return coin;
	}

	static SideCollider Side(Transform parent, string name, Vector3 local, Vector2 size)
	{
		// Unlike Body, the position is passed straight to Make.Obj with the parent. The box is
		// always a trigger.
		GameObject go = Make.Obj(name, parent, local);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = size;
		box.isTrigger = true;
		return go.AddComponent<SideCollider>();
	}

	static void Walker(string name, Vector3 position, float speed)
	{
		GameObject go = Body(name, null, position, new Vector2(1, 1), true);
		go.AddComponent<Animator>();
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>().fixedAngle = true;
		EnemyAI ai = go.AddComponent<EnemyAI>();
		ai.walkSpeed = speed;
		// The kill box is a flat 0.8 by 0.4 trigger at offset (0, 0.9), on top of the 1 by 1 body.
		ai.killBox = Side(go.transform, name + "_KillBox", new Vector3(0, 0.9f, 0), new Vector2(0.8f, 0.4f));
		ai.killBox.isKillbox = true;
		// The killer is placed through Body at the walker's world position, so it covers the
		// body's centre. It carries the Enemy tag, which the walker's own body does not.
		ai.killer = Body(name + "_Killer", go.transform, position, new Vector2(0.8f, 0.8f), true, "Enemy");
		// The only side sensor is on the right, at offset (0.6, 0), just outside the half-unit
		// edge.
		ai.rCol = Side(go.transform, name + "_Side", new Vector3(0.6f, 0, 0), new Vector2(0.2f, 0.6f));
		ai.groundCheck = Make.Obj(name + "_GroundCheck", go.transform, new Vector3(0, -0.5f, 0)).transform;
		ai.whatIsGround = GroundMask;
		ai.poof = Make.Inactive(Make.Obj(name + "_Poof", go.transform));
	}

	static GameObject FireBall(string name, float speed)
	{
		GameObject ball = Make.Prefab(name);
		// The prefab is tagged Enemy, the same tag the walkers' killer boxes carry.
		ball.tag = "Enemy";
		BoxCollider2D box = ball.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.5f, 0.5f);
		box.isTrigger = true;
		ball.AddComponent<SpriteRenderer>();
		ball.AddComponent<AudioSource>();
		FireBall fire = ball.AddComponent<FireBall>();
		// The sign of the speed is set by the caller: +5 for the right-hand ball, -5 for the
		// left-hand one, -4 for the gun and 0 for the dispenser.
		fire.speed = speed;
		AudioClip[] clips = Make.Clips("FireSpawn", "FireDestroy");
		fire.spawnS = clips[0];
		fire.destroyS = clips[1];
		fire.fireFX = Make.Inactive(Make.Obj(name + "_Explosion", ball.transform));
		FireExplosion explosion = fire.fireFX.AddComponent<FireExplosion>();
		// Each explosion list holds exactly one spark and one flame body.
		explosion.sparks = new[] { Make.Child<Rigidbody2D>(fire.fireFX.transform, "Spark") };
		explosion.fire = new[] { Make.Child<Rigidbody2D>(fire.fireFX.transform, "Flame") };
		fire.startPoof = Make.Obj(name + "_Poof", ball.transform);
		return ball;
	}

	static void Spitter(Vector3 position)
	{
		GameObject go = Body("FireSpitter", null, position, new Vector2(1, 1), true);
		go.AddComponent<Animator>();
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>().fixedAngle = true;
		FireSpitterAI ai = go.AddComponent<FireSpitterAI>();
		ai.walkSpeed = 0.5f;
		ai.startLeft = true;
		ai.killBox = Side(go.transform, "Spitter_KillBox", new Vector3(0, 0.9f, 0), new Vector2(0.8f, 0.4f));
		ai.killBox.isKillbox = true;
		ai.killer = Body("Spitter_Killer", go.transform, position, new Vector2(0.8f, 0.8f), true, "Enemy");
		ai.rCol = Side(go.transform, "Spitter_Side", new Vector3(0.6f, 0, 0), new Vector2(0.2f, 0.6f));
		// The detector is a 16 by 2 trigger centred on the spitter. At x = 44, it covers x = 36 to
		// 52.
		ai.playerDetector = Side(go.transform, "Spitter_Detector", new Vector3(0, 0, 0), new Vector2(16, 2));
		ai.playerDetector.isDetector = true;
		ai.groundCheck = Make.Obj("Spitter_GroundCheck", go.transform, new Vector3(0, -0.5f, 0)).transform;
		ai.whatIsGround = GroundMask;
		ai.poof = Make.Inactive(Make.Obj("Spitter_Poof", go.transform));
		ai.spawnPos = Make.Obj("Spitter_Mouth", go.transform).transform;
		// Each call to FireBall makes a separate prefab, so the two balls do not share any
		// objects.
		ai.fireBallR = FireBall("FireBallRight", 5);
		ai.fireBallL = FireBall("FireBallLeft", -5);
	}

	static void Stompy(Vector3 position)
	{
		// Stompy is 2 by 1 and placed at y = 1.5, so it spans y = 1 to 2, with a gap of 1 above
		// the ground.
		GameObject go = Body("Stompy", null, position, new Vector2(2, 1), true);
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		StompyScript stompy = go.AddComponent<StompyScript>();
		stompy.delay = 0.5f;
		stompy.poof = Make.Inactive(Make.Obj("StompyPoof", go.transform));
		AudioClip[] clips = Make.Clips("Rumble", "Stomp");
		stompy.rumbleS = clips[0];
		stompy.stompS = clips[1];
	}

	static void FallBlock(Vector3 position)
	{
		// The block is solid, unlike the enemies, and kinematic until its script changes that.
		GameObject go = Body("FallBlock", null, position, new Vector2(1, 1), false);
		go.AddComponent<Animator>();
		go.AddComponent<Rigidbody2D>().isKinematic = true;
		FallBlock block = go.AddComponent<FallBlock>();
		block.waitBeforeFalling = 0.5f;
		block.dieTimer = 1;
		block.rumbleS = Make.Clips("Rumble")[0];
	}

	static void Platform(Vector3 position)
	{
		GameObject go = Body("Platform", null, position, new Vector2(2, 1), false);
		MovePlattform platform = go.AddComponent<MovePlattform>();
		// The end point has no parent, so it stays 4 units above the start, at (58, 4.5), while
		// the platform moves.
		platform.checkpoints = Make.Obj("PlatformEnd").transform;
		platform.checkpoints.position = position + new Vector3(0, 4, 0);
		platform.speed = 2;
	}

	// ---- the stage's HUD ----

	static void Hud()
	{
		Transform hudRoot = Make.Obj("HUD").transform;
		GameObject elements = Make.Obj("HudElements", hudRoot);
		// The three counters start empty. Their text comes from the component added to each.
		Text(elements.transform, "Txt_Coins").gameObject.AddComponent<CoinCount>();
		Text(elements.transform, "Txt_Lives").gameObject.AddComponent<LifeCount>();
		Text(elements.transform, "Txt_Deaths").gameObject.AddComponent<DeathCount>();
		Make.Obj("LevelScores").AddComponent<LevelScores>();
		GUI_ButtonSmall pause = Button(elements.transform, "Hud_Pause");
		// All four screens start inactive and are handed to HUDScript below.
		GameObject pauseScreen = Make.Inactive(Make.Obj("Screen_Pause", hudRoot));
		GameObject overScreen = Make.Inactive(Make.Obj("Screen_GameOver", hudRoot));
		GameObject clearWindow = Make.Inactive(Make.Obj("Screen_StageClearWindow", hudRoot));
		GameObject clearScreen = Make.Inactive(Make.Obj("Screen_StageClear", hudRoot));
		Text(clearWindow.transform, "Txt_FinalCoins").gameObject.AddComponent<FinalCoins>();

		HUDScript hud = Make.Obj("HUDScript", hudRoot).AddComponent<HUDScript>();
		hud.hudElements = elements;
		hud.hud_Pause = pause;
		hud.pauseOn = Make.Texture("Pause_On");
		hud.pauseOff = Make.Texture("Pause_Off");
		hud.pauseScreen = pauseScreen;
		Transform p = pauseScreen.transform;
		hud.p_Cont = Button(p, "P_Continue");
		hud.p_Retry = Button(p, "P_Retry");
		hud.p_Exit = Button(p, "P_Exit");
		hud.p_MoreGames = Button(p, "P_MoreGames");
		hud.p_SFX = Switch(p, "P_Sfx", false);
		hud.p_Music = Switch(p, "P_Music", true);
		hud.p_StageSel = Button(p, "P_StageSel");
		hud.gameOverScreen = overScreen;
		Transform o = overScreen.transform;
		hud.gO_Retry = Button(o, "GO_Retry");
		hud.gO_MoreGames = Button(o, "GO_MoreGames");
		hud.gO_SFX = Switch(o, "GO_Sfx", false);
		hud.gO_Music = Switch(o, "GO_Music", true);
		hud.gO_Exit = Button(o, "GO_Exit");
		hud.gO_StageSel = Button(o, "GO_StageSel");
		hud.gO_VideoAD = Button(o, "GO_VideoAd");
		// The video button's object is stored separately from its button component.
		hud.videoButton = hud.gO_VideoAD.gameObject;
		hud.stageClearWindow = clearWindow;
		hud.stageClearScreen = clearScreen;
		Transform c = clearScreen.transform;
		hud.sC_Next = Button(c, "SC_Next");
		hud.sC_Retry = Button(c, "SC_Retry");
		hud.sC_Rate = Button(c, "SC_Rate");
		hud.sC_MoreGames = Button(c, "SC_MoreGames");
		hud.sC_SFX = Switch(c, "SC_Sfx", false);
		hud.sC_Music = Switch(c, "SC_Music", true);
		hud.sC_Exit = Button(c, "SC_Exit");
		hud.sC_StageSel = Button(c, "SC_StageSel");
		Transform w = clearWindow.transform;
		// The stars and crosses start inactive and share the "Star" and "Cross" textures, each
		// still taking its own slot.
		hud.bStar1 = Make.Inactive(Texture(w, "Star1", "Star").gameObject);
		hud.bStar2 = Make.Inactive(Texture(w, "Star2", "Star").gameObject);
		hud.bStar3 = Make.Inactive(Texture(w, "Star3", "Star").gameObject);
		hud.cross2 = Make.Inactive(Texture(w, "Cross2", "Cross").gameObject);
		hud.cross3 = Make.Inactive(Texture(w, "Cross3", "Cross").gameObject);
		// The star fields refer to the very same objects as bStar1 to bStar3, not to copies.
		hud.star1 = hud.bStar1;
		hud.star2 = hud.bStar2;
		hud.star3 = hud.bStar3;
		AudioClip[] clips = Make.Clips("Star", "Cross");
		hud.starS = clips[0];
		hud.crossS = clips[1];
	}

	/// <summary>The world as the player sees it: the player, the counters and what is left.</summary>
	public static string Describe()
	{
		// GameObject.Find skips inactive objects, so a hidden or missing player gives null.
		GameObject timmy = GameObject.Find("Timmy");
		if (timmy == null) return null;
		TK_Controlls player = timmy.GetComponent<TK_Controlls>();
		Rigidbody2D body = timmy.GetComponent<Rigidbody2D>();
		StringBuilder sb = new StringBuilder();
		// A single line holds the position, the facing, the velocity and two optional flags:
		// "swimming", and "(hidden)" when the sprite renderer is off.
		sb.AppendLine("player at " + timmy.transform.position + " facing " + (player.facingRight ? "right" : "left") + " velocity " + body.velocity
			+ (player.swimming ? " swimming" : "") + (timmy.GetComponent<SpriteRenderer>().enabled ? "" : " (hidden)"));
		// An enemy is reported as gone when it cannot be found, which includes when it has been
		// deactivated.
		foreach (string name in new[] { "Walker", "LowWalker", "FireSpitter" })
			if (GameObject.Find(name) == null) sb.AppendLine(name + " gone");
		return sb.ToString();
	}
}
