using UnityEngine;

namespace CoreSystem
{
    /// <summary>
    /// Waits the given seconds (-1: no limit) or until OnSkip is called. The constructor hands the
    /// new instance back through the ref argument so the caller can skip it.
    /// </summary>
    public class WaitForSecondsSkipEvent : CustomYieldInstruction
    {
        private float end;
        private bool skip;

        public WaitForSecondsSkipEvent(float seconds, ref WaitForSecondsSkipEvent self)
        {
            end = seconds < 0 ? -1f : Time.time + seconds;
            self = this;
        }

        public void OnSkip()
        {
            skip = true;
        }

        public override bool keepWaiting
        {
            get { return !skip && (end < 0 || Time.time < end); }
        }
    }
}
