// Stand-in for Jedilice.exe, the ECF program that the game starts as "Jedilice.exe parameters.txt". It evolves eater
// programs by genetic programming, scores them with the game's own World and Eater, and writes the result to output.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Assets;

static class Program
{
	// EaterNode's commands: the conditions take two branches, the actions none.
	static string[] conditions = { "ifa", "iwa", "iva", "ile", "ilf" };
	static string[] actions = { "mf", "mb", "rl", "rr" };
	const int MaxDepth = 6;
	static Random random = new Random ();
	static Dictionary<string, int> parameters = new Dictionary<string, int> ();

	static void Main (string[] args)
	{
		XmlDocument ecf = new XmlDocument ();
		ecf.Load (args [0]);
		foreach (XmlNode entry in ecf.SelectNodes ("/ECF/Registry/Entry"))
			parameters [entry.Attributes ["key"].Value] = int.Parse (entry.InnerText);

		// A program is its tree's commands in prefix order, as EaterNode reads them.
		List<string>[] population = new List<string>[parameters ["population.size"]];
		for (int i = 0; i < population.Length; i++) {
			population [i] = new List<string> ();
			Grow (population [i], MaxDepth);
		}

		int best = 0;
		for (int generation = 1; ; generation++) {
			int[] fitness = Evaluate (population);
			for (int i = 0; i < population.Length; i++)
				if (fitness [i] > fitness [best])
					best = i;
			Console.WriteLine ("Generation " + generation + ": best fitness " + fitness [best]);
			if (generation >= parameters ["term.maxgen"])
				break;

			// The best stays; the others are children of parents won by tournament, now and then mutated.
			List<string>[] next = new List<string>[population.Length];
			next [0] = population [best];
			for (int i = 1; i < next.Length; i++) {
				next [i] = Cross (Select (population, fitness), Select (population, fitness));
				if (random.Next (10) == 0) {
					List<string> fresh = new List<string> ();
					Grow (fresh, 3);
					next [i] = Cross (next [i], fresh);
				}
			}
			population = next;
			best = 0;
		}

		using (StreamWriter output = new StreamWriter ("output.txt"))
			for (int i = 0; i < population.Length; i++)
				if (parameters ["singularMode"] == 0 || i == best)
					output.WriteLine ("<Tree size=\"" + population [i].Count + "\">" + string.Join (" ", population [i]) + "</Tree>");
	}

	// A random tree of at most depth levels.
	static void Grow (List<string> program, int depth)
	{
		if (depth > 1 && random.Next (2) == 0) {
			program.Add (conditions [random.Next (conditions.Length)]);
			Grow (program, depth - 1);
			Grow (program, depth - 1);
		} else
			program.Add (actions [random.Next (actions.Length)]);
	}

	// The depth of the subtree that starts at i; i is moved past it.
	static int Depth (List<string> program, ref int i)
	{
		if (Array.IndexOf (conditions, program [i++]) < 0)
			return 1;
		return 1 + Math.Max (Depth (program, ref i), Depth (program, ref i));
	}

	// a with one of its subtrees replaced by one of b's; a itself where that would pass the depth bound.
	static List<string> Cross (List<string> a, List<string> b)
	{
		int aStart = random.Next (a.Count), aEnd = aStart;
		int bStart = random.Next (b.Count), bEnd = bStart;
		Depth (a, ref aEnd);
		Depth (b, ref bEnd);
		List<string> child = a.GetRange (0, aStart);
		child.AddRange (b.GetRange (bStart, bEnd - bStart));
		child.AddRange (a.GetRange (aEnd, a.Count - aEnd));
		int end = 0;
		return Depth (child, ref end) > MaxDepth ? a : child;
	}

	static List<string> Select (List<string>[] population, int[] fitness)
	{
		int winner = random.Next (population.Length);
		for (int round = 0; round < 2; round++) {
			int other = random.Next (population.Length);
			if (fitness [other] > fitness [winner])
				winner = other;
		}
		return population [winner];
	}

	// The food that each program's eater eats in numWorlds new worlds: alone in its own worlds in singular mode,
	// else the whole population shares each world.
	static int[] Evaluate (List<string>[] population)
	{
		string[] codes = Array.ConvertAll (population, p => string.Join (" ", p));
		int[] fitness = new int[codes.Length];
		for (int w = 0; w < parameters ["numWorlds"]; w++) {
			if (parameters ["singularMode"] == 0) {
				int[] eaten = Run (codes);
				for (int i = 0; i < codes.Length; i++)
					fitness [i] += eaten [i];
			} else
				for (int i = 0; i < codes.Length; i++)
					fitness [i] += Run (new string[] { codes [i] }) [0];
		}
		return fitness;
	}

	static int[] Run (string[] codes)
	{
		World world = new World (parameters ["worldWidth"], parameters ["worldHeight"], parameters ["worldFood"], codes);
		foreach (Eater e in world.eaters)
			e.configMemorySize = parameters ["memorySize"];
		for (int step = 0; step < parameters ["maxSteps"]; step++)
			world.Step ();
		return Array.ConvertAll (world.eaters, e => e.foodEaten);
	}
}
