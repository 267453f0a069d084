using System.Collections.Generic;

namespace DataSet
{
    /// <summary>
    /// A master table: the rows of dataset/&lt;T's name&gt;, read once on first use.
    /// </summary>
    public class LDDataSetBase<T, U> : List<U> where T : LDDataSetBase<T, U>, new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = CoreSystem.AssetLoad.ReadDataSet<T>("dataset/" + typeof(T).Name);
                }
                return instance;
            }
        }
    }
}
