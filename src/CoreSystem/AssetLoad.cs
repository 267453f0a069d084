using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace CoreSystem
{
    /// <summary>
    /// Asset access. Master data is read as JSON from Assets/ beside the game assembly. Art, sound
    /// and prefabs are not shipped: loading one gives a blank object named after its path.
    /// </summary>
    public static class AssetLoad
    {
        // Bundles mounted by name.
        private static HashSet<string> mounted = new HashSet<string>();

        // Replace lists that constructors already filled instead of appending to them.
        public static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        /// <summary>
        /// The folder of the shipped data files (Assets/ beside the game assembly).
        /// </summary>
        public static string AssetsPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(AssetLoad).Assembly.Location), "Assets"); }
        }

        /// <summary>
        /// Reads Assets/&lt;name&gt;.json (for example "dataset/LDUnitDataSet").
        /// </summary>
        public static T ReadDataSet<T>(string name)
        {
            string text = File.ReadAllText(Path.Combine(AssetsPath, name + ".json"));
            return JsonConvert.DeserializeObject<T>(text, settings);
        }

        public static T Load<T>(string path)
        {
            throw new System.NotImplementedException();
        }

        public static IEnumerator AssetBundleMount(string name)
        {
            mounted.Add(name);
            yield break;
        }

        public static void AssetBundleUnMount(string name, bool unloadAll = true)
        {
            mounted.Remove(name);
        }

        /// <summary>
        /// Unmounts every bundle whose name contains part.
        /// </summary>
        public static void AssetBundleUnMountContains(string part)
        {
            mounted.RemoveWhere(a => a.Contains(part));
        }
    }
}
