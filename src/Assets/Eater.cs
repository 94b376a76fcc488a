/*
 * An eater lives on a World grid and is driven by a program tree parsed from its code string. The
 * constructor places it on a random empty cell with a random facing. Each Step turns the facing
 * into a direction vector, reads the cell ahead into the sensor flags, then runs the tree's
 * Execute with this eater as argument. Afterwards it records the position in a visited list capped
 * at configMemorySize. ifLastFood and ifLastEmpty are one-shot: reading true clears the flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
	public class Eater
	{
		public int x, y;
		public int dirX, dirY;
		
		public int foodEaten 	= 0;
		
		/// <summary>
		/// Sensor flags that Step refreshes before the tree runs; they describe the cell one step
		/// along the current direction.
		/// </summary>
		bool eaterAhead 	= false;
		bool foodAhead 		= false;
		bool wallAhead 		= false;
		bool visitedAhead 	= false;
		/// <summary>
		/// Set by a successful Move; each is cleared when read through its if method.
		/// </summary>
		bool lastFood = false;
		bool lastEmpty = false;
		
		/*
		 * Food == 1
		 * Empty == 0
		 * Another player == 2
		 * Wall == 3
		 * */
		World world;
		EaterNode codeRoot;

		/// <summary>
		/// Positions this eater stood on, oldest first.
		/// </summary>
		public List<Coord> visited = new List<Coord> ();
		public int configMemorySize = 5;

		System.Random r;
		
		public char facing;

		public Eater(World world, string code, System.Random r)
		{
			this.world = world;
			this.r = r;
			
			codeRoot = EaterNode.constructFromString(code);
			
			// Find random spot that is available (not a food or another player)
			bool available = false;
			// Scans every cell once, so the random placement loop below cannot spin forever on a
			// grid with no empty cell.
			for (int i = 0; i < world.getWidth() * world.getHeight() && !available; i++)
				available = world.getCell(i % world.getWidth(), i / world.getWidth()) == (char)CellType.CELL_EMPTY;
			if (!available)
				throw new InvalidOperationException("No spot is available for an eater");
			// Retries random cells until an empty one turns up; the scan above guarantees that one
			// exists.
			do {
				x = r.Next() % world.getWidth();
				y = r.Next() % world.getHeight();
			} while (world.getCell(x, y) != (char)CellType.CELL_EMPTY);
			world.setCell(x, y, (char)CellType.CELL_EATER);
			
			
			
			// Facing holds 0 to 3, and RecalculateFacing maps it to a direction.
			facing = (char)(r.Next() % 4);
			
			eaterAhead = false;
			foodAhead = false;
			wallAhead = false;
			
			lastFood 	= false;
			lastEmpty	= false;
			
			foodEaten 	= 0;
		}

		public void Step()
		{
			// Turn changes only facing, so dirX and dirY must be refreshed before sensing.
			RecalculateFacing();

			if (world.getCell(x + dirX, y + dirY) == (char)CellType.CELL_FOOD)
				foodAhead = true;
			else
				foodAhead = false;
			
			if (world.getCell(x + dirX, y + dirY) == (char)CellType.CELL_WALL)
				wallAhead = true;
			else
				wallAhead = false;
				
			if (world.getCell(x + dirX, y + dirY) == (char)CellType.CELL_EATER)
				eaterAhead = true;
			else eaterAhead = false;

			Coord coord = new Coord (x + dirX, y + dirY);



			// update visitedAhead
			if (visited.Exists(e => e.x == coord.x && e.y == coord.y))
				visitedAhead = true;
			else
				visitedAhead = false;
				
			codeRoot.Execute(this);

			// log visits
			coord.x = x;
			coord.y = y;
			visited.Add (coord);

			// Drops the oldest entry, so at most configMemorySize positions are kept; with size 5,
			// adding a sixth entry removes the first.
			if (visited.Count > configMemorySize)
				visited.RemoveAt(0);
		}
		
		// function 'virtuals'
		
		public bool ifFoodAhead()
		{
			return foodAhead;
		}
		
		public bool ifWallAhead()
		{
			return wallAhead;
		}
		
		public bool ifVisitedAhead()
		{
			return visitedAhead;
		}	
		
		public bool ifEaterAhead()
		{
			return eaterAhead;
		}	
		
		/// <summary>
		/// True only once after a move onto food, then false until the next such move.
		/// </summary>
		public bool ifLastFood()
		{
			if(lastFood)
			{
				lastFood = false;
				return true;
			}
			else return false;	
		}	
		
		public bool ifLastEmpty()
		{
			if(lastEmpty)
			{
				lastEmpty = false;
				return true;
			}
			else return false;	
		}	
		
		/// <summary>
		/// Steps one cell along the facing, or against it when forward is false, but only onto food
		/// or an empty cell; walls and other eaters leave it where it is. On food it counts the
		/// meal and asks the world to regrow food.
		/// </summary>
		public void Move(bool forward)
		{
			int x_diff = dirX;
			int y_diff = dirY;
			
			if(!forward)
			{
				x_diff = -x_diff;
				y_diff = -y_diff;
			}
			
			// move only if there's available space in chosen direction
			if (world.getCell(x + x_diff, y + y_diff) == (char)CellType.CELL_FOOD || world.getCell(x + x_diff, y + y_diff) == (char)CellType.CELL_EMPTY)
			{
				// 'empty' crumbs upon leaving the cell
				world.setCell(x, y, (char)CellType.CELL_EMPTY);
				x += x_diff;
				y += y_diff;

				if (world.getCell(x, y) == (char)CellType.CELL_FOOD) {
					foodEaten++;
					// the eater stands here, so no food regrows under it
					world.setCell(x, y, (char)CellType.CELL_EATER);
					world.regrowFoodCell();

					lastFood = true;
					lastEmpty = false;
				} else {
					lastFood = false;
					lastEmpty = true;
				}

				// leave eater trace in the new cell
				world.setCell(x, y, (char)CellType.CELL_EATER);
			}
		}
		
		/// <summary>
		/// facing is a char, so decrementing 0 wraps to 65535, and 65535 % 4 is 3. Turn(true) from
		/// 0 therefore gives 3, and Turn(false) from 3 gives 0.
		/// </summary>
		public void Turn(bool right)
		{
			if(right)
				facing--;
			else
				facing++;
			
			facing = (char)(facing % 4); 
		}

		/// <summary>
		/// Maps 0 to (0,-1), 1 to (1,0), 2 to (0,1) and 3 to (-1,0); any other value gives no
		/// movement.
		/// </summary>
		public void RecalculateFacing()
		{
			switch (facing) {
				case (char)0:
					dirX = 0; 
					dirY = -1;
					break;

				case (char)2:
					dirX = 0;
					dirY = 1;
					break;

				case (char)1:
					dirX = 1;
					dirY = 0;
					break;

				case (char)3:
					dirX = -1;
					dirY = 0;
					break;

				default:
					dirX = 0;
					dirY = 0;
					break;
			}
		}

		// Return a human-readable version of the code.
		public string getCodeText()
		{
			return codeRoot.getCodeText(0);

		}
		
	};

}
