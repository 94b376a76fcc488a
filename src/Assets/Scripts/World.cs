using System;
using UnityEngine;

namespace Assets
{
public class World
{
	// size of the grid
	private int width;
	private int height;

	// cells that make up the grid
	private char[] cells;

	// list of eaters alive on the grid
	public Eater[] eaters;

	// random number generator
	private System.Random r = new System.Random();

	public World(int width, int height, int numPlants, string[] codes) {
		// setup data structures
		this.width = width;
		this.height = height;
		cells = new char[width*height];

		// clear the cells and put food around
		int x, y;
		for (y = 0; y < this.height; y++) {
			for (x = 0; x < this.width; x++)
				setCell(x, y, (char)(CellType.CELL_EMPTY));
		}


		{
			// sporadic patches of food.
		        int PATCHES = 8;
			// Patches may land on the same cell, so at most eight distinct food cells result, and
			// a numPlants of eight or less adds no regrowth.
			for (int i = 0; i < PATCHES; i++) {
				int x1 = rand() % this.width;
				int y1 = rand() % this.height;
				setCell(x1, y1, (char)(CellType.CELL_FOOD));
			}
			
			// All the other food grows down from here
			for (int i = PATCHES; i < numPlants; i++) regrowFoodCell();
		}

		// create eaters
		if (codes != null) {
			this.eaters = new Eater[codes.Length];
			// Every eater shares this world's random generator.
			for (int i = 0; i < this.eaters.Length; i++)
				this.eaters[i] = new Eater(this, codes[i], r);
		} else {
			this.eaters = new Eater[0];
		}
	}

	public void Step() {
		// Eaters act one after another in array order.
		foreach (Eater e in this.eaters)
			e.Step();
	}

	/// <summary>
	/// Cells are stored row by row: with width 10, (3,2) is index 23. Writes outside the grid are
	/// dropped silently.
	/// </summary>
	public void setCell(int x, int y, char value) {
		if (x >= 0 && x < this.width && y >= 0 && y < this.height)
			this.cells[y * this.width + x] = value;
	}

	public void regrowFoodCell() {
		int x = 0;
		int y = 0;
		bool look_good = false;

		// with no empty cell next to food, nothing can grow
		bool can_grow = false;
		// Checking first that some empty cell borders food keeps the retry loop below from
		// spinning forever on a full or barren grid.
		for (int i = 0; i < width * height && !can_grow; i++) {
			x = i % width;
			y = i / width;
			can_grow = getCell(x, y) == (char)CellType.CELL_EMPTY &&
				(getCell(x-1, y) == (char)CellType.CELL_FOOD || getCell(x+1, y) == (char)CellType.CELL_FOOD ||
				 getCell(x, y-1) == (char)CellType.CELL_FOOD || getCell(x, y+1) == (char)CellType.CELL_FOOD);
		}
		if (!can_grow)
			return;

		do {
			x = rand() % width;
			y = rand() % height;

			if (getCell(x, y) == (char)CellType.CELL_FOOD || getCell(x, y) == (char)CellType.CELL_EATER) {
				// landed on something, keep looking
			} else if (getCell(x-1, y) == (char)CellType.CELL_FOOD || 
				   getCell(x+1, y) == (char)CellType.CELL_FOOD || 
				   getCell(x, y-1) == (char)CellType.CELL_FOOD || 
				   getCell(x, y+1) == (char)CellType.CELL_FOOD) {
				// Neighbor is food
				look_good = true;
			} else {
				// neighbor is empty or wall, keep looking
			}
		} while (!look_good);
		setCell(x, y, (char)(CellType.CELL_FOOD));
	}

	public char getCell(int x, int y) {
		// Off-grid reads report wall, so cells at the edge see walls beyond the border and never
		// find food outside the grid.
		if (x >= 0 && x < this.width && y >= 0 && y < this.height)
			return this.cells[y * this.width + x];
		else
			return (char)(CellType.CELL_WALL);
	}

	public int getWidth(){return width;}
	public int getHeight(){return height;}

	private int rand() { return r.Next(); }
}

public enum CellType { CELL_EMPTY = 0, CELL_FOOD, CELL_EATER, CELL_WALL }
}
