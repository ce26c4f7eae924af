/*
 * Drives the defence game through its scenes with simulated taps, drags and waits, then checks
 * saved preferences, label texts and sprite states. Each test starts from the splash scene. Two
 * helpers reach the main menu with chosen progress. Preferences are written after the splash has
 * run and before Play is tapped, so the main menu reads them when it loads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The defence game's menus, played from the scenes the start builds.</summary>
public class DefenceMenuTests
{
	/// <summary>
	/// Reaches the main menu with a chosen gem count, hero level and scenery levels. Any value left
	/// at its default takes the value given here, not the splash default.
	/// </summary>
	static void MainMenu(int gems = 0, int heroLevel = 1, int profileLevel = 1, int mapLevel = 1)
	{
		Play.Start("defence");
		// Setting these after Play.Start matters: the splash writes its first-play defaults, and
		// the first test shows that a later change is kept rather than overwritten.
		PlayerPrefs.SetInt("GemPoints", gems);
		PlayerPrefs.SetInt(PrefsKeys.CharLevel(1), heroLevel);
		PlayerPrefs.SetInt("SceneryLevelProfile", profileLevel);
		PlayerPrefs.SetInt("SceneryLevelMap", mapLevel);
		Host.Command("tap Btn_Play");
	}

	[Fact]
	public void SplashWritesFirstPlayDefaultsOnceAndPlayOpensTheMainMenu()
	{
		Play.Start("defence");
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedHero"));
		Assert.Equal(10, PlayerPrefs.GetInt(PrefsKeys.SelectedTrapSlot("1")));
		Assert.Equal(3, PlayerPrefs.GetInt(PrefsKeys.ItemAmount("2")));

		// Lowered from the default 3 to 1 to show the splash defaults are not written again when
		// the menu opens; the assert on 35 checks it.
		PlayerPrefs.SetInt(PrefsKeys.ItemAmount("2"), 1);
		Host.Command("tap Btn_Credits");
		Assert.True(Play.Shown("Window_Credits"));
		Host.Command("tap Btn_DoneCredits");
		Assert.False(Play.Shown("Window_Credits"));
		Host.Command("tap Btn_Play");

		Assert.Equal("MenuMain", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt(PrefsKeys.ItemAmount("2")));
		// No stars are saved yet, and 30 is the total the label counts against.
		Assert.Equal("0 / 30", Play.Text("Lbl_Stars"));
		Assert.Contains("Menu Main", GoogleAnalytics.instance.screens);
	}

	[Fact]
	public void SplashTogglesResetAndFacebook()
	{
		Play.Start("defence");
		Host.Command("tap Btn_Music");
		Host.Command("tap Btn_Sound");
		Assert.False(GeneralConfig.allowMusic);
		Assert.False(GeneralConfig.allowAudio);
		Assert.True(Play.Shown("Btn_Music_Off"));
		// Muting music also mutes the splash scene's own AudioSource, not just the config flag.
		Assert.True(Host.Find("MenuSplash").GetComponent<AudioSource>().mute);
		Host.Command("tap Btn_Music");
		Assert.True(GeneralConfig.allowMusic);

		PlayerPrefs.SetInt("GemPoints", 50);
		PlayerPrefs.SetInt(PrefsKeys.ItemAmount("1"), 0);
		// Reset clears gems to 0 and restores first-play item stocks, so the emptied item 1
		// returns to 3.
		Host.Command("tap Btn_Reset");
		Assert.Equal(0, PlayerPrefs.GetInt("GemPoints"));
		Assert.Equal(3, PlayerPrefs.GetInt(PrefsKeys.ItemAmount("1")));

		Host.Command("tap Btn_Facebook");
		Assert.Equal("http://www.facebook.com/ExampleGameStudio", Application.openedURLs.Last());
	}

	[Fact]
	public void MainMenuShowsProgressAndKeepsOneShopOpen()
	{
		// With gems 40, xp 45, hero level 4 and stars 3 + 2 = 5 from levels 1 and 2, the labels
		// below follow from these values.
		MainMenuWithProgress();
		Assert.Equal("4", Play.Text("Lbl_Level"));
		Assert.Equal("5 / 30", Play.Text("Lbl_Stars"));
		Assert.Equal("40", Play.Text("Lbl_Gems"));
		// 45 xp gives a fill of 0.45, checked to three decimals.
		Assert.Equal(0.45f, Host.Find("Fill_XpBar").GetComponent<UISprite>().fillAmount, 3);
		Assert.True(Play.Shown("Tooltip_SkillPoints"));
		Assert.True(Play.Shown("Tooltip_Journal"));

		// Only one shop may be open: the skill shop opened first stays, Journal and PlayLevel taps
		// do nothing, and the scene does not change.
		Host.Command("tap Btn_Skills");
		Host.Command("tap Btn_Journal");
		Host.Command("tap Btn_PlayLevel");
		Assert.True(Play.Shown("Window_ShopSkill"));
		Assert.False(Play.Shown("Window_Journal"));
		Assert.Equal("MenuMain", Application.loadedLevelName);

		Host.Command("tap Btn_SkillQuit");
		Host.Command("tap Btn_Journal");
		Host.Command("tap Btn_JournalQuit");
		// Visiting the journal once hides its tooltip, and the assert on 93 shows it stays hidden
		// after returning through the splash.
		Assert.False(Play.Shown("Tooltip_Journal"));

		// The main menu has its own music toggle, which mutes the MenuAudio source.
		Host.Command("tap Toggle_Music");
		Assert.False(GeneralConfig.allowMusic);
		Assert.True(Host.Find("MenuAudio").GetComponent<AudioSource>().mute);

		Host.Command("tap Btn_Back");
		Assert.Equal("MenuSplash", Application.loadedLevelName);
		Host.Command("tap Btn_Play");
		Assert.False(Play.Shown("Tooltip_Journal"));
	}

	/// <summary>
	/// Builds mid-game progress: two finished levels with 5 stars, map level 2 and profile level 3,
	/// and traps 2 and 3 at status 1, which the trap test shows can be bought.
	/// </summary>
	static void MainMenuWithProgress()
	{
		Play.Start("defence");
		PlayerPrefs.SetInt("GemPoints", 40);
		PlayerPrefs.SetInt("xpPoints", 45);
		PlayerPrefs.SetInt(PrefsKeys.CharLevel(1), 4);
		PlayerPrefs.SetInt(PrefsKeys.StarsOnLevel(1), 3);
		PlayerPrefs.SetInt(PrefsKeys.StarsOnLevel(2), 2);
		PlayerPrefs.SetInt("SceneryLevelProfile", 3);
		PlayerPrefs.SetInt("SceneryLevelMap", 2);
		PlayerPrefs.SetInt(PrefsKeys.TrapStatus("2"), 1);
		PlayerPrefs.SetInt(PrefsKeys.TrapStatus("3"), 1);
		Host.Command("tap Btn_Play");
	}

	[Fact]
	public void LowGemsTooltipFlashesAndFades()
	{
		MainMenu(gems: 5);
		Host.Command("tap Lbl_Gems");
		// The tooltip appears at full alpha on tap and has faded to zero after three seconds.
		Assert.Equal(1f, Host.Find("Tooltip_LowGems_Bg").GetComponent<UISprite>().alpha);
		Host.Wait(3);
		Assert.Equal(0f, Host.Find("Tooltip_LowGems_Bg").GetComponent<UISprite>().alpha);
	}

	[Fact]
	public void LevelMapShowsReachedPinsUnlocksTheNewOneAndPlaysTheTappedLevel()
	{
		MainMenuWithProgress();
		// A reached pin has its collider on, and an unreached one has it off; PinStars1 shows the
		// 3 stars saved for level 1.
		Assert.True(Host.Find("Pin_Level2").GetComponent<LevelPinItem>().myCollider.enabled);
		Assert.False(Host.Find("Pin_Level4").GetComponent<LevelPinItem>().myCollider.enabled);
		Assert.Equal("Pin_Stars3", Host.Find("PinStars1").GetComponent<UISprite>().spriteName);
		// Level 3 was reached since the last visit: its area fades in and its banner drops.
		Assert.Equal(3, PlayerPrefs.GetInt("SceneryLevelMap"));
		Assert.Equal("Stone Bridge", Play.Text("Lbl_LevelName"));
		Host.Wait(2.5f);
		Assert.Equal(1f, Host.Find("MapArea3").GetComponent<UISprite>().alpha);
		Assert.Equal(Vector3.zero, Host.Find("Banner3").transform.localPosition);

		// Tapping an object whose collider is disabled makes Host.Command throw ArgumentException,
		// which is how this test confirms the pin is locked.
		Assert.Throws<System.ArgumentException>(() => Host.Command("tap Pin_Level4"));
		Host.Command("tap Pin_Level2");
		Assert.Equal("Old Mill", Play.Text("Lbl_LevelName"));
		Host.Command("tap Btn_PlayLevel");
		Assert.Equal("Level2", Application.loadedLevelName);
	}

	[Fact]
	public void TrapShopBuysUpgradesResetsAndFillsTheLoadout()
	{
		MainMenuWithProgress();
		// Trap 1 is set to level 2 before the shop opens, so its damage 36 and cooldown 2.7s are
		// read from that saved level.
		PlayerPrefs.SetInt(PrefsKeys.TrapLevel("1"), 2);
		Host.Command("tap Btn_Traps");
		Assert.True(Play.Shown("TrapTip1"));
		Assert.Equal("Exhaust", Play.Text("Txt_TrapName"));
		// Upgrades saved earlier count from the first opening.
		Host.Command("tap Icon_Trap1_Up");
		Assert.Equal("36", Play.Text("Txt_Damage"));
		Assert.Equal("2.7s", Play.Text("Txt_Cooldown"));

		// Bear trap: 20 gems of 40; then the darts wall at 30 is refused.
		Host.Command("tap Icon_Trap2_Inactive");
		Assert.Equal("20", Play.Text("Lbl_PriceTrap"));
		Host.Command("tap Btn_BuyTrap");
		// Buying moves the trap status from 1 to 2.
		Assert.Equal(2, PlayerPrefs.GetInt(PrefsKeys.TrapStatus("2")));
		Assert.Equal("20", Play.Text("Lbl_Gems"));
		Host.Command("tap Icon_Trap3_Inactive");
		Host.Command("tap Btn_BuyTrap");
		Assert.Equal(1, PlayerPrefs.GetInt(PrefsKeys.TrapStatus("3")));
		// The darts wall stays unbought, so its upgrade button cannot be tapped.
		Assert.Throws<System.ArgumentException>(() => Host.Command("tap Btn_Upgrade"));

		// Upgrades cost 1, 2, 3 stars; 5 stars buy two.
		Host.Command("tap Icon_Trap2_Up");
		Host.Command("tap Btn_Upgrade");
		Host.Command("tap Btn_Upgrade");
		Host.Command("tap Btn_Upgrade");
		Assert.Equal(2, PlayerPrefs.GetInt(PrefsKeys.TrapLevel("2")));
		// Levels cost 1 then 2 stars, which leaves 5 − 3 = 2; the third tap needs 3 stars and
		// changes nothing, and damage goes from 40 to 48.
		Assert.Equal("2", Play.Text("Txt_Stars"));
		Assert.Equal("48", Play.Text("Txt_Damage"));
		Host.Wait(1);
		// The bar animates, so it is read after a one-second wait.
		Assert.Equal(0.30f, Host.Find("Fill_UpgradeBar").GetComponent<UISprite>().fillAmount, 2);
		// Reset refunds every spent star and puts damage back to the level-0 value of 40.
		Host.Command("tap Btn_TrapReset");
		Assert.Equal(0, PlayerPrefs.GetInt(PrefsKeys.SpentStarPoints));
		Assert.Equal("40", Play.Text("Txt_Damage"));

		// Dropping trap 2 on Slot4 saves it under SelectedTrapSlot "3", so the key index is one
		// lower than the slot object's number.
		Host.Command("drag Icon_Trap2_Up Slot4");
		Assert.Equal(2, PlayerPrefs.GetInt(PrefsKeys.SelectedTrapSlot("3")));
		Assert.Equal("Icon_Trap2_Up", Host.Find("Spr_Slot4").GetComponent<UISprite>().spriteName);
		Host.Command("tap Btn_TrapQuit");
		Assert.False(Play.Shown("Window_ShopTrap"));
		// Quitting the trap shop marks its shop tutorial as done.
		Assert.Equal(1, PlayerPrefs.GetInt(PrefsKeys.TutorialCompletedShop(2)));
	}

	[Fact]
	public void SkillShopSpendsPointsWithinRequirementsAndResetRefunds()
	{
		MainMenuWithProgress();
		Host.Command("tap Btn_Skills");
		// Hero level 4 gives 3 skill points, and hero level 7 in the next test gives 6.
		Assert.Equal("3", Play.Text("Lbl_SpPoints"));
		Assert.True(Play.Shown("Locked1_2"));
		// Four taps with three points reach level 3; the fourth is refused with no points left.
		// Node 1_2 unlocks after the animation.
		for (int i = 0; i < 4; i++) Host.Command("tap Btn_SkillUpgrade");
		Assert.Equal("0", Play.Text("Lbl_SpPoints"));
		Assert.Equal(3, PlayerPrefs.GetInt(PrefsKeys.SkillLevel(1, 1)));
		Host.Wait(1.5f);
		Assert.False(Play.Shown("Locked1_2"));

		// Resetting tree 1 refunds all 3 points and clears the spent count, and the skill-points
		// tooltip returns.
		Host.Command("tap Btn_Reset1");
		Assert.Equal("3", Play.Text("Lbl_SpPoints"));
		Assert.Equal(0, PlayerPrefs.GetInt("SpentSkillPoints"));
		Host.Command("tap Btn_SkillQuit");
		Assert.True(Play.Shown("Tooltip_SkillPoints"));
	}

	[Fact]
	public void SkillShopTakesNoPointForALockedOrFullNode()
	{
		MainMenu(heroLevel: 7);
		Host.Command("tap Btn_Skills");
		// Node1_2 is still locked, so upgrading it takes no point.
		Host.Command("tap Node1_2");
		Host.Command("tap Btn_SkillUpgrade");
		Assert.Equal("6", Play.Text("Lbl_SpPoints"));
		Assert.Equal(0, PlayerPrefs.GetInt(PrefsKeys.SkillLevel(1, 2)));
		Host.Command("tap Node1_1");
		// The node caps at level 5, so the sixth tap leaves 6 − 5 = 1 point.
		for (int i = 0; i < 6; i++) Host.Command("tap Btn_SkillUpgrade");
		Assert.Equal(5, PlayerPrefs.GetInt(PrefsKeys.SkillLevel(1, 1)));
		Assert.Equal("1", Play.Text("Lbl_SpPoints"));
	}

	[Fact]
	public void ConsumableShopBuysWithGemsAndSavesTheCount()
	{
		MainMenu(gems: 25);
		Host.Command("tap Btn_Consumables");
		Host.Command("tap Btn_Buy1");
		Host.Command("tap Btn_Plus");
		// Two items cost 30, or 15 each. With 25 gems the first buy is refused and the popup stays
		// open.
		Assert.Equal("30", Play.Text("Lbl_PopupCost"));
		Host.Command("tap Btn_BuyAmount");
		Assert.True(Play.Shown("Window_PopupAmount"));
		// At one item the 15-gem buy succeeds: 25 − 15 = 10 gems, and the stock goes from 3 to 4.
		Host.Command("tap Btn_Less");
		Host.Command("tap Btn_BuyAmount");
		Assert.False(Play.Shown("Window_PopupAmount"));
		Assert.Equal(4, PlayerPrefs.GetInt(PrefsKeys.ItemAmount("1")));
		Assert.Equal("10", Play.Text("Lbl_Gems"));
		Assert.Equal("4", Play.Text("Lbl_Owned1"));
	}

	[Fact]
	public void JournalExpandsSectionsAndSelectsOneEntry()
	{
		MainMenu();
		Host.Command("tap Btn_Journal");
		Assert.False(Play.Shown("Entry_Giant"));
		Host.Command("tap Toggle_Monsters");
		Host.Command("tap Entry_Giant");
		Host.Command("tap Entry_Goblin");
		// Only the last tapped entry is selected, shown by a black background; the earlier one
		// goes back to white.
		Assert.Equal(Color.white, Host.Find("Entry_Giant_Bg").GetComponent<UISprite>().color);
		Assert.Equal(Color.black, Host.Find("Entry_Goblin_Bg").GetComponent<UISprite>().color);
		// Toggling the section again collapses it and hides its entries.
		Host.Command("tap Toggle_Monsters");
		Assert.False(Play.Shown("Entry_Giant"));
	}

	[Fact]
	public void GemShopOpensOverAShopAndHandsTheGemsBack()
	{
		MainMenu(gems: 5);
		Host.Command("tap Btn_Traps");
		Host.Command("tap Btn_TrapGems");
		Assert.True(Play.Shown("Window_ShopGem"));
		// While the gem shop is open, other shop buttons do nothing.
		Host.Command("tap Btn_Consumables");
		Assert.False(Play.Shown("Window_ShopConsumable"));
		// The gem label is read again from preferences when the gem shop closes, so 100 set here
		// shows up on the trap shop's Lbl_Gems2.
		PlayerPrefs.SetInt("GemPoints", 100);
		Host.Command("tap Btn_GemQuit");
		Assert.False(Play.Shown("Window_ShopGem"));
		Assert.Equal("100", Play.Text("Lbl_Gems2"));
	}

	[Fact]
	public void LoadingScreenLoadsThePackagesAndSpawnsTheLast()
	{
		// Starting at Level2 goes straight to the loading screen, which counts its two packages.
		Play.Start("defence", "Level2");
		Assert.Equal("Loading Assets... 1/2", Play.Text("Lbl_LoadCount"));
		Host.Wait(1.5f);
		Assert.False(Play.Shown("Window_Loading"));
		Assert.NotNull(GameObject.Find("Scenery(Clone)"));
		// After loading, Scenery has been spawned but Props has not.
		Assert.Null(GameObject.Find("Props(Clone)"));
	}

	[Fact]
	public void AMissingPackageReportsItsError()
	{
		Play.Start("defence", "MenuMain");
		Assert.NotNull(GameObject.Find("Backdrop(Clone)"));
		GameObject loader = new GameObject("Loader");
		// The loader starts downloading as soon as it is added, so only its asset name needs
		// setting.
		loader.AddComponent<LoadAssetBundle>().assetName = "NoSuchPackage";
		Host.Wait(0.1f);
		// The failed download is reported as an engine error, not thrown into the test.
		Assert.Contains(EngineLoop.Errors, e => e.Message.Contains("WWW download had an error"));
	}
}
