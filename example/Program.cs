using System;
using System.Collections.Generic;

internal static class Program
{
	private static int Main(string[] args)
	{
		if (args.Length > 0 && args[0] == "battle")
		{
			return Battle(args.Length > 1 ? args[1] : null);
		}
		if (args.Length > 0 && args[0] == "select")
		{
			return Select(args.Length > 1 ? args[1] : null);
		}
		if (args.Length > 0 && args[0] == "story")
		{
			return StoryStart.Run(args);
		}
		Console.WriteLine("usage: example battle [save.json] | story [all|h|etc] [node] [save.json] | select [save.json]");
		return 1;
	}

	/// <summary>
	/// Loads the data and the save, builds the battle scene and runs it; words typed on standard
	/// input are the player's clicks.
	/// </summary>
	private static int Battle(string save)
	{
		CoreSystem.GameDatas.Boot(save);
		return RunBattle(Words());
	}

	/// <summary>
	/// The test-battle selector: typed slots and options choose the party's units, then the
	/// battle runs with that party as Battle runs it.
	/// </summary>
	private static int Select(string save)
	{
		Console.WriteLine("words: a party slot (0-4) and an option number choose that slot's unit; hide, show; battle starts the battle");
		CoreSystem.GameDatas.Boot(save);
		Func<string> words = Words();
		SelectorScene.Build().Run(words);
		return RunBattle(words);
	}

	internal static int RunBattle(Func<string> words)
	{
		Console.WriteLine("words: a number picks a card, then its target; back, auto, skip, escape, information (then field0, field1, close), click, test N");
		return BattleScene.Build().Run(words) ? 0 : 1;
	}

	/// <summary>
	/// The next typed word, or null once standard input has run out.
	/// </summary>
	internal static Func<string> Words()
	{
		Queue<string> words = new Queue<string>();
		return () =>
		{
			while (words.Count == 0)
			{
				Console.Write("> ");
				string line = Console.ReadLine();
				if (line == null) { return null; }
				foreach (string w in line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) { words.Enqueue(w); }
			}
			return words.Dequeue();
		};
	}
}
