/*
 * Shows a battle information panel for either one division or one side's field effects.
 * Initialized must run first: it creates the skillObjects list, which every listing method appends
 * to and SkillDestroy empties, and it shows the first division of battleParty[1].
 * ChangeUnitInformation fills in the name, tribe, level, a rich-text status line and seven
 * attribute values, then builds one SkillEffectPrefabControl entry for each visible unit skill.
 * ViewEnvPlayer and ViewEnvEnemy blank those fields and list party-wide skills instead. Show and
 * Hide slide the panel and lock the UiHandler buttons during each slide.
 */
using CoreSystem;
using DataSet;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BattleSystem.Selnevex
{
    public class SkillEffectInformation : MonoBehaviour
    {
        [SerializeField] BattleView view;
        [SerializeField] BattleCalc calc;
        [SerializeField] UiHandler ui;

        [SerializeField] GameObject panel;
        [SerializeField] Image face;
        [SerializeField] Button close;
        [SerializeField] TextMeshProUGUI nameText;
        [SerializeField] TextMeshProUGUI tribeText;
        [SerializeField] TextMeshProUGUI levelTitle;
        [SerializeField] TextMeshProUGUI levelText;
        [SerializeField] TextMeshProUGUI statusText;
        [SerializeField] List<TextMeshProUGUI> attributeText;
        [SerializeField] List<Image> attributeImage;
        [SerializeField] TextMeshProUGUI equipText;
        [SerializeField] TextMeshProUGUI unitText;
        [SerializeField] List<GameObject> SkillEnvs;
        [SerializeField] GameObject parent;
        [SerializeField] GameObject effectPrefab;

        /// <summary>
        /// Holds the entries created by the listing methods. Each listing call is preceded by
        /// SkillDestroy, so old entries are destroyed before new ones are added.
        /// </summary>
        List<GameObject> skillObjects;



        /// <summary>
        /// Set to true by Initialized and to false by AllDestroy when Hide starts.
        /// </summary>
        public bool mode;

        /// <summary>
        /// The division currently shown. CreateSkillEffect reads its units.
        /// </summary>
        DivisionData dd;


        public void Initialized()
        {
            mode = true;

            skillObjects = new List<GameObject>();

            // Takes the first non-null slot among the first PARTYDATA_BATTLEMEMBER divisions of
            // battleParty[1] and stops there. If every slot is null, nothing is filled in.
            for (int i = 0; i < DataSetDef.PARTYDATA_BATTLEMEMBER; i++)
            {
                if (calc.battleParty[1].division[i].IsNull())
                {
                    continue;
                }

                dd = calc.battleParty[1].division[i];

                LoadImage(dd.units[0].unitDatas.image);

                // Passes a null sprite so the face just loaded by LoadImage is kept.
                ChangeUnitInformation(dd, null);

                break;
            }
        }



        public void ChangeUnitInformation(DivisionData d, Sprite sp)
        {
            // Destroys the previous division's entries before the new list is built.
            SkillDestroy();

            dd = d;

            if (!sp.IsNull())
            {
                face.sprite = sp;
            }


            nameText.text = dd.unique;
            tribeText.text = string.Format("種族：{0}", dd.units[0].unitDatas.tribe);

            List<int> state = FunctionDataSet.Instance.calcStatusF.GetStatus(dd);
            List<int> attribute = dd.attribute;

            List<string> rateSigns = DataSetDef.SetInitialize<string>(4, string.Empty);
            // Each sign compares a status rate with RATE1000: above gives ↑, below gives ↓, and
            // equal gives a space. The sign is printed just before the matching stat value.
            rateSigns[0] = dd.units[0].work.statusRate.pow > DataSetDef.RATE1000 ? "↑" : dd.units[0].work.statusRate.pow < DataSetDef.RATE1000 ? "↓" : " ";
            rateSigns[1] = dd.units[0].work.statusRate.def > DataSetDef.RATE1000 ? "↑" : dd.units[0].work.statusRate.def < DataSetDef.RATE1000 ? "↓" : " ";
            rateSigns[2] = dd.units[0].work.statusRate.tec > DataSetDef.RATE1000 ? "↑" : dd.units[0].work.statusRate.tec < DataSetDef.RATE1000 ? "↓" : " ";
            rateSigns[3] = dd.units[0].work.statusRate.mnd > DataSetDef.RATE1000 ? "↑" : dd.units[0].work.statusRate.mnd < DataSetDef.RATE1000 ? "↓" : " ";

            Debug.Log("POW=" + dd.units[0].work.statusRate.pow);
            Debug.Log("DEF=" + dd.units[0].work.statusRate.def);
            Debug.Log("TEC=" + dd.units[0].work.statusRate.tec);
            Debug.Log("MND=" + dd.units[0].work.statusRate.mnd);

            // The HP part prints state[6] / state[4] and turns the first number red when state[4]
            // > state[6]. For example, state[4] = 500 and state[6] = 320 shows a red 320 over 500.
            // MP works the same way with state[7] over state[5].
            string hpColor = state[4] <= state[6] ? "AEA2F8FF" : "FF0000";
            string mpColor = state[5] <= state[7] ? "F1F8A2FF" : "FF0000";

            levelTitle.gameObject.SetActive(true);
            levelText.text = dd.units[0].LEVEL.ToString();

            // Arguments 0 to 3 are the four stats and 10 to 13 are their rate signs. Arguments 8
            // and 9 are hex colors without a leading #, which the format string adds.
            statusText.text = string.Format("<color=#E84C22FF>ATK:{10}{0}</color> <color=#E8AE22FF>DEF:{11}{1}</color> <color=#83F48FFF>TEC:{12}{2}</color> <color=#83E8F4FF>MND:{13}{3}</color>  HP: <color=#{8}>{5}</color> / <color=#AEA2F8FF>{4}</color> MP: <color=#{9}>{7}</color> / <color=#F1F8A2FF>{6}</color>"
                                             , state[0]
                                             , state[1]
                                             , state[2]
                                             , state[3]
                                             , state[4]
                                             , state[6]
                                             , state[5]
                                             , state[7],
                                             hpColor,
                                             mpColor,
                                             rateSigns[0],
                                             rateSigns[1],
                                             rateSigns[2],
                                             rateSigns[3]
                                             );

            // The count is fixed at seven, so attribute, attributeImage and attributeText must
            // each hold at least seven entries.
            for (int i = 0; i < 7; i++)
            {
                attributeImage[i].enabled = true;
                attributeText[i].text = attribute[i].ToString();
            }

            equipText.text = string.Empty;
            unitText.text = string.Empty;

            face.enabled = true;

            CreateSkillEffect();

        }

        /// <summary>
        /// The sprite is loaded from faces@bf_ + id + :E00, and that asset bundle is unmounted
        /// straight after loading.
        /// </summary>
        void LoadImage(string id)
        {
            string path = "faces@bf_" + id + ":E00";
            face.sprite = CoreSystem.AssetLoad.Load<Sprite>(path);
            CoreSystem.AssetLoad.AssetBundleUnMount(path, false);
        }

        /// <summary>
        /// The field views clear and hide every unit-only element. They pass CreateSkillEffectField
        /// side 0 for the player and 1 for the enemy.
        /// </summary>
        public void ViewEnvPlayer()
        {
            SkillDestroy();

            nameText.text = "自軍側フィールド効果一覧";
            levelText.text = string.Empty;
            face.enabled = false;
            equipText.text = string.Empty;
            unitText.text = string.Empty;
            statusText.text = string.Empty;

            for (int i = 0; i < 7; i++)
            {
                attributeText[i].text = string.Empty;
                attributeImage[i].enabled = false;
            }

            tribeText.text = string.Empty;

            levelTitle.gameObject.SetActive(false);

            CreateSkillEffectField(0);
        }

        /// <summary>
        /// Same as ViewEnvPlayer except for the title and side 1.
        /// </summary>
        public void ViewEnvEnemy()
        {
            SkillDestroy();

            nameText.text = "敵軍側フィールド効果一覧";
            levelText.text = string.Empty;
            face.enabled = false;
            equipText.text = string.Empty;
            unitText.text = string.Empty;
            statusText.text = string.Empty;

            for (int i = 0; i < 7; i++)
            {
                attributeText[i].text = string.Empty;
                attributeImage[i].enabled = false;
            }

            tribeText.text = string.Empty;

            levelTitle.gameObject.SetActive(false);

            CreateSkillEffectField(1);

            
        }


        /// <summary>
        /// Lists the skills stored on battleParty[side] itself, using the same filtering and entry
        /// layout as CreateSkillEffect. It appends to skillObjects without clearing it, so callers
        /// destroy old entries first.
        /// </summary>
        void CreateSkillEffectField(int side)
        {
            Debug.Log("【" + calc.battleParty[side].unique + "の付与スキル効果】");

            for (int a = 0; a < calc.battleParty[side].skills.skills.skill.Count; a++)
            {
                SkillConfig.SkillBase sk = calc.battleParty[side].skills.skills.skill[a];

                Debug.Log("[" + sk.id + "]" + sk.name + "　Pow:" + sk.power + " /count:" + sk.count);

                // IDs in hideIconID0 are hidden only when their power is 0. IDs in hideIconID1 are
                // hidden at any power.
                if (EffectData.hideIconID0.Contains(calc.battleParty[side].skills.skills.skill[a].id) && calc.battleParty[side].skills.skills.skill[a].power == 0)
                {
                    continue;
                }

                if (EffectData.hideIconID1.Contains(calc.battleParty[side].skills.skills.skill[a].id))
                {
                    continue;
                }

                GameObject g = Instantiate(effectPrefab, parent.transform);
                SkillEffectPrefabControl sep = g.GetComponent<SkillEffectPrefabControl>();

                Sprite sp = null;

                // With no active ID the entry gets a null sprite. Otherwise its icon is loaded as
                // icon_buff_ + ID from the commonresource bundle.
                string ID = EffectData.ConvertPassive2ActiveID(sk.id);
                if (!ID.IsEmpty())
                {
                    Debug.Log(ID);

                    sp = AssetLoad.Load<Sprite>("commonresource@icon_buff:icon_buff_" + ID);
                }


                // The comment shows the GetDispVal value inside 【威力：…】, followed by the comment of
                // the first skillInformationDataSet entry with the same id.
                string comment = "【威力：" + FunctionDataSet.Instance.battleCalcF.GetDispVal(sk) + "】" + view.skillInformationDataSet.Find(x => x.id == sk.id).comment;

                sep.SetSkillEffect(sp, sk.count, comment);

                skillObjects.Add(g);
            }

            // Logging only: prints each entry's icon and active flag.
            for (int i = 0; i < skillObjects.Count; i++)
            {
                if (!skillObjects[i].IsNull())
                {
                    Debug.Log("[" + i + "]スキルオブジェクト[" + skillObjects[i].GetComponent<SkillEffectPrefabControl>().icon + "]：" + skillObjects[i].activeSelf);
                }
            }





        }




        /// <summary>
        /// Walks every unit of dd in order, skipping null units and units with index -1. Entries
        /// therefore appear grouped by unit, in each unit's skill order.
        /// </summary>
        void CreateSkillEffect()
        {
            Debug.Log("【" + dd.unique + "の付与スキル効果】");

            for (int o = 0; o < dd.units.Count; o++)
            {
                if (dd.units[o].IsNull() || dd.units[o].index == -1)
                {
                    continue;
                }

                Debug.Log(dd.units[o].unitDatas.name + "のアビリティ：" + dd.units[o].skills.skills.skill.Count);

                for (int a = 0; a < dd.units[o].skills.skills.skill.Count; a++)
                {
                    SkillConfig.SkillBase sk = dd.units[o].skills.skills.skill[a];

                    Debug.Log("[" + sk.id + "]" + sk.name + "　Pow:" + sk.power  + " /count:" + sk.count);

                    // Uses the same hide rules as CreateSkillEffectField.
                    if (EffectData.hideIconID0.Contains(dd.units[o].skills.skills.skill[a].id) && dd.units[o].skills.skills.skill[a].power == 0)
                    {
                        continue;
                    }

                    if(EffectData.hideIconID1.Contains(dd.units[o].skills.skills.skill[a].id))
                    {
                        continue;
                    }

                    GameObject g = Instantiate(effectPrefab, parent.transform);
                    SkillEffectPrefabControl sep = g.GetComponent<SkillEffectPrefabControl>();

                    Sprite sp = null;

                    string ID = EffectData.ConvertPassive2ActiveID(sk.id);
                    if (!ID.IsEmpty())
                    {
                        Debug.Log(ID);

                        sp = AssetLoad.Load<Sprite>("commonresource@icon_buff:icon_buff_" + ID);
                    }


                    string comment = "【威力：" + FunctionDataSet.Instance.battleCalcF.GetDispVal(sk) + "】" + view.skillInformationDataSet.Find(x => x.id == sk.id).comment;

                    sep.SetSkillEffect(sp, sk.count, comment);

                    skillObjects.Add(g);
                }
                
            }

            for(int i = 0; i < skillObjects.Count; i++)
            {
                if (!skillObjects[i].IsNull())
                {
                    Debug.Log("[" + i + "]スキルオブジェクト["+ skillObjects[i].GetComponent<SkillEffectPrefabControl>().icon + "]：" + skillObjects[i].activeSelf);
                }
            }
        }

        void TestCreateSkillEffect()
        {
            // The integer form of Random.Range excludes the upper bound, so 1 to 21 entries are
            // made, and SetSkillEffect is never called on them.
            int rndm = Random.Range(1, 22);
            for(int a = 0; a < rndm; a++ )
            {
                GameObject g = Instantiate(effectPrefab, parent.transform);
                SkillEffectPrefabControl sep = g.GetComponent<SkillEffectPrefabControl>();

                skillObjects.Add(g);
            }




        }



        /// <summary>
        /// Turns the face, name, level and close objects back on after AllDestroy turned them off,
        /// along with every current entry.
        /// </summary>
        void AllActive()
        {
            face.gameObject.SetActive(true);
            nameText.gameObject.SetActive(true);
            levelText.gameObject.SetActive(true);
            close.gameObject.SetActive(true);

            foreach (GameObject g in skillObjects)
            {
                g.SetActive(true);
            }
        }

        /// <summary>
        /// Runs when Hide starts, so the panel slides away already empty.
        /// </summary>
        void AllDestroy()
        {
            face.gameObject.SetActive(false);
            nameText.gameObject.SetActive(false);
            levelText.gameObject.SetActive(false);
            close.gameObject.SetActive(false);


            SkillDestroy();

            mode = false;
        }



        /// <summary>
        /// The bool check skips entries that are already destroyed. Each entry is deactivated first
        /// because Destroy only takes effect at the end of the frame.
        /// </summary>
        void SkillDestroy()
        {
            foreach (GameObject g in skillObjects)
            {
                if (g)
                {
                    g.SetActive(false);
                    Destroy(g);
                }
            }

            skillObjects.Clear();
        }





        /// <summary>
        /// SkillEnvs needs at least two entries, and both are toggled together.
        /// </summary>
        void SwitchEnvButton(bool sw)
        {
            Debug.Log("環境スキル効果表示ボタンON/OFF");
            SkillEnvs[0].SetActive(sw);
            SkillEnvs[1].SetActive(sw);

        }



        /// <summary>
        /// 表示する処理
        /// </summary>
        public void Show()
        {
            RectTransform rect = panel.GetComponent<RectTransform>();

            // The duration scales with view.xWait. Buttons stay locked from OnStart until
            // OnComplete.
            rect.DOAnchorPosY(0f, 1f * view.xWait)
                .SetEase(Ease.OutQuint)
                .OnStart(() =>
                {
                    OnShowStart();
                })
                .OnComplete(() =>
                {
                    OnShowComplete();
                });
        }

        void OnShowStart()
        {
            SwitchEnvButton(false);
            Debug.Log("OnShowStart()");

            ui.SwitchStatusButton(false);
            ui.SwitchCardButton(false);
        }

        /// <summary>
        /// Runs only when the slide-in finishes. It re-enables the buttons that OnShowStart
        /// disabled and allows right clicks again.
        /// </summary>
        void OnShowComplete()
        {
            AllActive();
            SwitchEnvButton(true);
            ui.SwitchStatusButton(true);
            ui.SwitchCardButton(true);
            ui.rightClickPermit = true;
        }




        public void Hide()
        {
            RectTransform rect = panel.GetComponent<RectTransform>();

            // Slides the panel to y = 800 with the same timing and easing as Show.
            rect.DOAnchorPosY(800f, 1f * view.xWait)
                .SetEase(Ease.OutQuint)
                .OnStart(() =>
                {
                    OnHideStart();
                })
                .OnComplete(() =>
                {
                    OnHideComplete();
                });
        }

        void OnHideStart()
        {
            AllDestroy();

            ui.SwitchEnableCommonButtons(false);
            ui.SwitchStatusButton(false);
            ui.SwitchCardButton(false);

            SwitchEnvButton(false);
        }

        void OnHideComplete()
        {
            // SkillInfoModeHide is called before the common, status and card buttons are switched
            // back on.
            ui.SkillInfoModeHide();
            
            ui.SwitchEnableCommonButtons(true);
            ui.SwitchStatusButton(true);
            ui.SwitchCardButton(true);
            ui.rightClickPermit = true;

            Debug.Log("OnHideComplete()");
        }

        public void SetMember(int no)
        {
        }

    }
}
