using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
    /// <summary>
    /// Cue runner of a view. Tags are queued with SetCue; each frame UpdateCall splits them on
    /// white space (tag[0] is the command) and hands them to OnExecCue in order while isStandBy.
    /// Cue coroutines run side by side; the runner counts the ones still running.
    /// Two commands are the runner's own: "makeStart" holds the later cues until every cue
    /// started before it has finished, and "waitunlock" holds them until those have finished
    /// and a click has come.
    /// </summary>
    public abstract class ViewCueBase : ComponentsBase
    {
        protected UserDataSet _userData;
        protected OptionDataSet _optoinData;

        [HideInInspector] public bool isStandBy = true;

        public bool IsShow { get; set; }

        private Queue<string> cues = new Queue<string>();
        private int running;
        private bool isBarrier;
        private bool isUnlock;

        /// <summary>
        /// True while a "waitunlock" cue holds the runner until a click.
        /// </summary>
        [HideInInspector] public bool isWaitUnlock;

        /// <summary>
        /// Cues queued or still running.
        /// </summary>
        public int cueCount { get { return cues.Count + running; } }

        /// <summary>
        /// True when every queued cue has been handed over and has finished.
        /// </summary>
        public bool isCueEnd { get { return cueCount == 0 && !isBarrier && !isUnlock && !isWaitUnlock; } }

        public abstract void OnExecCue(string[] tag);

        public abstract void SetInitialize(object obj);

        public abstract void DrawUpdate();

        public void SetCue(string tag)
        {
            cues.Enqueue(tag);
        }

        public void SetCue(List<string> tags)
        {
            foreach (string t in tags) { cues.Enqueue(t); }
        }

        protected void UpdateCall()
        {
            if (_userData == null) { _userData = UserDataSet.Save; }
            if (_optoinData == null) { _optoinData = OptionDataSet.Save; }

            if (isWaitUnlock && Input.anyKeyDown)
            {
                isWaitUnlock = false;
            }
            // The click is waited for once the cues before it have finished.
            if (isUnlock && running == 0)
            {
                isUnlock = false;
                isWaitUnlock = true;
            }
            while (isStandBy && !isUnlock && !isWaitUnlock && cues.Count > 0)
            {
                if (isBarrier)
                {
                    if (running > 0) { break; }
                    isBarrier = false;
                }
                string[] tag = cues.Dequeue().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (tag.Length == 0) { continue; }
                switch (tag[0])
                {
                    case "makeStart":
                        Debug.Log("makeStart：作成待ち");
                        isBarrier = true;
                        break;
                    case "waitunlock":
                        Debug.Log("waitunlock " + (tag.Length > 1 ? tag[1] : string.Empty));
                        isUnlock = true;
                        break;
                    default:
                        OnExecCue(tag);
                        break;
                }
            }
            if (isBarrier && running == 0 && cues.Count == 0) { isBarrier = false; }
        }

        /// <summary>
        /// Starts the cue's coroutine at once, without waiting for earlier cues.
        /// </summary>
        public void StartCoroutineSynchronized(IEnumerator routine)
        {
            running++;
            StartCoroutine(Synchronized(routine));
        }

        private IEnumerator Synchronized(IEnumerator routine)
        {
            yield return StartCoroutine(routine);
            running--;
        }
    }
}
