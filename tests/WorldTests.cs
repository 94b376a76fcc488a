/*
 * Checks World construction and stepping: a large grid gets exactly the requested food count and
 * reports walls beyond its edges, eaters land on separate cells, and one Step call moves every
 * eater.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Assets;
using Xunit;

public class WorldTests
{
	[Fact]
	public void TheFoodAskedForIsPlacedAndOutsideTheGridIsWall ()
	{
		// large, so that the eight first patches hardly ever fall on one cell
		World world = new World (1000, 1000, 100, null);
		// Scans all million cells, so food placed anywhere on the grid is counted.
		Assert.Equal (100, Enumerable.Range (0, 1000 * 1000).Count (i => world.getCell (i % 1000, i / 1000) == (char)CellType.CELL_FOOD));
		Assert.All (new[] { world.getCell (-1, 0), world.getCell (1000, 0), world.getCell (0, -1), world.getCell (0, 1000) }, c => Assert.Equal ((char)CellType.CELL_WALL, c));
	}

	[Fact]
	public void EachEaterStartsOnACellOfItsOwn ()
	{
		World world = new World (4, 4, 0, new[] { "mf", "mf", "mf", "mf", "mf", "mf", "mf", "mf" });
		// With eight eaters on sixteen cells, a count of eight eater cells shows no two share a
		// cell.
		Assert.Equal (8, Enumerable.Range (0, 16).Count (i => world.getCell (i % 4, i / 4) == (char)CellType.CELL_EATER));
		// the one cell of a 1 by 1 world is food
		Assert.True (Task.Run (() => Assert.Throws<InvalidOperationException> (() => new World (1, 1, 0, new[] { "mf" }))).Wait (5000));
	}

	[Fact]
	public void StepStepsEveryEater ()
	{
		World world = EaterNodeTests.Empty ("mf", "mb");
		world.eaters [1].y = 3;
		world.Step ();
		// Both x values are compared at once, so this one assertion fails if either eater did not
		// move as expected.
		Assert.Equal ((2, 0), (world.eaters [0].x, world.eaters [1].x));
	}
}
