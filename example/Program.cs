// Example host: plays the engine's part for one walk-through of the game (Walkthrough.cs), printed to
// the console scene by scene, ending with level 1's saved score, time and stars.
public static class Program
{
	public static void Main()
	{
		Walkthrough.Run(System.Console.Out);
	}
}
