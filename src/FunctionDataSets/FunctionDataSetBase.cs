/*
 * Gives function classes shortcut properties for the user save, the FunctionDataSet singleton and
 * two flag sets, each read from its static source on every access.
 */
using CoreSystem;
using DataSet;

using UnityEngine;

namespace FunctionDataSets
{
    public class FunctionDataSetBase
    {
        public UserDataSet _user
        {
            get { return UserDataSet.Save; }
        }

        public FunctionDataSet _funcDS
        {
            get { return FunctionDataSet.Instance; }
        }

        public DataFlagSet _Flg
        {
            get { return GameDataSaveSet.Instance.userControlDataSet.Flg; }
        }

        public DataFlagSet _sFlg
        {
            get { return SystemDataSet.Save.Flg; }
        }
    }
}
