/*
 * Fills one skill-effect list entry with an icon, a count and comment text. SkillEffectInformation
 * creates the prefab and calls SetSkillEffect once per entry.
 */
using CoreSystem;
using DataSet;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BattleSystem.Selnevex
{
    public class SkillEffectPrefabControl : MonoBehaviour
    {
        public Image icon;
        public TextMeshProUGUI count;
        public TextMeshProUGUI comment;

        public void SetSkillEffect(Sprite sp, int c, string comm)
        {
            Debug.Log("SP=" + sp);

            icon.sprite = sp;
            // Counts above SkillConfig.SkillBase.MAXCOUNT are shown blank.
            count.text = c <= SkillConfig.SkillBase.MAXCOUNT ? c.ToString() : string.Empty;
            comment.text = comm;
        }


        // Start is called before the first frame update
        void Start()
        {
            
        }
    }
}
