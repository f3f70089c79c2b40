/*
 * Plays through the trailer missions: taking a trailer at a depot, weighing it, delivering it,
 * paying penalties, failing and detaching, plus the minimap markers and trailer generation. Tests
 * use GameTest's DriveTo to stop at a chosen z and TakeMission to start hitched with the engine
 * off, then read the text log and MissionManager's state. M and Pos are looked up on every access,
 * so they follow the current manager and the active truck. Log adds a trailing newline, so outputs
 * joined in loops stay on separate lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
	MissionManager M
	{
		get { return MissionManager.Instance; }
	}

	Vector3 Pos
	{
		get { return Truck.Container.transform.position; }
	}

	string Log(params string[] Commands)
	{
		return Run(Commands) + "\n";
	}

	[Fact]
	public void DrivingIntoATrailerOffersTheMissionThatHitchesIt()
	{
		EnterMap();
		// Stopping at z 33 puts the truck at the first depot's trailer, where the start prompt is
		// shown.
		Assert.Contains("MissionText: Turn the engine off and press button to start mission.", DriveTo(33f));
		// After reversing away, StartMission has no visible button, so the offer is gone once the
		// truck leaves.
		string Out = Run("gear R", "hold Accelerator", "wait 2", "release Accelerator", "hold Break", "wait 1", "release Break", "tap StartMission");
		Assert.Contains("no visible button StartMission", Out);
		// Back in drive at the trailer with the engine off, the mission starts and the trailer
		// hitches 1.6 behind the truck.
		Out = Run("gear D") + DriveTo(33f) + Run("tap ToggleEngine", "tap StartMission", "look", "wait 10.5");
		MissionHandler Mission = M.CurrentMission;
		// For example, with the truck at z 33.4 the expected text is at (0, 1.1, 31.8) hitched.
		Assert.Contains("trailer: " + Mission.name.Replace("(Clone)", "") + " at (0, 1.1, " + (Pos.z - 1.6f).ToString("0.##") + ") hitched", Out);
		Assert.True(Mission.FinishPoint.activeSelf);
		Assert.Contains("marker: FinishPoint TruckDepoDot", Out);
		// The weigh-in marker and its message appear only when the mission needs a weight check.
		Assert.Equal(Mission.IsWeightCheckNeed, Out.Contains("marker: WeightIn WeightInDot"));
		Assert.Equal(Mission.IsWeightCheckNeed, Out.Contains("Message: You need to check the weight of the trailer before complete mission!"));
	}

	[Fact]
	public void TurningTheEngineOffOnTheWeighStationChecksTheWeight()
	{
		TakeMission(true);
		// Stopping at z 205 puts the truck on the weigh station. Turning the engine off there
		// checks the weight and then points to the depot.
		string Out = DriveTo(205f) + Run("tap ToggleEngine", "wait 14");
		Assert.Contains("Message: Turn off engine to check the weight of trailer.\nMessage: The weight was checked.\nMessage: Now you need to head for the truck depot marked on the minimap!", Out);
		Assert.False(M.CurrentMission.IsWeightCheckNeed);
	}

	[Fact]
	public void ADeliveryPaysTheRewardAndBringsNewTrailers()
	{
		TakeMission(false);
		MissionHandler Mission = M.CurrentMission;
		int Reward = Mission.Reward;
		// Money is set to 1600 so the total after the reward can be checked, and the new-truck
		// hint naming the Ranger appears.
		VehicleManager.Instance.Money = 1600;
		string Out = DriveTo(Mission.FinishPoint.transform.position.z) + Run("tap ToggleEngine", "wait 12", "look");
		Assert.Contains("Turn off engine to complete delivery! \nYou’ve been rewarded $" + Reward, Out);
		Assert.Contains("Message: You can buy new truck!\nRanger", Out);
		Assert.Contains("Message: The delivery was complete!", Out);
		Assert.Contains("money: " + (1600 + Reward), Out);
		// Unity's overloaded == reports the handler as null, so the delivered trailer object has
		// been destroyed.
		Assert.True(Mission == null);
		// New trailers appear back at the depot at z 40, and the depot marker returns.
		Assert.Matches(@"trailer: Trailer\d at \(0, [\d.]+, 40\)", Out);
		Assert.Contains("marker: SpawnPoint", Out);
	}

	[Fact]
	public void HitsAndDrivingOffTheRoadCostPenaltiesSixSecondsApartDownTo65Percent()
	{
		TakeMission(false);
		M.CurrentMission.Reward = 1100;
		// An AI car stands on the road ahead; then the lanes are cleared for the way off the road.
		EngineHost.Active<Collider>().First(C => C.CompareTag("AI")).transform.position = new Vector3(0f, 0f, 150f);
		Assert.Contains("Message: The delivery was corrupted! penalty: 5%", DriveTo(200f) + Run("wait 3"));
		Assert.Equal(1040, M.GetReward());
		Assert.True(Truck.CarScript.LinkedTrailer != null);
		TrafficLaneManager.Instance.DespawnAllTraffic();
		// Reverses, then turns right off the road with the traffic gone, so the off-road warning
		// and penalties start.
		string Out = Run("gear R", "hold Accelerator", "wait 1", "release Accelerator", "hold Break", "wait 1", "gear D", "release Break", "hold RightTurn", "hold Accelerator", "wait 2.5", "release RightTurn", "wait 1", "release Accelerator", "hold Break", "wait 3", "release Break");
		// Waits in 0.05 s steps until the penalty reaches 10%, for at most 200 steps.
		for (int i = 0; i < 200 && !Out.Contains("penalty: 10%"); i++)
		{
			Out += Log("wait 0.05");
		}
		Assert.Contains("Message: Remain on the road to prevent damaged goods!", Out);
		// Penalties come at least six seconds apart: none in the next 5.9 s, then 15% within 0.2 s
		// more.
		Assert.DoesNotContain("penalty", Run("wait 5.9"));
		Assert.Contains("Message: The delivery was corrupted! penalty: 15%", Run("wait 0.2"));
		// Seventy more seconds raise the penalty step by step to 65% and never to 70%; GetReward
		// then gives 380.
		Out = Run("wait 70");
		Assert.Contains("penalty: 65%", Out);
		Assert.DoesNotContain("penalty: 70%", Out);
		Assert.Equal(380, M.GetReward());
	}

	[Fact]
	public void ACrashThatBreaksTheHitchFailsTheDelivery()
	{
		TakeMission(false);
		TrafficLaneManager.Instance.DespawnAllTraffic();
		string Out = Log("hold Accelerator");
		// With the traffic cleared, the truck accelerates to z 212, then turns right at speed
		// until the hitch breaks.
		for (int i = 0; i < 600 && Pos.z < 212f; i++)
		{
			Out += Log("wait 0.05");
		}
		Out += Run("hold RightTurn", "wait 1.5", "release RightTurn", "wait 4", "release Accelerator", "wait 6", "look");
		// A broken hitch fails the delivery, clears the mission and puts new trailers back at the
		// depot.
		Assert.Contains("Message: The delivery was failed!", Out);
		Assert.Null(M.CurrentMission);
		Assert.Contains("marker: SpawnPoint", Out);
		Assert.DoesNotContain("hitched", Out);
		Assert.Matches(@"trailer: Trailer\d at \(0, [\d.]+, 40\)", Out);
	}

	[Fact]
	public void DetachingTheTrailerEndsTheMission()
	{
		TakeMission(true);
		// UnlinkTrailer during a mission reports the failed delivery before the detach message,
		// and removes the finish and weigh-in markers.
		string Out = Run("wait 20", "tap UnlinkTrailer", "wait 5", "look");
		Assert.Contains("Message: The delivery was failed!\nMissionText: Turn the engine off and press button to start mission.\nMessage: Trailer detached!", Out);
		Assert.DoesNotContain("hitched", Out);
		Assert.DoesNotContain("cargo at", Out);
		Assert.Contains("marker: SpawnPoint", Out);
		Assert.DoesNotContain("marker: FinishPoint", Out);
		Assert.DoesNotContain("marker: WeightIn", Out);
		Assert.Matches(@"trailer: Trailer\d at \(0, [\d.]+, 40\)", Out);
	}

	[Fact]
	public void TrailerButtonsAttachFillAndDetachTheTrailer()
	{
		EnterMap();
		DriveTo(33f);
		// At the trailer, StartMission hitches it even though the engine is still on;
		// RespawnTrailerItems then places the cargo.
		string Out = Run("tap StartMission", "tap RepairTrailer", "tap RespawnTrailerItems", "look", "wait 3");
		// The hitched trailer sits 1.9 behind the truck here, and the two cargo pieces sit at
		// height 2.6, 3.4 and 6.4 behind it.
		string Z = (Pos.z - 1.9f).ToString("0.##");
		Assert.Contains("Message: Trailer attached!", Out);
		Assert.Contains("at (0, 1.1, " + Z + ") hitched", Out);
		Assert.Contains("Message: Cargo spawned!", Out);
		Assert.Contains("cargo at (0, 2.6, " + (Pos.z - 3.4f).ToString("0.##") + ")", Out);
		Assert.Contains("cargo at (0, 2.6, " + (Pos.z - 6.4f).ToString("0.##") + ")", Out);
	}

	[Fact]
	public void TheMinimapShowsPlacesByDistanceAndZoom()
	{
		EnterMap();
		// The output holds the markers at two zoom levels, so the same depot marker shows
		// different positions and sizes.
		string Out = Run("tap ZoomIn", "look", "tap ZoomOut", "look", "tap ZoomIn");
		Assert.Contains("marker: SpawnPoint TruckDepoDot at (0, 20) size 30", Out);
		Assert.Contains("marker: GasStation GasStationDot at (0, 60) size 30", Out);
		Assert.Contains("marker: Motel MotelDot at (20, 60) size 30", Out);
		Assert.Contains("marker: SpawnPoint TruckDepoDot at (0, 110) size 23", Out);
		Assert.Contains("marker: SpawnPoint TruckDepoDot at (0, 40) size 60", Out);
		Assert.Contains("marker: SpawnPoint TruckDepoDot at (0, 220) size 46", Out);
		// The minimap camera sits 300 above and 1.8 ahead of the truck, and after driving its z
		// follows the truck's.
		Assert.Contains("minimap camera at (0, 300, 1.8)", Out);
		DriveTo(33f);
		Out = Run("tap StartMission", "look");
		Assert.Contains("marker: FinishPoint TruckDepoDot at (0, 110) size 30", Out);
		Assert.Contains("minimap camera at (0, 300, " + (Pos.z + 1.8f).ToString("0.##") + ")", Out);
	}

	[Fact]
	public void MinimapIdsRunThroughDepotsFinishPointsGasMotelsAndWeighStations()
	{
		// Ids keep counting across the lists in this order, starting with the depots, so the eight
		// points get 0 to 7. A point that is not in the list for the given type gets −1.
		int Id = 0;
		foreach (var (List, Type) in new[] { (M.DepotPoints, MinimapObjectHandler.MinimapObjectType.SpawnPoint), (M.MissionFinalPoints, MinimapObjectHandler.MinimapObjectType.FinishPoint), (M.GasStationPoints, MinimapObjectHandler.MinimapObjectType.GasStation), (M.MotelPoints, MinimapObjectHandler.MinimapObjectType.Motel), (M.WeightInPoints, MinimapObjectHandler.MinimapObjectType.WeightIn) })
		{
			foreach (GameObject Point in List)
			{
				Assert.Equal(Id++, M.GetMinimapObjectID(Point, Type));
			}
		}
		Assert.Equal(8, Id);
		Assert.Equal(-1, M.GetMinimapObjectID(M.MissionParkPoints[0], MinimapObjectHandler.MinimapObjectType.SpawnPoint));
	}

	[Fact]
	public void TrailersDifferFromTheirNeighboursAndNeverGoToTheirOwnDepotsFinishPoint()
	{
		EnterMap();
		var Points = M.MissionSpawnPoints;
		// Neighbouring spawn points, and points two apart, never share a trailer id.
		for (int i = 1; i < Points.Count; i++)
		{
			Assert.NotEqual(Points[i - 1].trailerID, Points[i].trailerID);
			Assert.True(i < 2 || Points[i - 2].trailerID != Points[i].trailerID);
		}
		for (int i = 0; i < Points.Count; i++)
		{
			// Twenty regenerations per point test the random finish choice. Spawn point i belongs
			// to finish point i / 3, so points 0 to 2 never get finish point 0.
			for (int n = 0; n < 20; n++)
			{
				Points[i].GenerateTrailer();
				Assert.NotSame(M.MissionFinalPoints[i / 3], Points[i].trailer.GetComponent<MissionHandler>().FinishPoint);
			}
		}
	}

	[Fact]
	public void ANeededWeighBlocksCompletion()
	{
		TakeMission(true);
		// While a weigh is still needed, turning the engine off at the finish only shows the weigh
		// message: the mission stays and no money is paid.
		string Out = DriveTo(M.CurrentMission.FinishPoint.transform.position.z) + Run("tap ToggleEngine", "wait 4");
		Assert.Contains("Message: You need to check the weight of the trailer!", Out);
		Assert.False(M.CanCompleteMission);
		Assert.NotNull(M.CurrentMission);
		Assert.Equal(0, VehicleManager.Instance.Money);
	}

	[Fact]
	public void TheHitchCannotBreakForFivePhysicsStepsAfterHitching()
	{
		EnterMap();
		DriveTo(33f);
		Run("tap StartMission");
		ConfigurableJoint Joint = Truck.CarScript.SelfJoint;
		// Right after hitching, the joint cannot break.
		Assert.Equal(float.PositiveInfinity, Joint.breakForce);
		// UnlinkTrailer inside that window does not detach. It replaces the joint with a new one
		// that is still unbreakable one step later.
		Run("tap UnlinkTrailer");
		Assert.True(Truck.CarScript.LinkedTrailer != null);
		Assert.NotSame(Joint, Truck.CarScript.SelfJoint);
		Run("wait 0.05");
		Assert.Equal(float.PositiveInfinity, Truck.CarScript.SelfJoint.breakForce);
		// Five seconds later the break force is 500000, and JoystickButton5 on a gamepad detaches
		// the trailer.
		Run("wait 5");
		Assert.Equal(500000f, Truck.CarScript.SelfJoint.breakForce);
		Assert.Contains("Message: Trailer detached!", Run("controller Gamepad", "key JoystickButton5"));
		Assert.True(Truck.CarScript.LinkedTrailer == null);
	}
}
