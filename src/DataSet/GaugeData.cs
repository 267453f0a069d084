using System.Collections.Generic;
using Newtonsoft.Json;

namespace DataSet
{
    /// <summary>
    /// A division's HP or MP: current and maximum value, the barrier that absorbs damage before
    /// HP, and a backup taken while the formation changes during a match.
    /// </summary>
    public class GaugeData
    {
        public int now;
        public int max;
        public int barrier;

        // Values recorded by CompBack; NONINDEX when there is no backup.
        public int backNow = DataSetDef.NONINDEX;
        public int backMax = DataSetDef.NONINDEX;

        /// <summary>
        /// Percent of max (0-100).
        /// </summary>
        [JsonIgnore]
        public float PER
        {
            get { return max <= 0 ? 0f : now * 100f / max; }
        }

        /// <summary>
        /// Fraction of max (0-1).
        /// </summary>
        [JsonIgnore]
        public double Per
        {
            get { return max <= 0 ? 0d : (double)now / max; }
        }

        /// <summary>
        /// True while now is at least per mille of max.
        /// </summary>
        public bool CheckPer(int per)
        {
            return (long)now * DataSetDef.RATE1000 >= (long)max * per;
        }

        /// <summary>
        /// The barrier takes the damage first, then HP (not below 0). Returns [barrier lost, HP lost].
        /// </summary>
        public List<int> Damage(int dam)
        {
            int toBarrier = dam < barrier ? dam : barrier;
            if (toBarrier < 0)
            {
                toBarrier = 0;
            }
            barrier -= toBarrier;
            int toHp = dam - toBarrier;
            toHp = toHp < now ? toHp : now;
            if (toHp < 0)
            {
                toHp = 0;
            }
            now -= toHp;
            return new List<int> { toBarrier, toHp };
        }

        /// <summary>
        /// Adds val, kept within 0..max.
        /// </summary>
        public void Heal(int val)
        {
            now += val;
            if (now > max)
            {
                now = max;
            }
            if (now < 0)
            {
                now = 0;
            }
        }

        /// <summary>
        /// True when dam would use up barrier and HP; retdam is then cut to leave 1 HP.
        /// </summary>
        public bool CheckDamageHP1(int dam, out int retdam)
        {
            retdam = dam;
            if (dam >= now + barrier)
            {
                retdam = now + barrier - 1;
                if (retdam < 0)
                {
                    retdam = 0;
                }
                return true;
            }
            return false;
        }

        public void InitBarrier()
        {
            barrier = 0;
        }

        public void ClearBack()
        {
            backNow = DataSetDef.NONINDEX;
            backMax = DataSetDef.NONINDEX;
        }

        /// <summary>
        /// Records now and max before a formation change.
        /// </summary>
        public void CompBack()
        {
            backNow = now;
            backMax = max;
        }

        /// <summary>
        /// After a formation change: the recorded value moved by half the change of max, within
        /// 0..max. Clears the backup.
        /// </summary>
        public void RestoreBack()
        {
            if (backNow == DataSetDef.NONINDEX)
            {
                return;
            }
            now = backNow + (max - backMax) / 2;
            if (now > max)
            {
                now = max;
            }
            if (now < 0)
            {
                now = 0;
            }
            ClearBack();
        }
    }
}
