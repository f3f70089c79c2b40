/*
 * Checks the menus, the stack of screens, pausing and the back screen, the control and handed-mode
 * settings, purchases and notification logging. The tests run command scripts through GameTest and
 * then inspect both the text output and the managers' state. Several tests call Start partway
 * through to begin a new run that reads the saved preferences, which checks that settings, money
 * and the premium purchase are kept. The last tests call GameManager's pause, mute and back-screen
 * setters directly to check that repeated calls restore the earlier time scale and mute state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Read again on every access so it follows the current run's instance after Start.
	/// </summary>
	static GameManager Game
	{
		get { return GameManager.Instance; }
	}

	[Fact]
	public void LaunchShowsTheMenuWithMusic()
	{
		// A fresh launch, before any command, shows the menu in right-handed mode (the button
		// offers left), with menu music playing and ads enabled.
		string Out = Run("look");
		Assert.Contains("screens: Menu\n", Out);
		Assert.Contains("HandedMode: Switch to left handed mode", Out);
		Assert.Contains("sounds: MenuMusic", Out);
		Assert.True(AdMob_Manager.Instance.EnableAdMob);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void LaunchAppliesWhatWasSaved(bool AlwaysAsk)
	{
		EnterMap();
		// Tilt controls are chosen from the pause menu and handed mode is toggled on the main
		// menu; both must be saved before the next run.
		Run("tap PauseGame", "tap ChangeControls", "tap SelectTiltControls", "tap PauseGame", "tap GoMainMenu", "tap ToggleHandedMode");
		// Start launches again from the saved file, which applies tilt controls and the
		// left-handed objects right away.
		Start();
		Assert.Equal(GameManager.ControlMethods.Tilt, Game.SelectedControlMethod);
		Assert.True(Game.TiltControlsContainer.activeSelf);
		Assert.False(Game.ButtonControlsContainer.activeSelf);
		Assert.False(Game.RightHandedObjects[0].activeSelf);
		Assert.True(Game.LeftHandedObjects[0].activeSelf);
		// When this flag is set, the control selection screen appears on map start even though a
		// control method was saved.
		Game.AlwaysAskControlSelection = AlwaysAsk;
		string Out = Run("look", "tap GoLevelSelect", "tap StartGameMap1", "wait 3");
		Assert.Contains("HandedMode: Switch to right handed mode", Out);
		Assert.Equal(AlwaysAsk, Out.Contains("screen: ControlSelect"));
	}

	[Fact]
	public void StartAMap()
	{
		// Starting map 2 goes through LevelSelect and Loading to Ingame. With fresh saved data,
		// ControlSelect is laid over Ingame.
		string Out = Run("tap GoLevelSelect", "tap StartGameMap2", "wait 3", "look");
		Assert.Contains("screen: LevelSelect\nscreen: Loading", Out);
		Assert.Contains("screen: Ingame\nscreen: ControlSelect", Out);
		Assert.Contains("truck: Hauler at (0, 0, 0) heading 0 speed 0 mph, engine on", Out);
		Assert.Contains("Message: Hitch the trailer in truck depot (truck icon on minimap) to start delivery!", Out);
		Assert.Contains("marker: GasStation GasStationDot", Out);
		Assert.Contains("marker: Motel MotelDot", Out);
		// Each mission spawn point gives exactly one trailer line in the look output.
		Assert.Equal(MissionManager.Instance.MissionSpawnPoints.Count, Out.Split('\n').Count(L => L.StartsWith("trailer:")));
		// StartGameMap2 gives ActiveMapID 1 and activates MapObjects[1], so map indexes count from
		// zero.
		Assert.Equal(1, Game.ActiveMapID);
		Assert.True(Game.MapObjects[1].activeSelf && !Game.MapObjects[0].activeSelf);
		Assert.Equal(135, TrafficLaneManager.Instance.TotalAIVehicles);
		Assert.Equal(CameraManager.CameraMode.Ingame, CameraManager.Instance.CurrentCameraMode);
		// Only the last sounds line is checked, because the lines from before loading still list
		// the menu music.
		Assert.DoesNotContain("MenuMusic", Out.Split('\n').Last(L => L.StartsWith("sounds:")));
	}

	[Fact]
	public void ChooseControls()
	{
		string Out = Run("tap GoLevelSelect", "tap StartGameMap1", "wait 3", "tap SelectTiltControls");
		// The output is cut at the first Speed line, and the screen shown just before that line
		// must be Ingame.
		Assert.EndsWith("screen: Ingame", Out.Split("\nSpeed")[0]);
		Assert.True(Game.TiltControlsContainer.activeSelf);
		Assert.Contains("screen: ControlSelectAdvanced", Run("tap PauseGame", "tap ChangeControls"));
		Run("tap SelectJoystickControls");
		Assert.True(Game.ButtonControlsContainer.activeSelf && !Game.TiltControlsContainer.activeSelf);
		Assert.Equal(GameManager.ControlMethods.Joystick, SaveDataManager.Instance.PlayerSettings.ControlMethod);
		// Once a control method is saved, later map starts skip the control selection screens.
		Assert.DoesNotContain("ControlSelect", Run("tap PauseGame", "tap GoMainMenu", "tap GoLevelSelect", "tap StartGameMap1", "wait 3"));

		// With a gamepad, changing controls is refused with a toast. After switching to a virtual
		// keyboard, the keyboard controls popup opens instead.
		Out = Run("controller Gamepad", "tap PauseGame", "tap ChangeControls");
		Assert.Contains("toast: You can only change controls while playing in touch mode!", Out);
		Assert.DoesNotContain("ControlSelectAdvanced", Out);
		Assert.DoesNotContain("Keyboard Controls", Out);
		Assert.Contains("PopupTitle: Keyboard Controls", Run("controller none", "controller Virtual keyboard", "tap ChangeControls"));
	}

	[Fact]
	public void PauseStopsTimeAndSound()
	{
		EnterMap();
		Assert.Contains("screen: Pause", Run("tap PauseGame"));
		Assert.Contains("time: stopped, muted", Run("look"));
		// Pausing mutes by setting the mixer's MasterVolume to −80, and unpausing sets it back to
		// 0.
		Assert.Equal(-80f, Volume());
		Assert.Contains("screen: Ingame", Run("tap UnPauseGame"));
		Assert.Contains("time: running\n", Run("look"));
		Assert.Equal(0f, Volume());
		// Escape during play opens the Pause screen.
		Assert.Contains("screen: Pause", Run("key Escape"));
		Assert.True(Game.IsPaused);
	}

	static float Volume()
	{
		float V;
		// Reads the mixer's exposed MasterVolume parameter; the bool that GetFloat returns is not
		// checked.
		Game.MainAudioMixer.GetFloat("MasterVolume", out V);
		return V;
	}

	[Fact]
	public void BackScreen()
	{
		// Set before any run so that the exit analytics and the next launch can be compared with
		// known totals.
		VehicleManager.Instance.Money = 1500;
		VehicleManager.Instance.TotalDriveDistance = 2.5f;
		// Escape on the menu opens the back screen, which stops time and mutes.
		Assert.Contains("screen: Backscreen", Run("key Escape"));
		Assert.Contains("time: stopped, muted", Run("look"));
		// Rate opens the store page built from the app's own identifier.
		Assert.Contains("open: https://play.google.com/store/apps/details?id=" + Application.identifier, Run("tap BackscreenRate"));
		Assert.Contains("screen: Menu", Run("tap BackscreenResume"));
		Assert.Contains("time: running\n", Run("look"));
		Run("key Escape");
		// Command returns false for the quit tap. The session-exit analytics logged with it carry
		// the totals set above, and the next Start reads them back from the save.
		Assert.False(Host.Command("tap BackscreenQuit"));
		string Out = string.Join("\n", Host.Output);
		Assert.Contains("analytics: Session Exit Stats | 0 Refuels | 2.5 Miles Driven (Total) | 0", Out);
		Assert.Contains("analytics: Session Exit Stats | 0 Refuels | 1500 Money Get (Total) | 0", Out);
		Start();
		Assert.Equal(1500, VehicleManager.Instance.Money);
		Assert.Equal(2.5f, VehicleManager.Instance.TotalDriveDistance);
	}

	[Fact]
	public void MainMenuClearsTheLevel()
	{
		EnterMap();
		// The mission dialog for the first trailer is opened directly, without driving to it.
		MissionManager.Instance.ShowMissionTakeDialog(MissionManager.Instance.MissionTrailers[0].GetComponent<MissionHandler>());
		Run("tap StartMission");
		Assert.NotNull(MissionManager.Instance.CurrentMission);
		// Going to the main menu removes the truck, the trailers, the mission and all traffic, and
		// resumes time with the menu music.
		string Out = Run("tap PauseGame", "tap GoMainMenu", "look");
		Assert.Contains("screen: Menu", Out);
		Assert.Contains("time: running\n", Out);
		Assert.DoesNotContain("truck:", Out);
		Assert.DoesNotContain("trailer:", Out);
		Assert.Null(MissionManager.Instance.CurrentMission);
		Assert.Empty(MissionManager.Instance.MissionTrailers);
		Assert.Equal(0, TrafficLaneManager.Instance.TotalAIVehicles);
		Assert.Contains("sounds: MenuMusic", Out);
	}

	[Fact]
	public void MoreGamesOpensTheLink()
	{
		// The link opened is the game's MoreGamesURL, and nothing else is printed.
		Assert.Equal("open: " + Game.MoreGamesURL, Run("tap MoreGames"));
		// A button set to act on release acts when let go.
		EngineHost.Active<ButtonHandler>().First(B => B.ButtonActionType == ButtonHandler.ButtonType.MoreGames).ButtonEventType = ButtonHandler.EventType.OnRelease;
		// Under OnRelease, holding the button alone produces no output.
		Assert.Equal("", Run("hold MoreGames"));
		Assert.Equal("open: " + Game.MoreGamesURL, Run("release MoreGames"));
	}

	[Fact]
	public void AboutShowsTheCredits()
	{
		string Out = Run("tap ShowAboutDialog");
		Assert.Contains("PopupTitle: About", Out);
		// The credits text is printed with its color markup still in place.
		Assert.Contains("Music - [FFFF00]TeknoAxe[-]", Out);
		// The no button hides the popup container.
		Run("tap PopupMessageNoButton");
		Assert.False(MessagePopupManager.Instance.Container.activeSelf);
	}

	[Fact]
	public void ControllerReopensAPopupItClosed()
	{
		// With a gamepad, UpArrow reaches the About button. The first Return opens the popup, the
		// second closes it, and a third Return opens it again.
		string Out = Run("controller Gamepad", "key UpArrow", "key Return", "key Return");
		Assert.Contains("PopupTitle: About", Out);
		Assert.False(MessagePopupManager.Instance.Container.activeSelf);
		Run("key Return");
		Assert.True(MessagePopupManager.Instance.Container.activeSelf);
	}

	[Fact]
	public void HandedModeIsToggledAndKept()
	{
		// The button text names the mode a tap would switch to, so after one tap from right-handed
		// it offers right.
		Assert.Equal("HandedMode: Switch to right handed mode", Run("tap ToggleHandedMode"));
		Assert.True(Game.LeftHandedObjects[0].activeSelf && !Game.RightHandedObjects[0].activeSelf);
		Start();
		EnterMap();
		// activeInHierarchy checks that the objects are really shown in the map, not only enabled.
		Assert.True(Game.LeftHandedObjects[0].activeInHierarchy && !Game.RightHandedObjects[0].activeInHierarchy);
		// Only the last output line is compared, because the pause and menu taps also print.
		Assert.Equal("HandedMode: Switch to left handed mode", Run("tap PauseGame", "tap GoMainMenu", "tap ToggleHandedMode").Split('\n').Last());
		Start();
		// Toggling back is saved as well, so the next run is right-handed.
		Assert.True(SaveDataManager.Instance.PlayerSettings.IsRightHanded);
	}

	[Fact]
	public void PremiumUpgradeStaysUnpaid()
	{
		// The upgrade tap ends in a cancelled purchase, so nothing counts as bought and ads stay
		// on. The analytics line names the screen the tap came from.
		string Out = Run("tap PremiumUpgrade");
		Assert.Contains("PopupTitle: Purchase Cancelled!", Out);
		Assert.Contains("analytics: Purchases | Clicked | premium (Menu)", Out);
		Assert.False(SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything);
		Assert.True(AdMob_Manager.Instance.EnableAdMob);
		EnterMap();
		Out = Run("tap ShowBikeSelect", "tap SelectBike2", "tap PremiumUpgrade");
		Assert.Contains("PopupTitle: Vehicle Locked!", Out);
		Assert.Contains("analytics: Purchases | Clicked | premium (BikeSelect)", Out);
		// Index 1 is Truck2, which stays unusable after the cancelled upgrade.
		Assert.False(VehicleManager.Instance.CanUseVehicle(1));
	}

	[Fact]
	public void CompletedPurchaseTurnsAdsAndFuelOff()
	{
		// The badge is looked up before the purchase, since GameObject.Find returns only active
		// objects and the badge is hidden afterwards.
		GameObject Badge = GameObject.Find("PremiumBadge");
		EnterMap();
		Run("tap ShowBikeSelect");
		// Only the first nine characters are compared, so the test checks that a dollar price is
		// shown without fixing the amount.
		Assert.Equal("Truck6: $", Run("look").Split('\n').First(L => L.StartsWith("Truck6")).Substring(0, 9));
		// Passes a completed receipt straight to the purchase callback.
		GoogleIABAgent.OnPurchaseCompleted(new GoogleIABReceipt { sku = "premium" });
		string Out = Run("look");
		Assert.Contains("PopupTitle: Successfully Upgraded to Pro!", Out);
		Assert.Contains("Truck6: Owned", Out);
		Assert.False(AdMob_Manager.Instance.EnableAdMob);
		Assert.False(Badge.activeSelf);
		Assert.All(Enumerable.Range(0, 6), i => Assert.True(VehicleManager.Instance.CanUseVehicle(i)));
		// Driving the premium-only truck moves it forward while fuel stays at MaxFuel.
		Run("tap SelectBike6", "hold Accelerator", "wait 3");
		Assert.True(Truck.Container.transform.position.z > 5f);
		Assert.Equal(FuelManager.Instance.MaxFuel, FuelManager.Instance.RemainingFuel);
		// After a restart, ads stay off and the badge is no longer active.
		Start();
		Assert.False(AdMob_Manager.Instance.EnableAdMob);
		Assert.Null(GameObject.Find("PremiumBadge"));
		// A receipt with any other sku produces the invalid purchase popup.
		GoogleIABAgent.OnPurchaseCompleted(new GoogleIABReceipt { sku = "coins" });
		Assert.Contains("PopupTitle: Invalid Purchase!", Run("look"));
	}

	[Fact]
	public void NotificationsAreLogged()
	{
		// Each notification event goes to analytics with its text and a trailing 0.
		Assert.Equal("analytics: Notification Events | Received Notification | Hello | 0", Run("notify Hello"));
		Assert.Equal("analytics: Notification Events | Opened Notification | Sale today | 0", Run("open Sale today"));
	}

	[Fact]
	public void ScreensAreLaidOverAndTakenAway()
	{
		EnterMap();
		// Escape over Pause lays the back screen on top, and both are listed. A second Escape
		// removes only the back screen.
		Run("tap PauseGame");
		Assert.Contains("screen: Backscreen", Run("key Escape"));
		Assert.Contains("screens: Pause, Backscreen", Run("look"));
		Assert.Contains("screen: Pause", Run("key Escape"));
		Assert.True(Game.IsPaused && !Game.IsBackscreenOpen);
		Run("tap UnPauseGame", "tap ShowBikeSelect");
		// BikeSelect opened during play counts as ingame while on top; hiding it makes Ingame the
		// topmost screen again.
		Assert.True(ScreenManager.Instance.IsScreenTopmost(ScreenManager.ScreenType.BikeSelect) && ScreenManager.Instance.IsIngame());
		ScreenManager.Instance.HideScreen(ScreenManager.ScreenType.BikeSelect);
		Assert.True(ScreenManager.Instance.IsScreenTopmost(ScreenManager.ScreenType.Ingame));
	}

	[Fact]
	public void PauseAndBackscreenRestoreWhatWasBefore()
	{
		// Mute and a time scale of 0.5 are set before pausing, to check that pausing brings them
		// back.
		Game.SetMutedState(true);
		Time.timeScale = 0.5f;
		Game.SetPausedState(true);
		// A second pause call must not record 0 as the earlier time scale, or unpausing would
		// leave time stopped.
		Game.SetPausedState(true);
		Assert.Equal(0f, Time.timeScale);
		Game.SetPausedState(false);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.True(Game.IsMuted);
		Game.SetMutedState(false);

		// Closing the back screen when it is not open leaves it hidden.
		Game.SetBackscreenState(false);
		Assert.False(ScreenManager.Instance.Screens[(int)ScreenManager.ScreenType.Backscreen].activeSelf);
		// Opening twice and closing once clears both pause and mute and brings back the 0.5 time
		// scale.
		Game.SetBackscreenState(true);
		Game.SetBackscreenState(true);
		Assert.True(Game.IsPaused && Game.IsMuted);
		Game.SetBackscreenState(false);
		Assert.False(Game.IsPaused || Game.IsMuted);
		Assert.Equal(0.5f, Time.timeScale);
	}
}
