using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace CoreSystem
{
    /// <summary>
    /// Asset access. Master data is read as JSON from Assets/ beside the game assembly. Art, sound
    /// and prefabs are not shipped: loading one gives a blank object named after its path, or what
    /// the scene registered for that path. No bundles are shipped, so mounting one and unmounting
    /// it have nothing to do.
    /// </summary>
    public static class AssetLoad
    {
        // Placeholders handed out, by type and path.
        private static Dictionary<string, UnityEngine.Object> loaded = new Dictionary<string, UnityEngine.Object>();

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
            string json = File.ReadAllText(Path.Combine(AssetsPath, name + ".json"));
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        /// <summary>
        /// A blank placeholder named after path, the same object for the same path and type.
        /// </summary>
        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            string key = typeof(T).FullName + ":" + path;
            UnityEngine.Object asset;
            if (!loaded.TryGetValue(key, out asset) || asset == null)
            {
                if (typeof(T) == typeof(UnityEngine.GameObject))
                {
                    asset = new UnityEngine.GameObject(path);
                }
                else
                {
                    asset = (UnityEngine.Object)System.Activator.CreateInstance(typeof(T));
                    asset.name = path;
                }
                loaded[key] = asset;
            }
            return (T)asset;
        }

        /// <summary>
        /// Makes Load give asset for path (a prefab the scene builds, for example).
        /// </summary>
        public static void Register<T>(string path, T asset) where T : UnityEngine.Object
        {
            loaded[typeof(T).FullName + ":" + path] = asset;
        }

        public static IEnumerator AssetBundleMount(string name)
        {
            yield break;
        }

        public static void AssetBundleUnMount(string name, bool unloadAll = true)
        {
        }

        public static void AssetBundleUnMountContains(string part)
        {
        }
    }
}
