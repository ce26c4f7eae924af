// Stand-in for the GoogleAnalytics plug-in (a Measurement-Protocol script): nothing is sent;
// LogScreen keeps the screen names it is given.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics instance;
	public readonly List<string> screens = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title)
	{
		screens.Add(title);
	}
}
