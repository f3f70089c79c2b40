/*
 * Holds the player's settings and purchase flags in memory and mirrors them to PlayerPrefs. Awake
 * reads each key, falling back to the field's current value when the key is missing. Start then
 * has VehicleManager unlock the trucks already bought. SaveSingle writes one group of keys and
 * flushes PlayerPrefs to storage; SaveData writes both groups.
 */
using UnityEngine;

public class PlayerSettings
{
	/// <summary>
	/// Left at the enum's default value until Awake loads a stored one.
	/// </summary>
	public GameManager.ControlMethods ControlMethod;
	public bool IsRightHanded = true;
}

public class PlayerAnalytics
{
	public bool HasPurchasedAnything;
	public bool HasSelectedControls;
	public bool IsTruck0Buy = true; // The first truck can't be bought, every player owns it
	public bool IsTruck1Buy;
	public bool IsTruck2Buy;
	public bool IsTruck3Buy;
	public bool IsTruck4Buy;
	public bool IsTruck5Buy;
	public int LastSelectedVehicleID;
}

public class SaveDataManager : MonoBehaviour
{
	/// <summary>
	/// Each member names a group of keys that SaveSingle writes together.
	/// </summary>
	public enum SaveDataTypes
	{
		SavedData_Settings,
		SavedData_Analytics
	}

	public static SaveDataManager Instance;
	public PlayerSettings PlayerSettings = new PlayerSettings();
	public PlayerAnalytics PlayerAnalytics = new PlayerAnalytics();

	// Loaded here so that the others can read it in their Start
	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;

		// The enum is stored as its integer value, and the field's current value is the default on
		// a first run.
		PlayerSettings.ControlMethod = (GameManager.ControlMethods)PlayerPrefs.GetInt("Settings_ControlMethod", (int)PlayerSettings.ControlMethod);
		// Each bool key is read through GetBool with the field's initial value as the fallback, so
		// IsRightHanded and IsTruck0Buy start true on a first run.
		PlayerSettings.IsRightHanded = GetBool("Settings_IsRightHanded", PlayerSettings.IsRightHanded);

		PlayerAnalytics.HasPurchasedAnything = GetBool("Analytics_HasPurchasedAnything", PlayerAnalytics.HasPurchasedAnything);
		PlayerAnalytics.HasSelectedControls = GetBool("Analytics_HasSelectedControls", PlayerAnalytics.HasSelectedControls);
		PlayerAnalytics.IsTruck0Buy = GetBool("Analytics_IsTruck0Buy", PlayerAnalytics.IsTruck0Buy);
		PlayerAnalytics.IsTruck1Buy = GetBool("Analytics_IsTruck1Buy", PlayerAnalytics.IsTruck1Buy);
		PlayerAnalytics.IsTruck2Buy = GetBool("Analytics_IsTruck2Buy", PlayerAnalytics.IsTruck2Buy);
		PlayerAnalytics.IsTruck3Buy = GetBool("Analytics_IsTruck3Buy", PlayerAnalytics.IsTruck3Buy);
		PlayerAnalytics.IsTruck4Buy = GetBool("Analytics_IsTruck4Buy", PlayerAnalytics.IsTruck4Buy);
		PlayerAnalytics.IsTruck5Buy = GetBool("Analytics_IsTruck5Buy", PlayerAnalytics.IsTruck5Buy);
		PlayerAnalytics.LastSelectedVehicleID = PlayerPrefs.GetInt("Analytics_LastSelectedVehicleID", PlayerAnalytics.LastSelectedVehicleID);
	}

	// Every Awake has run: the trucks bought before unlock now
	void Start()
	{
		VehicleManager.Instance.LoadPrevBikes();
	}

	public void SaveData()
	{
		SaveSingle(SaveDataTypes.SavedData_Settings);
		SaveSingle(SaveDataTypes.SavedData_Analytics);
	}

	public void SaveSingle(SaveDataTypes Type)
	{
		switch (Type)
		{
			case SaveDataTypes.SavedData_Settings:
				PlayerPrefs.SetInt("Settings_ControlMethod", (int)PlayerSettings.ControlMethod);
				SetBool("Settings_IsRightHanded", PlayerSettings.IsRightHanded);
				break;

			case SaveDataTypes.SavedData_Analytics:
				SetBool("Analytics_HasPurchasedAnything", PlayerAnalytics.HasPurchasedAnything);
				SetBool("Analytics_HasSelectedControls", PlayerAnalytics.HasSelectedControls);
				SetBool("Analytics_IsTruck0Buy", PlayerAnalytics.IsTruck0Buy);
				SetBool("Analytics_IsTruck1Buy", PlayerAnalytics.IsTruck1Buy);
				SetBool("Analytics_IsTruck2Buy", PlayerAnalytics.IsTruck2Buy);
				SetBool("Analytics_IsTruck3Buy", PlayerAnalytics.IsTruck3Buy);
				SetBool("Analytics_IsTruck4Buy", PlayerAnalytics.IsTruck4Buy);
				SetBool("Analytics_IsTruck5Buy", PlayerAnalytics.IsTruck5Buy);
				PlayerPrefs.SetInt("Analytics_LastSelectedVehicleID", PlayerAnalytics.LastSelectedVehicleID);
				break;
		}

		// This runs after either group, so SaveData flushes twice.
		PlayerPrefs.Save();
	}

	private static bool GetBool(string Key, bool Default)
	{
		// Any stored value other than 1 reads as false, so a key holding 2 loads as false.
		return PlayerPrefs.GetInt(Key, Default ? 1 : 0) == 1;
	}

	private static void SetBool(string Key, bool Value)
	{
		// Booleans are kept as 1 or 0 because PlayerPrefs stores no bool type.
		PlayerPrefs.SetInt(Key, Value ? 1 : 0);
	}
}
