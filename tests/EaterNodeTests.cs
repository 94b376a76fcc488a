/*
 * Checks how an eater runs its program: which branch each condition command takes, how the program
 * is printed as indented code, and that an unknown command is skipped with a log line. Each world
 * comes from Empty, so every eater starts at (1, 2) facing +x, with the cell ahead, (2, 2), empty
 * unless a setup changes it.
 */
using System;
using System.IO;
using Assets;
using Xunit;

public class EaterNodeTests
{
	// A 5 by 5 world, empty but for food at (4, 4), whose eaters stand at (1, 2) facing right (+x).
	internal static World Empty (params string[] codes)
	{
		World world = new World (5, 5, 0, codes);
		for (int y = 0; y < 5; y++)
			for (int x = 0; x < 5; x++)
				world.setCell (x, y, (char)CellType.CELL_EMPTY);
		world.setCell (4, 4, (char)CellType.CELL_FOOD);
		foreach (Eater e in world.eaters) {
			e.x = 1;
			e.y = 2;
			e.facing = (char)1;
			e.RecalculateFacing ();
		}
		return world;
	}

	// Whether the eater of "<condition> rr mf" turns, rather than moves, in its next step.
	static bool Turns (string condition, Action<World, Eater> setup)
	{
		// If the condition holds, rr turns the eater; if not, mf moves it one cell ahead, which
		// the empty cells let it do.
		World world = Empty (condition + " rr mf");
		Eater e = world.eaters [0];
		setup (world, e);
		int x = e.x;
		char facing = e.facing;
		e.Step ();
		// Exactly one of the two may change, so the facing check below tells the branches apart.
		Assert.True (e.facing != facing ^ e.x != x);
		return e.facing != facing;
	}

	[Fact]
	public void EachConditionTakesTheFirstBranchWhenWhatItSensesHolds ()
	{
		Assert.True (Turns ("ifa", (w, e) => w.setCell (2, 2, (char)CellType.CELL_FOOD)));
		Assert.False (Turns ("ifa", (w, e) => { }));
		Assert.True (Turns ("iwa", (w, e) => e.x = 4));
		Assert.True (Turns ("iwa", (w, e) => w.setCell (2, 2, (char)CellType.CELL_EATER)));
		Assert.False (Turns ("iwa", (w, e) => { }));
		Assert.True (Turns ("iva", (w, e) => e.visited.Add (new Coord (2, 2))));
		Assert.False (Turns ("iva", (w, e) => { }));
		// Move (true) takes the eater onto (2, 2), so the last cell is the one just entered: empty
		// here, food in the next line.
		Assert.True (Turns ("ile", (w, e) => e.Move (true)));
		Assert.False (Turns ("ile", (w, e) => { w.setCell (2, 2, (char)CellType.CELL_FOOD); e.Move (true); }));
		Assert.True (Turns ("ilf", (w, e) => { w.setCell (2, 2, (char)CellType.CELL_FOOD); e.Move (true); }));
		Assert.False (Turns ("ilf", (w, e) => e.Move (true)));
	}

	[Fact]
	public void CodeTextIndentsEachBranchUnderItsConditionWithTheFullNames ()
	{
		string[] lines = {
			"if_food_ahead()", "\tif_wall_ahead()", "\t\tmove_forward();", "\telse", "\t\tmove_back();", "else",
			"\tif_visited_ahead()", "\t\tturn_left();", "\telse", "\t\tif_last_empty()", "\t\t\tturn_right();", "\t\telse",
			"\t\t\tif_last_food()", "\t\t\t\tmove_forward();", "\t\t\telse", "\t\t\t\tmove_back();", ""
		};
		// The prefix program parses as ifa (iwa (mf, mb), iva (rl, ile (rr, ilf (mf, mb)))); the
		// empty last line makes the text end with a line break.
		Assert.Equal (string.Join (Environment.NewLine, lines), Empty ("ifa iwa mf mb iva rl ile rr ilf mf mb").eaters [0].getCodeText ());
	}

	[Fact]
	public void AnUnknownCommandIsLoggedAndDoesNothing ()
	{
		Eater e = Empty ("xyz mf rr").eaters [0];
		StringWriter log = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (log);
		try {
			e.Step ();
		} finally {
			Console.SetOut (console);
		}
		Assert.Contains ("Unknown command: xyz", log.ToString ());
		Assert.Equal ((1, 2, (char)1), (e.x, e.y, e.facing));
	}
}
