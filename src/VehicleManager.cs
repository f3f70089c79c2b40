/*
 * Keeps the player's trucks as a list of VehicleData and tracks the active one by its index, which
 * every GetActiveVehicle call reads. Each in-game frame, Update turns the active truck's speed in
 * mph into miles driven, refreshes the speed and distance labels, and drains fuel. FixedUpdate
 * caches the physics velocities so they can be put back after a pause. Hitching and resetting a
 * trailer always follow one order: destroy the joint, move the trailer behind the truck, zero its
 * motion, then build a new ConfigurableJoint. Money and total distance are loaded from PlayerPrefs
 * in Awake and saved on pause, quit and vehicle change.
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Scene singleton reached through the static Instance field.
/// </summary>
public class VehicleManager : MonoBehaviour {
    // Singleton Instance.
    public static VehicleManager    Instance;

    /// <summary>
    /// Index into Vehicles; GetActiveVehicle uses it without a bounds check, so it must point at an
    /// existing entry before any per-frame or trailer method runs.
    /// </summary>
    public int				ActiveVehicleId {
        get; set;
    }

    public bool				IsEngineOn;
    public int				CurrentCargoID;
    public bool				IsOnTrigger = false;

    /// <summary>
    /// Miles driven in total; loaded from the "DriveDistance" key in Awake and increased in Update.
    /// </summary>
    public float            TotalDriveDistance {
        get; set;
    }

    /// <summary>
    /// Grows by the same per-frame amount as TotalDriveDistance but is never written to PlayerPrefs
    /// here.
    /// </summary>
    public float            TotalDriveDistanceSession {
        get; set;
    }

    /// <summary>
    /// Loaded from the "Money" key in Awake; it only reaches storage when SaveMoney runs.
    /// </summary>
    public int              Money {
        get; set;
    }

    public UILabel          IngameSpeedometerLabel;
    public UILabel          IngameTotalDriveDistanceLabel;
    public List<TrailerController> TrailerControlList;
    public UISprite         SpecialActionButton;
    public GameObject       RepairTrailerButton;
    public GameObject       UnlinkTrailerButton;
    public UILabel          EngineButtonLabel;
    public List<VehicleData> Vehicles = new List<VehicleData>();
    public bool				Gear = true;

    public bool				IsTrailerAttached = false;

    /// <summary>
    /// Starts at -1, so a truck at rest (rounded speed 0) still differs from it and gets its label
    /// written on the first in-game frame.
    /// </summary>
    private int             LastSpeed = -1;
    /// <summary>
    /// Text last written to the distance label; Update compares the newly formatted value against
    /// it to skip redundant label writes.
    /// </summary>
    private string          LastDriveDistance = string.Empty;
    /// <summary>
    /// Written every FixedUpdate and put back by RestoreLastPlayerVelocities.
    /// </summary>
    private Vector3         LastVelocity = Vector3.zero;
    private Vector3         LastAngularVelocity = Vector3.zero;
    /// <summary>
    /// Seconds of in-game time since the last reset; ShowInterstial acts only when this exceeds
    /// 120.
    /// </summary>
    public float             TimeFromLastInterstial = 0f;

    public enum SirenTypes {
        None,
        Stinger,
        Wail,
        Yelp
    }

    /// <summary>
    /// A second instance does not replace an existing Instance, but it still loads money and
    /// distance from PlayerPrefs.
    /// </summary>
    void Awake()
    {
        // Set Singleton.
        Instance = (Instance == null) ? this : Instance;
        // Both keys fall back to 0 when nothing has been saved yet.
        TotalDriveDistance = PlayerPrefs.GetFloat("DriveDistance", 0);
        Money = PlayerPrefs.GetInt("Money", 0);
    }

    /* 
     * Load previously unlocked bikes
     */
    public void LoadPrevBikes()
    {
        // Never relocks anything; because CanUseVehicle returns true for every id once any
        // purchase exists, such a player gets all vehicles unlocked.
        for(int i = 0; i < Vehicles.Count; ++i)
        {
            if (!Vehicles[i].IsUnlocked && CanUseVehicle(i))
            {
                Vehicles[i].IsUnlocked = true;
            }
        }
    }

    /// <summary>
    /// Used when a trailer is handed to a newly selected truck. Does nothing when the active truck
    /// has no TrailerContainer, leaving IsTrailerAttached unchanged.
    /// </summary>
    internal void HitchingTrailer() {
        VehicleData vehicle = GetActiveVehicle();
        if (vehicle.TrailerContainer != null) {
            // The old joint must go first, because RebuildJoint only adds a joint when SelfJoint
            // is null.
            DestroyJoint(vehicle);

            vehicle.CarScript.SetLinkedTrailer(vehicle.TrailerContainer);
            TrailerController trailerControl = vehicle.TrailerControl;

            // The trailer body has to be dynamic for the velocity reset and the new joint to
            // affect it.
            trailerControl.SelfRigidbody.isKinematic = false;
            trailerControl.ResetTrailer(true);

            Debug.Log(vehicle.Camera1stPersonTransform.rotation.y);
            // Here the truck is turned to match the trailer, not the other way round, so the
            // offset below uses axes that are already aligned with the trailer.
            vehicle.Container.transform.rotation = vehicle.TrailerContainer.transform.rotation;
            Debug.Log(vehicle.Camera1stPersonTransform.rotation.y);

            // The offset is chosen by the active vehicle id: a distance along the truck's up axis
            // plus a backward distance along its forward axis. For id 0 that is 1.1 up and 1.6
            // back. Ids outside 0 to 5 leave the trailer where it is.
            switch (VehicleManager.Instance.ActiveVehicleId) {
                case 0:
                vehicle.TrailerContainer.transform.localPosition = vehicle.Container.transform.localPosition + (vehicle.Container.transform.up * 1.1f + vehicle.Container.transform.forward * -1.6f);
                break;
                case 1:
                vehicle.TrailerContainer.transform.localPosition = vehicle.Container.transform.localPosition + (vehicle.Container.transform.up * 0.85f + vehicle.Container.transform.forward * -1.9f);
                break;
                case 2:
                vehicle.TrailerContainer.transform.localPosition = vehicle.Container.transform.localPosition + (vehicle.Container.transform.up * 0.6f + vehicle.Container.transform.forward * -2.25f);
                break;
                case 3:
                vehicle.TrailerContainer.transform.localPosition = vehicle.Container.transform.localPosition + (vehicle.Container.transform.up * 0.85f + vehicle.Container.transform.forward * -3.5f); 
                break;
                case 4:
                vehicle.TrailerContainer.transform.localPosition = vehicle.Container.transform.localPosition + (vehicle.Container.transform.up * 0.6f + vehicle.Container.transform.forward * -0.8f);   
                break;
                case 5:
                vehicle.TrailerContainer.transform.localPosition = vehicle.Container.transform.localPosition + (vehicle.Container.transform.up * 0.6f + vehicle.Container.transform.forward * -1.8f);   
                break;
            }

            // Clears any momentum the trailer had before it was moved, so it is at rest when the
            // joint is attached.
            trailerControl.SelfRigidbody.velocity = Vector3.zero;
            trailerControl.SelfRigidbody.angularVelocity = Vector3.zero;

            RebuildJoint(vehicle);
            IsTrailerAttached = true;


            Debug.Log(vehicle.Camera1stPersonTransform.rotation.y);
        }
    }

    /// <summary>
    /// Saving on quit and on every pause change keeps PlayerPrefs close to the live values.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveMoney();
        SaveDriveDistance();
    }

    /// <summary>
    /// The flag is ignored, so values are saved both when the app pauses and when it resumes.
    /// </summary>
    private void OnApplicationPause(bool isPaused) {
        SaveMoney();
        SaveDriveDistance();
    }

    public void SaveDriveDistance() {
        // PlayerPrefs.Save writes the change to storage now instead of waiting for a normal
        // shutdown.
        PlayerPrefs.SetFloat("DriveDistance", TotalDriveDistance);
        PlayerPrefs.Save();
    }

    public void SaveMoney() {
        PlayerPrefs.SetInt("Money", Money);
        PlayerPrefs.Save();
    }

    public void SetSpecialActionButtonSprite(string SpriteName) {
        SpecialActionButton.spriteName = SpriteName;
    }

    /// <summary>
    /// The repair and unlink buttons are always shown or hidden together.
    /// </summary>
    public void SetTrailerRepairButton(bool Active) {
        RepairTrailerButton.SetActive(Active);
        UnlinkTrailerButton.SetActive(Active);
    }

    /// <summary>
    /// Returns early without updating LastSpeed when no label is assigned, so Update keeps calling
    /// it while the speed differs. Reverse speed is shown as positive, so -12 becomes "12 mph".
    /// </summary>
    public void UpdateSpeedLabel(int Speed) {
        if (IngameSpeedometerLabel == null) {
            return;
        }
        LastSpeed = Speed;
        IngameSpeedometerLabel.text = Mathf.Abs(Speed) + " mph";
    }

    /// <summary>
    /// Like the speed label, the cache only updates when a label exists.
    /// </summary>
    public void UpdateDriveDistanceLabel(string Distance) {
        if (IngameTotalDriveDistanceLabel == null) {
            return;
        }
        LastDriveDistance = Distance;
        IngameTotalDriveDistanceLabel.text = Distance + " miles";
    }

    //The pausing behaviour stops the velocity on the PhysX object,
    //this makes it not function when paused at a menu, so we hack it and
    //manually apply the last velocities when then game has resumed.
    public void RestoreLastPlayerVelocities() {
        // Uses the values captured by the last FixedUpdate before the pause, so call it after the
        // game resumes and before further physics steps overwrite them.
        Rigidbody playerPhysx = GetActiveVehicle().SelfRigidbody;
        playerPhysx.velocity = LastVelocity;
        playerPhysx.angularVelocity = LastAngularVelocity;
    }

    /// <summary>
    /// Trailer velocities are kept by the trailer itself; a truck without a trailer controller is
    /// skipped.
    /// </summary>
    public void RestoreLastPlayerTrailerVelocities() {
        TrailerController trailer = GetActiveVehicle().TrailerControl;
        if (trailer != null) {
            trailer.RestoreLastVelocities();
        }
    }

    /// <summary>
    /// Runs even outside gameplay, so the active index must already be valid at that point.
    /// </summary>
    void FixedUpdate() {
        Rigidbody playerPhysx = GetActiveVehicle().SelfRigidbody;
        if (playerPhysx != null) {
            LastVelocity = playerPhysx.velocity;
            LastAngularVelocity = playerPhysx.angularVelocity;
        }
    }

    /// <summary>
    /// The game-state check comes before GetActiveVehicle, so menus skip all of this frame's work,
    /// including the ad timer.
    /// </summary>
    void Update()
    {
        if (!ScreenManager.Instance.IsIngame())
        {
            return;
        }

        VehicleData vehicle = GetActiveVehicle();

        float driveDistanceDelta = 0;
        float speed = Instance.GetSpeed();

        TimeFromLastInterstial += Time.deltaTime;

        if (vehicle.CarScript != null)
        {
            // Speed in mph divided by 3600 gives miles per second, and multiplying by the frame
            // time gives miles for this frame. At 60 mph with a 0.02 s frame: 60 / 3600 * 0.02 ≈
            // 0.000333 miles. Abs makes reversing count as distance too.
            driveDistanceDelta = Mathf.Abs((speed / 60f / 60f) * Time.deltaTime);

            // While the tires skid, the camera is given the truck's 3rd-person forward direction
            // as an override velocity.
            if (vehicle.CarScript.SelfVehicleTireEffects.IsTiresSkidding()) {
                CameraManager.Instance.EnableOverrideVelocity(vehicle.Camera3rdPersonTransform.forward);
            }
            else {
                CameraManager.Instance.DisableOverrideVelocity();
            }

            // The label is rewritten only when the whole-number speed changes, not on every frame.
            if (Mathf.RoundToInt(speed) != LastSpeed) {
                UpdateSpeedLabel(Mathf.RoundToInt(speed));
            }
        }

        // Compares at two decimals: 12.3456 formats as "12.35". The label shows the total from
        // before this frame's delta is added below.
        if (TotalDriveDistance.ToString("F2") != LastDriveDistance)
        {
            UpdateDriveDistanceLabel(TotalDriveDistance.ToString("F2"));
        }

        // The delta stays 0 when the truck has no CarScript, so distance and fuel are unaffected.
        TotalDriveDistance += driveDistanceDelta;
        TotalDriveDistanceSession += driveDistanceDelta;

        // Fuel drains in proportion to miles driven, but only on builds that are neither Android
        // TV nor premium and only for players with no purchases.
        if (!GameManager.Instance.IsAndroidTVBuild && !GameManager.Instance.IsPremiumBuild && !SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything) {
            FuelManager.Instance.DrainFuel(driveDistanceDelta);
        }
    }

    /// <summary>
    /// True when any purchase has been made or this vehicle's own bought flag is set. Without a
    /// SaveDataManager it returns false for every id.
    /// </summary>
    public bool CanUseVehicle(int VehicleId)
    {
        bool HasBoughtAnything = false;

        bool BikeBuy = false;

        if (SaveDataManager.Instance != null) {
            HasBoughtAnything = SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything;

            BikeBuy = IsTruckBuy(VehicleId);
        }

        return HasBoughtAnything || BikeBuy;
    }

    /// <summary>
    /// Money must be strictly greater than the price. Each locked, affordable truck shows its own
    /// message, so several can queue at once, and any one of them turns on the select-button flash.
    /// </summary>
    internal void CheckNewVehicleUnlocked() {
        for (int i=0; i < Vehicles.Count; i++) {
            if (!Vehicles[i].IsUnlocked && Money > Vehicles[i].MoneyNeedToBuy) {
                IngameMessageManager.Instance.ShowMessage("You can buy new truck!\n" + Vehicles[i].BikeName, 5.0f, 0.6f, true);
                GameManager.Instance.SetIngameBikeSelectFlashState(true);
            }
        }
    }

    /// <summary>
    /// Maps ids 0 to 5 to their bought flags; any other id counts as not bought.
    /// SaveDataManager.Instance must exist.
    /// </summary>
    public bool IsTruckBuy(int VehicleId) {
        switch (VehicleId) {
            case 0:
                    return SaveDataManager.Instance.PlayerAnalytics.IsTruck0Buy;

            case 1:
                    return SaveDataManager.Instance.PlayerAnalytics.IsTruck1Buy;

            case 2:
                    return SaveDataManager.Instance.PlayerAnalytics.IsTruck2Buy;

            case 3:
                    return SaveDataManager.Instance.PlayerAnalytics.IsTruck3Buy;

            case 4:
                    return SaveDataManager.Instance.PlayerAnalytics.IsTruck4Buy;

            case 5:
                    return SaveDataManager.Instance.PlayerAnalytics.IsTruck5Buy;
        }
        return false;
    }

    /// <summary>
    /// Requires strictly more money than the price: with a price of 500, 500 money fails and 501
    /// leaves 1. Ids 1 to 5 set their bought flag. Id 0 and ids above 5 deduct money and return
    /// true without setting a flag. An id outside the list throws.
    /// </summary>
    public bool BuyBike(int VehicleId) {
        if (Money > Vehicles[VehicleId].MoneyNeedToBuy) {
            Money -= Vehicles[VehicleId].MoneyNeedToBuy;

            switch (VehicleId) {
                case 1:
                        SaveDataManager.Instance.PlayerAnalytics.IsTruck1Buy = true;
                        return true;
                        
                case 2:
                        SaveDataManager.Instance.PlayerAnalytics.IsTruck2Buy = true;
                        return true;

                case 3:
                        SaveDataManager.Instance.PlayerAnalytics.IsTruck3Buy = true;
                        return true;

                case 4:
                        SaveDataManager.Instance.PlayerAnalytics.IsTruck4Buy = true;
                        return true;

                case 5:
                        SaveDataManager.Instance.PlayerAnalytics.IsTruck5Buy = true;
                        return true;
            }
            return true;
        }
        return false;
    }

    public int MoneyNeededVehicle(int VehicleId) {
        return Vehicles[VehicleId].MoneyNeedToBuy;
    }

    /// <summary>
    /// Restores the stored id without moving or spawning anything (ChangePos false).
    /// </summary>
    public void LoadSavedVehicleSelection() {
        int BikeId = SaveDataManager.Instance.PlayerAnalytics.LastSelectedVehicleID;
        OnVehicleChanged(BikeId, false);
    }

    public void HideAllVehicles()
    {
        for (int i = 0; i < Vehicles.Count; ++i)
            Vehicles[i].Container.SetActive(false);
    }


    /// <summary>
    /// Hides every truck, then places and shows only this one. A null argument means the active
    /// truck.
    /// </summary>
    public void SpawnVehicle(VehicleData Vehicle, Vector3 Position, Quaternion Rotation)
    {
        HideAllVehicles();

        if( Vehicle == null )
        {
            Vehicle = GetActiveVehicle();
        }

        TrafficLaneManager.Instance.SetActiveVehicle(Vehicle.Container.transform);

        // Velocities are cleared and the body is kept kinematic while its transform is moved, so
        // it starts at rest at the new pose once it is dynamic again.
        Vehicle.SelfRigidbody.velocity = Vector3.zero;
        Vehicle.SelfRigidbody.angularVelocity = Vector3.zero;

        Vehicle.SelfRigidbody.isKinematic = true;

        Vehicle.Container.transform.position = Position;
        Vehicle.Container.transform.rotation = Rotation;

        Vehicle.SelfRigidbody.isKinematic = false;

        Vehicle.Container.SetActive(true);

        // The traffic system is given the container both before and after it is activated.
        TrafficLaneManager.Instance.SetActiveVehicle(Vehicle.Container.transform);

        // The camera follows the truck's rigidbody, and respawning always turns the engine on.
        CameraManager.Instance.SetFollowTarget(Vehicle.SelfRigidbody);

        TurnEngineOn();
    }

    /// <summary>
    /// Saves money and distance before switching. The only bounds check is that the id is below the
    /// list count; otherwise a warning is logged and nothing changes.
    /// </summary>
    public void OnVehicleChanged(int NewVehicleId, bool ChangePos = true)
    {
        SaveDriveDistance();
        SaveMoney();

        int PrevVehicleID = ActiveVehicleId;
        VehicleData PrevVehicle = null;

        if (Vehicles.Count > NewVehicleId)
        {
            ActiveVehicleId = NewVehicleId;

            // The previous truck is hidden even when it is the same id as the new one; with
            // ChangePos false, nothing here shows the new truck again.
            if (PrevVehicleID >= 0)
            {
                VehicleData newVehicle = GetActiveVehicle();
                PrevVehicle = Vehicles[PrevVehicleID];
                PrevVehicle.Container.SetActive(false);

                if (ChangePos) {
                    // The new truck takes the old truck's exact position and rotation, and these
                    // are assigned again after spawning.
                    SpawnVehicle(newVehicle, PrevVehicle.Container.transform.position, PrevVehicle.Container.transform.rotation);
                    newVehicle.Container.transform.position = PrevVehicle.Container.transform.position;
                    newVehicle.Container.transform.rotation = PrevVehicle.Container.transform.rotation;

                    // During an active mission the previous truck's trailer is moved over to the
                    // new truck and hitched, so the cargo carries over.
                    if (MissionManager.Instance.IsMissionTake && PrevVehicle.TrailerContainer != null) {
                        newVehicle.TrailerContainer = PrevVehicle.TrailerContainer;
                        newVehicle.TrailerControl = PrevVehicle.TrailerControl;
                        HitchingTrailer();
                    }
                }
            }

            //Save to analytics
            SaveDataManager.Instance.PlayerAnalytics.LastSelectedVehicleID = NewVehicleId;
            // The selection is saved even when the truck was not repositioned.
            SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
        }
        else
            Debug.LogWarning("Selected player vehicle does not exist in the PlayerVehicles list!");
    }

    /// <summary>
    /// Passing null clears both the controller and the container reference.
    /// </summary>
    internal void SetTrailer(TrailerController trailerControl) {
        GetActiveVehicle().TrailerControl = trailerControl;
        GetActiveVehicle().TrailerContainer = trailerControl == null ? null : trailerControl.gameObject;
    }

    /// <summary>
    /// The list indexer throws ArgumentOutOfRangeException when ActiveVehicleId is outside
    /// Vehicles.
    /// </summary>
    public VehicleData GetActiveVehicle()
    {
        return Vehicles[ActiveVehicleId];
    }

    /// <summary>
    /// Cycles Stinger, Wail, Yelp, None and back to Stinger; pressing from None starts at Stinger.
    /// </summary>
    public void NextSiren()
    {
        VehicleData vehicle = GetActiveVehicle();

        switch (vehicle.ActiveSirenType)
        {
            case SirenTypes.Stinger:
                ChangeSirenType(SirenTypes.Wail);
                break;
            case SirenTypes.Wail:
                ChangeSirenType(SirenTypes.Yelp);
                break;
            case SirenTypes.Yelp:
                ChangeSirenType(SirenTypes.None);
                break;
            case SirenTypes.None:
                ChangeSirenType(SirenTypes.Stinger);
                break;
        }
    }

    /// <summary>
    /// A truck without a stinger clip always reports its siren as off.
    /// </summary>
    public bool IsActiveVehicleSirenOn()
    {
        if (!HasActiveVehicleGotSiren())
            return false;

        return GetActiveVehicle().ActiveSirenType != SirenTypes.None;
    }

    /// <summary>
    /// Siren support is judged only by the stinger clip, so CarScript and its audio must be
    /// non-null.
    /// </summary>
    public bool HasActiveVehicleGotSiren()
    {
        VehicleData vehicle = GetActiveVehicle();

        if (vehicle.CarScript.SelfVehicleAudio.StingerSiren == null)
            return false;

        return true;
    }

    internal void ResetTimeFromLastInterstial()
    {
        TimeFromLastInterstial = 0.0f;
    }

    /// <summary>
    /// The horn reuses the stinger siren clip, stopping it first so every press restarts it from
    /// the beginning.
    /// </summary>
    public void PlayHorn()
    {
        VehicleData vehicle = GetActiveVehicle();
        VehicleHandler handler = vehicle.CarScript;

        if (handler.SelfVehicleAudio != null && handler.SelfVehicleAudio.StingerSiren != null) {
            handler.SelfVehicleAudio.StingerSiren.Stop();
        }

        if (vehicle.CarScript.SelfVehicleAudio.StingerSiren != null) {
            vehicle.CarScript.SelfVehicleAudio.StingerSiren.Play();
        }
    }

    public void ChangeSirenType(SirenTypes Type)
    {
        VehicleData vehicle = GetActiveVehicle();

        //If the car does not have a siren, default to SirenTypes.None
        if (vehicle.CarScript.SelfVehicleAudio.StingerSiren == null)
            Type = SirenTypes.None;

        vehicle.ActiveSirenType = Type;

        // Stinger is only a starting value; when Type is None it is never used because nothing is
        // played.
        SoundManager.SoundList newSiren = SoundManager.SoundList.SirenStinger;

        if (Type == SirenTypes.Stinger) {
            newSiren = SoundManager.SoundList.SirenStinger;
        }

        if (Type == SirenTypes.Wail) {
            newSiren = SoundManager.SoundList.SirenWail;
        }

        if (Type == SirenTypes.Yelp) {
            newSiren = SoundManager.SoundList.SirenYelp;
        }

        if (IngameLabelManager.Instance != null) {
            IngameLabelManager.Instance.UpdateLabel(IngameLabelManager.LabelType.Siren, string.Empty);
        }

        // Every siren clip on every truck is stopped, so at most the one chosen below is left
        // playing.
        for(int i = 0; i < Vehicles.Count; i++)
        {
            if(Vehicles[i].CarScript != null)
            {
                VehicleHandler car= Vehicles[i].CarScript;

                if (car.SelfVehicleAudio != null) {
                    if (car.SelfVehicleAudio.StingerSiren != null) {
                        car.SelfVehicleAudio.StingerSiren.Stop();
                    }
                    if (car.SelfVehicleAudio.WailSiren != null) {
                        car.SelfVehicleAudio.WailSiren.Stop();
                    }
                    if (car.SelfVehicleAudio.YelpSiren != null) {
                        car.SelfVehicleAudio.YelpSiren.Stop();
                    }
                }
            }
        }

        //If a siren is turned on the PLAY sound is then played
        if (Type != SirenTypes.None)
        {
            switch (newSiren)
            {
                case SoundManager.SoundList.SirenStinger:
                    if (vehicle.CarScript.SelfVehicleAudio.StingerSiren != null) {
                        vehicle.CarScript.SelfVehicleAudio.StingerSiren.Play();
                        vehicle.Siren.SetSirenState(true);
                    }
                    break;

                case SoundManager.SoundList.SirenWail:
                    if (vehicle.CarScript.SelfVehicleAudio.WailSiren != null) {
                        vehicle.CarScript.SelfVehicleAudio.WailSiren.Play();
                        vehicle.Siren.SetSirenState(true);
                    }
                    break;

                case SoundManager.SoundList.SirenYelp:
                    if (vehicle.CarScript.SelfVehicleAudio.YelpSiren != null) {
                        vehicle.CarScript.SelfVehicleAudio.YelpSiren.Play();
                        vehicle.Siren.SetSirenState(true);
                    }
                    break;
            }
        }
        else
            vehicle.Siren.SetSirenState(false);
    }

    /// <summary>
    /// Returns 0 when the truck has no CarScript. For example, 10 m/s becomes about 22.37 mph.
    /// </summary>
    public float GetSpeed()
    {
        VehicleData vehicle = GetActiveVehicle();
        float speed = 0;

        if (vehicle.CarScript != null)
        {
            speed = vehicle.CarScript.GetSpeed();
            speed *= 2.23694f; // m/s to MPH.
        }

        return speed;
    }

    /// <summary>
    /// Same order as HitchingTrailer, but it passes PlayerCalled to the trailer, uses its own
    /// offset table, and leaves IsTrailerAttached untouched. A null argument means the active
    /// truck.
    /// </summary>
    public void ResetTrailer(bool PlayerCalled = false, VehicleData Vehicle = null)
    {
        if (Vehicle == null) {
            Vehicle = GetActiveVehicle();
        }

        if (Vehicle.TrailerContainer != null)
        {
            DestroyJoint(Vehicle);

            Vehicle.CarScript.SetLinkedTrailer(Vehicle.TrailerContainer);
            TrailerController trailerControl = Vehicle.TrailerControl;

            trailerControl.SelfRigidbody.isKinematic = false;
            trailerControl.ResetTrailer(PlayerCalled);

            // Offsets come from the active id even when another vehicle was passed in. For id 0
            // the trailer goes 1.1 up and 1.9 back. Ids outside 0 to 5 keep the current position.
            switch (VehicleManager.Instance.ActiveVehicleId){
                case 0:
                Vehicle.TrailerContainer.transform.localPosition = Vehicle.Container.transform.localPosition + (Vehicle.Container.transform.up * 1.1f + Vehicle.Container.transform.forward * -1.9f);
                break;
                case 1:
                Vehicle.TrailerContainer.transform.localPosition = Vehicle.Container.transform.localPosition + (Vehicle.Container.transform.up * 0.85f + Vehicle.Container.transform.forward * -2.25f);
                break;
                case 2:
                Vehicle.TrailerContainer.transform.localPosition = Vehicle.Container.transform.localPosition + (Vehicle.Container.transform.up * 0.6f + Vehicle.Container.transform.forward * -3.5f);
                break;
                case 3:
                Vehicle.TrailerContainer.transform.localPosition = Vehicle.Container.transform.localPosition + (Vehicle.Container.transform.up * 0.85f + Vehicle.Container.transform.forward * -0.8f); 
                break;
                case 4:
                Vehicle.TrailerContainer.transform.localPosition = Vehicle.Container.transform.localPosition + (Vehicle.Container.transform.up * 0.85f + Vehicle.Container.transform.forward * -0.8f);   
                break;
                case 5:
                Vehicle.TrailerContainer.transform.localPosition = Vehicle.Container.transform.localPosition + (Vehicle.Container.transform.up * 0.85f + Vehicle.Container.transform.forward * -1.8f);   
                break;
            }

            trailerControl.SelfRigidbody.velocity = Vector3.zero;
            trailerControl.SelfRigidbody.angularVelocity = Vector3.zero;

            // Unlike hitching, the trailer is turned to the truck's local angles rather than the
            // truck to the trailer.
            Vehicle.TrailerContainer.transform.localEulerAngles = Vehicle.Container.transform.localEulerAngles;

            RebuildJoint(Vehicle);
        }
    }

    public void RemoveTrailerItems(VehicleData Vehicle = null) {
        if (Vehicle == null) {
            Vehicle = GetActiveVehicle();
        }

        // The controller check uses UnityEngine.Object's bool conversion, which is false for a
        // destroyed component.
        if (Vehicle.TrailerContainer != null && Vehicle.TrailerControl) {
            Vehicle.TrailerControl.CleanupTrailerItems();
        }
    }

    public void RespawnTrailerItems(VehicleData Vehicle = null) {
        if (Vehicle == null) {
            Vehicle = GetActiveVehicle();
        }

        // When a trailer container is set its controller must be too. Cargo is spawned only if the
        // trailer has spawner groups, using the current cargo id.
        if (Vehicle.TrailerContainer != null) {
            TrailerController trailerControl = Vehicle.TrailerControl;
            if (trailerControl.ItemSpawnerGroups.Count > 0) {
                trailerControl.SpawnTrailerItems(CurrentCargoID);
            }
        }
    }

    public void DestroyJoint(VehicleData Vehicle = null) {
        if (Vehicle == null) {
            Vehicle = GetActiveVehicle();
        }

        // Acts only when a joint is on record. It removes the first ConfigurableJoint on the
        // container; Unity's Destroy takes effect at the end of the frame.
        if (Vehicle.CarScript.SelfJoint != null)
        {
            ConfigurableJoint joint = Vehicle.Container.GetComponent<ConfigurableJoint>();

            if (joint != null)
                Destroy(joint);

            // Cleared right away so that a RebuildJoint in the same frame adds a fresh joint.
            Vehicle.CarScript.SelfJoint = null;
        }
    }

    /// <summary>
    /// With ForceAddJoint, a new joint is added even when one is on record, and SelfJoint is
    /// pointed at the new one. TrailerContainer must be set.
    /// </summary>
    public void RebuildJoint(VehicleData Vehicle = null, bool ForceAddJoint = false)
    {
        if (Vehicle == null) {
            Vehicle = GetActiveVehicle();
        }

		if (Vehicle.CarScript.SelfJoint == null || ForceAddJoint)
        {
            ConfigurableJoint joint = Vehicle.Container.AddComponent<ConfigurableJoint>();
            joint.connectedBody = Vehicle.TrailerContainer.GetComponent<Rigidbody>();

            // The anchor is in the truck's local space and comes from the active id. Ids outside 0
            // to 5 keep Unity's default anchor.
            switch (VehicleManager.Instance.ActiveVehicleId)
            {
                case 0:
                joint.anchor = new Vector3(0f, 1.1f, -1.9f);
                break;
                case 1:
                joint.anchor = new Vector3(0f, 1.1f, -1.9f);
                break;
                case 2:
                joint.anchor = new Vector3(0f, 0.85f, -2.25f);
                break;
                case 3:
                joint.anchor = new Vector3(0f, 0.6f, -0.5f);
                break;
                case 4:
                joint.anchor = new Vector3(0f, 0.85f, -0.8f);
                break;
                case 5:
                joint.anchor = new Vector3(0f, 0.85f, -1.8f);
                break;
            }

			joint.axis = new Vector3(0f, 1f, 0f);
			joint.autoConfigureConnectedAnchor = true;

			// Translation is locked so the trailer stays pinned at the hitch point; rotation about
			// X and Y is limited and rotation about Z is locked.
			joint.xMotion = ConfigurableJointMotion.Locked;
            joint.yMotion = ConfigurableJointMotion.Locked;
            joint.zMotion = ConfigurableJointMotion.Locked;

            joint.angularXMotion = ConfigurableJointMotion.Limited;
            joint.angularYMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Locked;

            joint.projectionMode = JointProjectionMode.PositionAndRotation;
            joint.configuredInWorldSpace = true;

            // Sets the X rotation range to -80 through 80 degrees and the Y range to 15 degrees.
            SoftJointLimit xAngularLowLimit = new SoftJointLimit();
			xAngularLowLimit.limit = -80;
            SoftJointLimit xAngularHighLimit = new SoftJointLimit();
			xAngularHighLimit.limit = 80;
            SoftJointLimit yAngularLimit = new SoftJointLimit();
			yAngularLimit.limit = 15;
            
            joint.lowAngularXLimit = xAngularLowLimit;
            joint.highAngularXLimit = xAngularHighLimit;
            joint.angularYLimit = yAngularLimit;

            // connectedMassScale scales the trailer body's inverse mass and inertia in the joint
            // solve, by 10 or 12 depending on the truck. Ids outside 0 to 5 keep the default.
            switch (VehicleManager.Instance.ActiveVehicleId)
            {
                case 0:
                joint.connectedMassScale = 10.0f;
                break;
                case 1:
                joint.connectedMassScale = 10.0f;
                break;
                case 2:
                joint.connectedMassScale = 12.0f;
                break;
                case 3:
                joint.connectedMassScale = 10.0f;
                break;
                case 4:
                joint.connectedMassScale = 12.0f;
                break;
                case 5:
                joint.connectedMassScale = 12.0f;
                break;
            }

			joint.enablePreprocessing = false;
            // An infinite break force means physics never breaks the joint; unlinking is done
            // explicitly through UnlinkTrailer.
            joint.breakForce = float.PositiveInfinity;

            Vehicle.CarScript.SelfJoint = joint;

            Vehicle.CarScript.MarkUnbreakableTrailer(5);
        }
    }

    public void UnlinkTrailer()
    {
        // Calls the car's joint-break handler directly with 0, as if the joint had broken, then
        // marks the trailer as detached.
        GetActiveVehicle().CarScript.OnJointBreak(0);
        IsTrailerAttached = false;
    }

    /// <summary>
    /// Does not rotate the truck; it rebuilds the level and re-enters the game at the nearest spawn
    /// point. Does nothing when there is no CarScript.
    /// </summary>
    public void FlipVehicle()
    {
        VehicleData vehicle = GetActiveVehicle();

        if (vehicle.CarScript != null)
        {
            GameManager.Instance.CleanupLevel();
            GameManager.Instance.SetNearestSpawnPosition();
            GameManager.Instance.EnterGame();
        }
    }

    public void RepairVehicle()
    {
        VehicleData vehicle = GetActiveVehicle();

        if (vehicle.CarScript != null)
        {
            GetActiveVehicle().CarScript.RepairVehicle();
        }
    }

    /// <summary>
    /// The button label always follows the engine state.
    /// </summary>
    public void TurnEngineOn()
    {
        IsEngineOn = true;
        EngineButtonLabel.text = "Engine on";
    }

    /// <summary>
    /// Stopping the engine acts as the trigger for stop actions. Only the first that applies runs:
    /// completing a mission, then refuelling at a gas station, then checking the weight. Refuel and
    /// weight check first try to show an ad.
    /// </summary>
    public void TurnEngineOff()
    {
        IsEngineOn = false;
        EngineButtonLabel.text = "Engine off";
        GameManager.Instance.SetIngameEngineFlashState(false);
        
        if (MissionManager.Instance.CanCompleteMission)
        {
            MissionManager.Instance.CompleteMission();
        }
        else if (FuelManager.Instance.CanRefillOnGasStation) {
            ShowInterstial();
            FuelManager.Instance.ResetFuel();
            IngameMessageManager.Instance.ShowMessage("The truck was refueled!", 2.0f, 0.3f, false);
        }
        else if (MissionManager.Instance.CanCheckWeight) {
            ShowInterstial();
            MissionManager.Instance.CheckWeight();
        }
    }

    /// <summary>
    /// Runs only on builds that are neither Android TV nor premium, and only when more than 120
    /// seconds have passed; at 130 s it proceeds. It asks AdMob_Manager to load an interstitial. If
    /// the ad is still loading and not ready, the timer is kept so the next engine stop tries
    /// again; in every other case the timer is reset.
    /// </summary>
    private void ShowInterstial() {
        if (!GameManager.Instance.IsAndroidTVBuild && !GameManager.Instance.IsPremiumBuild && TimeFromLastInterstial > 120) {
            AdMob_Manager.Instance.LoadInterstitial(true, false);

            if (!AdMob_Manager.Instance.IntIsReady && AdMob_Manager.Instance.IntIsLoading) {
                return ;
            }

            if (AdMob_Manager.Instance.IntIsReady || !AdMob_Manager.Instance.IntIsLoading) {
                ResetTimeFromLastInterstial();
                return ;
            }
        }
    }
}
