/*
 * Positions a Unity camera each physics step to follow a rigidbody using one of five angle
 * presets, and switches between menu and in-game modes. The camera shows an underwater overlay
 * while the main camera is in water, and keeps the skybox centred on it. SetCameraAngle loads
 * per-angle presets and saves the choice. FixedUpdate then either calls UpdateIngameCam or snaps
 * to the vehicle's first-person transform. UpdateIngameCam carries state between steps in the
 * Last* fields and LookChangePercent, so teleports and forced headings must go through
 * SeamlessTeleport and the override methods. Update logs one analytics event per minute of in-game
 * time.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance;
    public Camera MainCamera;
    public Camera SkyboxCamera;
    public UnityEngine.Camera UICamera;
    public GameObject UnderwaterUIOverlay;
    /// <summary>
    /// Angle preset index, kept in 0 to 4 by SetCameraAngle: 1 is first person, 2 is side view, and
    /// 0, 3 and 4 follow behind the heading.
    /// </summary>
    public int CameraAngle;
    private float LastTargetAngle;
    private bool UnderwaterEffectActive;
    private bool IsHalfFOVMode;
    private Rigidbody ActiveFollowTarget;
    public Transform SkyboxTransform;
    private Vector3 VelocityOverride;
    private bool UseVelocityOverride;
    private bool HasBeenTeleported;
    /// <summary>
    /// Extra pitch state for UpdateIngameCam, clamped to the range -1 to 0.3; it raises the camera
    /// by up to 3 times its value and tilts it by 10 times its value in degrees.
    /// </summary>
    private float LookChangePercent;
    /// <summary>
    /// Target position (plus offset) from the previous UpdateIngameCam call; velocity is derived
    /// from the change since then.
    /// </summary>
    private Vector3 LastPosition = Vector3.zero;
    private Vector3 LastVelocity = Vector3.zero;
    private float LastWantedHeightAdjustment;
    private float LastFPDistance;
    /// <summary>
    /// Base field of view before half mode is applied; UpdateFOV derives the real value from it.
    /// </summary>
    private float ActiveFOVFull = 60;
    private bool HasCameraAngleBeenChangedThisSession;
    private float TimeSinceLastCameraAnalyticsLog;
    public WaterDetectionHandler MainCameraWaterDetectionHandler { get; set; }
    public CameraManager.CameraMode CurrentCameraMode { get; set; }

    private void Awake()
    {
        // The first instance to wake keeps the static slot; later instances leave it unchanged.
        Instance     = (Instance == null) ? this : Instance;
        // The main camera must carry a WaterDetectionHandler, because FixedUpdate reads IsInWater
        // every step.
        MainCameraWaterDetectionHandler = MainCamera.GetComponent<WaterDetectionHandler>();

        SetCameraMode(CameraMode.Menu);
    }

    private void Start()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundList.MenuMusic, 1, 1, true);
        }

        // Restores the angle saved by SetCameraAngle. It is assigned directly, so the per-angle
        // presets are only applied when SetCameraAngle next runs.
        if(PlayerPrefs.HasKey("CameraAngle"))
        {
            CameraAngle = PlayerPrefs.GetInt("CameraAngle");
        }
    }

    public void SetCameraFarViewDistance(float WantedDistance)
    {
        MainCamera.farClipPlane = WantedDistance;
    }

    public void SetSkyboxScale(Vector3 WantedScale)
    {
        SkyboxTransform.localScale = WantedScale;
    }

    /// <summary>
    /// Stores the requested value as the base FOV, then lets UpdateFOV recompute the camera's field
    /// of view with the current half mode.
    /// </summary>
    public void SetCameraFOV(float Amount)
    {
        ActiveFOVFull =  Amount;
        MainCamera.fieldOfView = Amount;

        UpdateFOV(IsHalfFOVMode);
    }

    /// <summary>
    /// Only the part of the FOV that differs from 60 is scaled. For example, a base of 90 in half
    /// mode gives 60 + 30 × 0.5 = 75, and a base of 50 gives 55.
    /// </summary>
    public void UpdateFOV(bool UseHalfed)
    {
        float DifferenceToOver60 = ActiveFOVFull - 60;

        IsHalfFOVMode            = UseHalfed;
        MainCamera.fieldOfView   = 60 + (DifferenceToOver60 * (UseHalfed ? 0.5f : 1));
    }

    public void SetCameraMode(CameraMode RequestedMode)
    {
        CurrentCameraMode                 = RequestedMode;
        MainCamera.nearClipPlane          = 0.5f;

        // This order clears half mode first, so the following SetCameraFOV(60) leaves the camera
        // at exactly 60 on every mode change.
        UpdateFOV(false);
        SetCameraFOV(60);

        switch (RequestedMode)
        {
            // Cutscene has no case here, so the menu music keeps whatever state it had.
            case CameraMode.Menu:
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.UnPauseSound(SoundManager.SoundList.MenuMusic);
                }
                break;
            case CameraMode.Ingame:
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PauseSound(SoundManager.SoundList.MenuMusic);
                }
                break;
        }
    }

    private void Update()
    {
        if (ScreenManager.Instance.IsIngame() == false)
        {
            return;
        }

        // Uses scaled time, so paused or slowed play accumulates more slowly toward the one-minute
        // log.
        TimeSinceLastCameraAnalyticsLog += Time.deltaTime;

        if(TimeSinceLastCameraAnalyticsLog >= 60)
        {
            TimeSinceLastCameraAnalyticsLog = 0;

            // Each event counts one minute spent in the current angle. The label records whether
            // the player changed angle through NextCameraAngle this session.
            if(HasCameraAngleBeenChangedThisSession)
            {
                GoogleAnalytics.Instance.LogEvent("Camera Stats", "Time in mode (Changed this session)", "Camera angle " + CameraAngle.ToString(), 1);
            }
            else
            {
                GoogleAnalytics.Instance.LogEvent("Camera Stats", "Time in mode (Unchanged this session)", "Camera angle " + CameraAngle.ToString(), 1);
            }
        }
    }

    /// <summary>
    /// The in-game modes need a follow target set through SetFollowTarget first, because
    /// UpdateIngameCam reads its position. Outside Ingame mode no positioning happens, but the
    /// water check and skybox follow still run.
    /// </summary>
    void FixedUpdate()
    {
        switch (CurrentCameraMode)
        {
            case CameraMode.Ingame:
                switch (CameraAngle)
                {
                    case 0:
                        UpdateIngameCam(MainCamera.transform, ActiveFollowTarget, Vector3.zero);
                        break;
                    case 2:
                        UpdateIngameCam(MainCamera.transform, ActiveFollowTarget, Vector3.zero);
                        break;
                    case 3:
                        UpdateIngameCam(MainCamera.transform, ActiveFollowTarget, Vector3.zero);
                        break;
                    case 4:
                        // Angle 4 passes the fixed step time as the blend factor, so the camera
                        // trails its target smoothly. The other angles use the default of 1 and
                        // snap to it.
                        UpdateIngameCam(MainCamera.transform, ActiveFollowTarget, Vector3.zero, Time.deltaTime);
                        break;

                    case 1:
                        // First person copies the vehicle's camera point exactly but eases the
                        // rotation at 8 × delta per step.
                        MainCamera.transform.position = VehicleManager.Instance.GetActiveVehicle().Camera1stPersonTransform.position;
                        MainCamera.transform.rotation = Quaternion.Lerp(MainCamera.transform.rotation, VehicleManager.Instance.GetActiveVehicle().Camera1stPersonTransform.rotation, 8f * Time.deltaTime);
                        break;
                }

                break;
        }

        if (MainCameraWaterDetectionHandler.IsInWater)
        {
            SetUnderwaterEffects(true);
        }
        else
        {
            SetUnderwaterEffects(false);
        }

        // Keeping the skybox centred on the camera keeps the camera at its centre wherever it
        // moves.
        SkyboxTransform.position = MainCamera.transform.position;
    }

    public void SetUnderwaterEffects(bool Active)
    {
        // The overlay is toggled only when the state changes, not on every physics step.
        if(UnderwaterEffectActive != Active)
        {
            UnderwaterUIOverlay.SetActive(Active);
            UnderwaterEffectActive = Active;
        }
    }
    /// <summary>
    /// Shifting LastPosition by the same offset as the camera stops the jump from appearing as a
    /// huge velocity. The flag makes UpdateIngameCam wait until the target is within 50 units of
    /// LastPosition.
    /// </summary>
    public void SeamlessTeleport(Vector3 Movement)
    {
        LastPosition                 += Movement;
        MainCamera.transform.position += Movement;
        HasBeenTeleported             = true;
    }

    /// <summary>
    /// Seeds the heading from the vehicle's forward direction so the camera starts behind it before
    /// it moves. The override stays on until DisableOverrideVelocity is called.
    /// </summary>
    public void SetInitialCamera(Transform VehicleTransform)
    {
        EnableOverrideVelocity(VehicleTransform.forward);
    }

    public void EnableOverrideVelocity(Vector3 WantedVelocity)
    {
        UseVelocityOverride     = true;
        VelocityOverride        = WantedVelocity;
    }

    public void DisableOverrideVelocity()
    {
        UseVelocityOverride = false;
    }

    public void UpdateIngameCam(Transform self, Rigidbody target, Vector3 targetOffset, float LerpValue = 1.0f)
    {
        Vector3 CalculatedVelocity = Vector3.zero;

        if (UseVelocityOverride == false)
        {
            // Velocity is the displacement divided by unscaled time. For example, moving 0.5 units
            // in 0.02 s gives 25 units per second.
            CalculatedVelocity = (target.position + targetOffset - LastPosition) / Time.unscaledDeltaTime;
        }
        else
        {
            // The override is treated as a per-step displacement. A unit forward vector at 0.02 s
            // becomes 50, well above the movement threshold below.
            CalculatedVelocity = VelocityOverride / Time.unscaledDeltaTime;
        }

        if (HasBeenTeleported)
        {
            // Returns before LastPosition is updated, so every step is skipped while the target
            // stays 50 or more units from the shifted LastPosition.
            if ((Vector3.Distance(target.position, LastPosition)) >= 50.0f)
            {
                return;
            }
            HasBeenTeleported = false;
        }
        
        LastPosition         = target.position + targetOffset;
        // Vertical motion is dropped so that only horizontal travel sets the heading.
        CalculatedVelocity.y = 0.0f;

        // Below this speed, LastVelocity and LastTargetAngle are kept, so a stopped vehicle keeps
        // the camera's last heading.
        if(CalculatedVelocity.magnitude > 1 /* After testing, this seems to be the minimum threshold for denoting moving*/)
        {
            LastVelocity     = Vector3.Lerp(LastVelocity, CalculatedVelocity, (UseVelocityOverride ? 25.0f : 5.0f) * Time.unscaledDeltaTime);
            // Atan2(x, z) gives the yaw with 0 along +z. For example, a velocity of (1, 0, 0)
            // gives 90 degrees.
            LastTargetAngle  = Mathf.Atan2(LastVelocity.x, LastVelocity.z) * Mathf.Rad2Deg;
        }

        bool TrailerAttached = VehicleManager.Instance.IsTrailerAttached;

        float wantedHeight = target.position.y + targetOffset.y;
        float wantedHeightAdjustment = 0;

        switch(CameraAngle)
        {
            case 0:
                wantedHeightAdjustment = TrailerAttached ? 11f : 5f;
                break;
            case 2:
                wantedHeightAdjustment = 6.5f;
                break;
            case 3:
                wantedHeightAdjustment = 9f;
                break;
            case 4:
                wantedHeightAdjustment = 9f;
                break;
        }

        if(CameraAngle == 0)
        {
            // Eases the height toward the preset at deltaTime per call. For example, going from 5
            // to 11 with a delta of 0.02 gives 5.12 on the first step, so attaching a trailer
            // raises the camera gradually.
            wantedHeightAdjustment = Mathf.Lerp(LastWantedHeightAdjustment, wantedHeightAdjustment, Time.deltaTime);
        }

        LastWantedHeightAdjustment = wantedHeightAdjustment;

        wantedHeight             += wantedHeightAdjustment;
        float currentRotationAngle = self.eulerAngles.y;

        // Turns the camera's yaw toward the travel heading at 3 × delta, taking the shortest way
        // around 360.
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, LastTargetAngle, 3 * Time.unscaledDeltaTime);
      
        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
        Vector3 wantedPosition = target.position;
        // The default of 20 applies to any vehicle id not listed below. Only angle 0 uses this
        // distance.
        float wantedDistance = 20;

        switch (VehicleManager.Instance.ActiveVehicleId)
        {
            case 0:
                wantedDistance = TrailerAttached ? 22f : 9f;
                break;
            case 1:
                wantedDistance = TrailerAttached ? 22f : 9f;
                break;
            case 2:
                wantedDistance = TrailerAttached ? 26f : 9.5f;
                break;
            case 3:
                wantedDistance = TrailerAttached ? 26f : 9.5f;
                break;
            case 4:
                wantedDistance = TrailerAttached ? 26f : 9f;
                break;
            case 5:
                wantedDistance = TrailerAttached ? 25f : 9f;
                break;
        }

        if (CameraAngle == 0)
        {
            // Same easing as the height. SetCameraAngle seeds LastFPDistance, so the ease starts
            // from that preset after an angle change.
            wantedDistance = Mathf.Lerp(LastFPDistance, wantedDistance, Time.deltaTime);
        }

        LastFPDistance = wantedDistance;

        switch (CameraAngle)
        {
            case 0:
                    wantedPosition -= (currentRotation * (Vector3.forward * wantedDistance));
                break;
            case 2:
                Transform model = VehicleManager.Instance.GetActiveVehicle().Camera3rdPersonTransform.transform;

                // Side view is placed from the vehicle's third-person transform, 4.5 units to its
                // left and 6.5 behind, and ignores the eased heading.
                wantedPosition += (-model.right * 4.5f) + (-model.forward * 6.5f);

                break;
            case 3:
                wantedPosition -= (currentRotation * (Vector3.forward * 15));
                break;
            case 4:
                wantedPosition -= (currentRotation * (Vector3.forward * 15));
                break;
        }
 
        wantedPosition.y = wantedHeight;
        // With LookChangePercent in -1 to 0.3, this raises the camera by between -3 and +0.9
        // units.
        wantedPosition.y += LookChangePercent * 3.0f;

        self.position     = Vector3.Lerp(self.position, wantedPosition, LerpValue);

        // The camera aims at a point 1.5 units above the target, or 0.75 in side view.
        Quaternion currentLookRotation = Quaternion.LookRotation((target.position + targetOffset + (Vector3.up * (CameraAngle == 2 ? 0.75f:1.5f))) - self.position);
        float targetXRotation = target.rotation.eulerAngles.x;
        // Compares the vehicle's yaw with the camera's. Up to 90 degrees means they face roughly
        // the same way, and beyond that the pitch response below is mirrored.
        float AngleDifference = Mathf.Abs(Mathf.DeltaAngle(target.rotation.eulerAngles.y, currentRotationAngle));

        float speedMod = 2.0f * Time.unscaledDeltaTime;
        // The pitch must pass 15 degrees before adjusting starts, but once LookChangePercent is
        // non-zero a 5-degree threshold keeps it going, so small wobbles near the limit do not
        // toggle it.
        float targetNoneModifyValue = LookChangePercent == 0 ? 15.0f : 5.0f;

        if (AngleDifference <= 90)
        {
            if(targetXRotation >= targetNoneModifyValue && targetXRotation <= 180)
            {
                // Moves at 2 per second. At a 0.02 s step that is 0.04 per call, so the value
                // reaches the 0.3 cap from 0 in 8 steps.
                LookChangePercent = LookChangePercent + speedMod >= 0.3f ? 0.3f : LookChangePercent + speedMod;
            }
            else if(targetXRotation <= 360 - targetNoneModifyValue && targetXRotation > 180)
            {
                LookChangePercent = LookChangePercent - speedMod <= -1.0f ? -1.0f : LookChangePercent - speedMod;
            }
            else
            {
                // When the target pitch is within the threshold band, the value decays toward 0 at
                // the same rate without crossing it.
                if(LookChangePercent > 0)
                {
                    LookChangePercent = LookChangePercent - speedMod <= 0 ? 0 : LookChangePercent - speedMod;
                }
                else if(LookChangePercent < 0)
                {
                    LookChangePercent = LookChangePercent + speedMod >= 0 ? 0 : LookChangePercent + speedMod;
                }
            }
        }
        else
        {
            if (targetXRotation >= targetNoneModifyValue && targetXRotation <= 180)
            {
                LookChangePercent = LookChangePercent - speedMod <= -1.0f ? -1.0f : LookChangePercent - speedMod;
            }
            else if (targetXRotation <= 360 - targetNoneModifyValue && targetXRotation > 180)
            {
                LookChangePercent = LookChangePercent + speedMod >= 0.3f ? 0.3f : LookChangePercent + speedMod;
            }
            else
            {
                if (LookChangePercent > 0)
                {
                    LookChangePercent = LookChangePercent - speedMod <= 0 ? 0 : LookChangePercent - speedMod;
                }
                else if (LookChangePercent < 0)
                {
                    LookChangePercent = LookChangePercent + speedMod >= 0 ? 0 : LookChangePercent + speedMod;
                }
            }
        }

        // Adds a pitch of LookChangePercent × 10 degrees, between -10 and +3, on top of the
        // look-at rotation.
        currentLookRotation *= Quaternion.Euler(new Vector3(LookChangePercent * 10.0f, 0, 0));

        self.rotation     = Quaternion.Lerp(self.rotation, currentLookRotation, LerpValue);
    }

    public void SetFollowTarget(Rigidbody Target)
    {
        ActiveFollowTarget = Target;
    }

    public void SetCameraAngle(int AngleID, bool IsUserSet = false)
    {
        CameraAngle = AngleID;
        // Any value outside 0 to 4 wraps to 0, which is how NextCameraAngle cycles from 4 back to
        // 0.
        if(CameraAngle < 0 || CameraAngle >= 5)
        {
            CameraAngle = 0;
        }

        bool TrailerAttached = VehicleManager.Instance.IsTrailerAttached;

        // Presets are applied only in Ingame mode, but the angle is saved in every mode.
        switch (CurrentCameraMode)
        {
            case CameraMode.Ingame:
                switch (CameraAngle)
                {
                    case 0:
                        MainCamera.nearClipPlane = 0.5f;

                        UpdateFOV(false);

                        LastFPDistance = TrailerAttached ? 22f : 9f;
                        LastWantedHeightAdjustment = TrailerAttached ? 11f : 5f;

                        if (IsUserSet)
                        {
                            IngameMessageManager.Instance.ShowMessage("Full View Camera", 1.0f, 0.2f, true);
                        }
                        break;
                    case 1:
                        // First person uses a closer near plane and half FOV mode.
                        MainCamera.nearClipPlane = 0.2f;

                        UpdateFOV(true);

                        LastFPDistance = TrailerAttached ? 28f : 9.5f;
                        LastWantedHeightAdjustment = 0f;

                        if (IsUserSet)
                        {
                            IngameMessageManager.Instance.ShowMessage("1st Person Camera", 1.0f, 0.2f, true);
                        }
                        break;
                    case 2:
                        MainCamera.nearClipPlane = 0.5f;

                        UpdateFOV(false);

                        LastFPDistance = TrailerAttached ? 28f : 9.5f;
                        LastWantedHeightAdjustment = 6.5f;

                        if (IsUserSet)
                        {
                            IngameMessageManager.Instance.ShowMessage("Side View Camera", 1.0f, 0.2f, true);
                        }
                        break;
                    case 3:
                        MainCamera.nearClipPlane = 0.5f;

                        UpdateFOV(false);

                        LastFPDistance = TrailerAttached ? 28f : 9f;
                        LastWantedHeightAdjustment = 9f;

                        if (IsUserSet)
                        {
                            IngameMessageManager.Instance.ShowMessage("Near View Camera", 1.0f, 0.2f, true);
                        }
                        break;
                    case 4:
                        MainCamera.nearClipPlane = 0.5f;

                        UpdateFOV(false);

                        // The cinematic chase does not use LastFPDistance, because only angle 0
                        // eases the distance.
                        LastFPDistance = 0;
                        LastWantedHeightAdjustment = 9f;

                        if (IsUserSet)
                        {
                            IngameMessageManager.Instance.ShowMessage("Cinematic Chase Camera", 1.0f, 0.2f, true);
                        }
                        break;
                }

                break;
        }

        // Saved for Start to restore in later sessions.
        PlayerPrefs.SetInt("CameraAngle", CameraAngle);
    }

    public void NextCameraAngle()
    {
        HasCameraAngleBeenChangedThisSession    = true;
        // Resetting the timer delays the next analytics event until a full minute after the
        // change.
        TimeSinceLastCameraAnalyticsLog         = 0f;
        CameraAngle++;
        SetCameraAngle(CameraAngle, true);
    }

    #region enum
    /// <summary>
    /// Only Ingame drives camera positioning in FixedUpdate, while Menu and Ingame each switch the
    /// menu music.
    /// </summary>
    public enum CameraMode
    {
        Menu,
        Cutscene,
        Ingame
    }
    #endregion


}
