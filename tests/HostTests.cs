using Xunit;

public class HostTests : GameTest
{
	[Fact]
	public void StartsAMapFromTheMenu()
	{
		string Out = Run("look", "tap GoLevelSelect", "tap StartGameMap1", "wait 3", "look");
		Assert.Contains("screens: Menu", Out);
		Assert.Contains("screen: LevelSelect\nscreen: Loading", Out);
		Assert.Contains("screen: Ingame", Out);
		Assert.Contains("truck: Hauler at (0, 0, 0)", Out);
		Assert.Contains("trailer: ", Out);
		Assert.Contains("marker: SpawnPoint TruckDepoDot at (0, 20) size 30", Out);
		Assert.Contains("Message: Hitch the trailer in truck depot (truck icon on minimap) to start delivery!", Out);
	}
}
