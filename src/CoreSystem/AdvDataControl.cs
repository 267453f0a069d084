using System.Collections.Generic;
using Newtonsoft.Json;

namespace CoreSystem
{
    /// <summary>
    /// The scenes and BGM already seen; RecollectionMode is set while a scene is replayed.
    /// </summary>
    public class AdvDataControl
    {
        public List<string> sceneLog = new List<string>();
        public List<string> bgmLog = new List<string>();

        [JsonIgnore]
        public bool RecollectionMode;

        public void SetSceneLog(string key)
        {
            if (!sceneLog.Contains(key))
            {
                sceneLog.Add(key);
            }
        }

        public bool CheckSceneLog(string key)
        {
            return sceneLog.Contains(key);
        }

        public void SetBgmLog(string key)
        {
            if (!bgmLog.Contains(key))
            {
                bgmLog.Add(key);
            }
        }
    }
}
