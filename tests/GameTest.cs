using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the game through the host's own scene, fresh, with its own saved data.
public abstract class GameTest
{
	protected GameHost Host;

	protected GameTest()
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "truckgame-prefs-" + System.Environment.ProcessId + ".json");
		File.Delete(PlayerPrefs.FilePath);
		Start();
	}

	// A new run of the program, with what the last one saved.
	protected void Start()
	{
		Host = new GameHost();
		Host.Output.Clear();
	}

	protected string Run(params string[] Commands)
	{
		Host.Output.Clear();
		foreach (string C in Commands)
		{
			Host.Command(C);
		}
		return string.Join("\n", Host.Output);
	}

	// From the menu into map 1 with joystick controls chosen.
	protected string EnterMap()
	{
		return Run("tap GoLevelSelect", "tap StartGameMap1", "wait 3", "tap SelectJoystickControls");
	}

	// Drives ahead and brakes in time to stop with the truck at Z; returns what was shown on the way.
	protected string DriveTo(float Z)
	{
		string Out = Run("hold Accelerator") + "\n";
		for (int i = 0; i < 600 && Truck.Container.transform.position.z + Truck.CarScript.GetSpeed() * Truck.CarScript.GetSpeed() / 10.6f < Z; i++)
		{
			Out += Run("wait 0.05") + "\n";
		}
		Out += Run("release Accelerator", "hold Break") + "\n";
		for (int i = 0; i < 200 && Truck.CarScript.GetSpeed() > 0.01f; i++)
		{
			Out += Run("wait 0.05") + "\n";
		}
		return Out + Run("release Break") + "\n";
	}

	// From the menu into the trailer at depot 1, engine off, the mission started; Weigh, when given, is the
	// trailer's need.
	protected string TakeMission(bool? Weigh = null)
	{
		EnterMap();
		string Out = DriveTo(33f) + Run("tap ToggleEngine") + "\n";
		if (Weigh != null)
		{
			MissionManager.Instance.tempMissionHandler.IsWeightCheckNeed = Weigh.Value;
		}
		return Out + Run("tap StartMission", "tap ToggleEngine") + "\n";
	}

	protected VehicleData Truck
	{
		get { return VehicleManager.Instance.GetActiveVehicle(); }
	}
}
