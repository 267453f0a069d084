using System.Collections.Generic;
using UnityEngine;

namespace CoreSystem
{
    public static class EffectData
    {
        /// <summary>
        /// Skill ids whose effect row is hidden while the skill's power is 0.
        /// </summary>
        public static List<string> hideIconID0 = new List<string>();

        /// <summary>
        /// Skill ids whose effect row is always hidden.
        /// </summary>
        public static List<string> hideIconID1 = new List<string>();

        /// <summary>
        /// Places a UI mark over a world anchor: the anchor's position, moved by the offset.
        /// </summary>
        public static void CoordinateTransformation(GameObject mark, GameObject canvas, Transform anchor, Vector2 offset, Camera camera)
        {
            mark.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchor.position.x + offset.x, anchor.position.y + offset.y);
        }

        /// <summary>
        /// The icon suffix that stands for a passive skill id, or "" when there is none.
        /// </summary>
        public static string ConvertPassive2ActiveID(string id)
        {
            DataSet.PassiveDataSet p = DataSet.LDPassiveDataSet.Instance.Find(a => a.id == id);
            return p == null || p.active == null ? string.Empty : p.active;
        }
    }
}
