/*
 * Drives the evolution through the game's controls and checks the screen while it runs and after
 * it, along with the parameters.txt that the game writes for the evolving program. Evolved waits
 * in one-second steps of game time until the loading text is hidden.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

public class EvolutionTests
{
	// Shows until the evolution is over.
	static List<string> Evolved (Game game)
	{
		List<string> screen;
		// An inactive line holds " inactive ", which does not contain " active ", so the loop ends
		// once the text is hidden; 60 waits bound it.
		for (int second = 0; Game.Line (screen = game.Show (), "EvolutionLoadingText").Contains (" active "); second++) {
			Assert.True (second < 60);
			game.Type ("wait 1");
		}
		return screen;
	}

	static string Parameter (string key)
	{
		// The file written for the last run, read as XML with one Entry per key.
		XDocument parameters = XDocument.Load (Path.Combine (AppContext.BaseDirectory, "parameters.txt"));
		return parameters.Descendants ("Entry").Single (e => (string)e.Attribute ("key") == key).Value;
	}

	[Fact]
	public void RunEvolutionRebuildsTheWorldWithTheEvolvedEaters ()
	{
		using (Game game = new Game ()) {
			game.Type ("set WorldWidthField 20", "set WorldHeightField 10", "set NumWorldsField 2", "set MaxStepsField 1000",
				"set PopSizeField 24", "set MemorySizeField 7", "click RunEvolutionButton", "wait 0.1");
			List<string> running = game.Show ();
			Assert.StartsWith ("EvolutionLoadingText active \"Evolving, please wait", Game.Line (running, "EvolutionLoadingText"));
			Assert.Equal ("WorldWidthField active disabled \"20\"", Game.Line (running, "WorldWidthField"));
			Assert.Equal ("RunEvolutionButton active disabled", Game.Line (running, "RunEvolutionButton"));
			Assert.Equal ("SpawnEaterButton active disabled", Game.Line (running, "SpawnEaterButton"));
			game.Type ("wait 0.5");
			// Half a second later the text differs, so it keeps changing while the evolution runs.
			string dotted = Game.Line (game.Show (), "EvolutionLoadingText");
			Assert.StartsWith ("EvolutionLoadingText active \"Evolving, please wait", dotted);
			Assert.NotEqual (Game.Line (running, "EvolutionLoadingText"), dotted);

			List<string> evolved = Evolved (game);
			// 12 rows are the world's 10 plus the two border rows; in singular mode one eater
			// appears.
			Assert.Equal (12, Game.Grid (evolved).Length);
			Assert.Equal (1, Game.Count (evolved, 'E'));
			// worldFood 50 is the slider's 0.5 as a percentage.
			Assert.Equal (new[] { "1", "20", "10", "50", "2", "1000", "24", "7" },
				new[] { "singularMode", "worldWidth", "worldHeight", "worldFood", "numWorlds", "maxSteps", "population.size", "memorySize" }.Select (Parameter));

			// a width that is no number is taken as the world takes it
			game.Type ("set EvolveAllToggle on", "set WorldWidthField x", "set MaxStepsField 100", "click RunEvolutionButton", "wait 0.1");
			List<string> all = Evolved (game);
			// With EvolveAllToggle on, all 24 of the population appear, and 42 columns are a width
			// of 40 plus the two borders.
			Assert.Equal (24, Game.Count (all, 'E'));
			Assert.Equal (42, Game.Grid (all) [0].Length);
			Assert.Equal (new[] { "0", "40" }, new[] { "singularMode", "worldWidth" }.Select (Parameter));

			// a failed evolution leaves the world as it was and can be run again
			game.Type ("set MaxStepsField x", "set WorldWidthField 20", "click RunEvolutionButton", "wait 0.1");
			List<string> failed = Evolved (game);
			// The row keeps the 42 columns of the last built world, not the 22 that width 20 would
			// give.
			Assert.Equal (42, Game.Grid (failed) [0].Length);
			Assert.Equal ("RunEvolutionButton active interactable", Game.Line (failed, "RunEvolutionButton"));
		}
	}

	[Fact]
	public void RunEvolutionButtonIsDisabledWhileAFieldIsEmpty ()
	{
		using (Game game = new Game ()) {
			// set with no value empties the field; the wait lets frames run before the click.
			game.Type ("set PopSizeField", "wait 0.1", "click RunEvolutionButton", "wait 0.1");
			List<string> screen = game.Show ();
			Assert.Equal ("RunEvolutionButton active disabled", Game.Line (screen, "RunEvolutionButton"));
			Assert.StartsWith ("EvolutionLoadingText inactive", Game.Line (screen, "EvolutionLoadingText"));
		}
	}
}
