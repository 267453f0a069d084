using System;
using CoreSystem;
using CoreSystem.RootManager;

/// <summary>
/// The story start: boots the data and the save, builds the root manager with the default node
/// event class and runs the graph; a choice is read from standard input as its number.
/// </summary>
internal static class StoryStart
{
    public static int Run(string node, string save)
    {
        GameDatas.Boot(save);
        RootManager root = new RootManager(new DefaultNodeEventClass());
        string guid = node == null ? root.start : root.nodes.Find(a => a.Name == node)?.guid;
        if (guid == null)
        {
            Console.WriteLine("unknown node: " + node);
            return 1;
        }
        bool waiting = root.Run(guid);
        while (waiting)
        {
            for (int i = 0; i < root.choices.Count; i++)
            {
                Console.WriteLine((i + 1) + ". " + root.choices[i]);
            }
            Console.Write("> ");
            string line = Console.ReadLine();
            int n;
            if (line == null)
            {
                return 0;
            }
            if (!int.TryParse(line.Trim(), out n) || n < 1 || n > root.choices.Count)
            {
                continue;
            }
            waiting = root.Choose(n - 1);
        }
        return 0;
    }
}
