/*
 * Declares the heroine collection type on the generic LDDataSetBase, with HeroineDataSet entries.
 */
namespace DataSet
{
    public class LDHeroineDataSet : LDDataSetBase<LDHeroineDataSet, HeroineDataSet>
    {
    }
}
