using System.Collections.Generic;

namespace FunctionSets
{
    public static class TextResource
    {
        private static Dictionary<string, Dictionary<string, string>> scenes = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Text of a key in a scene, read once from Assets/csv/text/&lt;scene&gt;.csv (rows key,text).
        /// The flag is false at every call and unused.
        /// </summary>
        public static string Get(string scene, string key, bool flag)
        {
            Dictionary<string, string> texts;
            if (!scenes.TryGetValue(scene, out texts))
            {
                texts = new Dictionary<string, string>();
                BinaryLoad.LoadCsv("text/" + scene, d => { texts.Add(d[0], d[1]); });
                scenes.Add(scene, texts);
            }
            return texts[key];
        }
    }
}
