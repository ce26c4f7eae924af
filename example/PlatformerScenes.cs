// The platformer's scenes.
using UnityEngine;

public static class PlatformerScenes
{
	public static readonly string[] BuildOrder = { "Splash" };

	public static void Install()
	{
		EngineLoop.BuildOrder = BuildOrder;
		EngineLoop.SceneBuilder = Build;
	}

	static void Build(string scene)
	{
	}

	public static string Describe()
	{
		return null;
	}
}
