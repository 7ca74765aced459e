using System;

/// <summary>
/// Starts the game at scene LEVEL (0 splash, the default; 1 menu; 2 race) and runs typed
/// commands, one a line, showing the screen after each.
/// </summary>
public static class Program {
	public static void Main (string[] args) {
		Game.Reset();
		Game.Load(args.Length > 0 ? int.Parse(args[0]) : 0);
		Console.Write(Game.Show());
		string line;
		while ((line = Console.ReadLine()) != null && Game.Command(line))
			Console.Write(Game.Show());
	}
}
