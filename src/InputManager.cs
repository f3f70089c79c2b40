/*
 * Tracks whether a joystick is connected and switches the game's UI mode when that changes. It
 * also holds named float axes that other scripts write and read. The remaining methods report
 * single-frame key and joystick-button presses for menus and play.
 */
using UnityEngine;
using System.Collections.Generic;

// The controller the game is played with; RefName is the name it reports
public class InputController
{
	public string RefName = string.Empty;
}

public class InputManager : MonoBehaviour
{
	public static InputManager Instance;
	public InputController MainController = new InputController();

	public bool IsControllerAvailable { get; private set; }
	public bool IsControllerActive { get { return IsControllerAvailable; } }

	// Axes written by the touch controls and the tilt, read by the truck
	private Dictionary<string, float> Axes = new Dictionary<string, float>();

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	// A controller counts as connected while any joystick reports a name
	void Update()
	{
		string ConnectedName = string.Empty;

		foreach (string JoystickName in Input.GetJoystickNames())
		{
			if (!string.IsNullOrEmpty(JoystickName))
			{
				ConnectedName = JoystickName;
				break;
			}
		}

		bool IsConnected = ConnectedName.Length > 0;

		// Returning when nothing changed means the UI mode switches only on a connect or
		// disconnect, not every frame.
		if (IsConnected == IsControllerAvailable)
		{
			return;
		}

		IsControllerAvailable = IsConnected;
		// On a disconnect RefName goes back to the empty string.
		MainController.RefName = ConnectedName;

		if (IsConnected)
		{
			GameManager.Instance.SetControllerUIMode();
		}
		else
		{
			GameManager.Instance.SetTouchUIMode();
		}
	}

	public void SetAxis(string AxisName, float Value)
	{
		Axes[AxisName] = Value;
	}

	public float GetAxis(string AxisName)
	{
		float Value;
		// An axis that was never set reads as 0 instead of throwing.
		return Axes.TryGetValue(AxisName, out Value) ? Value : 0f;
	}

	public bool GetBackscreenKey()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}

	public bool GetTopButton()
	{
		return Input.GetKeyDown(KeyCode.JoystickButton3);
	}

	public bool GetRightButton()
	{
		return Input.GetKeyDown(KeyCode.JoystickButton1);
	}

	public bool GetRightBumperButton()
	{
		return Input.GetKeyDown(KeyCode.JoystickButton5);
	}

	// Up is 1, down is -1
	public float GetMenuNavigation()
	{
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			return 1f;
		}

		// Up is checked first, so when both arrows go down in the same frame the result is 1.
		return Input.GetKeyDown(KeyCode.DownArrow) ? -1f : 0f;
	}

	public bool GetMenuConfirm()
	{
		// Either Return or joystick button 0 confirms.
		return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0);
	}

	public void ShowKeyboardControlHelpPopup()
	{
		MessagePopupManager.Instance.ShowMessage("Keyboard Controls",
			"Up / Down arrows - choose an option\nEnter - select\nEscape - pause / back");
	}
}
