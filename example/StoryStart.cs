using System;
using CoreSystem;
using CoreSystem.RootManager;
using ExtraScene;

/// <summary>
/// The story start: boots the data and the save, builds the root manager with the default node
/// event class and runs the graph; a choice is read from standard input as its number. A mode word
/// (all, h or etc) before the node replays it in recollection mode, as the extra menu does.
/// </summary>
public static class StoryStart
{
    // args: story [all|h|etc] [node] [save.json]
    public static int Run(string[] args)
    {
        bool replay = args.Length > 1 && Enum.TryParse(args[1], true, out ExtraControl.Extramode);
        int at = replay ? 2 : 1;
        string node = args.Length > at ? args[at] : null;
        GameDatas.Boot(args.Length > at + 1 ? args[at + 1] : null);
        GameDataSaveSet.Instance.advDataControlUser.RecollectionMode = replay;
        RootManager root = new RootManager(new DefaultNodeEventClass());
        string guid = node == null ? root.start : RootManager.GetNameToGuid(node);
        if (guid == null)
        {
            Console.WriteLine("unknown node: " + node);
            return 1;
        }
        Func<string> words = Program.Words();
        bool waiting = root.Run(guid);
        while (waiting)
        {
            // A Battle scene: its battle runs as the battle start runs it, then the flow goes on.
            if (root.GetCurrentNode().sceneType == 12)
            {
                Program.RunBattle(words);
                waiting = root.EndBattle();
                continue;
            }
            for (int i = 0; i < root.choices.Count; i++)
            {
                Console.WriteLine((i + 1) + ". " + root.choices[i]);
            }
            string line = words();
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
