/*
 * Checks an eater's moves, turns, eating and memory, and where eaten food grows back, in worlds
 * from EaterNodeTests.Empty or from World itself.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Assets;
using Xunit;

public class EaterTests
{
	[Fact]
	public void EatingEmptiesTheCellAndRegrowsFoodNextToOtherFood ()
	{
		World world = EaterNodeTests.Empty ("mf");
		world.setCell (2, 2, (char)CellType.CELL_FOOD);
		Eater e = world.eaters [0];
		e.Step ();
		Assert.Equal ((2, 1), (e.x, e.foodEaten));
		Assert.Equal ((char)CellType.CELL_EMPTY, world.getCell (1, 2));
		Assert.Equal ((char)CellType.CELL_EATER, world.getCell (2, 2));
		// the only other food is at (4, 4)
		Assert.Equal (1, world.getCell (3, 4) + world.getCell (4, 3));
	}

	[Fact]
	public void FoodNeverRegrowsUnderAnEaterNorWhereNoCellIsNextToFood ()
	{
		World world = new World (10, 10, 50, Enumerable.Repeat ("ifa mf iwa rr mf", 10).ToArray ());
		Func<int> food = () => Enumerable.Range (0, 100).Count (i => world.getCell (i % 10, i / 10) == (char)CellType.CELL_FOOD);
		int before = food ();
		for (int step = 0; step < 1000; step++)
			world.Step ();
		// Food under an eater would not count as food here, so an equal count after 1000 steps of
		// 10 eaters means each eaten food grew back on a free cell.
		Assert.Equal (before, food ());

		// the eater eats the only food, at (4, 4)
		Eater e = EaterNodeTests.Empty ("mf").eaters [0];
		e.x = 4;
		e.y = 3;
		e.facing = (char)2;
		// Wait gives false if the step has not ended within 5 s, so a step that keeps looking for
		// a cell next to food, with none left, fails here.
		Assert.True (Task.Run (e.Step).Wait (5000));
		Assert.Equal (1, e.foodEaten);
	}

	[Fact]
	public void AWallOrAnotherEaterBlocksAMoveAndMbMovesBack ()
	{
		World world = EaterNodeTests.Empty ("mf", "mb");
		Eater forward = world.eaters [0], back = world.eaters [1];
		forward.x = 4;
		forward.Step ();
		Assert.Equal (4, forward.x);
		back.Step ();
		Assert.Equal (0, back.x);
		forward.x = 2;
		forward.facing = (char)3;
		// Empty left every cell empty, so this block comes from the cell marked by hand.
		world.setCell (1, 2, (char)CellType.CELL_EATER);
		forward.Step ();
		Assert.Equal (2, forward.x);
	}

	[Fact]
	public void TurningWrapsThroughAllFourFacingsBothWays ()
	{
		World world = EaterNodeTests.Empty ("rl", "rr");
		Eater left = world.eaters [0], right = world.eaters [1];
		for (int step = 2; step <= 5; step++) {
			left.Step ();
			right.Step ();
			// rl counts the facing up and rr down: from 1, rl gives 2, 3, 0, 1 and rr gives 0, 3,
			// 2, 1.
			Assert.Equal (step % 4, left.facing);
			Assert.Equal ((6 - step) % 4, right.facing);
		}
	}

	[Fact]
	public void MemoryKeepsTheLastConfigMemorySizeCells ()
	{
		Eater e = EaterNodeTests.Empty ("mf").eaters [0];
		e.configMemorySize = 2;
		for (int step = 0; step < 3; step++)
			e.Step ();
		// Three moves from (1, 2) visit (2, 2), (3, 2) and (4, 2); the oldest is dropped and the
		// rest keep their order.
		Assert.Equal (new[] { new Coord (3, 2), new Coord (4, 2) }, e.visited);
	}
}
