using System.Collections.Generic;

namespace CoreSystem.RootManager
{
    /// <summary>
    /// Base of the node event classes: the hooks the root manager calls and the jumps they can ask for.
    /// </summary>
    public class RootManagerEvent
    {
        // Resolved on every access, so they follow the current save.
        protected UserDataSet _userData
        {
            get { return UserDataSet.Save; }
        }

        protected DataFlagSet _Flg
        {
            get { return GameDataSaveSet.Instance.userControlDataSet.Flg; }
        }

        // Set by the root manager before the tag hooks.
        protected internal string _tag;
        protected internal int _return;
        protected internal RootManagerSaveNode _savenode;

        // Jump requests, read and cleared by the root manager when the node ends.
        internal string goGuid;
        internal string selectBranch;
        internal string selectPort;

        public virtual void ParameterSetter(Dictionary<string, object> pam)
        {
        }

        public virtual void ParameterGetter(string name, object value)
        {
            // The enemy party a Battle scene fights.
            if (name == "enemyData") _userData.gameData.battleData.enemyData = (int)value;
        }

        public virtual int OnNodeInitEvent()
        {
            return -1;
        }

        public virtual int OnNodePreEvent()
        {
            return -1;
        }

        public virtual int OnNodePostEvent()
        {
            return -1;
        }

        public virtual int OnTagEventPre()
        {
            return 0;
        }

        public virtual int OnTagEventPost()
        {
            return _return;
        }

        // tags is a list of ';'-terminated tokens; tag is one token with its ';'.
        protected bool IsTags(string tags, string tag)
        {
            foreach (var t in tags.Split(';'))
            {
                if (t.Trim() + ";" == tag)
                {
                    return true;
                }
            }
            return false;
        }

        protected void SetGoNode(string group, string nodeName)
        {
            goGuid = RootManager.Instance.nodes.Find(a => a.group == group && a.Name == nodeName).guid;
        }

        protected void SetGoNodeGuid(string guid)
        {
            goGuid = guid;
        }

        protected void SetSelectGoNode(string branch, string port)
        {
            selectBranch = branch;
            selectPort = port;
        }
    }
}
