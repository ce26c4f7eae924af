using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a game as a fresh run of the program would: no saved data and the games' statics at
/// their start values.
/// </summary>
public static class Play
{
	public static void Start(string game, string scene = null, System.Action saved = null)
	{
		PlayerPrefs.filePath = null;
		PlayerPrefs.DeleteAll();
		if (saved != null) saved();
		GeneralConfig.allowAudio = true;
		GeneralConfig.allowMusic = true;
		GeneralConfig.unlockedTrap = false;
		GameController.isPaused = false;
		Application.openedURLs.Clear();
		Application.quitRequested = false;
		Host.Start(game, scene);
	}

	public static string Text(string label)
	{
		return Host.Find(label).GetComponent<UILabel>().text;
	}

	public static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>Lets the game run until the condition holds, at most that many seconds.</summary>
	public static void WaitFor(System.Func<bool> condition, float seconds = 30)
	{
		for (float t = 0; t < seconds && !condition(); t += 0.1f) Host.Wait(0.1f);
		Assert.True(condition(), Host.Show());
	}
}
