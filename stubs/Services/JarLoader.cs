// Stand-in for the game's Android bridge: toasts are told to the host; the vibrator is not rebuilt (no output).
using UnityEngine;

public static class JarLoader
{
	public static void DoHapticFeedback(int kind = 0)
	{
	}

	public static void DisplayToastMessage(string text)
	{
		EngineHost.Say("toast: " + text);
	}

	public static float GetDensity()
	{
		return Screen.dpi;
	}
}
