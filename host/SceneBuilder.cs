// The engine's part: builds in code the scene that the engine would load (no art), under an inactive
// root, wires every field the scripts expect, then activates it. Places lie along one road (x = 0).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Builds the whole scene in code under an inactive root, so every component is added and wired
/// before any of them awakens; activating the root at the end of Build then wakes them all.
/// SceneRefs carries the objects GameHost reads and drives. Small helpers create objects,
/// colliders, bodies, labels, buttons, screens and map places, and register them in the lists the
/// managers expect; Label also records every label in Refs.Labels, so Refs must exist before any
/// helper runs. Build makes the managers, cameras, screens and in-game controls, then BuildWorld
/// lays out maps, traffic, road, water, trailers, mission points and props, and BuildTrucks adds
/// the vehicles. ScreenWatcher reports each screen as it becomes enabled.
/// </summary>
public class SceneRefs
{
	/// <summary>
	/// Every label made through Label, in creation order; GameHost scans it for changes and for
	/// look.
	/// </summary>
	public List<UILabel> Labels = new List<UILabel>();
	public UILabel MessageLabel;
	public UILabel ClockLabel;
	public UIScrollBar GearBar;
	public Joystick_NGUI Joystick;
	public GibHandler Crate;
	public Transform Upright;
	public FollowHeading Heading;
	public UnityStandardAssets.ImageEffects.Vortex Vortex;
	public Camera MainCamera;
	public Camera MinimapCamera;
}

// The display: tells the host each screen that appears.
public class ScreenWatcher : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before any watched screen is enabled, since OnEnable invokes it directly;
	/// GameHost assigns it before calling Build.
	/// </summary>
	public static System.Action<string> Shown;

	private void OnEnable()
	{
		Shown(name);
	}
}

public static class SceneBuilder
{
	/// <summary>
	/// Handed to every truck's VehicleHandler; the road strip is built the same length.
	/// </summary>
	public const float MapSize = 1200f;
	/// <summary>
	/// Both are set at the start of Build and used by the helpers; a second Build replaces them.
	/// </summary>
	static SceneRefs Refs;
	static Transform Prefabs;

	/// <summary>
	/// worldPositionStays is false and the position is set as local, so Position is relative to
	/// Parent.
	/// </summary>
	static GameObject Make(string Name, Transform Parent, Vector3 Position = new Vector3())
	{
		GameObject Obj = new GameObject(Name);
		Obj.transform.SetParent(Parent, false);
		Obj.transform.localPosition = Position;
		return Obj;
	}

	static BoxCollider Box(GameObject Obj, Vector3 Size, bool Trigger, Vector3 Center = new Vector3())
	{
		BoxCollider Collider = Obj.AddComponent<BoxCollider>();
		Collider.size = Size;
		Collider.center = Center;
		Collider.isTrigger = Trigger;
		return Collider;
	}

	static Rigidbody Body(GameObject Obj, float Mass, bool Kinematic)
	{
		Rigidbody Rb = Obj.AddComponent<Rigidbody>();
		Rb.mass = Mass;
		Rb.isKinematic = Kinematic;
		return Rb;
	}

	static UILabel Label(Transform Parent, string Name, string Text = "")
	{
		UILabel L = Make(Name, Parent).AddComponent<UILabel>();
		L.text = Text;
		Refs.Labels.Add(L);
		return L;
	}

	/// <summary>
	/// The object is named after the action, and GameHost's Find matches on ButtonActionType; with
	/// a highlight handler the button joins that screen's button set.
	/// </summary>
	static GameObject Button(Transform Parent, ButtonHandler.ButtonType Type, ScreenOptionHighlightHandler Highlight = null)
	{
		GameObject Obj = Make(Type.ToString(), Parent);
		UISprite Sprite = Obj.AddComponent<UISprite>();
		ButtonHandler Handler = Obj.AddComponent<ButtonHandler>();
		Handler.ButtonEventType = ButtonHandler.EventType.OnClick;
		Handler.ButtonActionType = Type;
		if (Highlight != null)
		{
			Highlight.Buttons.Add(new ScreenButtons { ButtonSprite = Sprite, ButtonEvent = Handler });
		}
		return Obj;
	}

	/// <summary>
	/// Starts inactive so its ScreenWatcher fires only when the screen is shown; screens are
	/// appended to the list in call order.
	/// </summary>
	static ScreenOptionHighlightHandler Screen(Transform Parent, ScreenManager.ScreenType Type, List<GameObject> Screens, params ButtonHandler.ButtonType[] Buttons)
	{
		GameObject Obj = Make(Type.ToString(), Parent);
		Obj.SetActive(false);
		Obj.AddComponent<ScreenWatcher>();
		Screens.Add(Obj);
		ScreenOptionHighlightHandler Highlight = Obj.AddComponent<ScreenOptionHighlightHandler>();
		Highlight.ScreenType = Type;
		foreach (ButtonHandler.ButtonType B in Buttons)
		{
			Button(Obj.transform, B, Highlight);
		}
		return Highlight;
	}

	/// <summary>
	/// One object per type, named after it, with a sprite and an accelerator handler.
	/// </summary>
	static void AccelButtons(Transform Parent, params VehicleAccelButtonHandler.Type[] Types)
	{
		foreach (VehicleAccelButtonHandler.Type T in Types)
		{
			GameObject Obj = Make(T.ToString(), Parent);
			Obj.AddComponent<UISprite>();
			Obj.AddComponent<VehicleAccelButtonHandler>().ButtonType = T;
		}
	}

	static UITweener Flash(GameObject Obj)
	{
		return Obj.AddComponent<UITweener>();
	}

	static AudioSource Sound(Transform Parent, string Name)
	{
		return Make(Name, Parent).AddComponent<AudioSource>();
	}

	/// <summary>
	/// Created inactive; a trigger box is added only for a nonzero TriggerSize, and the object is
	/// appended to the given list.
	/// </summary>
	static GameObject Place(string Name, Transform Parent, Vector3 Position, MinimapObjectHandler.MinimapObjectType Type, List<GameObject> List, Vector3 TriggerSize = new Vector3())
	{
		GameObject Obj = Make(Name, Parent, Position);
		Obj.SetActive(false);
		if (TriggerSize != Vector3.zero)
		{
			Box(Obj, TriggerSize, true);
		}
		Obj.AddComponent<MinimapObjectHandler>().CurrentType = Type;
		List.Add(Obj);
		return Obj;
	}

	// Builds and activates the whole scene; every Awake runs before any Start.
	public static SceneRefs Build()
	{
		// Reset first because every Label call adds to it.
		Refs = new SceneRefs();
		GameObject Root = new GameObject("Scene");
		// Components added under an inactive root do not wake until the root is activated at the
		// end.
		Root.SetActive(false);
		Prefabs = Make("Prefabs", Root.transform).transform;
		// Stays inactive after the root activates, so templates kept here never run themselves.
		Prefabs.gameObject.SetActive(false);

		// Managers that others use in their Awake or OnEnable come first.
		Transform Managers = Make("Managers", Root.transform).transform;
		SaveDataManager SaveData = Make("SaveDataManager", Managers).AddComponent<SaveDataManager>();
		InputManager InputMgr = Make("InputManager", Managers).AddComponent<InputManager>();
		ScreenManager Screens = Make("ScreenManager", Managers).AddComponent<ScreenManager>();
		// The list is assigned before Screen appends to it below.
		Screens.Screens = new List<GameObject>();
		MessagePopupManager Popup = Make("MessagePopupManager", Managers).AddComponent<MessagePopupManager>();
		SoundManager Sounds = Make("SoundManager", Managers).AddComponent<SoundManager>();
		Sounds.Sounds = new List<AudioSource>();
		// One AudioSource per SoundList value, in enum order and named after it.
		foreach (SoundManager.SoundList S in System.Enum.GetValues(typeof(SoundManager.SoundList)))
		{
			Sounds.Sounds.Add(Sound(Sounds.transform, S.ToString()));
		}
		IngameMessageManager Messages = Make("IngameMessageManager", Managers).AddComponent<IngameMessageManager>();
		IngameLabelManager LabelManager = Make("IngameLabelManager", Managers).AddComponent<IngameLabelManager>();
		Make("AccelerometerManager", Managers).AddComponent<AccelerometerManager>();
		TrafficLaneManager Traffic = Make("TrafficLaneManager", Managers).AddComponent<TrafficLaneManager>();
		Make("AdMob_Manager", Managers).AddComponent<AdMob_Manager>();
		Make("IAB_Manager", Managers).AddComponent<IAB_Manager>();
		Make("GoogleAnalytics", Managers).AddComponent<GoogleAnalytics>();
		MissionManager Missions = Make("MissionManager", Managers).AddComponent<MissionManager>();
		// Assigned later, once the minimap object is built under the UI.
		MinimapManager Minimap = null;
		VehicleManager Vehicles = Make("VehicleManager", Managers).AddComponent<VehicleManager>();
		FuelManager Fuel = Make("FuelManager", Managers).AddComponent<FuelManager>();
		CameraManager Cameras = Make("CameraManager", Managers).AddComponent<CameraManager>();
		GameManager Game = Make("GameManager", Managers).AddComponent<GameManager>();
		Game.MainAudioMixer = new AudioMixer();

		// Cameras: the main one detects water through a small trigger and carries the Vortex effect.
		GameObject MainCam = Make("MainCamera", Root.transform, new Vector3(0f, 5f, -9f));
		Cameras.MainCamera = MainCam.AddComponent<Camera>();
		// A kinematic body with a small trigger lets the camera receive trigger contacts with the
		// water volumes.
		Body(MainCam, 1f, true);
		Box(MainCam, new Vector3(0.5f, 0.5f, 0.5f), true);
		MainCam.AddComponent<WaterDetectionHandler>();
		Refs.Vortex = MainCam.AddComponent<UnityStandardAssets.ImageEffects.Vortex>();
		Refs.MainCamera = Cameras.MainCamera;
		Cameras.SkyboxCamera = Make("SkyboxCamera", Root.transform).AddComponent<Camera>();
		Cameras.SkyboxTransform = Make("Skybox", Root.transform).transform;
		GameObject MinimapCam = Make("MinimapCamera", Root.transform, new Vector3(0f, 300f, 0f));
		Refs.MinimapCamera = MinimapCam.AddComponent<Camera>();
		MinimapCam.AddComponent<MinimapCamera>();

		// UI: the ten screens in ScreenType order, the popup, the in-game widgets.
		GameObject UIRootObj = Make("UIRoot", Root.transform);
		Game.NGUIUIRoot = UIRootObj.AddComponent<UIRoot>();
		Camera UICam = Make("UICamera", UIRootObj.transform).AddComponent<Camera>();
		UICam.orthographic = true;
		// Half the view height, so the UI camera sees 1080 units top to bottom.
		UICam.orthographicSize = 540f;
		Game.NGUIUICamera = UICam;
		Cameras.UICamera = UICam;
		Transform UI = UIRootObj.transform;
		List<GameObject> ScreenList = Screens.Screens;

		ScreenOptionHighlightHandler Menu = Screen(UI, ScreenManager.ScreenType.Menu, ScreenList, ButtonHandler.ButtonType.GoLevelSelect, ButtonHandler.ButtonType.ShowAboutDialog, ButtonHandler.ButtonType.ToggleHandedMode, ButtonHandler.ButtonType.MoreGames, ButtonHandler.ButtonType.PremiumUpgrade);
		Game.HandedModeLabel = Label(Menu.transform, "HandedMode");
		GameObject Tile = Make("CrossPromotionTile", Menu.transform);
		IAS_Handler TileHandler = Tile.AddComponent<IAS_Handler>();
		TileHandler.AdUrl = "https://play.google.com/store/apps/details?id=com.example.othergame";
		TileHandler.AdTexture = new Texture();
		// Added after the five buttons, so the tile is entry 5 of the menu's button set.
		Menu.Buttons.Add(new ScreenButtons { IASTexture = Tile.AddComponent<UITexture>(), IASHandler = TileHandler });
		// Entry 4 is PremiumUpgrade, the fifth button passed to Screen above.
		Menu.Buttons[4].ButtonEvent.gameObject.AddComponent<HideIfPremium>();
		Make("PremiumBadge", UI).AddComponent<HideIfPremium>();
		Screen(UI, ScreenManager.ScreenType.LevelSelect, ScreenList, ButtonHandler.ButtonType.StartGameMap1, ButtonHandler.ButtonType.StartGameMap2, ButtonHandler.ButtonType.GoMainMenu);
		Label(Screen(UI, ScreenManager.ScreenType.Loading, ScreenList).transform, "LoadingText", "Loading...");
		ScreenOptionHighlightHandler Ingame = Screen(UI, ScreenManager.ScreenType.Ingame, ScreenList, ButtonHandler.ButtonType.PauseGame, ButtonHandler.ButtonType.NextCameraAngle, ButtonHandler.ButtonType.ToggleSirenStinger, ButtonHandler.ButtonType.ToggleSirenWail, ButtonHandler.ButtonType.FlipVehicle, ButtonHandler.ButtonType.ShowBikeSelect, ButtonHandler.ButtonType.RespawnTrailerItems);
		ScreenOptionHighlightHandler Pause = Screen(UI, ScreenManager.ScreenType.Pause, ScreenList, ButtonHandler.ButtonType.UnPauseGame, ButtonHandler.ButtonType.ChangeControls, ButtonHandler.ButtonType.GoMainMenu);
		// Both control-select screens carry the same two actions; Find returns whichever active
		// one comes first.
		Screen(UI, ScreenManager.ScreenType.ControlSelect, ScreenList, ButtonHandler.ButtonType.SelectJoystickControls, ButtonHandler.ButtonType.SelectTiltControls);
		Screen(UI, ScreenManager.ScreenType.ControlSelectAdvanced, ScreenList, ButtonHandler.ButtonType.SelectJoystickControls, ButtonHandler.ButtonType.SelectTiltControls);
		ScreenOptionHighlightHandler BikeSelect = Screen(UI, ScreenManager.ScreenType.BikeSelect, ScreenList, ButtonHandler.ButtonType.SelectBike1, ButtonHandler.ButtonType.SelectBike2, ButtonHandler.ButtonType.SelectBike3, ButtonHandler.ButtonType.SelectBike4, ButtonHandler.ButtonType.SelectBike5, ButtonHandler.ButtonType.SelectBike6);
		ScreenOptionHighlightHandler OutOfFuel = Screen(UI, ScreenManager.ScreenType.OutOfFuel, ScreenList, ButtonHandler.ButtonType.DoRefuel);
		OutOfFuel.gameObject.AddComponent<RefuelingButton>();
		Screen(UI, ScreenManager.ScreenType.Backscreen, ScreenList, ButtonHandler.ButtonType.BackscreenResume, ButtonHandler.ButtonType.BackscreenRate, ButtonHandler.ButtonType.BackscreenQuit);

		// The medium-rectangle ad sits on the pause screen.
		GameObject Ad = Make("SquareAd", Pause.transform, new Vector3(-600f, 300f, 0f));
		UIWidget AdWidget = Ad.AddComponent<UIWidget>();
		// Anchors the ad 60 units in from the pause screen's left and top edges.
		AdWidget.leftAnchor.absolute = 60;
		AdWidget.topAnchor.absolute = -60;
		AdWidget.leftAnchor.target = AdWidget.topAnchor.target = Pause.transform;
		Ad.AddComponent<DisplaySquareGoogleBannerSelfPos>();

		// The truck screen.
		BikeSelectUpdater Updater = BikeSelect.gameObject.AddComponent<BikeSelectUpdater>();
		Updater.MoneyLabel = Label(BikeSelect.transform, "Money");
		Updater.VehicleLabels = new List<UILabel>();
		// Six labels, Truck1 to Truck6, one per truck that BuildTrucks adds.
		for (int i = 0; i < 6; i++)
		{
			Updater.VehicleLabels.Add(Label(BikeSelect.transform, "Truck" + (i + 1)));
		}

		// The popup.
		GameObject PopupObj = Make("Popup", UI);
		// Starts hidden; its label names begin with "Popup", so GameHost checks them even during a
		// wait.
		PopupObj.SetActive(false);
		Popup.Container = PopupObj;
		Popup.TitleLabel = Label(PopupObj.transform, "PopupTitle");
		Popup.MessageLabel = Label(PopupObj.transform, "PopupText");
		ScreenOptionHighlightHandler PopupHighlight = PopupObj.AddComponent<ScreenOptionHighlightHandler>();
		PopupHighlight.IsPopupMessage = true;
		Button(PopupObj.transform, ButtonHandler.ButtonType.PopupMessageYesButton, PopupHighlight);
		Button(PopupObj.transform, ButtonHandler.ButtonType.PopupMessageNoButton, PopupHighlight);
		// PremiumUpgrade also exists on the menu; Find returns the first active one.
		Popup.PremiumButton = Button(PopupObj.transform, ButtonHandler.ButtonType.PremiumUpgrade, PopupHighlight);

		// In game: labels, buttons, controls, minimap, mission dialog.
		Transform IG = Ingame.transform;
		Vehicles.IngameSpeedometerLabel = Label(IG, "Speed");
		Vehicles.IngameTotalDriveDistanceLabel = Label(IG, "Distance");
		// Placed under the UI root rather than the in-game screen, so it can show over any screen;
		// Changes checks it during waits.
		Refs.MessageLabel = Messages.MessageLabel = Label(UI, "Message");
		LabelManager.Labels = new List<UILabel> { Label(IG, "Siren") };
		// Changes always skips this label.
		Refs.ClockLabel = Label(IG, "Clock");
		Refs.ClockLabel.gameObject.AddComponent<DisplayCameraTimeInfo>();
		GameObject EngineButton = Button(IG, ButtonHandler.ButtonType.ToggleEngine, Ingame);
		Vehicles.EngineButtonLabel = Label(EngineButton.transform, "Engine", "Engine on");
		Game.EngineFlash = Flash(EngineButton);
		Game.BikeSelectFlash = Flash(Make("BikeSelectFlash", IG).AddComponent<UISprite>().gameObject);
		Game.RespawnButtonFlash = Flash(Make("RespawnFlash", IG).AddComponent<UISprite>().gameObject);
		Vehicles.RepairTrailerButton = Button(IG, ButtonHandler.ButtonType.RepairTrailer, Ingame);
		Game.RepairTrailerButtonFlash = Flash(Vehicles.RepairTrailerButton);
		Vehicles.UnlinkTrailerButton = Button(IG, ButtonHandler.ButtonType.UnlinkTrailer, Ingame);
		Game.UnlinkTrailerButtonFlash = Flash(Vehicles.UnlinkTrailerButton);
		// Not passed the in-game highlight handler, so it stays outside that screen's button set.
		Vehicles.SpecialActionButton = Button(IG, ButtonHandler.ButtonType.ToggleSpecialAction).GetComponent<UISprite>();
		GameObject FuelBar = Make("FuelBar", IG);
		Fuel.FuelbarForeground = FuelBar.AddComponent<UIWidget>();

		GameObject Dialog = Make("MissionDialog", IG);
		Dialog.SetActive(false);
		Missions.MissionDialog = Dialog;
		Missions.PopoutMessage = Label(Dialog.transform, "MissionText");
		Button(Dialog.transform, ButtonHandler.ButtonType.StartMission);
		Missions.WeightTask = Make("WeightTask", IG);

		// Touch controls: buttons and joystick, tilt, handed copies; hidden with a controller.
		GameObject TouchControls = Make("TouchControls", IG);
		GameObject ButtonControls = Make("ButtonControlsContainer", TouchControls.transform);
		Game.ButtonControlsContainer = ButtonControls;
		GameObject Right = Make("RightHandedControls", ButtonControls.transform);
		// Right- and left-handed copies carry the same four types, so Find returns the first
		// active one of a type.
		AccelButtons(Right.transform, VehicleAccelButtonHandler.Type.Accelerator, VehicleAccelButtonHandler.Type.Break, VehicleAccelButtonHandler.Type.LeftTurn, VehicleAccelButtonHandler.Type.RightTurn);
		GameObject Left = Make("LeftHandedControls", ButtonControls.transform);
		AccelButtons(Left.transform, VehicleAccelButtonHandler.Type.Accelerator, VehicleAccelButtonHandler.Type.Break, VehicleAccelButtonHandler.Type.LeftTurn, VehicleAccelButtonHandler.Type.RightTurn);
		Game.RightHandedObjects.Add(Right);
		Game.LeftHandedObjects.Add(Left);
		GameObject JoystickObj = Make("Joystick", ButtonControls.transform);
		GameObject Knob = Make("JoystickKnob", JoystickObj.transform);
		Knob.AddComponent<UISprite>();
		// The joystick sits on the container and moves the knob child; drag and drop need this
		// object active.
		Refs.Joystick = JoystickObj.AddComponent<Joystick_NGUI>();
		Refs.Joystick.JoystickObject = Knob;
		GameObject TiltControls = Make("TiltControlsContainer", TouchControls.transform);
		Game.TiltControlsContainer = TiltControls;
		AccelButtons(TiltControls.transform, VehicleAccelButtonHandler.Type.Accelerator, VehicleAccelButtonHandler.Type.Break);
		GameObject Gear = Make("Gear", IG);
		GearUpdate GearScript = Gear.AddComponent<GearUpdate>();
		GearScript.label = Gear.AddComponent<UISprite>();
		GearScript.scrollbar = Refs.GearBar = Make("GearScrollBar", Gear.transform).AddComponent<UIScrollBar>();
		// Setting the bar's value from the gear command reaches UpdateGear through this listener.
		Refs.GearBar.onChange.Add(GearScript.UpdateGear);

		// The minimap listens from the start: depots register their markers before the in-game screen shows.
		GameObject MinimapObj = Make("Minimap", UI);
		Minimap = MinimapObj.AddComponent<MinimapManager>();
		// The template lives under the inactive Prefabs object, so the template itself never
		// shows.
		GameObject Marker = Make("MinimapMarker", Prefabs);
		Marker.AddComponent<UISprite>().spriteName = "MotelDot";
		Minimap.MinimapObjectTemplate = Marker;
		Minimap.StartMissionPointColor = new Color(1f, 0.8f, 0f, 1f);
		Minimap.FinishMissionPointColor = new Color(0f, 1f, 0f, 1f);
		Minimap.GasStationColor = new Color(1f, 0f, 0f, 1f);
		Minimap.MotelColor = new Color(0f, 0.5f, 1f, 1f);
		Minimap.WeightInColor = new Color(1f, 0f, 1f, 1f);
		Minimap.RadarPlayer = Make("RadarPlayer", MinimapObj.transform).AddComponent<UISprite>();
		Minimap.RadarInner = Make("RadarInner", MinimapObj.transform).AddComponent<UISprite>();
		GameObject Zoom = Make("MinimapZoom", IG);
		// Found by GameHost's Find through their object names, ZoomIn and ZoomOut.
		Make("ZoomIn", Zoom.transform).AddComponent<BoundButton>().Click = Minimap.ZoomIn;
		Make("ZoomOut", Zoom.transform).AddComponent<BoundButton>().Click = Minimap.ZoomOut;
		Game.ControllerInputToggleObjects.AddRange(new[] { TouchControls, Zoom, Gear });

		GameObject Overlay = Make("UnderwaterOverlay", UI);
		// Hidden at first; Look reports it whenever it is active.
		Overlay.SetActive(false);
		Cameras.UnderwaterUIOverlay = Overlay;

		BuildWorld(Root.transform, Game, Missions, Vehicles, Traffic);

		// Activation wakes every component built above at once.
		Root.SetActive(true);
		return Refs;
	}

	static void BuildWorld(Transform Root, GameManager Game, MissionManager Missions, VehicleManager Vehicles, TrafficLaneManager Traffic)
	{
		Transform World = Make("World", Root).transform;

		// Two maps centred on the origin, each with two traffic lanes beside the road.
		Traffic.TrafficPrefabs = new List<GameObject>();
		Traffic.MapLanes = new List<Transform>();
		// Map 1 gets lanes at x = 8 and -8, map 2 at x = 12 and -12; the east lane starts at z =
		// -550 and the west lane at 550 turned round, so LaneLength 1100 spans the road.
		for (int m = 0; m < 2; m++)
		{
			GameObject Map = Make("Map" + (m + 1), World);
			Game.MapObjects.Add(Map);
			Transform Lanes = Make("Lanes", Map.transform).transform;
			Make("LaneEast", Lanes, new Vector3(8f + m * 4f, 0f, -550f));
			Make("LaneWest", Lanes, new Vector3(-8f - m * 4f, 0f, 550f)).transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			Traffic.MapLanes.Add(Lanes);
		}
		Traffic.LaneLength = 1100f;
		foreach (string Name in new[] { "Car", "Van" })
		{
			GameObject Car = Make(Name, Prefabs);
			Car.tag = "AI";
			Car.layer = LayerMask.NameToLayer("AIVehicles");
			// Kinematic traffic with a solid box, so it blocks but is not pushed.
			Body(Car, 1200f, true);
			Box(Car, new Vector3(2f, 1.6f, 4.5f), false, new Vector3(0f, 0.8f, 0f));
			Traffic.TrafficPrefabs.Add(Car);
		}

		// Spawn positions, facing along the road.
		foreach (float Z in new[] { 0f, -100f, 350f })
		{
			// Spawns at z = 0, -100 and 350, all on the road.
			Game.SpawnPositions.Add(Make("Spawn", World, new Vector3(0f, 0f, Z)).transform);
		}

		Transform Road = Make("Road", World).transform;
		GameObject RoadStrip = Make("RoadStrip", Road, new Vector3(0f, 0f, 0f));
		RoadStrip.tag = "Road";
		// 12 wide and 1200 long, covering z = -600 to 600, the same as MapSize.
		Box(RoadStrip, new Vector3(12f, 0.4f, 1200f), true);
		Game.MainMenuTrailers = Make("MainMenuTrailers", World, new Vector3(30f, 0f, -30f));

		// Water behind the start; its bridge lies to the west of the road.
		GameObject Water = Make("Water", World, new Vector3(0f, 0f, -180f));
		Water.tag = "Water";
		// The water covers x = -100 to 100 and z = -200 to -160; the bridge at x = -30 to -20 and
		// z = -205 to -155 lies inside it, tagged as an exception.
		Box(Water, new Vector3(200f, 6f, 40f), true);
		GameObject Bridge = Make("Bridge", World, new Vector3(-25f, 0f, -180f));
		Bridge.tag = "WaterExcept";
		Box(Bridge, new Vector3(10f, 6f, 50f), true);

		// Trailer prefabs, each with wheels, a cargo spawner and its mission.
		Missions.TrailerList = new List<GameObject>();
		Missions.MissionTrailers = new List<GameObject>();
		GameObject Cargo = Make("Cargo", Prefabs);
		// Spawned copies are named "Cargo(Clone)", which Look searches for.
		Body(Cargo, 50f, true);
		for (int t = 0; t < 3; t++)
		{
			GameObject Trailer = Make("Trailer" + (t + 1), Prefabs);
			Trailer.tag = "Trailer";
			Body(Trailer, 1000f, true);
			Box(Trailer, new Vector3(2.6f, 3f, 9f), true, new Vector3(0f, 0.5f, -3f));
			TrailerController Control = Trailer.AddComponent<TrailerController>();
			Control.HydraulicSound = Trailer.AddComponent<AudioSource>();
			Control.TrailerSnapSound = Sound(Trailer.transform, "SnapSound");
			Control.TrailerRepairSound = Sound(Trailer.transform, "RepairSound");
			EVP.Wheel Wheel = new EVP.Wheel();
			// One wheel near the rear, 6 units behind the trailer's origin.
			Wheel.wheelCollider = Make("Wheel", Trailer.transform, new Vector3(0f, -0.5f, -6f)).AddComponent<WheelCollider>();
			Control.wheels = new[] { Wheel };
			Transform Spawners = Make("CargoSpawners", Trailer.transform).transform;
			ItemSpawnerGroups Group = new ItemSpawnerGroups();
			for (int s = 0; s < 2; s++)
			{
				// Two spawners per trailer, at z = -1.5 and -4.5.
				RandomItemSpawner Spawner = Make("Spawner", Spawners, new Vector3(0f, 1.5f, -1.5f - 3f * s)).AddComponent<RandomItemSpawner>();
				Spawner.PossibleSpawns.Add(Cargo);
				Group.ItemSpawners.Add(Spawner);
			}
			Control.ItemSpawnerGroups.Add(Group);
			Trailer.AddComponent<MissionHandler>();
			Missions.TrailerList.Add(Trailer);
		}

		// Depots with three trailer spawn points each, the park point, gas station, motel, weigh
		// station and the finish points, in that order along the road.
		Missions.MissionSpawnPoints = new List<MissionSpawnPoint>();
		Missions.DepotPoints = new List<GameObject>();
		Missions.MissionParkPoints = new List<GameObject>();
		Missions.MissionFinalPoints = new List<GameObject>();
		Missions.GasStationPoints = new List<GameObject>();
		Missions.MotelPoints = new List<GameObject>();
		Missions.WeightInPoints = new List<GameObject>();
		MinimapObjectHandler.MinimapObjectType Depot = MinimapObjectHandler.MinimapObjectType.SpawnPoint;
		// Depots at z = 40 and 400, each with three spawn points at x = 0, -10 and 10, so
		// MissionSpawnPoints holds six in depot order.
		foreach (float Z in new[] { 40f, 400f })
		{
			Place("Depot", World, new Vector3(0f, 0f, Z), Depot, Missions.DepotPoints);
			foreach (float X in new[] { 0f, -10f, 10f })
			{
				GameObject Point = Make("TrailerSpawn", World, new Vector3(X, 0f, Z));
				Point.SetActive(false);
				Missions.MissionSpawnPoints.Add(Point.AddComponent<MissionSpawnPoint>());
			}
		}
		// The park point reuses the depot's marker type.
		Place("ParkPoint", World, new Vector3(15f, 0f, 60f), Depot, Missions.MissionParkPoints);
		Place("GasStation", World, new Vector3(0f, 0f, 120f), MinimapObjectHandler.MinimapObjectType.GasStation, Missions.GasStationPoints, new Vector3(8f, 6f, 10f)).tag = "GasStation";
		Place("Motel", World, new Vector3(40f, 0f, 120f), MinimapObjectHandler.MinimapObjectType.Motel, Missions.MotelPoints);
		// The weigh station and gas station get the same 8 by 6 by 10 trigger.
		Place("WeighStation", World, new Vector3(0f, 0f, 200f), MinimapObjectHandler.MinimapObjectType.WeightIn, Missions.WeightInPoints, new Vector3(8f, 6f, 10f)).AddComponent<WeightIn>();
		foreach (float Z in new[] { 300f, 450f, 520f })
		{
			// Three finish points with larger triggers, each handling mission arrival.
			Place("FinishPoint", World, new Vector3(0f, 0f, Z), MinimapObjectHandler.MinimapObjectType.FinishPoint, Missions.MissionFinalPoints, new Vector3(12f, 6f, 12f)).AddComponent<MissionPointsCollisionHandler>();
		}

		// A building beside the road, the crate, the explosion, props.
		GameObject Building = Make("Building", World, new Vector3(30f, 0f, 300f));
		Building.layer = LayerMask.NameToLayer("Buildings");
		Box(Building, new Vector3(10f, 10f, 10f), false, new Vector3(0f, 5f, 0f));

		GameObject Crate = Make("Crate", World, new Vector3(-20f, 0f, 250f));
		Body(Crate, 50f, false);
		Crate.AddComponent<AudioSource>();
		GibHandler Gibs = Crate.AddComponent<GibHandler>();
		// The child model holds the crate's collider; Look reports the crate whole while this
		// child is active.
		Gibs.OriginalObject = Make("CrateModel", Crate.transform);
		Box(Gibs.OriginalObject, new Vector3(1.5f, 1.5f, 1.5f), false, new Vector3(0f, 0.75f, 0f));
		Gibs.Smoke = Make("Smoke", Crate.transform).AddComponent<ParticleSystem>();
		GameObject GibTemplate = Make("CrateGibs", Prefabs);
		GibPhysicsHandler Planks = GibTemplate.AddComponent<GibPhysicsHandler>();
		for (int p = 0; p < 4; p++)
		{
			// Four planks stacked 0.3 apart.
			Planks.Planks.Add(Make("Plank", GibTemplate.transform, new Vector3(0f, 0.3f * p, 0f)));
		}
		Gibs.GibTemplate = GibTemplate;
		Refs.Crate = Gibs;

		// GameHost's Look finds this particle system by the name "Explosion".
		Make("Explosion", World, new Vector3(-60f, 0f, 150f)).AddComponent<ParticleSystem>();
		Make("ExplosionTimer", World).AddComponent<ResetExplosion>();

		// A driven vehicle that keeps to its heading, with an upright sign on its roof.
		GameObject Driver = Make("HeadingCar", World, new Vector3(-80f, 0f, 0f));
		Body(Driver, 1200f, false);
		Driver.AddComponent<EVP.VehicleController>();
		Driver.AddComponent<EVP.CarInput>().Throttle = 0.3f;
		Refs.Heading = Driver.AddComponent<FollowHeading>();
		// With throttle 0.3 the car keeps driving; FollowHeading holds it at 90 degrees.
		Refs.Heading.heading = 90f;
		Refs.Upright = Make("RoofSign", Driver.transform, new Vector3(0f, 2f, 0f)).transform;
		Refs.Upright.gameObject.AddComponent<KeepUpright>();

		BuildTrucks(World, Vehicles);
	}

	// Six trucks; the first three carry a siren. Prices let a few deliveries buy the second.
	static void BuildTrucks(Transform World, VehicleManager Vehicles)
	{
		// Names and prices are index-aligned; the first truck costs nothing.
		string[] Names = { "Hauler", "Ranger", "Titan", "Nomad", "Atlas", "Goliath" };
		int[] Prices = { 0, 2000, 4500, 8000, 12000, 18000 };
		for (int i = 0; i < 6; i++)
		{
			GameObject Truck = Make(Names[i], World);
			// All trucks start inactive; Look reports a truck only while its container is active.
			Truck.SetActive(false);
			Truck.layer = LayerMask.NameToLayer("Bike");
			VehicleData Data = new VehicleData();
			Data.BikeName = Names[i];
			Data.MoneyNeedToBuy = Prices[i];
			Data.Container = Truck;
			Data.SelfRigidbody = Body(Truck, 1500f, false);
			Box(Truck, new Vector3(2.5f, 3f, 6f), false, new Vector3(0f, 1.5f, 0f));
			EVP.VehicleController Controller = Truck.AddComponent<EVP.VehicleController>();
			Truck.AddComponent<EVP.VehicleDamage>();
			EVP.VehicleAudio Audio = Truck.AddComponent<EVP.VehicleAudio>();
			Truck.AddComponent<EVP.VehicleTireEffects>();
			Truck.AddComponent<WaterCollisionHandler>();
			Truck.AddComponent<GasMotelCollisionHandler>();
			Truck.AddComponent<RoadCollisionHandler>();
			Data.CarScript = Truck.AddComponent<VehicleHandler>();
			Data.CarScript.MapSize = SceneBuilder.MapSize;
			GameObject Lights = Make("SirenLights", Truck.transform, new Vector3(0f, 3f, 0.5f));
			Data.Siren = Lights.AddComponent<SirenHandler>();
			// Only the first three trucks get siren sounds and lights; the others keep an empty
			// light list, so Look reports their siren lights off.
			if (i < 3)
			{
				Audio.StingerSiren = Sound(Truck.transform, "StingerSiren");
				Audio.WailSiren = Sound(Truck.transform, "WailSiren");
				Audio.YelpSiren = Sound(Truck.transform, "YelpSiren");
				for (int l = 0; l < 2; l++)
				{
					LensFlare Light = Make(l == 0 ? "RedLight" : "BlueLight", Lights.transform).AddComponent<LensFlare>();
					Light.enabled = false;
					Data.Siren.SirenLights.Add(Light);
					// Red starts at 0 and blue at 0.25, each lit 0.25 and waiting 0.25, so the two
					// lights alternate.
					Data.Siren.SirenTimingsStart.Add(l * 0.25f);
					Data.Siren.SirenTimingsEnd.Add(0.25f);
					Data.Siren.SirenTimingsWait.Add(0.25f);
				}
			}
			Data.Camera3rdPersonTransform = Make("Camera3rdPerson", Truck.transform, new Vector3(0f, 1.5f, 0f)).transform;
			Data.Camera1stPersonTransform = Make("Camera1stPerson", Truck.transform, new Vector3(0f, 2.4f, 1.8f)).transform;
			// Added in price order, matching the Truck1 to Truck6 labels.
			Vehicles.Vehicles.Add(Data);
		}
	}
}
