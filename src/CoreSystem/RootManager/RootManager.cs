using System;
using System.Collections.Generic;
using System.IO;
using CoreSystem.Conditions;
using DataSet;
using Newtonsoft.Json;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// Walks the story graph (Assets/story/graph.json) and calls the node event class's hooks.
    /// </summary>
    public class RootManager
    {
        public static RootManager Instance;

        // Filled from the graph file.
        public string start;
        public List<RootManagerDataNode> nodes;

        public RootManagerSaveNode savenode = new RootManagerSaveNode();
        // Non-null while the flow waits for a choice: mission displays or branch names.
        public List<string> choices;

        RootManagerEvent nodeEvent;
        RootManagerDataNode current;
        List<MissionDataSet> offered;

        public RootManager(RootManagerEvent nodeEvent)
        {
            JsonConvert.PopulateObject(File.ReadAllText(Path.Combine(AssetLoad.AssetsPath, "story", "graph.json")), this);
            this.nodeEvent = nodeEvent;
            nodeEvent._savenode = savenode;
            Instance = this;
        }

        public RootManagerDataNode GetCurrentNode()
        {
            return current;
        }

        public static void SetOverflag(int index, string value)
        {
            Instance.savenode.overflag[index] = value;
        }

        public static string GetNameToGuid(string nodeName)
        {
            // null when the graph has no node of that name.
            return Instance.nodes.Find(a => a.Name == nodeName)?.guid;
        }

        /// <summary>
        /// Runs from the node until the graph ends (false) or waits for a choice or a battle (true).
        /// </summary>
        public bool Run(string guid)
        {
            while (guid != null)
            {
                current = nodes.Find(a => a.guid == guid);
                UnityEngine.Debug.Log("node " + current.group + "/" + current.Name);
                var pam = new Dictionary<string, object>();
                nodeEvent.ParameterSetter(pam);
                if (current.set != null)
                {
                    foreach (var kv in current.set)
                    {
                        UnityEngine.Debug.Log("set " + kv.Key + "=" + kv.Value);
                        pam[kv.Key] = kv.Value;
                    }
                }
                foreach (var kv in pam)
                {
                    nodeEvent.ParameterGetter(kv.Key, kv.Value);
                }
                nodeEvent.OnNodeInitEvent();
                nodeEvent.OnNodePreEvent();
                // A Mission scene (scene type 10) offers the missions whose conditions hold.
                if (current.sceneType == 10)
                {
                    var conditions = new MissionConditions();
                    offered = LDMissionDataSet.Instance.FindAll(a => conditions.GetConditions(a));
                    choices = offered.ConvertAll(a => a.display);
                    return true;
                }
                // A Battle scene (scene type 12) waits while the engine runs its battle (EndBattle).
                if (current.sceneType == 12)
                {
                    return true;
                }
                guid = EndNode();
            }
            return choices != null;
        }

        /// <summary>
        /// Takes the choice the flow waits for (an index into choices) and runs on.
        /// </summary>
        public bool Choose(int index)
        {
            string guid;
            if (offered != null)
            {
                UserDataSet.Save.gameData.missionData = offered[index];
                UnityEngine.Debug.Log("mission " + offered[index].display);
                guid = EndNode();
            }
            else
            {
                UnityEngine.Debug.Log("branch " + choices[index]);
                guid = current.branches[choices[index]]["next"];
            }
            return Run(guid);
        }

        /// <summary>
        /// Goes on from the Battle scene the flow waits at once its battle has ended: a win by the
        /// way on, any other result (gameData.battleData.result) by the lose branch.
        /// </summary>
        public bool EndBattle()
        {
            string guid = EndNode();
            return Run(UserDataSet.Save.gameData.battleData.result == -1 ? guid : current.branches["lose"]["next"]);
        }

        // Tags, the post event and calls of the current node; returns the next node's guid, or null
        // (with choices set when its branches wait for a choice).
        string EndNode()
        {
            offered = null;
            choices = null;
            string jump = null;
            foreach (var tag in current.tags)
            {
                nodeEvent._tag = tag;
                UnityEngine.Debug.Log("tag " + tag);
                if (nodeEvent.OnTagEventPre() == 1)
                {
                    UnityEngine.Debug.Log("skip " + tag);
                    continue;
                }
                // A handled tag counts as read in the scene log.
                GameDataSaveSet.Instance.advDataControlUser.SetSceneLog("S_" + current.Name + ";" + tag);
                nodeEvent._return = 0;
                if (nodeEvent.OnTagEventPost() == 1)
                {
                    jump = nodeEvent.goGuid;
                    break;
                }
            }
            // The post event first, so the calls (autosaves among them) see the node's end.
            nodeEvent.OnNodePostEvent();
            // A node left by a tag's jump does not reach its calls.
            if (jump == null)
            {
                foreach (var call in current.calls)
                {
                    Call(call);
                }
            }
            // The node a loaded save resumes at has ended: saves and save names are written again.
            GameDatas.isLoaded = false;

            // The way on: the jump, the selected branch, the branch named by over or overflag[0],
            // next; with none of these the node's branches wait as a choice.
            string guid;
            if (jump != null)
            {
                guid = jump;
            }
            else if (nodeEvent.selectBranch != null)
            {
                guid = current.branches[nodeEvent.selectBranch][nodeEvent.selectPort];
            }
            else if (current.branches != null && current.branches.ContainsKey(savenode.over))
            {
                guid = current.branches[savenode.over]["next"];
            }
            else if (current.branches != null && current.branches.ContainsKey(savenode.overflag[0]))
            {
                guid = current.branches[savenode.overflag[0]]["next"];
            }
            else
            {
                guid = current.next;
                if (guid == null && current.branches != null)
                {
                    choices = new List<string>(current.branches.Keys);
                }
            }
            nodeEvent.goGuid = null;
            nodeEvent.selectBranch = null;
            nodeEvent.selectPort = null;
            return guid;
        }

        // Calls a public method of the node event class: "Name" or "Name(arg,...)".
        void Call(string call)
        {
            int open = call.IndexOf('(');
            string name = open < 0 ? call : call.Substring(0, open);
            string[] args = open < 0 ? new string[0] : call.Substring(open + 1, call.Length - open - 2).Split(',');
            var method = nodeEvent.GetType().GetMethod(name);
            var pars = method.GetParameters();
            var values = new object[pars.Length];
            for (int i = 0; i < pars.Length; i++)
            {
                values[i] = Convert.ChangeType(args[i], pars[i].ParameterType);
            }
            var result = method.Invoke(nodeEvent, values);
            UnityEngine.Debug.Log("call " + call + (result != null ? " -> " + result : ""));
        }
    }
}
