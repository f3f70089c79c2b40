/*
 * Runs the game's top-level flow as a single shared instance: startup, purchase results, pause,
 * mute, the back screen, control and handedness settings, level entry and level cleanup. Level
 * entry runs as a coroutine. It shows the loading screen, may wait for an interstitial ad, fills
 * traffic and spawns the active vehicle at the chosen spawn point, then switches the camera and
 * screen to in-game. CleanupLevel undoes that spawn state when leaving. Pausing stores the time
 * scale and mute state so unpausing can restore them, and opening the back screen stores the
 * paused state in the same way. Update polls the back, camera and trailer inputs each frame.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public partial class GameManager : MonoBehaviour
{
	#region Basic Setup
	/// <summary>
	/// Set in Awake to the first GameManager that wakes; a later one leaves it pointing at the
	/// first.
	/// </summary>
	public static GameManager Instance;
	public AudioMixer MainAudioMixer;
	/// <summary>
	/// Index into SpawnPositions used by the level-enter coroutine; SetNearestSpawnPosition picks
	/// it and CleanupLevel returns it to 0.
	/// </summary>
	public int CurrentSpawnPosition;
	public ControlMethods SelectedControlMethod;
	/// <summary>
	/// Saved by SetPausedState when pausing and written back to Time.timeScale on unpause.
	/// </summary>
	private float TimescaleBeforePause;
	/// <summary>
	/// Mute state at pause time, restored on unpause so a player who had muted stays muted.
	/// </summary>
	private bool MutedStateBeforePause;
	public GameObject ButtonControlsContainer;
	public GameObject TiltControlsContainer;
	public bool AlwaysAskControlSelection;
	public bool IsAndroidTVBuild;
	public bool IsPremiumBuild;
	public UIRoot NGUIUIRoot;
	public Camera NGUIUICamera;
	public GameObject MainMenuTrailers;
	/// <summary>
	/// Active state of the first toggle object as recorded in Awake; the touch and controller UI
	/// switches compare against it to tell which mode is shown.
	/// </summary>
	private bool TouchModeFirstObjRef;
	public UILabel HandedModeLabel;
	public UITweener BikeSelectFlash;
	public UITweener RespawnButtonFlash;
	public UITweener UnlinkTrailerButtonFlash;
	public UITweener RepairTrailerButtonFlash;
	public UITweener EngineFlash;
	public string MoreGamesURL = "https://play.google.com/store/apps/developer?id=Example+Studio";
	/// <summary>
	/// Seconds of summed frame time the level-enter coroutine waits for an interstitial that is
	/// still loading.
	/// </summary>
	public float MaxInterstitialWaitTime = 3.0f;
	public List<GameObject> MapObjects = new List<GameObject>();
	public List<Transform> SpawnPositions = new List<Transform>();
	public List<GameObject> ControllerInputToggleObjects = new List<GameObject>();
	/// <summary>
	/// Starts as right-handed; Start then overwrites it from saved settings through SetHandedMode.
	/// </summary>
	private bool IsRightHandedMode = true;
	public List<GameObject> RightHandedObjects = new List<GameObject>();
	public List<GameObject> LeftHandedObjects = new List<GameObject>();

	public bool IsPaused { get; set; }
	public bool IsMuted { get; set; }
	public bool InterstitialWanted { get; set; }
	/// <summary>
	/// Paused state captured when the back screen opens, so closing it returns to that state
	/// instead of always unpausing.
	/// </summary>
	public bool WasPausedBeforeBackscreen { get; set; }
	public bool IsBackscreenOpen { get; set; }
	public int ActiveMapID { get; set; }
	/// <summary>
	/// Grows by scaled frame time only while in game, so it stops while paused; reset to 0 just
	/// before the vehicle spawns.
	/// </summary>
	public float TimeSinceLevelEnter { get; set; }

	
	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.runInBackground = true;
		Application.targetFrameRate = 60;

		// The guard avoids indexing an empty list; with no toggle objects the reference stays
		// false.
		if (ControllerInputToggleObjects.Count > 0)
		{
			TouchModeFirstObjRef = ControllerInputToggleObjects[0].activeSelf;
		}
	}

	void OnEnable()
	{
		// Each subscription here is removed in OnDisable, so purchase callbacks reach this object
		// only while it is enabled.
		GoogleIABAgent.OnPurchaseCompleted += OnPurchaseCompleted;
		GoogleIABAgent.OnPurchaseFailed += OnPurchaseFailed;
		GoogleIABAgent.OnPurchaseCancelled += OnPurchaseCancelled;
	}

	void OnDisable()
	{
		GoogleIABAgent.OnPurchaseCompleted -= OnPurchaseCompleted;
		GoogleIABAgent.OnPurchaseFailed -= OnPurchaseFailed;
		GoogleIABAgent.OnPurchaseCancelled -= OnPurchaseCancelled;
	}

	public void OnPurchaseCompleted(GoogleIABReceipt Receipt)
	{
		IABInventory PurchasedItem = IAB_Manager.Instance.GetItem(Receipt.sku);

		// Only the "premium" SKU is handled; any other SKU that completes is reported as charged
		// but unknown.
		switch (Receipt.sku)
		{
			case "premium":
				MessagePopupManager.Instance.ShowMessage("Successfully Upgraded to Pro!", "Thanks for your purchase! Ads and fuel are now disabled!");
				// Ads are turned off before the purchase flag is saved, and UnlockPremFeatures
				// then refreshes the premium-dependent UI.
				DisableAds();
				SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything = true;
				Instance.UnlockPremFeatures();
				SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
				GoogleAnalytics.Instance.LogEvent("Purchases", "Success", Receipt.sku, 0);
				break;

			default:
				MessagePopupManager.Instance.ShowMessage("Invalid Purchase!", "Something went wrong and the item you purchased does not exist! Please request a refund via Google Play!");
				GoogleAnalytics.Instance.LogEvent("Purchases", "Error (user was charged)", Receipt.sku, 0);
				break;
		}
	}

	/// <summary>
	/// Hides and destroys the banner, cancels and destroys the interstitial, then turns the ad
	/// manager off; called on purchase, on startup for paid or TV builds, and from
	/// UnlockPremFeatures.
	/// </summary>
	public void DisableAds()
	{
		AdMob_Manager.Instance.HideBanner(false);
		AdMob_Manager.Instance.DestroyBanner();
		AdMob_Manager.Instance.CancelInterstitial();
		AdMob_Manager.Instance.DestroyInterstitial();
		AdMob_Manager.Instance.EnableAdMob = false;
	}

	/// <summary>
	/// The store's error text goes both to the player and into the analytics label.
	/// </summary>
	public void OnPurchaseFailed(string ProductId, string Error)
	{
		MessagePopupManager.Instance.ShowMessage("Purchase Failed!", Error);
		GoogleAnalytics.Instance.LogEvent("Purchases", "Error (not charged)", Error, 0);
	}

	public void OnPurchaseCancelled(string ProductId)
	{
		MessagePopupManager.Instance.ShowMessage("Purchase Cancelled!", "You cancelled the purchase!");
		GoogleAnalytics.Instance.LogEvent("Purchases", "Cancelled", ProductId, 0);
	}

	void Start()
	{
		// Shows the menu first, then applies the saved control and handedness settings so their UI
		// matches the save before play.
		ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Menu, true);
		SetControlMethod(SaveDataManager.Instance.PlayerSettings.ControlMethod);
		// Passes true as IsUserAction, so the loaded handedness is also written back to the
		// settings save.
		SetHandedMode(SaveDataManager.Instance.PlayerSettings.IsRightHanded, true);

		OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID").HandleNotificationOpened(HandleNotificationOpened).HandleNotificationReceived(HandleNotificationReceived).EndInit();
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.None;

		// Because the purchase flag is persisted, ads are disabled on every start for anyone who
		// has bought anything, as well as for TV and premium builds.
		if (SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything || IsAndroidTVBuild || IsPremiumBuild)
		{
			DisableAds();
		}
	}

    private void HandleNotificationOpened(OSNotificationOpenedResult Result)
    {
        // Analytics may not exist yet when a notification arrives, so it is checked before the
        // title is logged.
        if (GoogleAnalytics.Instance != null)
            GoogleAnalytics.Instance.LogEvent("Notification Events", "Opened Notification", Result.notification.payload.title, 0);
    }

    private void HandleNotificationReceived(OSNotification Notification)
    {
        if (GoogleAnalytics.Instance != null)
            GoogleAnalytics.Instance.LogEvent("Notification Events", "Received Notification", Notification.payload.title, 0);
    }

    public void SetControlMethod(ControlMethods InMethod)
	{
		SelectedControlMethod = InMethod;

		// With a controller active the on-screen containers are left as they are and only the
		// setting is stored.
		if (!InputManager.Instance.IsControllerActive)
		{
			switch (SelectedControlMethod)
			{
				// An unknown value falls through to the joystick layout.
				default:
				case ControlMethods.Joystick:
					ButtonControlsContainer.SetActive(true);
					TiltControlsContainer.SetActive(false);
					break;

				case ControlMethods.Tilt:
					ButtonControlsContainer.SetActive(false);
					TiltControlsContainer.SetActive(true);
					break;
			}
		}

		// The control select screen is hidden on every call, so choosing a method from it also
		// closes it.
		ScreenManager.Instance.HideScreen(ScreenManager.ScreenType.ControlSelect);
	}

	public void ToggleHandedMode()
	{
		SetHandedMode(!IsRightHandedMode);
	}

	/// <summary>
	/// Shows right-handed objects and hides left-handed ones, or the reverse; the label names the
	/// mode the button switches to, e.g. right-handed gives "Switch to left handed mode".
	/// </summary>
	public void SetHandedMode(bool WantRightHandedMode, bool IsUserAction = true)
	{
		IsRightHandedMode = WantRightHandedMode;
		
		foreach (GameObject HandedObject in RightHandedObjects)
		{
			HandedObject.SetActive(IsRightHandedMode);
		}

		foreach (GameObject HandedObject in LeftHandedObjects)
		{
			HandedObject.SetActive(!IsRightHandedMode);
		}
		
		HandedModeLabel.text = "Switch to " + (IsRightHandedMode ? "left" : "right") + " handed mode";

		// Only user actions persist the choice to the settings save.
		if (IsUserAction)
		{
			SaveDataManager.Instance.PlayerSettings.IsRightHanded = WantRightHandedMode;
			SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Settings);
		}
	}

	void Update()
	{
		if (ScreenManager.Instance.IsIngame())
		{
			TimeSinceLevelEnter += Time.deltaTime;
		}

		// Back on an unpaused game opens the pause screen; back anywhere else, including the pause
		// screen, toggles the back screen.
		if (InputManager.Instance.GetBackscreenKey())
		{
			JarLoader.DoHapticFeedback(1);

			if (ScreenManager.Instance.IsIngame() && !IsPaused)
			{
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Pause, true);
				SetPausedState(true);
			}
			else
			{
				ToggleBackscreen();
			}
		}

		if (InputManager.Instance.IsControllerActive)
		{
			if (ScreenManager.Instance.IsIngame())
			{
				if (InputManager.Instance.GetTopButton())
				{
					// With a controller in game, the top button cycles the camera angle.
					CameraManager.Instance.NextCameraAngle();
				}

				if (InputManager.Instance.GetRightButton())
				{
				}

				// The right bumper repairs a broken trailer by reattaching it and respawning its
				// cargo, and otherwise detaches it.
				if (InputManager.Instance.GetRightBumperButton())
				{
					TrailerController Trailer = VehicleManager.Instance.GetActiveVehicle().TrailerControl;
					if (Trailer != null)
					{
						if (Trailer.IsTrailerBroken)
						{
							Instance.SetIngameRepairTrailerButtonFlashState(false);
							VehicleManager.Instance.ResetTrailer(true, null);
							VehicleManager.Instance.RespawnTrailerItems(null);
							IngameMessageManager.Instance.ShowMessage("Trailer attached & cargo spawned!", 2.0f, 0.1f, true);
						}
						else
						{
							// As the unlink button: a running mission ends with its trailer.
							if (MissionManager.Instance.CurrentMission != null)
							{
								MissionManager.Instance.AbortMission(true);
							}
							else
							{
								VehicleManager.Instance.UnlinkTrailer();
							}
							IngameMessageManager.Instance.ShowMessage("Trailer detached!", 2.0f, 0.1f, true);
						}
					}
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Hides every map and then shows only MapObjects[MapID]; an ID outside the list throws after
	/// all maps are already hidden. Traffic lanes follow the same map when that manager exists.
	/// </summary>
	public void SetMap(int MapID)
	{
		ActiveMapID = MapID;

		foreach(GameObject MapObject in MapObjects)
		{
			MapObject.SetActive(false);
		}

		MapObjects[MapID].SetActive(true);

		if (TrafficLaneManager.Instance != null)
		{
			TrafficLaneManager.Instance.SetActiveMap(MapID);
		}
	}

	public void EnterGame()
	{
		// Level entry spans many frames, so it runs as a coroutine owned by this component.
		StartCoroutine(LevelEnterCoroutine());
	}

	#region Google Analytics
	public int AnalyticsTotalRefuels { get; set; }
	public int AnalyticsTotalInterstitialImpressions { get; set; }
	public int AnalyticsTotalBannerImpressions { get; set; }

	/// <summary>
	/// Sends five session-end events; all share the refuel count as the action text and differ only
	/// in the label.
	/// </summary>
	void OnApplicationQuit()
	{
		GoogleAnalytics.Instance.LogEvent("Session Exit Stats", AnalyticsTotalRefuels + " Refuels", AnalyticsTotalInterstitialImpressions + " Interstitial Impressions", 0);
		GoogleAnalytics.Instance.LogEvent("Session Exit Stats", AnalyticsTotalRefuels + " Refuels", AnalyticsTotalBannerImpressions + " Banner Impressions", 0);
		GoogleAnalytics.Instance.LogEvent("Session Exit Stats", AnalyticsTotalRefuels + " Refuels", VehicleManager.Instance.TotalDriveDistanceSession + " Miles Driven (Session)", 0);
		GoogleAnalytics.Instance.LogEvent("Session Exit Stats", AnalyticsTotalRefuels + " Refuels", VehicleManager.Instance.TotalDriveDistance + " Miles Driven (Total)", 0);
		GoogleAnalytics.Instance.LogEvent("Session Exit Stats", AnalyticsTotalRefuels + " Refuels", VehicleManager.Instance.Money + " Money Get (Total)", 0);
	}
	#endregion

	private IEnumerator LevelEnterCoroutine()
	{
		// Vehicles are hidden and the loading screen shown before any waiting, so nothing from the
		// menu stays visible during the load.
		VehicleManager.Instance.HideAllVehicles();

		ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Loading);

		// WaitForSecondsRealtime counts unscaled time, so this delay holds even when the time
		// scale is 0.
		yield return new WaitForSecondsRealtime(0.5f);

		#region Interstitial

		// An ad is only requested when an interstitial was asked for and the build is neither TV
		// nor premium.
		if (InterstitialWanted && !IsAndroidTVBuild && !IsPremiumBuild)
		{
			AdMob_Manager.Instance.LoadInterstitial(true);

			float TotalWaitTime = 0.0f;

			// Polls each frame while the ad is still loading and not ready, stopping once summed
			// frame time passes MaxInterstitialWaitTime; at 60 frames per second and 3 seconds
			// that is roughly 180 frames.
			while(!AdMob_Manager.Instance.IntIsReady && AdMob_Manager.Instance.IntIsLoading && TotalWaitTime <= MaxInterstitialWaitTime)
			{
				TotalWaitTime += Time.deltaTime;
				yield return null;
			}

			// Goes on to the fuel step when the ad is ready, no longer wanted visible or no longer
			// loading; a timeout with the ad still loading skips it.
			if (AdMob_Manager.Instance.IntIsReady == true || !AdMob_Manager.Instance.IntWantedVisible || !AdMob_Manager.Instance.IntIsLoading)
			{
				yield return new WaitForEndOfFrame();
				yield return new WaitForSecondsRealtime(0.5f);
				FuelManager.Instance.SetMinFuel();
			}
		}
		else
		{
			yield return new WaitForSecondsRealtime(0.5f);
		}

		// Any pending interstitial is cancelled on every path, and the vehicle manager's
		// interstitial timer restarts.
		AdMob_Manager.Instance.CancelInterstitial();
		VehicleManager.Instance.ResetTimeFromLastInterstial();

		#endregion

		// Lets ten frames finish rendering before traffic is spawned.
		for (int i = 0; i < 10; i++)
		{
			yield return new WaitForEndOfFrame();
		}

        #region Spawn AI

        // Maps 0 and 1 both spawn traffic within one frame until 135 AI vehicles exist; any other
        // map ID spawns none.
        if (TrafficLaneManager.Instance != null)
        {
            switch (ActiveMapID)
            {
                case 0:
                    while (TrafficLaneManager.Instance.TotalAIVehicles < 135)
                    {
                        TrafficLaneManager.Instance.SpawnRandomTrafficVehicle();
                    }
                    break;

                case 1:
                    while (TrafficLaneManager.Instance.TotalAIVehicles < 135)
                    {
                        TrafficLaneManager.Instance.SpawnRandomTrafficVehicle();
                    }
                    break;
            }
        }

        #endregion
		
		yield return new WaitForEndOfFrame();

		// Reset right before spawning so the in-game timer counts from the vehicle's arrival.
		TimeSinceLevelEnter = 0.0f;
		
		VehicleData Vehicle = VehicleManager.Instance.GetActiveVehicle();
		// Spawns at the stored spawn index, which is 0 after CleanupLevel unless
		// SetNearestSpawnPosition chose another.
		VehicleManager.Instance.SpawnVehicle(Vehicle, SpawnPositions[CurrentSpawnPosition].position, SpawnPositions[CurrentSpawnPosition].rotation);
		VehicleManager.Instance.SaveDriveDistance();
		VehicleManager.Instance.SaveMoney();


		// Missions and minimap markers are set up only after the vehicle exists.
		MissionManager.Instance.GenerateMissions();
		MissionManager.Instance.ShowDepotPoints(true);
		MissionManager.Instance.ShowOtherMinimapPoints(true);

		MainMenuTrailers.SetActive(false);
		
		IngameMessageManager.Instance.ShowMessage("Hitch the trailer in truck depot (truck icon on minimap) to start delivery!", 3.0f, 0.5f);

		AccelerometerManager.Instance.SetCalibrationAngle();
		
		yield return new WaitForEndOfFrame();

		// The camera mode switches before the in-game screen is set; the angle is then reapplied
		// and the camera starts at the spawned vehicle's third-person transform.
		CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Ingame);

		ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);

		CameraManager.Instance.SetCameraAngle(CameraManager.Instance.CameraAngle, false);
		CameraManager.Instance.SetInitialCamera(Vehicle.Camera3rdPersonTransform);

		// With AlwaysAskControlSelection the control screen appears on every level entry unless a
		// controller is active; otherwise it appears only until the player has chosen controls
		// once.
		if (AlwaysAskControlSelection)
		{	
			if (!InputManager.Instance.IsControllerActive)
			{
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ControlSelect);
			}
		}
		else
		{
			if (!SaveDataManager.Instance.PlayerAnalytics.HasSelectedControls)
			{
				ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.ControlSelect);
			}
		}
	}

	public bool HasBeenStuck { get; set; }
	public bool HasTrailerBeenBroke { get; set; }


	#region UI Button Flashing
	/// <summary>
	/// Flashing plays the tween forward; stopping resets it, disables it and sets the widget back
	/// to white so it is not left at a mid-flash colour. The four methods below follow the same
	/// pattern for their own buttons.
	/// </summary>
	public void SetIngameBikeSelectFlashState(bool IsFlashing)
	{
		if (IsFlashing)
		{
			BikeSelectFlash.PlayForward();
		}
		else
		{
			BikeSelectFlash.ResetToBeginning();
			BikeSelectFlash.enabled = false;
			BikeSelectFlash.GetComponent<UIWidget>().color = Color.white;
		}
	}

	public void SetIngameEngineFlashState(bool IsFlashing)
	{
		if (IsFlashing)
		{
			EngineFlash.PlayForward();
		}
		else
		{
			EngineFlash.ResetToBeginning();
			EngineFlash.enabled = false;
			EngineFlash.GetComponent<UIWidget>().color = Color.white;
		}
	}

	public void SetIngameRespawnButtonFlashState(bool IsFlashing)
	{
		if (IsFlashing)
		{
			RespawnButtonFlash.PlayForward();
		}
		else
		{
			RespawnButtonFlash.ResetToBeginning();
			RespawnButtonFlash.enabled = false;
			RespawnButtonFlash.GetComponent<UIWidget>().color = Color.white;
		}
	}

	public void SetIngameUnlinkTrailerButtonFlashState(bool IsFlashing)
	{
		if (IsFlashing)
		{
			UnlinkTrailerButtonFlash.PlayForward();
		}
		else
		{
			UnlinkTrailerButtonFlash.ResetToBeginning();
			UnlinkTrailerButtonFlash.enabled = false;
			UnlinkTrailerButtonFlash.GetComponent<UIWidget>().color = Color.white;
		}
	}

	public void SetIngameRepairTrailerButtonFlashState(bool IsFlashing)
	{
		if (IsFlashing)
		{
			RepairTrailerButtonFlash.PlayForward();
		}
		else
		{
			RepairTrailerButtonFlash.ResetToBeginning();
			RepairTrailerButtonFlash.enabled = false;
			RepairTrailerButtonFlash.GetComponent<UIWidget>().color = Color.white;
		}
	}
	#endregion

	/// <summary>
	/// Unpauses first, which restores Time.timeScale and audio before the level's objects are
	/// reset.
	/// </summary>
	public void CleanupLevel()
	{
		SetPausedState(false);

		CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Menu);
        MissionManager.Instance.AbortMission(false);

		// Resets every vehicle, not only the active one: trailer motion is stopped and its
		// container hidden, trailer references are cleared, the body's velocities and drag are
		// zeroed, its car script is reset, its joint is destroyed and its container is hidden.
		for (int i = 0; i < VehicleManager.Instance.Vehicles.Count; i++)
		{
			Rigidbody CurrentVehicleRigidBody = VehicleManager.Instance.Vehicles[i].SelfRigidbody;
			GameObject TrailerContainer = VehicleManager.Instance.Vehicles[i].TrailerContainer;

			if (TrailerContainer != null)
			{
				TrailerController Trailer = VehicleManager.Instance.Vehicles[i].TrailerControl;
				if (Trailer != null)
				{
					Rigidbody TrailerRigidbody = Trailer.SelfRigidbody;
					if (TrailerRigidbody != null)
					{
						TrailerRigidbody.velocity = Vector3.zero;
						TrailerRigidbody.angularVelocity = Vector3.zero;
					}
				}

				TrailerContainer.SetActive(false);
			}
			

			// References are cleared even when no trailer container was set.
			VehicleManager.Instance.Vehicles[i].TrailerContainer = null;
			VehicleManager.Instance.Vehicles[i].TrailerControl = null;
            CurrentVehicleRigidBody.velocity = Vector3.zero;
            CurrentVehicleRigidBody.angularVelocity = Vector3.zero;
            CurrentVehicleRigidBody.drag = 0.0f;

            if (VehicleManager.Instance.Vehicles[i].CarScript != null)
			{
				VehicleManager.Instance.Vehicles[i].CarScript.ResetVehicle();
			}

			VehicleManager.Instance.DestroyJoint(VehicleManager.Instance.Vehicles[i]);
			VehicleManager.Instance.Vehicles[i].Container.SetActive(false);
		}


		// The traffic, joystick and input managers may be absent, so each is checked before use.
		if (TrafficLaneManager.Instance != null)
		{
			TrafficLaneManager.Instance.DespawnAllTraffic();
		}

		if (Joystick_NGUI.Instance != null)
		{
			Joystick_NGUI.Instance.ResetPosition();
		}
		
		if (InputManager.Instance != null)
		{
			// Zeroing the touch axes keeps input that was held when the level ended from carrying
			// into the next one.
			InputManager.Instance.SetAxis("Vertical_TouchInput", 0.0f);
			InputManager.Instance.SetAxis("Lean_TouchInput", 0.0f);
			InputManager.Instance.SetAxis("Horizontal_TouchInput", 0.0f);
			InputManager.Instance.SetAxis("Acceleration", 0.0f);
		}

		// The next level entry starts from the first spawn point.
		Instance.CurrentSpawnPosition = 0;

		MissionManager.Instance.ShowDepotPoints(false);
		MissionManager.Instance.HideFinishPoints();
		MissionManager.Instance.ClearAllTrailers();

	}

	/// <summary>
	/// Runs on both gaining and losing focus, since IsFocused is not read, and clears the joystick
	/// and touch axes so no input stays held.
	/// </summary>
	void OnApplicationFocus(bool IsFocused)
	{
		if (Joystick_NGUI.Instance != null)
		{
			Joystick_NGUI.Instance.ResetPosition();
		}

		if (InputManager.Instance != null)
		{
			InputManager.Instance.SetAxis("Vertical_TouchInput", 0.0f);
			InputManager.Instance.SetAxis("Lean_TouchInput", 0.0f);
			InputManager.Instance.SetAxis("Horizontal_TouchInput", 0.0f);
			InputManager.Instance.SetAxis("Acceleration", 0.0f);
		}
	}

	public void CarDestroyed()
	{
        MissionManager.Instance.AbortMission(false);
        VehicleManager.Instance.FlipVehicle();
    }

	/// <summary>
	/// Shifts the active vehicle, its trailer and the camera by one offset while keeping their
	/// motion.
	/// </summary>
	public void SeamlessTeleport(Vector3 MovementAmount)
	{
		VehicleData Vehicle = VehicleManager.Instance.GetActiveVehicle();
		if (Vehicle.CarScript != null)
		{
			Vector3 CarVelocity = Vehicle.CarScript.SelfRigidbody.velocity;
			Vector3 CarVelocityAngular = Vehicle.CarScript.SelfRigidbody.angularVelocity;
			
			bool HasTrailer = Vehicle.TrailerControl != null;
			Vector3 TrailerVelocity = HasTrailer ? Vehicle.TrailerControl.SelfRigidbody.velocity : Vector3.zero;
			Vector3 TrailerVelocityAngular = HasTrailer ? Vehicle.TrailerControl.SelfRigidbody.angularVelocity : Vector3.zero;

			//Bit jank but this frame is being destroyed and overwritten fully within 1 frame. Hiding artifacts be like...!
			Vehicle.CarScript.SelfRigidbody.isKinematic = true;
			if (HasTrailer) Vehicle.TrailerControl.SelfRigidbody.isKinematic = true;

			Vector3 TargetPosition = Vehicle.CarScript.transform.position + MovementAmount;

			//Raycast in new position to find a hit, and put the vehicle on the ground (prevents flipping)

			RaycastHit hit;
			// On a hit, MovementAmount is recomputed so the trailer and camera move by the same
			// snapped offset as the car; e.g. a car at y 5 moved by (100, 0, 0) onto ground at y 2
			// gets the offset (100, -3, 0).
			if (Physics.Raycast(TargetPosition + Vector3.up * 10, Vector3.down, out hit))
			{
				TargetPosition = hit.point;

				MovementAmount = TargetPosition - Vehicle.CarScript.transform.position; 
			}


			// The position is set while the body is kinematic, then physics is turned back on and
			// the saved velocities are reapplied, so the move does not change speed.
			Vehicle.CarScript.SelfRigidbody.position = TargetPosition; 
			Vehicle.CarScript.SelfRigidbody.isKinematic = false;
			Vehicle.CarScript.SelfRigidbody.velocity = CarVelocity;
			Vehicle.CarScript.SelfRigidbody.angularVelocity = CarVelocityAngular;


			if (HasTrailer)
			{
				Vehicle.TrailerControl.SelfRigidbody.position += MovementAmount;
				Vehicle.TrailerControl.SelfRigidbody.isKinematic = false;
				Vehicle.TrailerControl.SelfRigidbody.velocity = TrailerVelocity;
				Vehicle.TrailerControl.SelfRigidbody.angularVelocity = TrailerVelocityAngular;
			}
		}

		// The camera moves even without a car script, using the offset as passed in.
		CameraManager.Instance.SeamlessTeleport(MovementAmount);
	}

	internal void SetNearestSpawnPosition()
	{
		// Picks the spawn point closest to the vehicle container by local position; the strict
		// comparison keeps the earlier index on ties, and an empty list leaves 0.
		int NearestSpawn = 0;
		float DistanceToNearestSpawn = Mathf.Infinity;

		Vector3 VehiclePosition = VehicleManager.Instance.GetActiveVehicle().Container.transform.localPosition;
		
		Debug.Log(VehicleManager.Instance.GetActiveVehicle().Container.name);
		Debug.Log(VehiclePosition.x + " " + VehiclePosition.y + " " + VehiclePosition.z);

		for (int i = 0; i < SpawnPositions.Count; i++)
		{
            float Distance = Vector3.Distance(VehiclePosition, SpawnPositions[i].localPosition);
			if (Distance < DistanceToNearestSpawn)
			{
				NearestSpawn = i;
				DistanceToNearestSpawn = Distance;
			}
		}

		CurrentSpawnPosition = NearestSpawn;
	}

	public void ToggleBackscreen()
	{
		SetBackscreenState(!IsBackscreenOpen);
	}

	public void SetBackscreenState(bool BackscreenState)
	{
		if (IsBackscreenOpen == BackscreenState) //Dont wanna turn it on if its already on.
		{
			return;
		}

		IsBackscreenOpen = BackscreenState;

		if (IsBackscreenOpen)
		{
			// Stores whether the game was already paused, so closing the back screen that was
			// opened from the pause screen leaves the game paused.
			WasPausedBeforeBackscreen = IsPaused;
			SetPausedState(true);
			IAS_Manager.RefreshBanners();
			ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Backscreen, false);
		}
		else
		{
			SetPausedState(WasPausedBeforeBackscreen);
			IAS_Manager.RefreshBanners();
			ScreenManager.Instance.HideScreen(ScreenManager.ScreenType.Backscreen);
		}

	}

	public void SetTouchUIMode()
	{
		if (ControllerInputToggleObjects.Count > 0)
		{
			// Acts only when element 2's active state differs from the reference recorded in
			// Awake; it then shows all toggle objects and reapplies the saved control method to
			// pick joystick or tilt.
			if (ControllerInputToggleObjects[2].activeSelf != TouchModeFirstObjRef)
			{
				foreach (GameObject ToggleObject in ControllerInputToggleObjects)
				{
					ToggleObject.SetActive(true);
				}

				SetControlMethod(SaveDataManager.Instance.PlayerSettings.ControlMethod);
			}
		}
	}

	public void SetControllerUIMode()
	{
		if (ControllerInputToggleObjects.Count > 0)
		{
			// Hides all toggle objects only when element 2 still matches the recorded touch-mode
			// state.
			if (ControllerInputToggleObjects[2].activeSelf == TouchModeFirstObjRef)
			{
				foreach (GameObject ToggleObject in ControllerInputToggleObjects)
				{
					ToggleObject.SetActive(false);
				}
			}
		}
	}

	public void TogglePausedState()
	{
		SetPausedState(!IsPaused);
	}

	public void SetPausedState(bool PauseState)
	{
		// Same-state calls return early, so a second pause cannot overwrite the saved time scale
		// with 0.
		if (IsPaused == PauseState)
		{
			return;
		}

		IsPaused = PauseState;

		if (PauseState)
		{
			MutedStateBeforePause = IsMuted;
			TimescaleBeforePause = Time.timeScale;
			SetMutedState(true);
			Time.timeScale = 0.0f;
		}
		else
		{
			SetMutedState(MutedStateBeforePause);
			Time.timeScale = TimescaleBeforePause;
		}
	}

	public void SetMutedState(bool MutedState)
	{
		if (IsMuted == MutedState)
		{
			return;
		}

		IsMuted = MutedState;
		// -80 dB is the mixer's lowest level and 0 dB leaves the volume unchanged; the mixer must
		// expose a MasterVolume parameter.
		MainAudioMixer.SetFloat("MasterVolume", (MutedState) ? -80.0f : 0.0f);
	}

	public void OpenMoreGamesLink()
	{
		Application.OpenURL(MoreGamesURL);
	}

	public void OpenRateLink()
	{
		// Builds the store page address from this app's package identifier.
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
	}
}
