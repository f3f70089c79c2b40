// The engine's and the touch screen's part: runs frames, delivers touches, keys and device input as
// commands come in, and tells what changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the game from text commands and reports what changed on screen. The constructor resets
/// the engine, routes engine reports and screen appearances into Output, builds the scene, runs one
/// frame and reports the full state. Command turns each command into a message, a field change or
/// an input change, then runs one frame (several for wait) and calls Changes. Changes compares the
/// topmost screen and each label's visible text against LastScreen and Shown, so only differences
/// are reported, while Look prints a whole snapshot. Output collects lines until the caller reads
/// and clears it.
/// </summary>
public class GameHost
{
	public SceneRefs Scene;
	public List<string> Output = new List<string>();
	private string LastScreen;
	/// <summary>
	/// Last visible text recorded per label; a missing entry counts as empty, so a label is first
	/// printed once it shows non-empty text.
	/// </summary>
	private Dictionary<UILabel, string> Shown = new Dictionary<UILabel, string>();

	public GameHost()
	{
		EngineHost.Reset();
		// Hooked before Build so reports made while the scene activates already reach Output.
		EngineHost.Report = Output.Add;
		// Sets LastScreen as well, so Changes does not report a screen that was already printed on
		// enable.
		ScreenWatcher.Shown = Name =>
		{
			Output.Add("screen: " + Name);
			LastScreen = Name;
		};
		Scene = SceneBuilder.Build();
		EngineHost.Frame();
		Changes(true);
	}

	/// <summary>
	/// At most two decimals in invariant culture, e.g. 3.14159 gives "3.14" and 2.0 gives "2".
	/// </summary>
	static string F(float V)
	{
		return V.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static string F(Vector3 V)
	{
		return "(" + F(V.x) + ", " + F(V.y) + ", " + F(V.z) + ")";
	}

	// Runs one command; false once the application has quit.
	public bool Command(string Line)
	{
		// Splits into the command word and the rest, e.g. "drag 0.5 -1" gives Arg "0.5 -1"; a
		// blank line gives Words[0] "" and reaches the empty case.
		string[] Words = Line.Trim().Split(' ', 2);
		string Arg = Words.Length > 1 ? Words[1].Trim() : "";
		// Like a touch, a drag or a gear change reaches only a shown control.
		bool Gear = Words[0] == "gear";
		if ((Gear || Words[0] == "drag" || Words[0] == "drop") && !(Gear ? Scene.GearBar.gameObject : Scene.Joystick.gameObject).activeInHierarchy)
		{
			Output.Add("no visible button " + (Gear ? "Gear" : "Joystick"));
			return true;
		}
		switch (Words[0])
		{
			case "tap":
				GameObject Target = Find(Arg);
				if (Target == null)
				{
					Output.Add("no visible button " + Arg);
					return true;
				}
				// Press, release, then click, in the order a real touch produces them.
				Target.SendMessage("OnPress", true);
				Target.SendMessage("OnPress", false);
				Target.SendMessage("OnClick");
				break;
			case "hold":
			case "release":
				GameObject Held = Find(Arg);
				if (Held == null)
				{
					Output.Add("no visible button " + Arg);
					return true;
				}
				// Sends only one half of the press, so a held button stays pressed through later
				// commands until release.
				Held.SendMessage("OnPress", Words[0] == "hold");
				break;
			case "drag":
				// Expects two numbers separated by single spaces in invariant culture; float.Parse
				// throws on anything else.
				float[] XY = Arg.Split(' ').Select(A => float.Parse(A, CultureInfo.InvariantCulture)).ToArray();
				Scene.Joystick.gameObject.SendMessage("OnDrag", new Vector2(XY[0], XY[1]));
				break;
			case "drop":
				Scene.Joystick.gameObject.SendMessage("OnDragEnd");
				break;
			case "gear":
				// "R" sets the bar to 1 and any other argument to 0; the bar's onChange listener
				// applies the gear.
				Scene.GearBar.value = Arg == "R" ? 1f : 0f;
				break;
			case "tilt":
				float[] A3 = Arg.Split(' ').Select(A => float.Parse(A, CultureInfo.InvariantCulture)).ToArray();
				Input.acceleration = new Vector3(A3[0], A3[1], A3[2]);
				break;
			case "key":
				// Enum.Parse takes a KeyCode name, is case-sensitive and throws on an unknown
				// name.
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg));
				break;
			case "controller":
				// "none" leaves no joystick names; any other argument becomes the single connected
				// controller's name.
				Input.SetJoystickNames(Arg == "none" ? new string[0] : new[] { Arg });
				break;
			case "notify":
			case "open":
				OneSignal.Deliver(Arg, Words[0] == "open");
				break;
			case "background":
				// Focus is lost before the pause; foreground reverses this order.
				EngineHost.Broadcast("OnApplicationFocus", false);
				EngineHost.Broadcast("OnApplicationPause", true);
				break;
			case "foreground":
				EngineHost.Broadcast("OnApplicationPause", false);
				EngineHost.Broadcast("OnApplicationFocus", true);
				break;
			case "wait":
				// Seconds at 60 frames each, e.g. "wait 1.5" runs 90 frames and "wait 0.01" rounds
				// 0.6 up to 1; a quit request stops the loop early.
				int Frames = Mathf.RoundToInt(float.Parse(Arg, CultureInfo.InvariantCulture) * 60f);
				for (int i = 0; i < Frames && !EngineHost.QuitRequested; i++)
				{
					EngineHost.Frame();
					Changes(false);
				}
				// Between frames only the message and popup labels are checked, so this full check
				// reports everything else once; wait returns here and skips the extra frame below.
				Changes(true);
				return !EngineHost.QuitRequested;
			case "look":
				Look();
				return true;
			case "quit":
				EngineHost.Quit();
				return false;
			case "":
				return true;
			default:
				Output.Add("unknown command " + Words[0]);
				return true;
		}
		// Every other command is followed by exactly one frame and a full report; a quit requested
		// during that frame ends the run.
		EngineHost.Frame();
		Changes(true);
		if (EngineHost.QuitRequested)
		{
			EngineHost.Quit();
		}
		return !EngineHost.QuitRequested;
	}

	// The visible button that a touch on NAME reaches: its action, its accelerator type, or its bound method.
	GameObject Find(string Name)
	{
		// Searches action buttons, then accelerator buttons, then bound buttons by object name;
		// the first match wins, so among duplicate names the first one returned is used.
		foreach (ButtonHandler B in EngineHost.Active<ButtonHandler>())
		{
			if (B.ButtonActionType.ToString() == Name)
			{
				return B.gameObject;
			}
		}
		foreach (VehicleAccelButtonHandler B in EngineHost.Active<VehicleAccelButtonHandler>())
		{
			if (B.ButtonType.ToString() == Name)
			{
				return B.gameObject;
			}
		}
		foreach (BoundButton B in EngineHost.Active<BoundButton>())
		{
			if (B.name == Name)
			{
				return B.gameObject;
			}
		}
		return null;
	}

	// The topmost screen and the labels whose text changed; during a wait only the messages.
	void Changes(bool All)
	{
		// The topmost screen is compared by name with LastScreen, which ScreenWatcher also
		// updates.
		string Top = ScreenManager.Instance.GetTopmostScreen().ToString();
		if (Top != LastScreen)
		{
			Output.Add("screen: " + Top);
			LastScreen = Top;
		}
		foreach (UILabel L in Scene.Labels)
		{
			// The clock label is always skipped; with All false, only the message label and labels
			// named "Popup…" are checked.
			if (L == Scene.ClockLabel || (!All && L != Scene.MessageLabel && !L.name.StartsWith("Popup")))
			{
				continue;
			}
			// An inactive or fully transparent label counts as empty.
			string Text = L.gameObject.activeInHierarchy && L.alpha > 0f ? L.text : "";
			string Before;
			Shown.TryGetValue(L, out Before);
			// Shown also records changes to empty, but only non-empty text is printed, so hiding
			// is silent and reshowing the same text prints it again.
			if (Text != (Before ?? ""))
			{
				Shown[L] = Text;
				if (Text != "")
				{
					Output.Add(L.name + ": " + Text);
				}
			}
		}
	}

	void Look()
	{
		Output.Add("screens: " + string.Join(", ", ScreenManager.Instance.Screens.Where(S => S.activeSelf).Select(S => S.name)) + (MessagePopupManager.Instance.Container.activeSelf ? ", Popup" : ""));
		foreach (UILabel L in Scene.Labels)
		{
			// Unlike Changes, this includes the clock label; line breaks are shown as " / ".
			if (L.gameObject.activeInHierarchy && !string.IsNullOrEmpty(L.text))
			{
				Output.Add(L.name + ": " + L.text.Replace("\n", " / "));
			}
		}
		VehicleManager VM = VehicleManager.Instance;
		VehicleData Truck = VM.GetActiveVehicle();
		Output.Add("money: " + VM.Money);
		Output.Add("fuel: " + F(FuelManager.Instance.RemainingFuel) + " of " + F(FuelManager.Instance.MaxFuel));
		Output.Add("time: " + (Time.timeScale > 0f ? "running" : "stopped") + (GameManager.Instance.IsMuted ? ", muted" : ""));
		if (Truck.Container.activeSelf)
		{
			Output.Add("truck: " + Truck.BikeName + " at " + F(Truck.Container.transform.position) + " heading " + F(Truck.Container.transform.eulerAngles.y) + " speed " + Mathf.RoundToInt(Mathf.Abs(VM.GetSpeed())) + " mph, engine " + (VM.IsEngineOn ? "on" : "off") + ", gear " + (VM.Gear ? "D" : "R"));
		}
		foreach (GameObject T in MissionManager.Instance.MissionTrailers.Where(T => T != null && T.activeInHierarchy))
		{
			// A trailer counts as hitched when the truck's joint connects to that trailer's
			// rigidbody.
			bool Hitched = Truck.CarScript.SelfJoint != null && Truck.CarScript.SelfJoint.connectedBody == T.GetComponent<Rigidbody>();
			Output.Add("trailer: " + T.name.Replace("(Clone)", "") + " at " + F(T.transform.position) + (Hitched ? " hitched" : ""));
		}
		// Instantiated copies of the Cargo prefab carry the engine's "(Clone)" suffix, which is
		// how they are found here.
		foreach (Rigidbody C in EngineHost.Active<Rigidbody>().Where(C => C.name == "Cargo(Clone)"))
		{
			Output.Add("cargo at " + F(C.position));
		}
		// Positions are local to the minimap, not world coordinates.
		foreach (StoredMinimapObjectData M in MinimapManager.Instance.MinimapData.Where(M => M.MinimapObjectActive && M.MinimapObject.activeInHierarchy))
		{
			UISprite S = M.MinimapObject.GetComponent<UISprite>();
			Output.Add("marker: " + M.ObjectType + " " + S.spriteName + " at (" + F(M.MinimapObject.transform.localPosition.x) + ", " + F(M.MinimapObject.transform.localPosition.y) + ") size " + S.width);
		}
		Output.Add("camera: angle " + CameraManager.Instance.CameraAngle + " at " + F(Scene.MainCamera.transform.position) + ", minimap camera at " + F(Scene.MinimapCamera.transform.position));
		Output.Add("siren lights: " + (Truck.Siren.SirenLights.Any(L => L.enabled) ? "on" : "off"));
		Output.Add("sounds: " + string.Join(", ", EngineHost.Active<AudioSource>().Where(S => S.isPlaying).Select(S => S.name)));
		if (CameraManager.Instance.UnderwaterUIOverlay.activeSelf)
		{
			Output.Add("underwater overlay shown");
		}
		Output.Add("vortex: angle " + F(UnityStandardAssets.ImageEffects.ImageEffects.LastAngle) + " centre (" + F(UnityStandardAssets.ImageEffects.ImageEffects.LastCenter.x) + ", " + F(UnityStandardAssets.ImageEffects.ImageEffects.LastCenter.y) + ")");
		// GameObject.Find only finds an active object with this name, the one BuildWorld places.
		ParticleSystem Explosion = GameObject.Find("Explosion").GetComponent<ParticleSystem>();
		Output.Add("crate: " + (Scene.Crate.OriginalObject.activeSelf ? "whole" : "smashed") + ", explosion " + (Explosion.isPlaying ? "played " + F(Explosion.time) + " s ago" : "idle"));
		Output.Add("heading car: heading " + F(Scene.Heading.transform.eulerAngles.y) + " of " + F(Scene.Heading.heading) + ", roof sign rotation " + F(Scene.Upright.eulerAngles));
	}
}
