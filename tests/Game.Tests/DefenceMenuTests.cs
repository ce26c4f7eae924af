using UnityEngine;
using Xunit;

public class DefenceMenuTests
{
	[Fact]
	public void SplashWritesFirstPlayDefaultsOnceAndPlayOpensTheMainMenu()
	{
		Play.Start("defence");
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedHero"));
		Assert.Equal(10, PlayerPrefs.GetInt(PrefsKeys.SelectedTrapSlot("1")));
		Assert.Equal(3, PlayerPrefs.GetInt(PrefsKeys.ItemAmount("2")));

		PlayerPrefs.SetInt(PrefsKeys.ItemAmount("2"), 1);
		Host.Command("tap Btn_Credits");
		Assert.True(Play.Shown("Window_Credits"));
		Host.Command("tap Btn_DoneCredits");
		Assert.False(Play.Shown("Window_Credits"));
		Host.Command("tap Btn_Play");

		Assert.Equal("MenuMain", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt(PrefsKeys.ItemAmount("2")));
		Assert.Equal("0 / 30", Play.Text("Lbl_Stars"));
	}
}
