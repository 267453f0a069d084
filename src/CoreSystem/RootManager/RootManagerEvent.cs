using System.Collections.Generic;

namespace CoreSystem.RootManager
{
    public class RootManagerEvent
    {
        public virtual void ParameterSetter(Dictionary<string, object> pam)
        {
        }

        public virtual void ParameterGetter(string name, object value)
        {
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
            return 0;
        }
    }
}
