// The start: builds the scene and runs the game from commands on standard input, one a line.
using System;

public static class Program
{
	public static void Main()
	{
		GameHost Host = new GameHost();
		Flush(Host);
		string Line;
		while ((Line = Console.ReadLine()) != null)
		{
			bool Running = Host.Command(Line);
			Flush(Host);
			if (!Running)
			{
				break;
			}
		}
	}

	static void Flush(GameHost Host)
	{
		foreach (string Line in Host.Output)
		{
			Console.WriteLine(Line);
		}
		Host.Output.Clear();
	}
}
