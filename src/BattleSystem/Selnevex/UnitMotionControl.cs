using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// Motion of one unit sprite: spawn, the step forward before an action, panels, damage
    /// numbers and the death, revive and recovery motions. motion names the current one.
    /// </summary>
    public class UnitMotionControl : MonoBehaviour
    {
        public List<GameObject> guideBeacons;

        /// <summary>
        /// True while the step forward of ActionInit runs.
        /// </summary>
        public bool waiting;

        /// <summary>
        /// Panels still showing.
        /// </summary>
        public int paneler;

        public string motion;

        public void StandbyInit(SpriteCode code, Sprite image, Sprite shadow)
        {
            GetComponent<SpriteRenderer>().sprite = image;
            motion = "Standby";
        }

        public void Spawn()
        {
            gameObject.SetActive(true);
            motion = "Spawn";
            Debug.Log("出現：" + name);
        }

        public void ActionInit(ActionCode ac)
        {
            // A fallen unit (one about to be revived) has no step to make.
            waiting = gameObject.activeInHierarchy;
            if (waiting) { StartCoroutine(Step(ac.side == 0 ? -0.5f : 0.5f)); }
        }

        /// <summary>
        /// One step toward the other side and back.
        /// </summary>
        private IEnumerator Step(float x)
        {
            Vector3 home = transform.localPosition;
            transform.localPosition = new Vector3(home.x + x, home.y, home.z);
            yield return new WaitForSeconds(0.1f);
            transform.localPosition = home;
            waiting = false;
        }

        public void AttackComment(ActionCode ac)
        {
            Debug.Log("コメント[" + name + "]：" + ac.name);
        }

        public void LackOfMP(ActionCode ac, GameObject cutin)
        {
            motion = "LackOfMP";
            Debug.Log("MP不足[" + name + "]：" + ac.name);
        }

        public IEnumerator Panel(ActionCode ac)
        {
            for (int i = 0; i < ac.panels.Count; i++)
            {
                paneler++;
                Debug.Log("パネル[" + name + "]：" + ac.panels[i]);
                yield return new WaitForSeconds(0.25f);
                paneler--;
            }
        }

        /// <summary>
        /// Shows the hit's value: main[1] is this hit, viewMode 2 is healing, 10 the attacker's
        /// own recovery [HP, MP].
        /// </summary>
        public void ViewDamage(ActionCode ac, List<GameObject> damage)
        {
            if (ac.viewMode == 10 && ac.recovery.Count > 0)
            {
                Debug.Log("回復表示[" + name + "]：HP " + ac.recovery[0] + " MP " + ac.recovery[1]);
                return;
            }
            if (ac.main.Count < 2) { return; }
            Debug.Log((ac.viewMode == 2 ? "回復表示[" : "ダメージ表示[") + name + "]：" + ac.main[1] + (ac.critical ? " Critical" : string.Empty));
        }

        public IEnumerator Dead()
        {
            motion = "Dead";
            Debug.Log("死亡：" + name);
            yield return new WaitForSeconds(0.5f);
            gameObject.SetActive(false);
        }

        public IEnumerator Resuscitation()
        {
            gameObject.SetActive(true);
            motion = "Resuscitation";
            Debug.Log("蘇生：" + name);
            yield return new WaitForSeconds(0.5f);
        }

        public IEnumerator Recovery(Camera camera, string life)
        {
            motion = life;
            Debug.Log("再生：" + name);
            yield return new WaitForSeconds(0.5f);
        }

        public void Normal()
        {
            motion = "Normal";
        }

        // Damage numbers show one hit at a time: there is no running total to reset.
        public void InitTotal()
        {
        }
    }
}
