using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A defence level played from the scene the start builds, after the splash's first-play defaults.</summary>
public class DefenceLevelTests
{
	static GameController game;
	static WaveHandler waves;

	static void Level(int levelId = 2, int gold = 200, params int[] loadout)
	{
		Play.Start("defence");
		PlayerPrefs.SetInt(PrefsKeys.Skill2StatusByHero("1"), 1);
		for (int i = 0; i < loadout.Length; i++)
			PlayerPrefs.SetInt(PrefsKeys.SelectedTrapSlot(i.ToString()), loadout[i]);
		Application.LoadLevel("Level" + levelId);
		Host.Wait(0.1f);
		game = Host.Find("GameController").GetComponent<GameController>();
		waves = Host.Find("WaveHandler").GetComponent<WaveHandler>();
		game.goldAmount = gold;
	}

	static Enemy[] Enemies()
	{
		return Host.All<Enemy>().Where(e => !e.dead).ToArray();
	}

	static void WaitFor(System.Func<bool> condition, float seconds = 30)
	{
		for (float t = 0; t < seconds && !condition(); t += 0.1f) Host.Wait(0.1f);
		Assert.True(condition(), Host.Show());
	}

	/// <summary>The hero walks far off the enemies' path, so only traps meet them.</summary>
	static void HeroAside()
	{
		Host.Command("tap ground 0 -25");
		WaitFor(() => game.player.transform.position.z < -24);
	}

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
		Assert.Equal(Vector3.zero, game.player.transform.position);
		Assert.True(game.player.UnlockedSkill1);
		Assert.Equal("Icon_Trap1_Up", Host.Find("Btn_Trap1").GetComponent<UISprite>().spriteName);
		Assert.Equal("Icon_Trap8_Up", Host.Find("Btn_Trap3").GetComponent<UISprite>().spriteName);
		Assert.Equal("TrapsSlots_Empty Slot_Up", Host.Find("Btn_Trap4").GetComponent<UISprite>().spriteName);
		Assert.Equal("50", Play.Text("Lbl_Trap1Cost"));
		Assert.Equal("40", Play.Text("Lbl_Trap2Cost"));
		Assert.Equal("-", Play.Text("Lbl_Trap4Cost"));
		Assert.Equal("200", Play.Text("Lbl_Gold"));
		Assert.Equal("10", Play.Text("Lbl_DefensePoints"));
		Assert.Equal("3", Play.Text("Lbl_HpPotion"));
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
		Assert.Equal(new Vector3(-6, 0, 4), game.player.transform.position);

		Host.Command("tap Btn_ReleaseWave");
		WaitFor(() => Enemies().Length > 0 && Vector3.Distance(Enemies()[0].transform.position, game.player.transform.position) < 3);
		Enemy goblin = Enemies()[0];
		game.player.transform.LookAt(goblin.transform.position);
		float before = goblin.HealthPercent;
		Host.Command("press Attack");
		Host.Command("release Attack");
		Host.Wait(0.5f);
		Assert.True(goblin.HealthPercent < before);

		CharacterHealth health = game.player.GetComponent<CharacterHealth>();
		float mana = health.ManaPoints;
		Host.Command("tap Btn_UseSkill2");
		Assert.Equal(mana - 40, health.ManaPoints, 0);
		Assert.True(Host.Find("Fill_CdSkill2").GetComponent<UISprite>().fillAmount > 0.9f);
		WaitFor(() => goblin.dead, 6);

		// The charge aims on the first press and goes on the release of a tap.
		Host.Wait(5);
		Host.Command("press Skill1");
		Assert.NotNull(GameObject.Find("FxChargeArrow(Clone)"));
		mana = health.ManaPoints;
		Host.Command("tap ground -6 10");
		Assert.Equal(mana - 30, health.ManaPoints, 0);
		Host.Wait(0.1f);
		Assert.True(Host.Find("Fill_CdSkill1").GetComponent<UISprite>().fillAmount > 0.9f);
	}

	[Fact]
	public void HeroDiesWaitsAndRespawns()
	{
		Level();
		CharacterHealth health = game.player.GetComponent<CharacterHealth>();
		health.OnAttacked(game.gameObject, 250);
		Assert.True(game.playerDead);
		Host.Wait(0.1f);
		Assert.True(Play.Shown("Window_Respawn"));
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
		Assert.False(Play.Shown("Btn_ReleaseWave"));
		Host.Wait(0.1f);
		Assert.Equal(1f, Host.Find("Lbl_NextWave").GetComponent<UILabel>().alpha);
		WaitFor(() => Enemies().Length == 1);
		Assert.True(Vector3.Distance(new Vector3(-25, 0, 4), Enemies()[0].transform.position) < 1);
		WaitFor(() => Play.Shown("Lbl_WaveCon"));
		Assert.Equal("Wave 1 / 3", Play.Text("Lbl_WaveCon"));
		// It walks to the goal and costs a defense point; the wave's bonus follows.
		WaitFor(() => waves.currentDefensePoints == 9);
		WaitFor(() => Play.Shown("Btn_ReleaseWave"));
		Assert.Equal(220, game.goldAmount);

		Host.Command("tap Btn_ReleaseWave");
		WaitFor(() => waves.SubWaveCurrentNum == 3);
		WaitFor(() => Play.Shown("Window_Victory"), 60);
		Assert.Equal(260, game.goldAmount);
		Assert.Equal(4, waves.currentDefensePoints);
	}

	/// <summary>Releases the next wave and waits until an enemy is at most that far from the point.</summary>
	static Enemy EnemyNear(Vector3 point, float distance, float seconds = 30)
	{
		if (!waves.WaveStarted) Host.Command("tap Btn_ReleaseWave");
		Enemy found = null;
		WaitFor(() => (found = Enemies().FirstOrDefault(e => Vector3.Distance(e.transform.position, point) <= distance)) != null, seconds);
		return found;
	}

	[Fact]
	public void TrapSlotsRefuseShortGoldPreviewOnFreeNodesPayAndSell()
	{
		Level(gold: 60);
		Host.Command("tap Btn_Trap3");
		Assert.Equal("Icon_Trap8_Down", Host.Find("Btn_Trap3").GetComponent<UISprite>().spriteName);
		Assert.True(Host.Find("Node2").GetComponent<BoxCollider>().enabled);
		Assert.False(Host.Find("BigNode1").GetComponent<BoxCollider>().enabled);
		Host.Command("tap Node2");
		Host.Command("tap ground -3 2");
		SpringTrapBehaviour spring = Host.All<SpringTrapBehaviour>().Single();
		Assert.Equal(90f, spring.transform.eulerAngles.y, 1);
		Assert.Equal(0, game.goldAmount);
		Assert.True(Host.Find("Node2").GetComponent<GridNode>().busyForTrap);

		// Nothing is selected when the gold is short.
		Host.Command("tap Btn_Trap1");
		Assert.False(Host.Find("Node1").GetComponent<BoxCollider>().enabled);
		Assert.Equal("Icon_Trap1_Inactive", Host.Find("Btn_Trap1").GetComponent<UISprite>().spriteName);

		// Unused, it sells back in full; used, for 75%.
		Host.Command("tap Btn_SellTrap");
		Host.Command("tap Trap_Spring(Clone)");
		Assert.Equal(60, game.goldAmount);
		Assert.False(Host.Find("Node2").GetComponent<GridNode>().busyForTrap);
		game.goldAmount = 50;
		SpikedTrapBehaviour spiked = Place<SpikedTrapBehaviour>("Btn_Trap1", "Node2");
		EnemyNear(spiked.transform.position, 1);
		WaitFor(() => spiked.Used);
		WaitFor(() => !waves.WaveStarted, 60);
		int gold = game.goldAmount;
		Host.Command("tap Btn_SellTrap");
		Host.Command("tap Trap_Spiked(Clone)");
		Assert.Equal(gold + 38, game.goldAmount);
	}

	[Fact]
	public void GroundTrapsHitSlowAndSendBack()
	{
		Level(2, 1000, 1, 2, 10, 11);
		HeroAside();
		Place<SpikedTrapBehaviour>("Btn_Trap1", "Node1");
		StickyTrapBehaviour sticky = Place<StickyTrapBehaviour>("Btn_Trap3", "Node3");
		ReturnTrapBehaviour gate = Place<ReturnTrapBehaviour>("Btn_Trap4", "Node5");

		Enemy goblin = EnemyNear(new Vector3(-10, 0, 2), 1f);
		Host.Wait(0.6f);
		Assert.Equal(0.5f, goblin.HealthPercent, 2);
		EnemyNear(sticky.transform.position, 0.5f);
		Assert.Equal(1.5f, goblin.MoveSpeed, 2);
		EnemyNear(new Vector3(3, 0, 1.8f), 0.5f);
		Assert.Equal(3f, goblin.MoveSpeed, 2);
		WaitFor(() => gate.Used);
		Host.Wait(0.5f);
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
		Assert.Equal(20 / 60f, goblin.HealthPercent, 2);
		Vector3 held = goblin.transform.position;
		Host.Wait(1);
		Assert.Equal(held, goblin.transform.position);
		Host.Wait(2.5f);
		Assert.True(goblin.allowMove);
		Assert.True(bear == null);
		Assert.False(Host.Find("Node2").GetComponent<GridNode>().busyForTrap);
	}

	[Fact]
	public void ShootingTrapsHitWhatIsInFrontOfThem()
	{
		Level(2, 1000, 4, 5, 3, 12);
		HeroAside();
		Host.Command("tap Btn_Trap1");
		Host.Command("tap Node1");
		// Turned to face the enemies: the saw flies to the west wall.
		Host.Command("tap ground -12 2");
		Host.Command("tap Btn_Trap3");
		Host.Command("tap WallNode1");
		Enemy goblin = EnemyNear(new Vector3(-10, 0, 2), 1f);
		WaitFor(() => goblin.HealthPercent < 1, 3);
		// The saw (50) kills the goblin alone; the darts from the wall hit it as well.
		WaitFor(() => goblin.dead, 5);
		Assert.True(Host.Find("SawSparks").GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Host.All<DartsTrapBehaviour>().Single().Used);
	}
}
