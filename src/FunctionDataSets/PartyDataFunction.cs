using System.Collections.Generic;
using DataSet;

namespace FunctionDataSets
{
    public class PartyDataFunction : FunctionDataSetBase
    {
        public void SetPartyData(PartyData pd, int slot, DivisionData dd, int x)
        {
            throw new System.NotImplementedException();
        }

        public void SetPartyData(int a, int b)
        {
            throw new System.NotImplementedException();
        }

        public void RemovePartyData(PartyData pd, DivisionData dd)
        {
            throw new System.NotImplementedException();
        }

        public void ExchangeDivs(int a, int b)
        {
            throw new System.NotImplementedException();
        }

        public void InitHPMP()
        {
            throw new System.NotImplementedException();
        }

        public void InitHPMPGauge()
        {
            throw new System.NotImplementedException();
        }

        public void FullHPMP(bool flgHP, bool flgMP)
        {
            throw new System.NotImplementedException();
        }

        public void SubPerHPMP(double subHP, double subMP)
        {
            throw new System.NotImplementedException();
        }

        public int GetLevelAverage(PartyData pd, bool flg)
        {
            throw new System.NotImplementedException();
        }

        public List<int> CalcAddGauge(PartyData pdatk, DivisionData atk, ActiveSkillData asd, int hits, List<int> hitMembers)
        {
            throw new System.NotImplementedException();
        }

        public void ActiveSkillBattleStart(PartyData[] parties)
        {
            throw new System.NotImplementedException();
        }

        public void AddExpSoushin(PartyData pd)
        {
            throw new System.NotImplementedException();
        }
    }
}
