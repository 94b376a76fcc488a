/*
 * Runs the built game as its own process and checks, from what show prints, the world it builds, a
 * spawned eater's steps, selecting an eater, the camera's keys and the evolution panel's sliding.
 * Game types commands on the process's input; each Show reads everything printed since the last
 * one, log lines included, up to the blank line that ends a show.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Xunit;

// The start, run as a user runs it: commands typed in, the screens that show prints read back.
public class Game : IDisposable
{
	Process process = Process.Start (new ProcessStartInfo ("dotnet", "Start.dll") {
		WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true
	});

	public void Type (params string[] commands)
	{
		foreach (string command in commands)
			process.StandardInput.WriteLine (command);
	}

	// What the game printed up to the end of the next show.
	public List<string> Show ()
	{
		Type ("show");
		List<string> lines = new List<string> ();
		string line;
		// The blank line that ends Program.Show's output stops the read, and so does the null that
		// comes once the process has ended.
		while (!string.IsNullOrEmpty (line = process.StandardOutput.ReadLine ()))
			lines.Add (line);
		return lines;
	}

	public static string[] Grid (List<string> screen)
	{
		return screen.Where (line => line.StartsWith ("#") && line.All (c => "#o+E.".Contains (c))).ToArray ();
	}

	public static int Count (List<string> screen, char mark)
	{
		return Grid (screen).Sum (row => row.Count (c => c == mark));
	}

	public static string Line (List<string> screen, string name)
	{
		// The space makes the whole name match, so a name cannot match a longer one that it
		// begins.
		return screen.First (line => line.StartsWith (name + " "));
	}

	public void Dispose ()
	{
		Type ("quit");
		process.WaitForExit ();
	}
}

public class GameTests
{
	[Fact]
	public void StartBuildsTheWorldFromTheFieldsWithFoodBorderAndCamera ()
	{
		using (Game game = new Game ()) {
			game.Type ("wait 0.2");
			List<string> screen = game.Show ();
			string[] grid = Game.Grid (screen);
			// 22 rows and 42 columns are the first 20 by 40 world with a wall on each side.
			Assert.Equal (22, grid.Length);
			Assert.Equal (new string ('#', 42), grid [0]);
			Assert.Equal (grid [0], grid [21]);
			Assert.All (grid.Skip (1).Take (20), row => Assert.Matches ("^#[o.]{40}#$", row));
			// 40 * 20 * 0.5 * 0.5 food; the eight first patches may share a cell
			Assert.InRange (Game.Count (screen, 'o'), 193, 200);
			Assert.Contains ("Camera (20.00, 16.00, 5.00)", screen);

			game.Type ("set WorldWidthField x", "set WorldHeightField 8", "set EaterInputField rr", "click SpawnEaterButton", "wait 0.2");
			grid = Game.Grid (game.Show ());
			// A width that is no number gives 40 again, while height 8 gives 10 rows, so the spawn
			// rebuilt the world from the fields.
			Assert.Equal (10, grid.Length);
			Assert.Equal (42, grid [0].Length);
		}
	}

	[Fact]
	public void SpawnedEaterRunsItsCodeEveryStepPastAnUnknownCommand ()
	{
		using (Game game = new Game ()) {
			game.Type ("set EaterInputField iwa rr ile xyz mf mf mf", "click SpawnEaterButton", "wait 0.1");
			string[] before = Game.Grid (game.Show ());
			game.Type ("wait 3");
			List<string> after = game.Show ();
			Assert.Equal (1, Game.Count (after, 'E'));
			Assert.NotEqual (string.Join ("", before).IndexOf ('E'), string.Join ("", Game.Grid (after)).IndexOf ('E'));
			Assert.Contains ("Unknown command: xyz", after);
		}
	}

	[Fact]
	public void ClickingAnEaterSelectsItUntilTheWorldIsRebuilt ()
	{
		using (Game game = new Game ()) {
			// shown 0.2 s after a step, so that it is still in that cell when the click comes
			game.Type ("set EaterInputField iwa rr mf", "click SpawnEaterButton", "wait 2.2");
			string[] grid = Game.Grid (game.Show ());
			int row = Array.FindIndex (grid, r => r.Contains ('E'));
			// The left wall is column 0, so cell x is the column less 1; rows run from the top
			// down to the bottom wall, so an eater in row 20 of 22 is at y = 0.
			game.Type ("click " + (grid [row].IndexOf ('E') - 1) + " " + (grid.Length - 2 - row), "wait 2");
			List<string> selected = game.Show ();
			// -250 is (800 - 300) / -2, the left panel fully on screen; -550 further on is that
			// less its width of 300, fully off.
			Assert.Equal ("CurrentEaterPanel active at (-250.00, 0.00)", Game.Line (selected, "CurrentEaterPanel"));
			Assert.Equal ("EaterCode active \"if_wall_ahead()\\n\\tturn_right();\\nelse\\n\\tmove_forward();\\n\"", Game.Line (selected, "EaterCode"));
			Assert.NotEqual (0, Game.Count (selected, '+'));

			game.Type ("click SpawnEaterButton", "wait 2");
			List<string> rebuilt = game.Show ();
			Assert.Equal ("CurrentEaterPanel active at (-550.00, 0.00)", Game.Line (rebuilt, "CurrentEaterPanel"));
			Assert.Equal (0, Game.Count (rebuilt, '+'));
		}
	}

	[Fact]
	public void ArrowKeysPanTheCamera ()
	{
		using (Game game = new Game ()) {
			game.Type ("key LEFT 0.5");
			// LEFT held for 0.5 s, 15 frames of 1/30 s, moves the camera 8 units, from x = 20 to
			// 12; UP moves z the same way.
			Assert.Contains ("Camera (12.00, 16.00, 5.00)", game.Show ());
			game.Type ("key UP 0.5");
			Assert.Contains ("Camera (12.00, 16.00, 13.00)", game.Show ());
			game.Type ("key RIGHT 0.5", "key DOWN 0.5");
			Assert.Contains ("Camera (20.00, 16.00, 5.00)", game.Show ());
		}
	}

	[Fact]
	public void TheEvolutionPanelSlidesInAtTheRightEdgeAndOutAwayFromIt ()
	{
		using (Game game = new Game ()) {
			// The right panel is 200 wide, so 300 is (800 - 200) / 2, fully in, and 500 is 300 +
			// 200, fully out; the mouse at x = 720 lies over its span of 600 to 800, where it
			// stays in.
			string[] positions = { "(500.00, 0.00)", "(300.00, 0.00)", "(300.00, 0.00)", "(500.00, 0.00)" };
			string[] mouse = { "0 300", "790 300", "720 300", "100 300" };
			for (int i = 0; i < 4; i++) {
				game.Type ("mouse " + mouse [i], "wait 1.5");
				Assert.Equal ("EvolutionPanel active at " + positions [i], Game.Line (game.Show (), "EvolutionPanel"));
			}
		}
	}
}
