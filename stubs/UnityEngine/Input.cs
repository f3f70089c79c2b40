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
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Menu = 319,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
		JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
		JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
	}
}
