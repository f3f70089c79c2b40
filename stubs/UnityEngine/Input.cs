// Stand-in for the Unity engine's Input (plain, not the engine): the host presses keys, tilts the device and
// connects controllers.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static string[] joysticks = new string[0];

		public static Vector3 acceleration { get; set; }
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static string[] GetJoystickNames() => (string[])joysticks.Clone();

		// Host side: a key pressed is down during the next frame only.
		public static void PressKey(KeyCode key) => pressed.Add(key);
		public static void SetJoystickNames(params string[] names) => joysticks = names ?? new string[0];

		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}

		internal static void Reset()
		{
			pressed.Clear();
			down.Clear();
			joysticks = new string[0];
			acceleration = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		Return = 13, Escape = 27, UpArrow = 273, DownArrow = 274,
		JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton3 = 333, JoystickButton5 = 335
	}
}
