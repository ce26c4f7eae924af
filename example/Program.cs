// The start: dotnet run --project example -- <defence|platformer> [scene]
// Reads one command a line from standard input and prints what the screen shows on "show".
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length < 1 || (args[0] != "defence" && args[0] != "platformer"))
		{
			Console.Error.WriteLine("usage: dotnet run --project example -- <defence|platformer> [scene]");
			return 2;
		}
		PlayerPrefs.filePath = Environment.GetEnvironmentVariable("PREFS_FILE");
		Host.Start(args[0], args.Length > 1 ? args[1] : null);
		Console.Write(Host.Show());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			try
			{
				string shown = Host.Command(line);
				if (shown != null) Console.Write(shown);
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
			if (Application.quitRequested)
			{
				Console.WriteLine("the game quit");
				break;
			}
		}
		PlayerPrefs.Save();
		return 0;
	}
}
