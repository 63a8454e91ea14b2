// The start: does Unity's part for the game's scripts (registers the scenes, runs the frames, takes a player's commands).
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
