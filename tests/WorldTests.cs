/*
 * Exercises the world, props, ads, controller input and menu highlighting by driving the game
 * through Run, which takes command strings such as "wait 1" or "tap X" and returns output text
 * that the asserts search. Most tests first call EnterMap or TakeMission, then position the truck
 * either through Place or by writing transforms and velocities directly. Some assertions also read
 * manager singletons and scene objects to check state that the text output does not show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
	// Puts the truck where a test needs it, through the game's own spawn.
	static void Place(float X, float Z, float Yaw = 0f)
	{
		// Spawns at ground height y = 0, with the yaw applied about the vertical axis, so Yaw 180
		// points the truck's forward along -z.
		VehicleManager.Instance.SpawnVehicle(null, new Vector3(X, 0f, Z), Quaternion.Euler(0f, Yaw, 0f));
	}

	static ScreenOptionHighlightHandler Highlight(ScreenManager.ScreenType Type)
	{
		// Screens is indexed by the enum's integer value, so the enum order has to match the order
		// of the Screens array.
		return ScreenManager.Instance.Screens[(int)Type].GetComponent<ScreenOptionHighlightHandler>();
	}

	[Fact]
	public void WaterWrecksTheTruckAndAbortsTheMission()
	{
		TakeMission();
		Assert.Contains(" hitched", Run("look"));
		// Reversing with the accelerator held for 30 s must end on the loading screen, with the
		// truck back near (0, 0, -100), unhitched, and a mission takeable again.
		string Out = Run("gear R", "hold Accelerator", "wait 30", "look");
		Assert.Contains("screen: Loading", Out);
		Assert.Contains("truck: Hauler at (0, 0, -100", Out);
		Assert.DoesNotContain(" hitched", Out);
		Assert.True(MissionManager.Instance.CanTakeMission);
	}

	[Fact]
	public void BridgeKeepsTheTruckDryAndTheCameraInWaterShowsTheOverlay()
	{
		EnterMap();
		Place(-25f, -150f);
		// Starting at x = -25 and reversing for 5 s must carry the truck past z = -175 without any
		// loading screen.
		string Out = Run("gear R", "hold Accelerator", "wait 5", "look");
		Assert.Contains("speed 18 mph", Out);
		Assert.DoesNotContain("screen: Loading", Out);
		Assert.True(Truck.Container.transform.position.z < -175f);

		// Forwards into the water at speed, seen from the driver's seat.
		Run("release Accelerator", "gear D", "tap NextCameraAngle");
		// At z = -130 with yaw 180, forward driving heads further down -z into the water.
		Place(0f, -130f, 180f);
		Run("hold Accelerator");
		// Polls in 0.05 s steps for at most 100 rounds (5 s). If water is never touched, the loop
		// simply ends and the velocity check still runs.
		for (int i = 0; i < 100 && !Truck.CarScript.SelfWaterCollisionHandler.IsTouchingWater; i++)
		{
			Run("wait 0.05");
		}
		Assert.True(Truck.SelfRigidbody.velocity.magnitude <= 5f);
		Out = Run("wait 0.3", "look");
		Assert.Contains("WaterSplash", Out);
		Assert.Contains("underwater overlay shown", Out);
		Assert.DoesNotContain("screen: Loading", Out);
		// The two extra 0.3 s waits plus 3 s are what finally bring the loading screen, and the
		// overlay is off once it has shown.
		Assert.Contains("screen: Loading", Run("wait 0.3", "wait 3"));
		Assert.False(CameraManager.Instance.UnderwaterUIOverlay.activeSelf);
	}

	[Fact]
	public void HydroLockTakesHalfASecondAndResetsOnLeavingOrOnTheBridge()
	{
		EnterMap();
		Transform T = Truck.Container.transform;
		// Trace: 0.4 s in water gives no reset. Then 1 s at x = -25 and 0.4 s back in water still
		// give none, and so does 0.1 s out at z = -150 followed by 0.4 s in. Only the following
		// 0.2 s, 0.6 s of unbroken time in the water, brings the loading screen.
		T.position = new Vector3(0f, 0f, -158f);
		Assert.DoesNotContain("screen: Loading", Run("wait 0.4"));
		T.position = new Vector3(-25f, 0f, -158f);
		Assert.DoesNotContain("screen: Loading", Run("wait 1"));
		T.position = new Vector3(0f, 0f, -158f);
		Assert.DoesNotContain("screen: Loading", Run("wait 0.4"));
		T.position = new Vector3(0f, 0f, -150f);
		Run("wait 0.1");
		T.position = new Vector3(0f, 0f, -158f);
		Assert.DoesNotContain("screen: Loading", Run("wait 0.4"));
		Assert.Contains("screen: Loading", Run("wait 0.2"));
	}

	[Fact]
	public void PropsRunInTheScene()
	{
		TakeMission();
		string Out = Run("wait 3", "look");
		Assert.Matches(@"Clock: \d\d/\d\d/\d{4} / \d", Out);
		foreach (string Wait in new[] { "wait 0.7", "wait 0.7", "wait 0.7" })
		{
			// Invariant culture makes the decimal point independent of the machine's locale. Each
			// 0.7 s step must see an explosion at most 2.05 s ago.
			float Ago = float.Parse(System.Text.RegularExpressions.Regex.Match(Run(Wait, "look"), @"explosion played ([\d.]+) s ago").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
			Assert.InRange(Ago, 0f, 2.05f);
		}
		Assert.Contains("of 90, roof sign rotation (0, 180, 90)", Run("look"));
		Assert.InRange(Host.Scene.Heading.transform.eulerAngles.y, 89.5f, 90.5f);

		Host.Scene.Crate.SmashObject();
		// Single throws unless exactly one gib handler is active. The planks are copied into a
		// list before repair so they can still be checked afterwards.
		GibPhysicsHandler Gibs = EngineHost.Active<GibPhysicsHandler>().Single();
		var Planks = Gibs.Planks.ToList();
		Host.Scene.Crate.RepairObject();
		Assert.Contains("crate: whole", Run("wait 0.1", "look"));
		// Unity's overloaded == reports destroyed objects as null, which is what this relies on.
		Assert.True(Gibs == null && Planks.All(P => P == null));

		// A trailer's cargo spawners give their items the trailer's motion.
		Out = Run("hold Accelerator", "wait 1", "tap RespawnTrailerItems");
		Rigidbody[] Cargo = EngineHost.Active<Rigidbody>().Where(B => B.name == "Cargo(Clone)").ToArray();
		Assert.Equal(2, Cargo.Length);
		// Each item's z speed must lie between 2.5 and the trailer's current z speed.
		Assert.All(Cargo, C => Assert.InRange(C.velocity.z, 2.5f, Truck.TrailerControl.SelfRigidbody.velocity.z));
	}

	[Theory]
	[InlineData(1.9f, "crate: whole")]
	[InlineData(2.3f, "crate: smashed")]
	public void CrateSmashesOnlyAtTheThreshold(float Speed, string State)
	{
		EnterMap();
		Place(-20f, 245f);
		// 1.9 and 2.3 sit on either side of the smash threshold, with the speed set directly along
		// +z.
		Truck.SelfRigidbody.velocity = new Vector3(0f, 0f, Speed);
		string Out = Run("wait 1", "look");
		Assert.Contains(State, Out);
		// The crate sound and the smoke must appear exactly when the crate smashes, and never
		// otherwise.
		Assert.Equal(State == "crate: smashed", Out.Contains("sounds: Crate") && Host.Scene.Crate.Smoke.isPlaying);
	}

	[Fact]
	public void SquareAdOnPauseAndVortexRender()
	{
		// The level start waits for the interstitial, which never loads.
		Assert.Contains("screen: Ingame", Run("tap GoLevelSelect", "tap StartGameMap1", "wait 3", "tap SelectJoystickControls"));
		Assert.False(AdMob_Manager.Instance.IntIsReady);
		string Out = Run("tap PauseGame", "wait 0.1", "tap UnPauseGame", "key Escape", "wait 0.1");
		// The split count minus one counts occurrences: one banner for the PauseGame tap and one
		// for the Escape key.
		Assert.Equal(2, Out.Split("banner: 300x250 at (30, 30)").Length - 1);
		UIWidget Ad = EngineHost.Active<DisplaySquareGoogleBannerSelfPos>().Single().GetComponent<UIWidget>();
		Assert.Equal((600, 500), (Ad.width, Ad.height));
		Host.Scene.Vortex.angle = 30f;
		Assert.Contains("vortex: angle 30 centre (0.5, 0.5)", Run("wait 0.1", "look"));
	}

	[Fact]
	public void ControllerSwitchesModesAndDrivesTheGame()
	{
		EnterMap();
		// Once the gamepad mode is on, the on-screen Accelerator tap is refused, JoystickButton3
		// switches the camera, and Escape pauses.
		string Out = Run("controller Gamepad", "tap Accelerator", "key JoystickButton3", "key Escape");
		Assert.Contains("no visible button Accelerator", Out);
		Assert.Contains("Message: 1st Person Camera", Out);
		Assert.Contains("screen: Pause", Out);

		Out = Run("controller none", "key DownArrow", "key Return", "tap UnPauseGame", "key JoystickButton3", "hold Accelerator");
		Assert.Contains("screen: Ingame", Out);
		Assert.DoesNotContain("screen: Menu", Out);
		Assert.DoesNotContain("Message: Side View Camera", Out);
		Assert.DoesNotContain("no visible button", Out);
	}

	[Fact]
	public void SirenLightsFollowTheirWindows()
	{
		EnterMap();
		Run("tap ToggleSirenWail", "wait 0.1");
		var L = Truck.Siren.SirenLights;
		// The two lights swap roughly every 0.25 s while the wail is on, and both go dark after
		// Off.
		Assert.True(L[0].enabled && !L[1].enabled);
		Run("wait 0.25");
		Assert.True(!L[0].enabled && L[1].enabled);
		Run("wait 0.25");
		Assert.True(L[0].enabled && !L[1].enabled);
		Run("tap ToggleSirenYelp", "tap ToggleSirenOff", "wait 0.3");
		Assert.False(L[0].enabled || L[1].enabled);
	}

	[Fact]
	public void HighlightWrapsAtBothEnds()
	{
		Assert.Contains("open: https://play.google.com/", Run("controller Gamepad", "key DownArrow", "key Return"));
		string Out = Run("key UpArrow", "key Return");
		Assert.Contains("screen: LevelSelect", Out);
		Assert.DoesNotContain("open: ", Out);
	}

	[Fact]
	public void AndroidTvSkipsEmptyTiles()
	{
		GameManager.Instance.IsAndroidTVBuild = true;
		// Each way, the empty tile is passed in the way of the move: down onto the premium button, up
		// round to the first button.
		string Out = Run("controller Gamepad", "key DownArrow", "key Return");
		Assert.Contains("analytics: Purchases | Cancelled", Out);
		Assert.DoesNotContain("open: ", Out);
		Out = Run("key Return", "key UpArrow", "key Return");
		Assert.Contains("screen: LevelSelect", Out);
		Assert.DoesNotContain("open: ", Out);
		Out = Run("key DownArrow", "key Return", "key DownArrow", "key Return");
		Assert.Contains("screen: Menu", Out);
		Assert.Contains("open: https://play.google.com/", Out);
	}

	[Fact]
	public void ConfirmRunsTheButtonBeforeTheTile()
	{
		ScreenOptionHighlightHandler Menu = Highlight(ScreenManager.ScreenType.Menu);
		// Button 0 is given button 5's IASHandler, yet Return still reaches level select and opens
		// no link.
		Menu.Buttons[0].IASHandler = Menu.Buttons[5].IASHandler;
		string Out = Run("controller Gamepad", "key Return");
		Assert.Contains("screen: LevelSelect", Out);
		Assert.DoesNotContain("open: ", Out);
	}
}
