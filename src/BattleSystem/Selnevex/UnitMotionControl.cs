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
        public Sprite image;
        public Sprite shadow;
        public string comment;
        public List<string> panels = new List<string>();

        /// <summary>
        /// Damage shown since InitTotal; a negative value is healing.
        /// </summary>
        public int total;

        public void StandbyInit(SpriteCode code, Sprite image, Sprite shadow)
        {
            this.image = image;
            this.shadow = shadow;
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
            comment = ac.name;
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
                panels.Add(ac.panels[i]);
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
                total -= int.Parse(ac.recovery[0]);
                Debug.Log("回復表示[" + name + "]：HP " + ac.recovery[0] + " MP " + ac.recovery[1]);
                return;
            }
            if (ac.main.Count < 2) { return; }
            int value = int.Parse(ac.main[1]);
            total += ac.viewMode == 2 ? -value : value;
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

        public void InitTotal()
        {
            total = 0;
        }
    }
}
