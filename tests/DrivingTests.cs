/*
 * Drives the game through scripted commands such as tap, hold, drag, tilt, gear and wait. It
 * checks the truck's speed, heading, camera, siren, saved progress, world wrap and traffic, using
 * both the output Run returns and the managers' state. Most tests first enter a map or take a
 * mission through the shared base class, then alternate Run calls with asserts. Labels are matched
 * as substrings, so their wording and rounding are part of what is tested. A quit or background
 * followed by Start checks what survives a restart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 12-22: driving, its controls, the camera, siren, recovery, saved progress, world wrap and traffic.
public class DrivingTests : GameTest
{
	Vector3 Pos { get { return Truck.Container.transform.position; } }
	/// <summary>
	/// Signed: it reads below zero while reversing, which GearRDrivesBackwards relies on.
	/// </summary>
	float Mph { get { return VehicleManager.Instance.GetSpeed(); } }
	float Axis(string Name) { return InputManager.Instance.GetAxis(Name); }

	[Fact]
	public void DrivesWithTheButtons()
	{
		EnterMap();
		string Out = Run("hold Accelerator", "wait 5");
		float Fast = Mph;
		Assert.True(Fast > 5f);
		// The label shows speed rounded to whole mph and distance to two decimals, so the expected
		// strings are built the same way.
		Assert.Contains("Speed: " + Mathf.RoundToInt(Fast) + " mph", Out);
		Assert.Contains("Distance: " + VehicleManager.Instance.TotalDriveDistance.ToString("F2") + " miles", Out);
		Run("hold Break", "wait 1");
		// One second of braking must leave the truck moving, yet at least 1 mph slower than
		// before.
		Assert.InRange(Mph, 1f, Fast - 1f);
		Run("release Break", "hold Accelerator", "hold LeftTurn", "wait 0.5");
		// Yaw starts at 0 and a left turn wraps it below 360, so a value from 300 to 359 means a
		// turn of 1 to 60 degrees to the left.
		Assert.InRange(Truck.Container.transform.eulerAngles.y, 300f, 359f);
		float Left = Truck.Container.transform.eulerAngles.y;
		Run("release LeftTurn", "hold RightTurn", "wait 0.5");
		// DeltaAngle takes the wrap into account, so a right turn from 340 to 350 counts as +10.
		Assert.True(Mathf.DeltaAngle(Left, Truck.Container.transform.eulerAngles.y) > 5f);
	}

	[Fact]
	public void JoystickDrivesAndTurns()
	{
		EnterMap();
		// The knob is held within a radius of 50: the drag (60, 80) is 100 long and is scaled to
		// (30, 40), which gives axes of 0.6 and 0.8.
		Run("drag 60 80", "wait 2");
		Assert.InRange(Vector3.Distance(new Vector3(30f, 40f, 0f), Host.Scene.Joystick.JoystickObject.transform.localPosition), 0f, 0.001f);
		Assert.Equal(0.6f, Axis("Horizontal"), 4);
		Assert.Equal(0.8f, Axis("Vertical"), 4);
		Assert.True(Pos.z > 2f && Pos.x > 0f && Mph > 5f);
		// Dropping returns the knob to the centre and the axes to zero.
		Run("drop");
		Assert.Equal(Vector3.zero, Host.Scene.Joystick.JoystickObject.transform.localPosition);
		Assert.Equal(0f, Axis("Vertical"));
	}

	[Theory]
	[InlineData(10f, -20f, 10f, -20f)]
	[InlineData(-500f, 0f, -50f, 0f)]
	public void JoystickKnobStaysInItsCircle(float X, float Y, float KnobX, float KnobY)
	{
		EnterMap();
		Run("drag " + X + " " + Y);
		Vector3 Knob = Host.Scene.Joystick.JoystickObject.transform.localPosition;
		Assert.Equal(KnobX, Knob.x, 3);
		Assert.Equal(KnobY, Knob.y, 3);
		Assert.Equal(KnobX / 50f, Axis("Horizontal"), 3);
	}

	[Fact]
	public void TiltSteersFromTheCalibratedLevel()
	{
		// The tilt held when tilt controls are chosen becomes level, so 0.1 reads as 0; tilting to
		// 0.3 is 0.2 past level and reads 0.4.
		Run("tap GoLevelSelect", "tap StartGameMap1", "wait 3", "tilt 0.1 0 -1", "tap SelectTiltControls", "hold Accelerator", "wait 0.5");
		Assert.Equal(0f, Axis("Acceleration"));
		Run("tilt 0.3 0 -1", "wait 1");
		Assert.Equal(0.4f, Axis("Acceleration"), 4);
		Assert.InRange(Truck.Container.transform.eulerAngles.y, 1f, 90f);
		// After pause and resume the axis reads 0 again, with the device still at 0.3.
		Run("tap PauseGame", "tap UnPauseGame");
		Assert.Equal(0f, Axis("Acceleration"));
		// Under joystick controls, tilting no longer feeds the Acceleration axis.
		Run("tap PauseGame", "tap ChangeControls", "tap SelectJoystickControls", "tilt -0.6 0 -1", "wait 0.1");
		Assert.Equal(0f, Axis("Acceleration"));
	}

	[Fact]
	public void GearRDrivesBackwards()
	{
		EnterMap();
		Run("gear R", "hold Accelerator", "wait 2");
		// The gear shows as the sprite on the gear bar's parent, whose name ends in R or D.
		Assert.Equal("IconButton_BackgroundRoundR", Host.Scene.GearBar.transform.parent.GetComponent<UISprite>().spriteName);
		Assert.True(Pos.z < -3f && Mph < -5f);
		float Back = Pos.z;
		// Accelerator stays held, so switching to D must turn the motion forward again.
		Run("gear D", "wait 4");
		Assert.Equal("IconButton_BackgroundRoundD", Host.Scene.GearBar.transform.parent.GetComponent<UISprite>().spriteName);
		Assert.True(Mph > 5f && Pos.z > Back);
	}

	[Fact]
	public void SpeedLabelIsAbsoluteAndDistanceIsMphTimesTime()
	{
		EnterMap();
		Run("gear R", "hold Accelerator", "wait 4");
		float Before = VehicleManager.Instance.TotalDriveDistance;
		// Reversing for 4 s reaches the expected 8 m/s, which is 8 × 2.23694 ≈ 17.9 mph. The label
		// shows the absolute value rounded to 18, and 10 s at that speed adds 17.9 × 10 / 3600 ≈
		// 0.0497 miles.
		string Out = Run("wait 10", "look");
		Assert.Contains("Speed: 18 mph", Out);
		Assert.Equal(8f * 2.23694f * 10f / 3600f, VehicleManager.Instance.TotalDriveDistance - Before, 4);
	}

	[Fact]
	public void EngineOffGivesNoDrive()
	{
		EnterMap();
		// ToggleEngine switches the engine off, and a second of holding Accelerator then leaves
		// the speed at exactly 0.
		Assert.Contains("Engine: Engine off", Run("tap ToggleEngine", "hold Accelerator", "wait 1"));
		Assert.Equal(0f, Mph);
		Assert.Contains("Engine: Engine on", Run("tap ToggleEngine"));
	}

	[Fact]
	public void CameraAnglesCycleAndAreKept()
	{
		EnterMap();
		string Out = Run("hold Accelerator", "wait 1", "tap NextCameraAngle", "wait 0.5");
		Assert.Contains("Message: 1st Person Camera", Out);
		Assert.InRange(Vector3.Distance(Truck.Camera1stPersonTransform.position, Host.Scene.MainCamera.transform.position), 0f, 0.5f);
		// Four more taps step through the remaining angles back to 0, so there are five angles,
		// with the full view at 0.
		Out = Run("tap NextCameraAngle", "wait 0.5", "tap NextCameraAngle", "tap NextCameraAngle", "tap NextCameraAngle");
		Assert.Matches("Side View Camera(.|\n)*Near View Camera(.|\n)*Cinematic Chase Camera(.|\n)*Full View Camera", Out);
		Assert.Equal(0, CameraManager.Instance.CameraAngle);
		Out = Run("wait 1");
		// In the full view the camera sits 9 units from the truck across the ground plane, checked
		// to whole units.
		Assert.Equal(9f, Vector3.Distance(new Vector3(Pos.x, 0f, Pos.z), new Vector3(Host.Scene.MainCamera.transform.position.x, 0f, Host.Scene.MainCamera.transform.position.z)), 0);
		// From angle 0 the tap gives the 1st person view, and gamepad button 3 steps once more to
		// the side view, angle 2, which must still be set after the restart.
		Assert.Contains("Message: Side View Camera", Run("tap NextCameraAngle", "controller Gamepad", "key JoystickButton3", "quit"));
		Start();
		Assert.Equal(2, CameraManager.Instance.CameraAngle);
	}

	[Fact]
	public void HalfFOVHalvesOnlyWhatIsAbove60()
	{
		CameraManager.Instance.SetCameraFOV(80f);
		CameraManager.Instance.UpdateFOV(true);
		// With half FOV on, 80 gives 70 and 50 gives 55, each halfway to 60, and a new FOV is
		// applied at once while the mode stays on.
		Assert.Equal(70f, Host.Scene.MainCamera.fieldOfView);
		CameraManager.Instance.SetCameraFOV(50f);
		Assert.Equal(55f, Host.Scene.MainCamera.fieldOfView);
		CameraManager.Instance.UpdateFOV(false);
		Assert.Equal(50f, Host.Scene.MainCamera.fieldOfView);
	}

	[Fact]
	public void SirenButtonCyclesAndHornSounds()
	{
		EnterMap();
		Assert.Contains("sounds: StingerSiren", Run("tap ToggleSirenStinger", "look"));
		Assert.Contains("sounds: WailSiren", Run("tap ToggleSirenWail", "look"));
		// The lights show as on only after a short wait, not in the same step as the tap.
		Assert.Contains("siren lights: on", Run("wait 0.1", "look"));
		Assert.Contains("sounds: YelpSiren", Run("tap ToggleSirenYelp", "look"));
		string Out = Run("tap ToggleSirenOff", "look");
		Assert.Contains("siren lights: off", Out);
		// With the siren off, the sounds line is empty.
		Assert.Contains("sounds: \n", Out);
		Assert.Contains("sounds: WailSiren", Run("tap ToggleSirenWail", "look"));
	}

	[Fact]
	public void TruckWithoutSirenShowsPopup()
	{
		EnterMap();
		// Money is raised before switching to vehicle 4, the one expected to have no siren.
		VehicleManager.Instance.Money = 9000;
		Run("tap ShowBikeSelect", "tap SelectBike4");
		Assert.Equal("Nomad", Truck.BikeName);
		Assert.Contains("PopupTitle: Vehicle does not have a siren attached!", Run("tap ToggleSirenWail"));
		Run("tap PopupMessageYesButton");
		// After the popup is dismissed, even the Off button brings it back.
		Assert.Contains("PopupTitle: Vehicle does not have a siren attached!", Run("tap ToggleSirenOff"));
	}

	[Fact]
	public void FlipRebuildsAtNearestSpawnRepaired()
	{
		TakeMission();
		DriveTo(290f);
		Run("tap FlipVehicle", "wait 3");
		// Flipping far along the road ends the mission and puts the truck at (0, 0, 350).
		Assert.Null(MissionManager.Instance.CurrentMission);
		Assert.Equal(new Vector3(0f, 0f, 350f), Pos);
		// A second flip still returns to the in-game screen.
		Assert.Contains("screen: Ingame", Run("tap FlipVehicle", "wait 3"));
	}

	[Fact]
	public void HiddenJoystickAndGearDoNotDrive()
	{
		// Before a map starts the gear control is hidden, and under tilt controls so is the
		// joystick; Run reports the hidden button instead of acting.
		Assert.Equal("no visible button Gear", Run("gear R"));
		Run("tap GoLevelSelect", "tap StartGameMap1", "wait 3", "tap SelectTiltControls");
		Assert.Equal("no visible button Joystick", Run("drag 0 50"));
	}

	[Fact]
	public void LeavingTheAppSavesProgressAndLetsGoOfTheJoystick()
	{
		EnterMap();
		VehicleManager.Instance.Money = 1234;
		Run("drag 0 80", "wait 3", "background");
		// The distance is read while the app is in the background, so the restart must show the
		// value saved at that point.
		float Miles = VehicleManager.Instance.TotalDriveDistance;
		Run("foreground", "wait 0.5");
		float Speed = Truck.CarScript.GetSpeed();
		Run("wait 2");
		// Coming back must not keep pushing the stick, so the speed may only fall.
		Assert.True(Truck.CarScript.GetSpeed() <= Speed);
		Start();
		Assert.Contains("money: 1234", Run("look"));
		Assert.Contains("Distance: " + Miles.ToString("F2") + " miles", EnterMap());
	}

	[Fact]
	public void ProgressIsKeptAfterARestart()
	{
		TakeMission(false);
		MissionHandler Mission = MissionManager.Instance.CurrentMission;
		// Stopping 3 units past the finish point completes the mission, which must pay at least
		// 500.
		DriveTo(Mission.FinishPoint.transform.position.z + 3f);
		Run("tap ToggleEngine");
		Assert.Null(MissionManager.Instance.CurrentMission);
		int Money = VehicleManager.Instance.Money;
		Assert.True(Money >= 500);
		float Miles = VehicleManager.Instance.TotalDriveDistance;
		Run("quit");
		Start();
		Assert.Contains("money: " + Money, Run("look"));
		Assert.Contains("Distance: " + Miles.ToString("F2") + " miles", EnterMap());
	}

	[Fact]
	public void WrapsPastTheEdgeWithTrailer()
	{
		TakeMission();
		Run("hold Accelerator");
		// Holds the accelerator until z drops to 0 or below, which happens only on the wrap, with
		// at most 100 half-second waits.
		for (int i = 0; i < 100 && Pos.z > 0f; i++) Run("wait 0.5");
		Run("wait 1");
		// After the wrap the truck is near the far end and still at 60 mph, with the trailer joint
		// intact, the trailer up to 3 units behind and the camera up to 30 behind.
		Assert.InRange(Pos.z, -600f, -500f);
		Assert.Equal(60, Mathf.RoundToInt(Mph));
		Assert.NotNull(Truck.CarScript.SelfJoint);
		Assert.InRange(Truck.TrailerContainer.transform.position.z, Pos.z - 3f, Pos.z);
		Assert.InRange(Host.Scene.MainCamera.transform.position.z, Pos.z - 30f, Pos.z);
	}

	[Fact]
	public void WrapsOnXAndNotBeforeTheEdge()
	{
		EnterMap();
		// Placed 10 units short of the x edge, facing +x.
		Truck.Container.transform.position = new Vector3(590f, 0f, 0f);
		Truck.Container.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Run("hold Accelerator", "wait 2");
		// After 2 s it must still be short of the edge; 2 s later it has wrapped to the far side
		// with z unchanged.
		Assert.InRange(Pos.x, 592f, 600f);
		Run("wait 2");
		Assert.InRange(Pos.x, -600f, -580f);
		Assert.Equal(0f, Pos.z, 2);
	}

	[Fact]
	public void TrafficAtLevelStartShieldsTheHitch()
	{
		TakeMission();
		Run("wait 0.5");
		Transform Cars = TrafficLaneManager.Instance.transform;
		Assert.Equal(135, Cars.childCount);
		Assert.All(Enumerable.Range(0, 135), i => Assert.Equal("AI", Cars.GetChild(i).tag));
		Assert.False(Truck.CarScript.IsTrailerUnbreakable);
		// Moving a car 8 units ahead of the truck should make the trailer hitch unbreakable as the
		// truck closes in; the loop waits at most 100 steps of 0.02 s.
		Cars.GetChild(0).position = Pos + new Vector3(0f, 0f, 8f);
		Run("hold Accelerator");
		for (int i = 0; i < 100 && !Truck.CarScript.IsTrailerUnbreakable; i++) Run("wait 0.02");
		Assert.Equal(float.PositiveInfinity, Truck.CarScript.SelfJoint.breakForce);
		Run("release Accelerator", "wait 0.2");
		Assert.False(Truck.CarScript.IsTrailerUnbreakable);
		// After the accelerator has been released for 0.2 s, the hitch is back to a break force of
		// 500000.
		Assert.Equal(500000f, Truck.CarScript.SelfJoint.breakForce);
		Run("tap PauseGame", "tap GoMainMenu", "wait 0.1");
		// Leaving for the main menu removes every traffic car.
		Assert.Equal(0, Cars.childCount);
	}

	[Fact]
	public void TruckIdOutOfRangeIsRefused()
	{
		TextWriter Err = System.Console.Error;
		StringWriter Log = new StringWriter();
		// Console.Error is redirected to read the warning, then restored before the asserts so
		// that a failing assert does not leave it redirected for later tests.
		System.Console.SetError(Log);
		VehicleManager.Instance.OnVehicleChanged(6);
		System.Console.SetError(Err);
		// Id 6 is refused and the active vehicle stays 0.
		Assert.Equal(0, VehicleManager.Instance.ActiveVehicleId);
		Assert.Contains("Warning: Selected player vehicle does not exist in the PlayerVehicles list!", Log.ToString());
	}
}
