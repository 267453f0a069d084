using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// Plays attack particles: one per target, each added to view.attackFx and marked isHit when
    /// it lands. isPlayParticle counts the particles still playing.
    /// </summary>
    public class ParticlePlayer : MonoBehaviour
    {
        [SerializeField] private BattleView view;
        [SerializeField] private List<GameObject> unitPlayer;
        [SerializeField] private List<GameObject> unitEnemy;
        [SerializeField] private List<GameObject> damagePrefabPlayer;
        [SerializeField] private List<GameObject> damagePrefabEnemy;

        public int isPlayParticle;

        // Attack geometry set by SetAttack: the attacker and its targets.
        private Transform attacker;
        private List<Transform> targets = new List<Transform>();

        private List<GameObject> spawned = new List<GameObject>();

        public IEnumerator Aura(ActionCode ac, GameObject prefab) { return Play(ac, prefab, false, 0.1f); }
        public IEnumerator Bomb(ActionCode ac, GameObject prefab) { return Play(ac, prefab, false, 0.2f); }
        public IEnumerator Direction(ActionCode ac, GameObject prefab) { return Play(ac, prefab, true, 0.2f); }
        public IEnumerator Emission(ActionCode ac, GameObject prefab) { return Play(ac, prefab, false, 0.1f); }
        public IEnumerator Laser(ActionCode ac, GameObject prefab) { return Play(ac, prefab, true, 0.1f); }
        public IEnumerator Shot(ActionCode ac, GameObject prefab) { return Play(ac, prefab, true, 0.3f); }
        public IEnumerator Slash(ActionCode ac, GameObject prefab) { return Play(ac, prefab, false, 0.15f); }

        /// <summary>
        /// The hit effect on a defender.
        /// </summary>
        public IEnumerator Hit(ActionCode ac, GameObject prefab)
        {
            GameObject g = Instantiate(prefab, transform);
            g.SetActive(true);
            spawned.Add(g);
            g.transform.position = Unit(ac.side, ac.local).position;
            Debug.Log("ヒットパーティクル[" + ac.side + "." + ac.local + "]：" + prefab.name);
            yield return new WaitForSeconds(0.2f);
            g.SetActive(false);
        }

        /// <summary>
        /// Target numbers are slots on the relative side; in overall mode 0-4 are the player's
        /// slots and 5-9 the enemy's.
        /// </summary>
        public void SetAttack(int side, int relative, int local, List<int> target, bool overall)
        {
            attacker = Unit(side, local);
            targets = new List<Transform>();
            foreach (int t in target)
            {
                if (overall) { targets.Add(Unit(t < DataSetDef.PARTYDATA_BATTLEMEMBER ? 0 : 1, t % DataSetDef.PARTYDATA_BATTLEMEMBER)); }
                else { targets.Add(Unit(relative, t)); }
            }
        }

        /// <summary>
        /// Round-end mode: particles play on the units themselves, with no attacker.
        /// </summary>
        public void SetSimpleAttack()
        {
            view.ActionInit();
            attacker = null;
            targets = new List<Transform>();
        }

        public List<GameObject> GetDamagePrefabList(int side)
        {
            return side == 0 ? damagePrefabPlayer : damagePrefabEnemy;
        }

        private Transform Unit(int side, int local)
        {
            return (side == 0 ? unitPlayer : unitEnemy)[local].transform;
        }

        /// <summary>
        /// One particle per target, staggered by 0.1 s; a travelling one starts at the attacker.
        /// </summary>
        private IEnumerator Play(ActionCode ac, GameObject prefab, bool travel, float flight)
        {
            isPlayParticle++;
            foreach (GameObject g in spawned) { if (g) { Destroy(g); } }
            spawned.Clear();
            SetAttack(ac.side, ac.relative, ac.local, ac.target, ac.overall);

            List<ParticleSetter> list = new List<ParticleSetter>();
            for (int i = 0; i < targets.Count; i++)
            {
                GameObject g = Instantiate(prefab, transform);
                g.SetActive(true);
                g.transform.position = travel ? attacker.position : targets[i].position;
                g.GetComponent<ParticleSetter>().isHit = false;
                spawned.Add(g);
                view.attackFx.Add(g);
                list.Add(g.GetComponent<ParticleSetter>());
            }
            Debug.Log("攻撃パーティクル[" + ac.index + "]：" + prefab.name + " x" + list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                yield return new WaitForSeconds(i == 0 ? flight : 0.1f);
                list[i].transform.position = targets[i].position;
                list[i].isHit = true;
            }
            yield return new WaitForSeconds(0.2f);
            isPlayParticle--;
        }
    }
}
