/*
 * Turns a UI button's events into one game action. The event handlers filter by ButtonEventType
 * and funnel into CallEvent, which switches on ButtonActionType and calls the shared manager
 * singletons for screens, camera, vehicles, missions, saves and purchases. OnControllerSelect
 * skips the filter and runs the action directly. The press handler keeps a held flag that Update
 * reads to repeat the action every frame, and OnDisable clears it. The siren cases rewrite
 * ButtonActionType, so one button's action can change between presses. After a handled action,
 * haptic feedback runs unless the default case cleared it or DoHapticFeedback is off.
 */
using System;
using UnityEngine;

public class ButtonHandler : MonoBehaviour {
	public enum EventType {
		OnClick,
		OnPress,
		OnRelease,
		OnDoubleClick,
		OnUpdateWhilePressed
	}

	/// <summary>
	/// Unity serializes enum fields by their integer value, so buttons set in the inspector keep
	/// their numbers. New actions go at the end, where SelectBike5 and SelectBike6 sit apart from
	/// the other bikes. Inserting one would shift every later button to another action.
	/// </summary>
	public enum ButtonType {
		GoMainMenu,
		MoreGames,
		NextCameraAngle,
		ResetVehiclePosition,
		PauseGame,
		UnPauseGame,
		PopupMessageYesButton,
		PopupMessageNoButton,
		FlipVehicle,
		BackscreenQuit,
		BackscreenResume,
		BackscreenRate,
		ToggleSirenStinger,
		ToggleSirenWail,
		ToggleSirenYelp,
		ToggleSirenOff,
		SelectJoystickControls,
		SelectTiltControls,
		ChangeControls,
		StartGameMap1,
		StartGameMap2,
		GoLevelSelect,
		SelectBike1,
		SelectBike2,
		SelectBike3,
		SelectBike4,
		ShowBikeSelect,
		DoRefuel,
		ShowAboutDialog,
		ToggleHandedMode,
		ToggleSpecialAction,
		RepairTrailer,
		UnlinkTrailer,
		RespawnTrailerItems,
		PremiumUpgrade,
		StartMission,
		CompleteMission,
		SelectBike5,
		ToggleEngine,
		SelectBike6
	}

	/// <summary>
	/// Chooses which incoming event runs the action; the handlers for the other events ignore
	/// theirs.
	/// </summary>
	public ButtonHandler.EventType ButtonEventType;
	/// <summary>
	/// The action CallEvent runs; the siren cases overwrite it at run time.
	/// </summary>
	public ButtonHandler.ButtonType ButtonActionType;
	/// <summary>
	/// Only gates the vibration after an action; the action itself runs either way.
	/// </summary>
	public bool DoHapticFeedback = true;

	/// <summary>
	/// Read by Update; true from a press until the release or a disable.
	/// </summary>
	private bool IsPressDown;

	/// <summary>
	/// A release that arrives while disabled is lost, so the flag is cleared here. Otherwise an
	/// OnUpdateWhilePressed button would resume firing every frame when re-enabled.
	/// </summary>
	private void OnDisable() {
		this.IsPressDown = false;
	}

	/// <summary>
	/// Runs the action whatever ButtonEventType is set.
	/// </summary>
	public void OnControllerSelect() {
		this.CallEvent();
	}

	/// <summary>
	/// OnClick, OnPress and OnDoubleClick are private and called by no code here; they are reached
	/// as UI event messages.
	/// </summary>
	private void OnClick() {
		if (ButtonEventType == EventType.OnClick) this.CallEvent();
	}

	/// <summary>
	/// The held state is recorded for every event type. OnPress buttons act on the down edge only,
	/// so the release does not fire the action a second time; OnRelease buttons act on the up edge.
	/// </summary>
	private void OnPress(bool IsDown) {
		this.IsPressDown = IsDown;

		if (this.ButtonEventType == ButtonHandler.EventType.OnPress && IsDown) this.CallEvent();
		else if (this.ButtonEventType == ButtonHandler.EventType.OnRelease && !IsDown) this.CallEvent();
	}

	private void OnDoubleClick() {
		if (this.ButtonEventType == ButtonHandler.EventType.OnDoubleClick) this.CallEvent();
	}

	/// <summary>
	/// Fires CallEvent once per frame while held, so haptic feedback also repeats each frame unless
	/// DoHapticFeedback is off.
	/// </summary>
	private void Update() {
		if (this.ButtonEventType == ButtonHandler.EventType.OnUpdateWhilePressed && this.IsPressDown) this.CallEvent();
	}

	public void CallEvent() {
		// Cleared only by the default case, so unknown actions give no vibration.
		bool DoEventVibrate = true;
		switch (this.ButtonActionType) {
			case ButtonType.GoMainMenu:
				// Banners are refreshed and the level cleaned up before the camera and screen
				// switch to the menu.
				IAS_Manager.RefreshBanners(0, 1, false);

				GameManager.Instance.CleanupLevel();

				CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Menu);
				break;

			case ButtonType.MoreGames:
				GameManager.Instance.OpenMoreGamesLink();
				break;

			case ButtonType.NextCameraAngle:
				CameraManager.Instance.NextCameraAngle();
				break;

			case ButtonType.ToggleSirenStinger:
				VehicleManager.Instance.PlayHorn();
				break;

			// Wail, Yelp and Off each rewrite ButtonActionType to the action the next press will
			// run: Wail -> Yelp -> Off -> Wail. The button's own action field is the cycle
			// state, so renaming or reordering a step changes what later presses do.
			case ButtonType.ToggleSirenWail:
				// Without a siren on the active vehicle, every siren case turns the siren off,
				// shows a popup and parks the button on ToggleSirenOff. The Off case keeps it
				// there until a vehicle with a siren is active; the next press then goes to Wail.
				if (VehicleManager.Instance.HasActiveVehicleGotSiren()) {
					VehicleManager.Instance.ChangeSirenType(VehicleManager.SirenTypes.Wail);
					this.ButtonActionType = ButtonType.ToggleSirenYelp;
				}
				else {
					VehicleManager.Instance.ChangeSirenType(VehicleManager.SirenTypes.None);
					MessagePopupManager.Instance.ShowMessage("Vehicle does not have a siren attached!",
						"This vehicle does not have a siren!");

					this.ButtonActionType = ButtonType.ToggleSirenOff;
				}

				break;

			case ButtonType.ToggleSirenYelp:
				if (VehicleManager.Instance.HasActiveVehicleGotSiren()) {
					VehicleManager.Instance.ChangeSirenType(VehicleManager.SirenTypes.Yelp);
					this.ButtonActionType = ButtonType.ToggleSirenOff;
				}
				else {
					VehicleManager.Instance.ChangeSirenType(VehicleManager.SirenTypes.None);

					MessagePopupManager.Instance.ShowMessage("Vehicle does not have a siren attached!",
						"This vehicle does not have a siren!");

					this.ButtonActionType = ButtonType.ToggleSirenOff;
				}

				break;

			case ButtonType.ToggleSirenOff:
				if (VehicleManager.Instance.HasActiveVehicleGotSiren()) {
					VehicleManager.Instance.ChangeSirenType(VehicleManager.SirenTypes.None);
					this.ButtonActionType = ButtonType.ToggleSirenWail;
				}
				else {
					VehicleManager.Instance.ChangeSirenType(VehicleManager.SirenTypes.None);
					MessagePopupManager.Instance.ShowMessage("Vehicle does not have a siren attached!",
						"This vehicle does not have a siren!");

					this.ButtonActionType = ButtonType.ToggleSirenOff;
				}

				break;

			// The screen switches first, then the game is paused; UnPauseGame reverses both.
			case ButtonType.PauseGame:
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Pause);
				GameManager.Instance.SetPausedState(true);
				break;

			case ButtonType.UnPauseGame:
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);

				// Calibration is reset before the game resumes, in the same order as the two
				// control-selection cases.
				AccelerometerManager.Instance.SetCalibrationAngle();
				GameManager.Instance.SetPausedState(false);
				IAS_Manager.RefreshBanners(0, 1, false);
				break;

			case ButtonType.PopupMessageYesButton:
				MessagePopupManager.Instance.OnYesClick();
				break;

			case ButtonType.PopupMessageNoButton:
				MessagePopupManager.Instance.OnNoClick();
				break;

			case ButtonType.FlipVehicle:
				// Any running mission is aborted before the vehicle is flipped and repaired.
				MissionManager.Instance.AbortMission(false);
				VehicleManager.Instance.FlipVehicle();
				VehicleManager.Instance.RepairVehicle();
				break;

			case ButtonType.BackscreenQuit:
				Application.Quit();
				break;

			case ButtonType.BackscreenResume:
				GameManager.Instance.SetBackscreenState(false);
				break;

			case ButtonType.BackscreenRate:
				GameManager.Instance.OpenRateLink();
				break;

			case ButtonType.SelectJoystickControls:
				GameManager.Instance.SetControlMethod(GameManager.ControlMethods.Joystick);
				// The choice is written to both the analytics and settings records and saved at
				// once, before leaving the menu for the game.
				SaveDataManager.Instance.PlayerAnalytics.HasSelectedControls = true;
				SaveDataManager.Instance.PlayerSettings.ControlMethod = GameManager.ControlMethods.Joystick;
				SaveDataManager.Instance.SaveData();

				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);

				AccelerometerManager.Instance.SetCalibrationAngle();
				GameManager.Instance.SetPausedState(false);
				break;

			case ButtonType.SelectTiltControls:
				GameManager.Instance.SetControlMethod(GameManager.ControlMethods.Tilt);
				SaveDataManager.Instance.PlayerAnalytics.HasSelectedControls = true;
				SaveDataManager.Instance.PlayerSettings.ControlMethod = GameManager.ControlMethods.Tilt;
				SaveDataManager.Instance.SaveData();

				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);

				AccelerometerManager.Instance.SetCalibrationAngle();
				GameManager.Instance.SetPausedState(false);
				break;

			case ButtonType.ChangeControls:
				// In touch mode this opens the control selection screen; with a controller it only
				// shows a toast.
				if (!InputManager.Instance.IsControllerActive) {
					ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ControlSelectAdvanced);
				}
				else {
					JarLoader.DisplayToastMessage("You can only change controls while playing in touch mode!");

					// A case-sensitive substring test on the controller's reference name decides
					// whether the keyboard help popup follows.
					if (InputManager.Instance.MainController.RefName.Contains("keyboard"))
						InputManager.Instance.ShowKeyboardControlHelpPopup();
				}

				break;

			case ButtonType.StartGameMap1:
				// The two map cases differ only in the index passed to SetMap: 0 for map 1, 1 for
				// map 2. The saved vehicle is loaded before EnterGame.
				GameManager.Instance.InterstitialWanted = true;
				GameManager.Instance.SetMap(0);
				VehicleManager.Instance.LoadSavedVehicleSelection();
				GameManager.Instance.EnterGame();
				IAS_Manager.RefreshBanners(0, 1, false);
				break;

			case ButtonType.StartGameMap2:
				GameManager.Instance.InterstitialWanted = true;
				GameManager.Instance.SetMap(1);
				VehicleManager.Instance.LoadSavedVehicleSelection();
				GameManager.Instance.EnterGame();
				IAS_Manager.RefreshBanners(0, 1, false);
				break;

			case ButtonType.GoLevelSelect:
				IAS_Manager.RefreshBanners(0, 1, false);
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.LevelSelect);

				break;

			// Bike N uses vehicle index N - 1, so SelectBike6 uses 5. This case checks only
			// CanUseVehicle; the other bike cases also try BuyBike.
			case ButtonType.SelectBike1:
				if (VehicleManager.Instance.CanUseVehicle(0)) {
					VehicleManager.Instance.OnVehicleChanged(0);
					ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);
					GameManager.Instance.SetPausedState(false);
				}
				else {
					MessagePopupManager.Instance.ShowMessageWithPrem("Vehicle Locked!", "Sorry but you need more money!");
				}

				break;

			case ButtonType.SelectBike2:
				// BuyBike is called only when CanUseVehicle is false, through ||. If it returns
				// true, the bike is selected, the game screen shown and the pause lifted;
				// otherwise the locked popup appears.
				if (VehicleManager.Instance.CanUseVehicle(1) || VehicleManager.Instance.BuyBike(1)) {
					VehicleManager.Instance.OnVehicleChanged(1);
					ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);
					GameManager.Instance.SetPausedState(false);
				}
				else {
					MessagePopupManager.Instance.ShowMessageWithPrem("Vehicle Locked!", "Sorry but you need more money!");
				}

				break;

			case ButtonType.SelectBike3:
				if (VehicleManager.Instance.CanUseVehicle(2) || VehicleManager.Instance.BuyBike(2)) {
					VehicleManager.Instance.OnVehicleChanged(2);
					ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);
					GameManager.Instance.SetPausedState(false);
				}
				else {
					MessagePopupManager.Instance.ShowMessageWithPrem("Vehicle Locked!", "Sorry but you need more money!");
				}

				break;

			case ButtonType.SelectBike4:
				if (VehicleManager.Instance.CanUseVehicle(3) || VehicleManager.Instance.BuyBike(3)) {
					VehicleManager.Instance.OnVehicleChanged(3);
					ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);
					GameManager.Instance.SetPausedState(false);
				}
				else {
					MessagePopupManager.Instance.ShowMessageWithPrem("Vehicle Locked!", "Sorry but you need more money!");
				}

				break;

			case ButtonType.SelectBike5:
				if (VehicleManager.Instance.CanUseVehicle(4) || VehicleManager.Instance.BuyBike(4)) {
					VehicleManager.Instance.OnVehicleChanged(4);
					ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);
					GameManager.Instance.SetPausedState(false);
				}
				else {
					MessagePopupManager.Instance.ShowMessageWithPrem("Vehicle Locked!", "Sorry but you need more money!");
				}

				break;

			case ButtonType.SelectBike6:
				if (VehicleManager.Instance.CanUseVehicle(5) || VehicleManager.Instance.BuyBike(5)) {
					VehicleManager.Instance.OnVehicleChanged(5);
					ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);
					GameManager.Instance.SetPausedState(false);
				}
				else {
					MessagePopupManager.Instance.ShowMessageWithPrem("Vehicle Locked!", "Sorry but you need more money!");
				}

				break;

			case ButtonType.ShowBikeSelect:
				// Pauses the game behind the bike screen; the bike cases above undo this on a
				// successful pick.
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.BikeSelect, false);
				GameManager.Instance.SetPausedState(true);

				break;

			case ButtonType.DoRefuel:
				RefuelingButton.Instance.RefuelButtonClick();
				break;

			case ButtonType.ShowAboutDialog:
				MessagePopupManager.Instance.ShowMessage("About",
					"Created by [FFFF00]Sean GaldeVia[-]\n\nMusic - [FFFF00]TeknoAxe[-]\nIcons - [FFFF00]icons8.com[-]");

				break;

			case ButtonType.ToggleHandedMode:
				GameManager.Instance.ToggleHandedMode();
				break;

			case ButtonType.ToggleSpecialAction:
				break;

			case ButtonType.RepairTrailer:
				// Clears the flashing repair prompt, then resets the trailer and confirms in game.
				GameManager.Instance.SetIngameRepairTrailerButtonFlashState(false);
				VehicleManager.Instance.ResetTrailer();
				IngameMessageManager.Instance.ShowMessage("Trailer attached!", 2f, 0.1f);
				break;

			case ButtonType.UnlinkTrailer:
				// A running mission lives on the trailer, so detaching it ends the mission, which unlinks it.
				if(MissionManager.Instance.CurrentMission != null)
				{
					MissionManager.Instance.AbortMission(true);
				}
				else
				{
					VehicleManager.Instance.UnlinkTrailer();
				}
				IngameMessageManager.Instance.ShowMessage("Trailer detached!", 2f, 0.1f);
				break;

			case ButtonType.RespawnTrailerItems:
				VehicleManager.Instance.RespawnTrailerItems();
				IngameMessageManager.Instance.ShowMessage("Cargo spawned!", 2f, 1f, false);
				break;

			case ButtonType.PremiumUpgrade:
				// The purchase request and the analytics event go out together; the event label
				// names the topmost screen.
				IAB_Manager.Instance.PurchaseItem("premium");
				GoogleAnalytics.Instance.LogEvent("Purchases", "Clicked",
					"premium (" + ScreenManager.Instance.GetTopmostScreen() + ")");
				break;

			case ButtonType.StartMission:
				MissionManager.Instance.StartMission();
				break;

			case ButtonType.ToggleEngine:
				if (VehicleManager.Instance.IsEngineOn) {
					VehicleManager.Instance.TurnEngineOff();
				}
				else {
					VehicleManager.Instance.TurnEngineOn();
				}

				break;

			// ResetVehiclePosition and CompleteMission have no case and land here, logging and
			// skipping the vibration.
			default:
				DoEventVibrate = false;
				Debug.Log("Unknown button action!");
				break;
		}

		// Vibration needs both the handled-action flag and the per-button DoHapticFeedback
		// setting.
		if (DoEventVibrate && DoHapticFeedback) {
			JarLoader.DoHapticFeedback();
		}
	}
}
