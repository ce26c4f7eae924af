/*
 * Plays a defence level end to end through the scene host: Level starts play, writes the player
 * prefs the scene reads, loads the scene, waits a moment, then stores its GameController and
 * WaveHandler in static fields and overwrites the gold. Each test then acts through tapped or
 * pressed commands, often using HeroAside, Place and EnemyNear, and checks labels, sprites, prefs
 * and component state. The static fields only hold what the latest Level call found, so every test
 * that reads them must call Level first. Waits use game time, so the order of commands and waits
 * decides what a check sees.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A defence level played from the scene the start builds, after the splash's first-play defaults.</summary>
public class DefenceLevelTests
{
	static GameController game;
	static WaveHandler waves;

	/// <summary>
	/// The prefs are written after Play.Start and before LoadLevel so that the scene finds them
	/// when it loads. Slot i gets loadout[i]; with no loadout, the slots keep the values the start
	/// set, which the first test reads as Icon_Trap1 in Btn_Trap1 and Icon_Trap8 in Btn_Trap3.
	/// </summary>
	static void Level(int levelId = 2, int gold = 200, params int[] loadout)
	{
		Play.Start("defence");
		// Without this pref the second skill stays locked and its button is hidden, as
		// LockedSkillsAreHiddenAtTheStart shows.
		PlayerPrefs.SetInt(PrefsKeys.Skill2StatusByHero("1"), 1);
		for (int i = 0; i < loadout.Length; i++)
			PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot(i.ToString()), loadout[i]);
		Application.LoadLevel("Level" + levelId);
		// A short wait lets the loaded scene's scripts set themselves up before their objects are
		// looked up.
		Host.Wait(0.1f);
		game = Host.Find("GameController").GetComponent<GameController>();
		waves = Host.Find("WaveHandler").GetComponent<WaveHandler>();
		// The gold is set last so that the scene's own starting gold does not replace it.
		game.goldAmount = gold;
	}

	static Enemy[] Enemies()
	{
		// Dead enemies can still be found for a while, so they are filtered out; callers only ever
		// see living ones.
		return Host.All<Enemy>().Where(e => !e.dead).ToArray();
	}

	/// <summary>The hero walks far off the enemies' path, so only traps meet them.</summary>
	static void HeroAside()
	{
		// The hero walks to (0, 0, -25), and the wait ends once he is past z -24, clear of the
		// path.
		Host.Command("tap ground 0 -25");
		Play.WaitFor(() => game.player.transform.position.z < -24);
	}

	/// <summary>
	/// Taps the trap slot and then the node; some traps also show direction arrows, which are
	/// tapped to accept their facing. The newest trap of that type is taken as the last one
	/// Host.All returns.
	/// </summary>
	static T Place<T>(string slotButton, string node) where T : TrapBehaviour
	{
		Host.Command("tap " + slotButton);
		Host.Command("tap " + node);
		if (Play.Shown("DirectionalArrows")) Host.Command("tap DirectionalArrows");
		return Host.All<T>().Last();
	}

	[Fact]
	public void LevelStartsWithTheHeroTheLoadoutAndTheHud()
	{
		Level();
		// Vector3 equality allows an error of up to 1e-5, so this exact spawn check tolerates
		// float noise.
		Assert.Equal(Vector3.zero, game.player.transform.position);
		Assert.True(game.player.UnlockedSkill1);
		Assert.Equal("Icon_Trap1_Up", Host.Find("Btn_Trap1").GetComponent<UISprite>().spriteName);
		Assert.Equal("Icon_Trap8_Up", Host.Find("Btn_Trap3").GetComponent<UISprite>().spriteName);
		Assert.Equal("TrapsSlots_Empty Slot_Up", Host.Find("Btn_Trap4").GetComponent<UISprite>().spriteName);
		// The cost labels follow the loadout: 50 and 40 for the first two slots, and a dash for
		// the empty fourth slot.
		Assert.Equal("50", Play.Text("Lbl_Trap1Cost"));
		Assert.Equal("40", Play.Text("Lbl_Trap2Cost"));
		Assert.Equal("-", Play.Text("Lbl_Trap4Cost"));
		Assert.Equal("200", Play.Text("Lbl_Gold"));
		Assert.Equal("10", Play.Text("Lbl_DefensePoints"));
		Assert.Equal("3", Play.Text("Lbl_HpPotion"));
		// The fade starts fully black and has cleared within three seconds.
		Assert.Equal(1f, Host.Find("BlackFade").GetComponent<UISprite>().alpha);
		Host.Wait(3);
		Assert.Equal(0f, Host.Find("BlackFade").GetComponent<UISprite>().alpha);
		Assert.Contains("Level 2", GoogleAnalytics.instance.screens);
	}

	[Fact]
	public void LockedSkillsAreHiddenAtTheStart()
	{
		Play.Start("defence");
		Application.LoadLevel("Level2");
		Host.Wait(0.1f);
		Assert.True(Play.Shown("Btn_UseSkill1"));
		Assert.False(Play.Shown("Btn_UseSkill2"));
	}

	[Fact]
	public void HeroWalksAttacksAndUsesSkills()
	{
		Level();
		Host.Command("tap ground -6 4");
		Host.Wait(2);
		// The tap at ground (-6, 4) has brought the hero to exactly (-6, 0, 4) within two seconds.
		Assert.Equal(new Vector3(-6, 0, 4), game.player.transform.position);

		Host.Command("tap Btn_ReleaseWave");
		Play.WaitFor(() => Enemies().Length > 0 && Vector3.Distance(Enemies()[0].transform.position, game.player.transform.position) < 3);
		Enemy goblin = Enemies()[0];
		// Turning the hero toward the goblin makes the swing land, so its health drop can be
		// checked.
		game.player.transform.LookAt(goblin.transform.position);
		float before = goblin.HealthPercent;
		Host.Command("press Attack");
		Host.Command("release Attack");
		Host.Wait(0.5f);
		Assert.True(goblin.HealthPercent < before);

		CharacterHealth health = game.player.GetComponent<CharacterHealth>();
		float mana = health.ManaPoints;
		Host.Command("tap Btn_UseSkill2");
		// Skill 2 costs 40 mana; a precision of 0 compares the values rounded to whole numbers.
		Assert.Equal(mana - 40, health.ManaPoints, 0);
		Assert.True(Host.Find("Fill_CdSkill2").GetComponent<UISprite>().fillAmount > 0.9f);
		Play.WaitFor(() => goblin.dead, 6);

		// The charge aims on the first press and goes on the release of a tap.
		Host.Wait(5);
		Host.Command("press Skill1");
		Assert.NotNull(GameObject.Find("FxChargeArrow(Clone)"));
		mana = health.ManaPoints;
		Host.Command("tap ground -6 10");
		// The charge takes its 30 mana when the tap releases it, not on the first press.
		Assert.Equal(mana - 30, health.ManaPoints, 0);
		Host.Wait(0.1f);
		Assert.True(Host.Find("Fill_CdSkill1").GetComponent<UISprite>().fillAmount > 0.9f);
		// The charge plays to its end, and then the hero swings again.
		Host.Wait(1);
		Animator anim = game.player.GetComponent<Animator>();
		// Clearing the played list first makes the Contains check prove that a new Attack was
		// played after the charge.
		anim.played.Clear();
		Host.Command("press Attack");
		Host.Command("release Attack");
		Assert.Contains("Attack", anim.played);
	}

	[Fact]
	public void HeroDiesWaitsAndRespawns()
	{
		Level();
		CharacterHealth health = game.player.GetComponent<CharacterHealth>();
		// 250 damage is more than the hero's 200 full health, so one hit kills him.
		health.OnAttacked(game.gameObject, 250);
		Assert.True(game.playerDead);
		Host.Wait(0.1f);
		Assert.True(Play.Shown("Window_Respawn"));
		// After 0.1 seconds the respawn countdown reads 4, and within five seconds the hero is
		// back with full health.
		Assert.Equal("4", Play.Text("Lbl_RespawnTime"));
		Host.Wait(5);
		Assert.False(game.playerDead);
		Assert.False(Play.Shown("Window_Respawn"));
		Assert.Equal(200, health.HealthPoints);
		Assert.Equal(1, game.deathCount);
	}

	[Fact]
	public void WavesSpawnTheirSubWavesPayTheBonusAndEndInVictory()
	{
		Level();
		HeroAside();
		Host.Command("tap Btn_ReleaseWave");
		// The release button hides while a wave runs and comes back when it ends.
		Assert.False(Play.Shown("Btn_ReleaseWave"));
		Host.Wait(0.1f);
		Assert.Equal(1f, Host.Find("Lbl_NextWave").GetComponent<UILabel>().alpha);
		Play.WaitFor(() => Enemies().Length == 1);
		// The first wave's single goblin appears near (-25, 0, 4).
		Assert.True(Vector3.Distance(new Vector3(-25, 0, 4), Enemies()[0].transform.position) < 1);
		Play.WaitFor(() => Play.Shown("Lbl_WaveCon"));
		Assert.Equal("Wave 1 / 3", Play.Text("Lbl_WaveCon"));
		// It walks to the goal and costs a defense point; the wave's bonus follows.
		Play.WaitFor(() => waves.currentDefensePoints == 9);
		Play.WaitFor(() => Play.Shown("Btn_ReleaseWave"));
		// 220 is the starting 200 plus a wave bonus of 20; the goblin escaped, so nothing was paid
		// for a kill.
		Assert.Equal(220, game.goldAmount);

		Host.Command("tap Btn_ReleaseWave");
		Play.WaitFor(() => waves.SubWaveCurrentNum == 3);
		Play.WaitFor(() => Play.Shown("Window_Victory"), 60);
		// 260 is the 220 from the first wave plus a bonus of 40 for the second release.
		Assert.Equal(260, game.goldAmount);
		Assert.Equal(4, waves.currentDefensePoints);
	}

	[Fact]
	public void TheLastSubWaveIsWonWhenAllItsEnemiesFellAndTheRewardKeepsTheStreakAndTheTopLevel()
	{
		Level();
		HeroAside();
		// Level 9 with 90 xp means the victory's xp raises the hero to level 10, which the last
		// check reads.
		PlayerPrefs.SetInt(PrefsKeys.CharLevel(1), 9);
		PlayerPrefs.SetInt("xpPoints", 90);
		InputHandler input = game.GetComponent<InputHandler>();
		int kills = 0;
		// At most 20 passes; the loop also stops once input is turned off, which happens when the
		// level ends.
		for (int i = 0; i < 20 && input.allowInput; i++)
		{
			Play.WaitFor(() => Enemies().Length > 0 || Play.Shown("Btn_ReleaseWave") || !input.allowInput);
			if (Play.Shown("Btn_ReleaseWave")) Host.Command("tap Btn_ReleaseWave");
			// 1000 damage always kills, so every living enemy counts as one kill.
			foreach (Enemy enemy in Enemies()) { enemy.ReceiveDamage(1000); kills++; }
		}
		Assert.Equal(5, kills);
		Assert.Equal(4, game.highestKillStreak);
		Play.WaitFor(() => Play.Shown("Window_Victory"), 10);
		Assert.Empty(Enemies());
		Assert.Equal(10, PlayerPrefs.GetInt(PrefsKeys.CharLevel(1)));
	}

	/// <summary>Releases the next wave and waits until an enemy is at most that far from the point.</summary>
	static Enemy EnemyNear(Vector3 point, float distance, float seconds = 30)
	{
		// A new wave is only released when none is running; otherwise the running one is waited
		// on.
		if (!waves.WaveStarted) Host.Command("tap Btn_ReleaseWave");
		Enemy found = null;
		// The lambda stores the match in found, so the enemy that satisfied the wait is returned
		// without a second search.
		Play.WaitFor(() => (found = Enemies().FirstOrDefault(e => Vector3.Distance(e.transform.position, point) <= distance)) != null, seconds);
		return found;
	}

	[Fact]
	public void TrapSlotsRefuseShortGoldPreviewOnFreeNodesPayAndSell()
	{
		// With 60 gold the spring in Btn_Trap3 can be bought and leaves 0, since it costs 60.
		Level(gold: 60);
		Host.Command("tap Btn_Trap3");
		Assert.Equal("Icon_Trap8_Down", Host.Find("Btn_Trap3").GetComponent<UISprite>().spriteName);
		// While a trap is selected, only the nodes that fit it turn their colliders on: Node2
		// does, BigNode1 does not.
		Assert.True(Host.Find("Node2").GetComponent<BoxCollider>().enabled);
		Assert.False(Host.Find("BigNode1").GetComponent<BoxCollider>().enabled);
		Host.Command("tap Node2");
		// The ground tap sets the spring's facing, here 90 degrees about y.
		Host.Command("tap ground -3 2");
		SpringTrapBehaviour spring = Host.All<SpringTrapBehaviour>().Single();
		Assert.Equal(90f, spring.transform.eulerAngles.y, 1);
		Assert.Equal(0, game.goldAmount);
		Assert.True(Host.Find("Node2").GetComponent<GridNode>().busyForTrap);

		// Nothing is selected when the gold is short.
		Host.Command("tap Btn_Trap1");
		// With 0 gold the 50-gold spiked trap cannot be selected: its button shows inactive and no
		// node is opened.
		Assert.False(Host.Find("Node1").GetComponent<BoxCollider>().enabled);
		Assert.Equal("Icon_Trap1_Inactive", Host.Find("Btn_Trap1").GetComponent<UISprite>().spriteName);

		// Unused, it sells back in full; used, for 75%.
		Host.Command("tap Btn_SellTrap");
		Host.Command("tap Trap_Spring(Clone)");
		Assert.Equal(60, game.goldAmount);
		Assert.False(Host.Find("Node2").GetComponent<GridNode>().busyForTrap);
		// 50 gold is exactly the spiked trap's cost.
		game.goldAmount = 50;
		SpikedTrapBehaviour spiked = Place<SpikedTrapBehaviour>("Btn_Trap1", "Node2");
		EnemyNear(spiked.transform.position, 1);
		Play.WaitFor(() => spiked.Used);
		Play.WaitFor(() => !waves.WaveStarted, 60);
		int gold = game.goldAmount;
		Host.Command("tap Btn_SellTrap");
		Host.Command("tap Trap_Spiked(Clone)");
		// A used trap sells for 75%: 75% of 50 is 37.5, which comes back as 38.
		Assert.Equal(gold + 38, game.goldAmount);
	}

	[Fact]
	public void GroundTrapsHitSlowAndSendBack()
	{
		// Gold 1000 and loadout 1, 2, 10, 11 put the spiked, sticky and return traps in Btn_Trap1,
		// Btn_Trap3 and Btn_Trap4, where the Place calls take them.
		Level(2, 1000, 1, 2, 10, 11);
		// The data's fractional values read the same where a comma is the decimal separator.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		HeroAside();
		Place<SpikedTrapBehaviour>("Btn_Trap1", "Node1");
		StickyTrapBehaviour sticky = Place<StickyTrapBehaviour>("Btn_Trap3", "Node3");
		ReturnTrapBehaviour gate = Place<ReturnTrapBehaviour>("Btn_Trap4", "Node5");

		Enemy goblin = EnemyNear(new Vector3(-10, 0, 2), 1f);
		Host.Wait(0.6f);
		// The spikes take half of the goblin's health.
		Assert.Equal(0.5f, goblin.HealthPercent, 2);
		EnemyNear(sticky.transform.position, 0.5f);
		// On the sticky trap the goblin moves at 1.5, and past it at 3 again: the trap halves its
		// speed.
		Assert.Equal(1.5f, goblin.MoveSpeed, 2);
		EnemyNear(new Vector3(3, 0, 1.8f), 0.5f);
		Assert.Equal(3f, goblin.MoveSpeed, 2);
		Play.WaitFor(() => gate.Used);
		Host.Wait(0.5f);
		// Half a second after the gate is used, the goblin has been sent back beyond x -20.
		Assert.True(goblin.transform.position.x < -20);
	}

	[Fact]
	public void BearTrapHoldsTheFirstEnemyAndIsUsedUp()
	{
		Level(2, 1000, 2);
		HeroAside();
		BearTrapBehaviour bear = Place<BearTrapBehaviour>("Btn_Trap1", "Node2");
		Enemy goblin = EnemyNear(bear.transform.position, 1.2f);
		Host.Wait(0.6f);
		Assert.False(goblin.allowMove);
		// The bear trap holds the goblin in place and leaves it a third of its health.
		Assert.Equal(20 / 60f, goblin.HealthPercent, 2);
		Vector3 held = goblin.transform.position;
		Host.Wait(1);
		Assert.Equal(held, goblin.transform.position);
		Host.Wait(2.5f);
		Assert.True(goblin.allowMove);
		// The Object == overload counts a destroyed object as null, so this shows the used-up trap
		// was removed.
		Assert.True(bear == null);
		Assert.False(Host.Find("Node2").GetComponent<GridNode>().busyForTrap);
	}

	[Fact]
	public void ShootingTrapsHitWhatIsInFrontOfThem()
	{
		Level(2, 1000, 4, 5, 3, 12);
		HeroAside();
		Host.Command("tap Btn_Trap1");
		Host.Command("tap Node3");
		// Turned to face the coming enemies: the saw flies to the west wall.
		Host.Command("tap ground -2 2");
		Host.Command("tap Btn_Trap3");
		Host.Command("tap WallNode1");
		// The darts from the wall and the saw meet the goblin in front of the saw and kill it.
		Enemy goblin = EnemyNear(new Vector3(-25, 0, 4), 1f);
		Play.WaitFor(() => goblin.dead, 15);
		Assert.True(goblin.transform.position.x < -1);
		Assert.True(Host.Find("SawSparks").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Host.All<DartsTrapBehaviour>().Single().Used);
	}

	[Fact]
	public void CannonSpringAndTurbineShootLaunchAndBlow()
	{
		Level(2, 1000, 5, 8, 12, 6);
		HeroAside();
		Host.Command("tap Btn_Trap1");
		Host.Command("tap Node1");
		Host.Command("tap ground -7 2");
		// Turned along the enemies' way, the cannon fires at the goblin that comes out in front of
		// it; the ball, resting in the barrel against the goblin, hits it as it sets off.
		Enemy first = EnemyNear(new Vector3(-25, 0, 4), 1);
		Play.WaitFor(() => first.dead, 15);
		Assert.True(first.transform.position.x > -10);
		Play.WaitFor(() => !waves.WaveStarted, 20);
		// 1000 minus the cannon's 90, plus 10 for the kill and 20 for the wave's bonus.
		Assert.Equal(1000 - 90 + 10 + 20, game.goldAmount);
		Assert.True(Host.Find("CannonSmoke").GetComponent<ParticleSystem>().isPlaying);
		Host.Command("tap Btn_SellTrap");
		// Selling the cannon clears its node before the next set of traps is placed.
		Host.Command("tap Trap_Cannon(Clone)");

		Place<SpringTrapBehaviour>("Btn_Trap2", "Node3");
		Host.Command("tap Btn_Trap3");
		Host.Command("tap Node5");
		// The tap turns the third slot's trap to face east, along the enemies' way.
		Host.Command("tap ground 8 2");
		Host.Command("tap Btn_ReleaseWave");
		Enemy goblin = EnemyNear(new Vector3(0, 0, 2), 1f);
		Host.Wait(1);
		Assert.True(goblin.HealthPercent < 1);
		// An upward velocity shows that the spring launched the goblin.
		Assert.True(goblin.rigidbody.velocity.y > 0);
		Assert.Contains("Knocked", goblin.GetComponent<Animator>().played);
		float health = goblin.HealthPercent;
		EnemyNear(new Vector3(10, 0, 1.2f), 1f);
		Host.Wait(1);
		Assert.True(goblin.HealthPercent < health);
		Assert.True(Host.Find("TurbineWind").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void DummyDrawsNearbyEnemiesAndExplodesWhenBroken()
	{
		Level(2, 1000, 6);
		HeroAside();
		Enemy goblin = EnemyNear(new Vector3(-10, 0, 2), 1.5f);
		DummyTrapBehaviour dummy = Place<DummyTrapBehaviour>("Btn_Trap1", "Node1");
		// Placing the dummy near the goblin adds the dummy to the goblin's targets at once.
		Assert.Contains(dummy.transform, goblin.charsTargets.Cast<Transform>());
		// 100 damage breaks the dummy, and its blast hurts or kills the goblin.
		dummy.GetComponent<CharacterHealth>().OnAttacked(goblin.gameObject, 100);
		Assert.True(goblin.dead || goblin.HealthPercent < 1);
		Host.Wait(0.1f);
		Assert.True(dummy == null);
		Assert.False(Host.Find("Node1").GetComponent<GridNode>().busyForTrap);
	}

	[Fact]
	public void ExhaustPullsAndLightPortalTakesAirborneEnemiesForGold()
	{
		Level(2, 1000, 7, 9);
		HeroAside();
		Host.Command("tap Btn_Trap1");
		Host.Command("tap BigNode1");
		// The tap sets the exhaust's facing toward where the goblin will pass.
		Host.Command("tap ground -7 -2.5");
		LightPortalTrapBehaviour portal = Place<LightPortalTrapBehaviour>("Btn_Trap2", "BigNode2");
		Host.Command("tap Btn_ReleaseWave");
		// The first wave is let run out before the second release, whose enemies meet the traps.
		Play.WaitFor(() => !waves.WaveStarted, 60);
		Host.Command("tap Btn_ReleaseWave");
		Enemy goblin = null;
		Play.WaitFor(() => (goblin = Enemies().FirstOrDefault(e => Vector3.Distance(e.transform.position, new Vector3(-5, 0, -2.4f)) < 2f)) != null, 30);
		Play.WaitFor(() => Host.Find("ExhaustAir").GetComponent<ParticleSystem>().isPlaying, 2);
		Assert.Contains("Knocked", goblin.GetComponent<Animator>().played);

		// An enemy that comes over the portal in the air is taken for the bounty.
		Enemy flyer = EnemyNear(portal.transform.position - new Vector3(3, 0, 0), 1.5f);
		int gold = game.goldAmount;
		// The upward throw puts the flyer in the air over the portal, which only takes airborne
		// enemies.
		flyer.OnThrowEvent(1, Vector3.up);
		Play.WaitFor(() => flyer.dead, 3);
		Assert.True(flyer.dead);
		// With the exhaust acting in front of it, the flyer is the wave's last enemy: its bonus (40) follows.
		Assert.Equal(gold + 15 + 10 + 40, game.goldAmount);
	}

	[Fact]
	public void TheLightPortalTakesAnEnemyInTheAirBehindOneOnTheGround()
	{
		Level(2, 1000, 9);
		HeroAside();
		LightPortalTrapBehaviour portal = Place<LightPortalTrapBehaviour>("Btn_Trap1", "BigNode2");
		// Killing the first wave's one enemy ends that wave quickly, so the two-enemy wave can
		// follow.
		EnemyNear(new Vector3(-25, 0, 4), 1).ReceiveDamage(100);
		Play.WaitFor(() => !waves.WaveStarted, 10);
		Host.Command("tap Btn_ReleaseWave");
		Play.WaitFor(() => Enemies().Length == 2);
		Enemy[] pair = Enemies();
		foreach (Enemy enemy in pair)
		{
			// Both enemies are stopped and moved onto the portal, 0.1 seconds apart, so the first
			// is on the ground when the second arrives.
			enemy.AllowAction = false;
			enemy.transform.position = portal.transform.position;
			Host.Wait(0.1f);
		}
		// Only the second enemy is thrown up, so the portal must pass over the grounded one to
		// take it.
		pair[1].OnThrowEvent(1, Vector3.up);
		Play.WaitFor(() => pair[1].dead, 3);
		Assert.False(pair[0].dead);
	}

	[Fact]
	public void APushOutlastsTheStepBeforeThePhysicsMovesTheBody()
	{
		Level();
		GameObject crate = new GameObject("Crate");
		crate.AddComponent<Rigidbody>().isKinematic = true;
		ThrowableObj throwable = crate.AddComponent<ThrowableObj>();
		int landings = 0;
		// The callback counts code 2, which this test treats as a landing.
		throwable.Init((code, dir) => { if (code == 2) landings++; });
		Host.Wait(0.02f);
		// The push comes one short step after the body was added; within the next step there is no
		// landing and the body is no longer kinematic.
		throwable.PushObject(100, new Vector3(-1, 0, 0));
		Host.Wait(0.02f);
		Assert.Equal(0, landings);
		Assert.False(crate.rigidbody.isKinematic);
	}

	[Fact]
	public void EnemiesOpenTheDoorFollowWaypointsChaseAndHitTheHero()
	{
		Level();
		Animator door = Host.Find("Door").GetComponent<Animator>();
		Assert.False(door.GetBool("opening"));
		// The hero waits near (6, 1), where the enemies come through the door, so they reach and
		// hit him.
		Host.Command("tap ground 6 1");
		Host.Wait(1);
		Host.Command("tap Btn_ReleaseWave");
		Host.Wait(0.1f);
		// The door starts opening as the wave is released, and the energy field appears within 2.5
		// seconds.
		Assert.True(door.GetBool("opening"));
		Assert.False(Play.Shown("EnergyField"));
		Host.Wait(2.5f);
		Assert.True(Play.Shown("EnergyField"));

		CharacterHealth hero = game.player.GetComponent<CharacterHealth>();
		Enemy goblin = EnemyNear(game.player.transform.position, 2.5f);
		Play.WaitFor(() => hero.HealthPoints < 200, 5);
		Assert.Contains("Attack", goblin.GetComponent<Animator>().played);

		goblin.ReceiveDamage(100);
		Play.WaitFor(() => !waves.WaveStarted, 10);
		// The door closes again once the wave is over.
		Assert.False(door.GetBool("opening"));
	}

	[Fact]
	public void AWaypointSendsAnEnemyOnNearTheGoal()
	{
		Level();
		HeroAside();
		Enemy goblin = EnemyNear(new Vector3(11, 0, 0.5f), 1.5f);
		Host.Wait(0.5f);
		Vector3 goal = new Vector3(25, 0, 0);
		Vector3 destination = goblin.GetComponent<MovAgent>().currentDestination;
		// The waypoint gives a destination within 2.2 of the goal but not the goal itself.
		Assert.True(Vector3.Distance(destination, goal) < 2.2f && destination != goal);
	}

	[Fact]
	public void EnemiesShowAnHpBarAreKnockedBackAndDieForGoldAndTheStreak()
	{
		Level();
		HeroAside();
		Enemy goblin = EnemyNear(new Vector3(-20, 0, 3.5f), 2f);
		// The floating bar only exists once the enemy has taken damage.
		Assert.Null(goblin.hpFloatingbar);
		goblin.ReceiveDamage(15);
		Assert.NotNull(goblin.hpFloatingbar);
		Host.Wait(0.1f);
		// 15 damage leaves a fill of 0.75, so the goblin has 60 health: 1 - 15 / 60 = 0.75.
		Assert.Equal(0.75f, Host.Find("HpBar_Fill").GetComponent<UISprite>().fillAmount, 2);

		// No damage, but a force of 150 from a point to the goblin's west pushes it east and plays
		// Knocked.
		goblin.ReceiveDamage(0, 150, goblin.transform.position - new Vector3(1, 0, 0));
		Assert.True(goblin.rigidbody.velocity.x > 0);
		Assert.Contains("Knocked", goblin.GetComponent<Animator>().played);
		Host.Wait(0.1f);
		Assert.True(goblin.allowMove);

		int gold = game.goldAmount;
		goblin.ReceiveDamage(100);
		// A kill pays 10 gold at once.
		Assert.Equal(gold + 10, game.goldAmount);
		// A corpse takes no more damage: the kill is reported once.
		Assert.False(goblin.ReceiveDamage(100));
		Play.WaitFor(() => !waves.WaveStarted, 10);
		Host.Wait(3.5f);
		Host.Command("tap Btn_ReleaseWave");
		Enemy second = EnemyNear(new Vector3(-20, 0, 3.5f), 2f);
		second.ReceiveDamage(100);
		Enemy third = EnemyNear(new Vector3(-20, 0, 3.5f), 2f);
		third.ReceiveDamage(100);
		Assert.Equal(1, game.killStreak);
		Host.Wait(0.1f);
		Assert.Equal("1", Play.Text("Lbl_KillStreak"));
		Host.Wait(3.5f);
		// The kill streak display is gone 3.5 seconds after the last kill.
		Assert.False(Play.Shown("KillStreak"));
		Assert.Equal(1, game.highestKillStreak);
	}

	[Fact]
	public void LosingTheLastDefensePointIsDefeat()
	{
		Level();
		HeroAside();
		// With only one defense point left, the first enemy to reach the goal ends the game.
		waves.currentDefensePoints = 1;
		Host.Command("tap Btn_ReleaseWave");
		Play.WaitFor(() => Play.Shown("Window_Defeat"), 30);
		Assert.True(GameController.isPaused);
		Assert.Equal("1", Play.Text("Lbl_DefeatWaves"));
		Assert.Equal("0", Play.Text("Lbl_DefeatRecord"));
		Host.Command("tap Btn_DefeatReplay");
		Assert.Equal("Level2", Application.loadedLevelName);
		// Replaying reloads Level2 and restores normal time after the defeat's pause.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PotionsHealWithACooldownAndSellMoreWhenOut()
	{
		Level();
		CharacterHealth hero = game.player.GetComponent<CharacterHealth>();
		hero.HealthPoints = 100;
		Host.Command("tap Btn_HpPotion");
		// A potion heals 50; pressing again during its cooldown heals nothing.
		Assert.Equal(150, hero.HealthPoints);
		Host.Command("press HPPotion");
		Assert.Equal(150, hero.HealthPoints);
		Assert.Equal("2", Play.Text("Lbl_HpPotion"));
		// The potion count is also stored in the prefs, where it drops from 3 to 2.
		Assert.Equal(2, PlayerPrefs.GetInt(PrefsKeys.ItemAmount("1")));
		Host.Wait(5);
		Host.Command("tap Btn_HpPotion");
		Host.Wait(5);
		Host.Command("tap Btn_HpPotion");
		// After two more uses, five seconds apart, no potions are left and the label offers to
		// buy.
		Assert.Equal("BUY", Play.Text("Lbl_HpPotion"));

		PlayerPrefs.SetInt("GemPoints", 20);
		Host.Command("tap Btn_HpPotion");
		Assert.True(Play.Shown("Window_PopupAmount"));
		Assert.Equal("20", Play.Text("Lbl_PopupGems"));
		Host.Command("tap Btn_Plus");
		Host.Command("tap Btn_BuyAmount");
		// With 20 gems, buying the raised amount fails and the popup stays open; the lower amount
		// costs 15, leaving 5 gems and 1 potion.
		Assert.True(Play.Shown("Window_PopupAmount"));
		Host.Command("tap Btn_Less");
		Host.Command("tap Btn_BuyAmount");
		Assert.False(Play.Shown("Window_PopupAmount"));
		Assert.Equal(5, PlayerPrefs.GetInt("GemPoints"));
		Host.Wait(0.1f);
		Assert.Equal("1", Play.Text("Lbl_HpPotion"));

		hero.ManaPoints = 10;
		Host.Command("tap Btn_MpPotion");
		// The mana potion raises mana from 10 to 50.
		Assert.Equal(50, hero.ManaPoints, 0);
	}

	[Fact]
	public void TheResurrectItemEndsTheRespawnWait()
	{
		Level();
		PlayerPrefs.SetInt(PrefsKeys.ItemAmount("3"), 1);
		// Setup runs again so that the resurrect item written after Level is seen.
		game.GetComponent<ConsumableHandler>().Setup();
		// 500 damage kills the hero, which opens the respawn window.
		game.player.GetComponent<CharacterHealth>().OnAttacked(game.gameObject, 500);
		Host.Wait(0.1f);
		Assert.Equal("1", Play.Text("Lbl_RespawnItems"));
		Host.Command("tap Btn_RespawnItem");
		Assert.False(game.playerDead);
		Assert.False(Play.Shown("Window_Respawn"));
		Assert.Equal(0, PlayerPrefs.GetInt(PrefsKeys.ItemAmount("3")));
	}

	[Fact]
	public void HudPausesTogglesTurnsTheCameraAndQuits()
	{
		Level();
		Host.Command("tap Btn_Option");
		Assert.True(Play.Shown("Window_Pause"));
		Assert.Equal(0f, Time.timeScale);
		// The music volume reads 0.3 while the game is paused.
		Assert.Equal(0.3f, Host.Find("Music").GetComponent<AudioSource>().volume, 2);
		Host.Command("tap Toggle_Music");
		Host.Command("tap Toggle_Audio");
		Assert.False(GeneralConfig.allowMusic);
		Assert.True(Host.Find("Music").GetComponent<AudioSource>().mute);
		Assert.True(Host.Find("Sfx").GetComponent<AudioSource>().mute);
		Host.Command("tap Btn_Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Play.Shown("Window_Pause"));

		Host.Command("tap Toggle_Bag");
		Assert.Equal(Vector3.zero, Host.Find("BagItems").transform.localPosition);
		Host.Command("tap Btn_TurnRight");
		Host.Command("press TurnCamRight");
		// The button and the key each turn the rig right; after both it faces 180, and one left
		// turn brings it to 90, so each turn is 90 degrees.
		Assert.Equal(180f, Host.Find("CameraRig").transform.eulerAngles.y, 1);
		Host.Command("tap Btn_TurnLeft");
		Assert.Equal(90f, Host.Find("CameraRig").transform.eulerAngles.y, 1);

		game.player.GetComponent<CharacterHealth>().HealthPoints = 50;
		Host.Wait(0.1f);
		// 50 of the hero's 200 health fills a quarter of the bar.
		Assert.Equal(0.25f, Host.Find("Fill_HpBar").GetComponent<UISprite>().fillAmount, 2);

		Host.Command("tap Btn_FloatingText");
		Host.Wait(0.1f);
		Assert.Equal("Evil II", Play.Text("Lbl_FloatingText"));

		Host.Command("tap Btn_Option");
		Host.Command("tap Btn_Restart");
		Assert.Equal("Level2", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		Host.Command("tap Btn_Option");
		Host.Command("tap Btn_QuitLevel");
		Assert.Equal("MenuMain", Application.loadedLevelName);
		Assert.False(GameController.isPaused);
	}

	[Fact]
	public void VictoryAwardsStarsGemsXpAndUnlocksTheNextLevelAndItsTrap()
	{
		Level();
		game.highestKillStreak = 4;
		// GameOver is called directly, so no wave needs to be played; the victory window is shown
		// about four seconds later.
		game.GameOver("Win");
		Host.Wait(4.1f);
		Assert.True(Play.Shown("Window_Victory"));
		Assert.Equal("Old Mill", Play.Text("Lbl_RewardLevel"));
		// 4 for the streak, 5 + 5 for the deeds, 5 + 5 + 10 for three stars.
		Assert.Equal("34", Play.Text("Lbl_RewardGems"));
		Assert.Equal(34, PlayerPrefs.GetInt("GemPoints"));
		Assert.Equal(3, PlayerPrefs.GetInt(PrefsKeys.StarsOnLevel(2)));
		Assert.Equal(3, PlayerPrefs.GetInt("SceneryLevelProfile"));
		Assert.Equal(1, PlayerPrefs.GetInt(PrefsKeys.TrapStatus("3")));
		Assert.True(GeneralConfig.unlockedTrap);
		// 60 xp for the stars and 60 more for the new best: one level up, 20 left.
		Assert.Equal(2, PlayerPrefs.GetInt(PrefsKeys.CharLevel(1)));
		Assert.Equal(20, PlayerPrefs.GetInt("xpPoints"));
		Host.Wait(3);
		Assert.True(Play.Shown("Star3"));
		Assert.True(Play.Shown("Btn_Replay"));
		Host.Wait(3);
		Assert.Equal("+1", Play.Text("Lbl_LevelsReceived"));
		Host.Command("tap Btn_Menu");
		Assert.Equal("MenuMain", Application.loadedLevelName);
		// Going back to the menu shows the tooltip for the trap that was just unlocked.
		Assert.True(Play.Shown("Tooltip_TrapUnlocked"));
	}
}
