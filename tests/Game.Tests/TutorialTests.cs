/*
 * Plays the defence game's first level from the main menu and checks its tutorial: input starts
 * blocked, each closed tooltip moves the sequence on, and the last guided step gives control back
 * to the player. A restart after the tutorial is marked complete asks whether to repeat it, and
 * the answer decides whether the tooltips come back.
 */
using UnityEngine;
using Xunit;

/// <summary>The first level's tutorial, from the main menu as a first play reaches it.</summary>
public class TutorialTests
{
	/// <summary>
	/// Set by FirstLevel and set again after a restart, since the restart brings a new
	/// GameController.
	/// </summary>
	static GameController game;

	static void FirstLevel()
	{
		Play.Start("defence");
		Host.Command("tap Btn_Play");
		Host.Command("tap Btn_PlayLevel");
		game = Host.Find("GameController").GetComponent<GameController>();
	}

	[Fact]
	public void TheTutorialRidesTheCameraTeachesStepByStepAndHandsInputBack()
	{
		FirstLevel();
		InputHandler input = game.GetComponent<InputHandler>();
		Assert.False(input.allowInput);
		Assert.False(Play.Shown("PlayerCard"));
		Assert.False(Play.Shown("TrapDock"));
		// The level is marked as tutorial completed as soon as it starts, and the repeat question
		// in the second test depends on that.
		Assert.Equal(1, PlayerPrefs.GetInt(PrefsKeys.TutorialCompletedLevel(1)));

		// Each camera stop shows the next tooltip; closing it rides on.
		Host.Wait(2.1f);
		Assert.True(Play.Shown("Window_Tip1"));
		Host.Command("tap Btn_CloseTip1");
		Assert.False(Play.Shown("Window_Tip2"));
		Host.Wait(2.1f);
		Host.Command("tap Btn_CloseTip2");
		Host.Wait(2.1f);
		Assert.True(Play.Shown("PlayerCard"));
		Host.Command("tap Btn_CloseTip3");
		Host.Command("tap Btn_CloseTip4");
		Assert.True(Play.Shown("Window_Tip5"));
		Assert.True(Play.Shown("TrapDock"));
		// While the tutorial holds input, a tap on the ground leaves the player at the origin.
		Host.Command("tap Ground");
		Assert.Equal(Vector3.zero, game.player.transform.position);
		Host.Command("tap Btn_CloseTip5");
		Host.Command("tap Btn_CloseTip6");

		// The last guided step reveals the rest and gives the controls back.
		Assert.True(Play.Shown("Window_Tip7"));
		Assert.True(Play.Shown("Window_EventMinimap"));
		Assert.True(input.allowInput);
		Host.Command("tap Btn_TurnLeft");
		Assert.False(Play.Shown("Window_EventMinimap"));
		// With input back, a ground tap at (0, -20) moves the player there within 4 seconds.
		Host.Command("tap ground 0 -20");
		Host.Wait(4);
		Assert.Equal(new Vector3(0, 0, -20), game.player.transform.position);

		Host.Command("tap Btn_ReleaseWave");
		Assert.False(Play.Shown("Window_Tip7"));
		Assert.False(Play.Shown("Window_Tip8"));
		Host.Wait(2.1f);
		Assert.True(Play.Shown("Window_Tip8"));
		Assert.True(Play.Shown("Btn_Action"));
		Host.Command("tap Btn_Action");
		Assert.False(Play.Shown("Window_Tip8"));

		// Waits, with a limit of 40, for the next wave button; releasing that wave unlocks the
		// first skill, its button and its event window.
		Play.WaitFor(() => Play.Shown("Btn_ReleaseWave"), 40);
		Assert.False(Play.Shown("Btn_UseSkill1"));
		Host.Command("tap Btn_ReleaseWave");
		Assert.True(Play.Shown("Btn_UseSkill1"));
		Assert.True(game.player.UnlockedSkill1);
		Assert.True(Play.Shown("Window_EventSkill1"));
	}

	[Fact]
	public void ACompletedTutorialAsksWhetherToRepeatIt()
	{
		// The restart makes a new controller, so it is looked up again before the repeat question
		// is checked.
		FirstLevel();
		Host.Command("tap Btn_Option");
		Host.Command("tap Btn_Restart");
		game = Host.Find("GameController").GetComponent<GameController>();
		Assert.True(Play.Shown("Window_RepeatTutorial"));
		Assert.False(game.GetComponent<InputHandler>().allowInput);
		Host.Command("tap Btn_No");
		Assert.False(Play.Shown("Window_RepeatTutorial"));
		Assert.True(game.GetComponent<InputHandler>().allowInput);
		Assert.False(game.tutorialActive);
		Host.Wait(2.5f);
		Assert.False(Play.Shown("Window_Tip1"));

		Host.Command("tap Btn_Option");
		Host.Command("tap Btn_Restart");
		Host.Command("tap Btn_Yes");
		Host.Wait(2.1f);
		Assert.True(Play.Shown("Window_Tip1"));
	}
}
