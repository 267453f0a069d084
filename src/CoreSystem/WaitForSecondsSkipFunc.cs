using System;
using UnityEngine;

namespace CoreSystem
{
    /// <summary>
    /// Keeps waiting while the function returns true, for at most the given seconds (-1: no limit).
    /// </summary>
    public class WaitForSecondsSkipFunc : CustomYieldInstruction
    {
        private float end;
        private Func<bool> func;

        public WaitForSecondsSkipFunc(float seconds, Func<bool> func)
        {
            end = seconds < 0 ? -1f : Time.time + seconds;
            this.func = func;
        }

        public override bool keepWaiting
        {
            get
            {
                if (end >= 0 && Time.time >= end) { return false; }
                return func();
            }
        }
    }
}
