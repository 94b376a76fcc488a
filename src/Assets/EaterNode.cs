/*
 * Holds an eater's program as a binary tree of command tokens, builds it from a space-separated
 * prefix string, runs it against an Eater and prints it as indented pseudo-code. Condition tokens
 * get a then-child and an else-child, and the four movement tokens are leaves. Each Execute call
 * follows one path from the root down to a single leaf, so it performs at most one move or turn.
 */
using System.Collections.Generic;

namespace Assets
{
	public class EaterNode
	{
		/// <summary>
		/// Mutable cursor into the token array, shared by reference across the recursive build so
		/// that every call advances the same position.
		/// </summary>
		public class Indicator {
			public int i;
		}

		List<EaterNode> children 	= new List<EaterNode>();
		string name;

		public EaterNode(string name)
		{
			this.name = name;
		}

		// Executes code based on the names of the sub-instructions.
		public void Execute(Eater e)
		{
			// Conditions run children[0] when the test holds and children[1] otherwise; a
			// condition node with no children does nothing.
			if(name.Equals("ifa"))
			{
				if(children.Count == 0)
					return;
			
				if(e.ifFoodAhead())
					children[0].Execute(e);
				else
					children[1].Execute(e);
			}			
			else if(name.Equals("iwa"))
			{
				if(children.Count == 0)
					return;
			
				// Another eater ahead is treated the same as a wall.
				if(e.ifWallAhead() || e.ifEaterAhead())
					children[0].Execute(e);
				else
					children[1].Execute(e);
			}		
			else if(name.Equals("iva"))
			{
				if(children.Count == 0)
					return;
			
				if(e.ifVisitedAhead())
					children[0].Execute(e);
				else
					children[1].Execute(e);
			}
			else if(name.Equals("ile"))
			{
				if(children.Count == 0)
					return;
			
				if(e.ifLastEmpty())
					children[0].Execute(e);
				else
					children[1].Execute(e);
			}
			
			else if(name.Equals("ilf"))
			{
				if(children.Count == 0)
					return;
			
				if(e.ifLastFood())
					children[0].Execute(e);
				else
					children[1].Execute(e);
			}
			else if(name.Equals("mf"))
			{
				e.Move(true);
			}
			else if(name.Equals("mb"))
			{
				e.Move(false);
			}
			else if(name.Equals("rl"))
			{
				e.Turn(false);
			}
			else if(name.Equals("rr"))
			{
				e.Turn(true);
			}
			else UnityEngine.Debug.Log("Unknown command: " + name);
		}
		
		// Add a child (to be used in constructing binary tree).
		public void AddChild(EaterNode n)
		{
			children.Add(n);
		}

		// Makes binary tree out of list of tokens.
		private static EaterNode constructFromTokens(string[] tokens, Indicator indicator)
		{
			// Tokens are read in prefix order: for "ifa mf rl" the root ifa takes mf as its
			// then-branch and rl as its else-branch, which leaves the cursor at 3.
			EaterNode tree = new EaterNode(tokens[indicator.i]);
			indicator.i ++;
			
			if(!tree.name.Equals("mf") && !tree.name.Equals("mb") && !tree.name.Equals("rl") && !tree.name.Equals("rr"))
			{
				tree.AddChild(constructFromTokens(tokens, indicator));
				tree.AddChild(constructFromTokens(tokens, indicator));
			}
			
			return tree;
		}

		// Initialize a binary tree from an input of names separated by space.
		public static EaterNode constructFromString(string input)
		{		
			string[] tokens = input.Split(' ');
			Indicator i = new Indicator();
			i.i = 0;
			return constructFromTokens(tokens, i);
		}


		public string getCodeText (int depth) {

			string result = string.Empty;

			for (int i=0; i<depth; i++)
				result += '\t';

			// Both branches go one tab deeper and "else" sits at the parent's indentation, so at
			// depth 0 "ifa mf rl" prints if_food_ahead(), a tabbed move_forward();, else, then a
			// tabbed turn_left();.
			result += getFullName() + System.Environment.NewLine;

			if (children.Count != 0) {
				result += children [0].getCodeText (depth + 1);

				for (int i=0; i<depth; i++)
					result += '\t';

				result += "else" + System.Environment.NewLine;
				result += children [1].getCodeText (depth + 1);
			}
			
			return result;
		}

		public string getFullName()
		{
			switch (name) {
			case "ifa":
				return "if_food_ahead()";
			case "iwa":
				return "if_wall_ahead()";
			case "ile":
				return "if_last_empty()";
			case "iva":
				return "if_visited_ahead()";
			case "ilf":
				return "if_last_food()";
			case "mf":
				return "move_forward();";
			case "mb":
				return "move_back();";
			case "rr":
				return "turn_right();";
			case "rl":
				return "turn_left();";
			}

			return "unknown_command();";
		}
	}
}
