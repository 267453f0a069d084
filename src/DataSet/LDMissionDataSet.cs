/*
 * Declares the mission collection type on the generic LDDataSetBase, with MissionDataSet entries.
 */
namespace DataSet
{
    public class LDMissionDataSet : LDDataSetBase<LDMissionDataSet, MissionDataSet>
    {
    }
}
