global using UIMapState = DataSet.MapData.MapState;

namespace DataSet
{
    /// <summary>
    /// State of the map screen; states before StWait are before a match.
    /// </summary>
    public class MapData
    {
        public enum MapState
        {
            first,
            StWait,
        }

        public MapState mapstate;
    }
}
