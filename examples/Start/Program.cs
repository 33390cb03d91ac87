// The start: does the host's part that the engine would do (see README), and no more.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Console.WriteLine("The game's boot chain comes with the core.");
		return 0;
	}
}
