/*
 * Drives the game through GameTest's text commands to check fuel use, refueling, the out-of-fuel
 * screen and buying and switching trucks. Each test begins with EnterMap, then mixes Run command
 * scripts with direct calls on the FuelManager, VehicleManager and GameManager singletons,
 * checking both the text output and those objects' fields. Calling Start in the middle of a test
 * begins a new run that keeps the saved data, which is how the tests check that a bought or chosen
 * truck is kept.
 */
using UnityEngine;
using Xunit;

public class FuelTruckTests : GameTest
{
	/// <summary>
	/// Fetched on every access rather than stored, so calls made after Start reach whatever
	/// instance is current then.
	/// </summary>
	static FuelManager Fuel
	{
		get { return FuelManager.Instance; }
	}

	// Drains the tank down to Left through the game's own DrainFuel.
	static void DrainTo(float Left)
	{
		// DrainFuel gets the difference: with 4.95 left and Left at 0.51 it drains 4.44. A Left
		// above the remaining fuel still drains, because DrainFuel uses the absolute amount.
		Fuel.DrainFuel(Fuel.RemainingFuel - Left);
	}

	[Fact]
	public void DrivingDrainsFuelUntilItRunsDryAndDoRefuelGoesOn()
	{
		EnterMap();
		// DoRefuel is tapped before its button is shown, so the host reports it as not visible.
		// Five seconds of accelerating then uses only a few hundredths of the five-unit tank.
		string Out = Run("tap DoRefuel", "hold Accelerator", "wait 5");
		Assert.Contains("no visible button DoRefuel", Out);
		Assert.InRange(Fuel.RemainingFuel, 4.9f, 4.99f);
		// The fuel bar's right anchor follows the fill fraction, compared to three decimals; for
		// example, 4.95 left of 5 gives 0.99.
		Assert.Equal(Fuel.RemainingFuel / 5f, Fuel.FuelbarForeground.rightAnchor.relative, 3);

		// With 0.51 left, the gas-station hint appears within the next two seconds of play.
		DrainTo(0.51f);
		Assert.Contains("Message: You can refill fuel on gas station", Run("wait 2"));
		// A nearly empty tank runs dry within one second, which opens OutOfFuel. On that screen
		// the look already shows the tank back at 5, time stopped and muted, and one refuel
		// counted.
		DrainTo(0.005f);
		Out = Run("wait 1", "look");
		Assert.Contains("screen: OutOfFuel", Out);
		Assert.Contains("fuel: 5 of 5\ntime: stopped, muted", Out);
		Assert.Equal(1, GameManager.Instance.AnalyticsTotalRefuels);

		// Tapping DoRefuel there returns to Ingame, brings the time scale back to 1 and clears the
		// paused state.
		Out = Run("tap DoRefuel", "look");
		Assert.Contains("screen: Ingame", Out);
		Assert.Contains("fuel: 5 of 5\ntime: running\n", Out);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GameManager.Instance.IsPaused);
	}

	[Fact]
	public void TurningTheEngineOffAtTheGasStationRefuels()
	{
		EnterMap();
		// With 2 left, turning the engine off and on away from the gas station must not refuel.
		DrainTo(2f);
		string Out = Run("tap ToggleEngine", "tap ToggleEngine");
		Assert.DoesNotContain("refueled", Out);
		Assert.Equal(2f, Fuel.RemainingFuel);

		// Accelerating for 7.7 s and braking for 5 s stops the truck at the gas station, between z
		// 115 and 125. The engine-off hint shows on arrival, and switching the engine off fills
		// the tank back to 5.
		Out = Run("hold Accelerator", "wait 7.7", "release Accelerator", "hold Break", "wait 5", "release Break", "tap ToggleEngine", "look");
		Assert.Contains("Message: Turn off engine to refill fuel!", Out);
		Assert.Contains("Message: The truck was refueled!", Out);
		Assert.Contains("fuel: 5 of 5", Out);
		Assert.InRange(Truck.Container.transform.position.z, 115f, 125f);
	}

	[Fact]
	public void TheTruckScreenBuysAndKeepsTheChosenTruck()
	{
		EnterMap();
		// 2600 covers Truck2 at 2000 but not Truck3 at 4500.
		VehicleManager.Instance.Money = 2600;
		string Out = Run("tap ShowBikeSelect", "look");
		Assert.Contains("screen: BikeSelect", Out);
		Assert.Contains("Money: $2600\nTruck1: Owned\nTruck2: $2000\nTruck3: $4500", Out);
		// The truck selection screen stops time while it is open.
		Assert.Contains("time: stopped", Out);

		// Choosing a truck the player cannot afford opens the locked popup, which offers the
		// premium button.
		Out = Run("tap SelectBike3");
		Assert.Contains("PopupTitle: Vehicle Locked!", Out);
		Assert.True(MessagePopupManager.Instance.PremiumButton.activeSelf);
		// Buying Truck2 takes its price (2600 − 2000 = 600), switches to the Ranger at the origin
		// and returns to Ingame. Choosing the already owned Truck1 afterwards costs nothing.
		Out = Run("tap PopupMessageNoButton", "tap SelectBike2", "look");
		Assert.Contains("screen: Ingame", Out);
		Assert.Contains("money: 600\nfuel: 5 of 5\ntime: running\ntruck: Ranger at (0, 0, 0)", Out);
		Assert.True(VehicleManager.Instance.Vehicles[1].IsUnlocked);
		Assert.Contains("Money: $600\nTruck1: Owned\nTruck2: Owned\nTruck3: $4500", Run("tap ShowBikeSelect"));
		Assert.Contains("money: 600", Run("tap SelectBike1", "look"));

		// A new run checks what was saved. The map starts with the Hauler, and Truck2 stays owned,
		// so choosing it again costs nothing.
		Start();
		Out = Run("tap GoLevelSelect", "tap StartGameMap1", "wait 3", "look", "tap ShowBikeSelect", "tap SelectBike2", "look");
		Assert.Contains("truck: Hauler at (0, 0, 0)", Out);
		Assert.Contains("Truck2: Owned", Out);
		Assert.Contains("money: 600\nfuel: 5 of 5\ntime: running\ntruck: Ranger", Out);

		// The Ranger chosen at the end of the previous run is the truck when the next map starts.
		Start();
		Assert.Contains("truck: Ranger at (0, 0, 0)", Run("tap GoLevelSelect", "tap StartGameMap1", "wait 3", "look"));
	}

	[Fact]
	public void DrainFuelTakesTheAbsoluteAmountAndHintsOnce()
	{
		EnterMap();
		// A negative amount drains its absolute value: 5 − |−1| = 4, and no hint is shown at 4.
		Fuel.DrainFuel(-1f);
		Assert.Equal(4f, Fuel.RemainingFuel);
		Assert.DoesNotContain("refill fuel", Run("wait 1"));
		// 4 − 3.6 leaves 0.4, which brings the hint.
		Fuel.DrainFuel(3.6f);
		Assert.Contains("Message: You can refill fuel on gas station", Run("wait 3"));
		// After running dry and refueling, dropping to 0.3 on the same map gives no second hint.
		DrainTo(0f);
		Run("tap DoRefuel", "wait 3");
		DrainTo(0.3f);
		Assert.DoesNotContain("refill fuel", Run("wait 1"));

		// An empty tank (no fuel to hold) takes no more drains: no out-of-fuel screen.
		Fuel.MaxFuel = 0f;
		// ResetFuel fills to MaxFuel, which is 0 here. The following drain leaves 0 and does not
		// raise the refuel count above the one from earlier.
		Fuel.ResetFuel();
		Fuel.DrainFuel(1f);
		Assert.Equal(0f, Fuel.RemainingFuel);
		Assert.DoesNotContain("OutOfFuel", Run("wait 1"));
		Assert.Equal(1, GameManager.Instance.AnalyticsTotalRefuels);
	}

	[Fact]
	public void AMapStartRaisesFuelToAQuarterTank()
	{
		EnterMap();
		DrainTo(0.3f);
		// Going to the menu with 0.3 left and starting map 2 raises fuel to 1.25, a quarter of the
		// tank of 5. SetMinFuel with 3 left changes nothing, so fuel already above that level is
		// kept.
		Run("tap PauseGame", "tap GoMainMenu", "tap GoLevelSelect", "tap StartGameMap2", "wait 3");
		Assert.Equal(1.25f, Fuel.RemainingFuel);
		Fuel.ResetFuel();
		DrainTo(3f);
		Fuel.SetMinFuel();
		Assert.Equal(3f, Fuel.RemainingFuel);
	}

	[Theory]
	[InlineData("free")]
	[InlineData("premium")]
	[InlineData("tv")]
	public void FuelDrainsOnlyInTheFreeBuildWithNothingBought(string Build)
	{
		EnterMap();
		// Each case sets the two build flags so that at most one is on. After driving, fuel is
		// below 5 only in the free build.
		GameManager.Instance.IsPremiumBuild = Build == "premium";
		GameManager.Instance.IsAndroidTVBuild = Build == "tv";
		Run("hold Accelerator", "wait 5");
		// The distance is checked first, so a full tank in the other builds cannot come from a
		// truck that never moved.
		Assert.True(VehicleManager.Instance.TotalDriveDistanceSession > 0.01f);
		Assert.Equal(Build == "free", Fuel.RemainingFuel < 5f);
	}

	[Fact]
	public void BuyingNeedsMoreMoneyThanThePrice()
	{
		EnterMap();
		// Money equal to the price of 2000 is refused: nothing is taken and no purchase is
		// recorded. With 2001 the same purchase goes through and leaves 1.
		VehicleManager.Instance.Money = 2000;
		string Out = Run("tap ShowBikeSelect", "tap SelectBike2");
		Assert.Contains("PopupTitle: Vehicle Locked!", Out);
		Assert.Equal(2000, VehicleManager.Instance.Money);
		Assert.False(SaveDataManager.Instance.PlayerAnalytics.IsTruck1Buy);

		VehicleManager.Instance.Money = 2001;
		Out = Run("tap PopupMessageYesButton", "tap SelectBike2", "look");
		Assert.Contains("truck: Ranger", Out);
		Assert.Equal(1, VehicleManager.Instance.Money);
		Assert.True(SaveDataManager.Instance.PlayerAnalytics.IsTruck1Buy);
	}

	[Fact]
	public void ANewTruckTakesOverTheMissionTrailer()
	{
		EnterMap();
		// Four seconds of accelerating, then braking, reaches the first depot's trailer, and
		// StartMission hitches it.
		string Out = Run("hold Accelerator", "wait 4", "release Accelerator", "hold Break", "wait 2", "release Break", "tap StartMission", "look");
		Assert.Contains("hitched", Out);
		GameObject Trailer = Truck.TrailerContainer;
		VehicleManager.Instance.Money = 3000;
		// Changing trucks in the middle of a mission moves the very same trailer object onto the
		// new truck's link.
		Out = Run("tap ShowBikeSelect", "tap SelectBike2", "wait 1", "look");
		Assert.Contains("truck: Ranger", Out);
		Assert.Same(Trailer, Truck.TrailerContainer);
		Assert.Same(Trailer, Truck.CarScript.LinkedTrailer);
		Assert.Contains(Trailer.name.Replace("(Clone)", "") + " at ", Out);
		Assert.Contains(" hitched", Out);
		// Once the mission has ended, a truck change in a depot's new trailer leaves it there.
		Out = Run("tap UnlinkTrailer", "wait 1", "tap ShowBikeSelect", "tap SelectBike1", "wait 1", "look");
		Assert.Contains("truck: Hauler", Out);
		Assert.DoesNotContain(" hitched", Out);
	}
}
