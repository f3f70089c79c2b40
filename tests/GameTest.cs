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

	protected VehicleData Truck
	{
		get { return VehicleManager.Instance.GetActiveVehicle(); }
	}
}
