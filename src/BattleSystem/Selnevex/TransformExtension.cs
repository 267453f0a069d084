/*
 * Extension methods on Transform that mirror the world position or local scale across chosen axes,
 * and that set the world position, local position or local scale from three floats.
 */
using DG.Tweening;
using UnityEngine;

namespace BattleSystem.Selnevex
{
    public static class TransformExtension
    {
        /// <summary>
        /// Each flag negates that world coordinate; for example, (2, 3, 4) with x and z set becomes
        /// (-2, 3, -4). With no flags set, it writes back the same position.
        /// </summary>
        public static void PositionFlip(this Transform transform, bool x = false, bool y = false, bool z = false)
        {
            transform.position = new Vector3(x ? -transform.position.x : transform.position.x,
                                               y ? -transform.position.y : transform.position.y,
                                               z ? -transform.position.z : transform.position.z);
        }
        /// <summary>
        /// A negated local scale component mirrors the object and its children on that axis, and
        /// the parent's scale still applies on top.
        /// </summary>
        public static void ScaleFlip(this Transform transform, bool x = false, bool y = false, bool z = false)
        {
            transform.localScale = new Vector3(x ? -transform.localScale.x : transform.localScale.x,
                                               y ? -transform.localScale.y : transform.localScale.y,
                                               z ? -transform.localScale.z : transform.localScale.z);
        }
        public static void SetPositioning(this Transform transform, float x, float y, float z)
        {
            transform.position = new Vector3(x, y, z);
        }
        public static void SetLocalPositioning(this Transform transform, float x, float y, float z)
        {
            transform.localPosition = new Vector3(x, y, z);
        }
        public static void SetScaling(this Transform transform, float x, float y, float z)
        {
            transform.localScale = new Vector3(x, y, z);
        }
    }
}
