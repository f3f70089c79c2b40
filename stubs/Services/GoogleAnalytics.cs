// Stand-in for the game's Google Analytics wrapper: events and errors are told to the host.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
	public static GoogleAnalytics Instance;

	void Awake()
	{
		Instance = this;
	}

	public void LogEvent(string category, string action, string label, long value = 0)
	{
		EngineHost.Say("analytics: " + category + " | " + action + " | " + label + " | " + value);
	}

	public void LogError(string text, bool fatal)
	{
		EngineHost.Say("analytics error: " + text + (fatal ? " (fatal)" : ""));
	}
}
