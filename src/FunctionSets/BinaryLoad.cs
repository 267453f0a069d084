using System;
using System.IO;

namespace FunctionSets
{
    public static class BinaryLoad
    {
        /// <summary>
        /// Reads Assets/csv/&lt;name&gt;.csv and hands each non-empty line, split on commas, to
        /// onRow.
        /// </summary>
        public static void LoadCsv(string name, Action<string[]> onRow)
        {
            string path = Path.Combine(CoreSystem.AssetLoad.AssetsPath, "csv", name + ".csv");
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                onRow(line.Split(','));
            }
        }
    }
}
