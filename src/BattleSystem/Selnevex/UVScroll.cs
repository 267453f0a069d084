/*
 * Scrolls a RawImage's texture by moving its uvRect offset each frame while playing. Play resets
 * the rect and sets the direction: way 0 scrolls at -speed and any other value at +speed. sy is
 * never assigned, so there is no vertical scroll.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BattleSystem.Selnevex
{
    public class UVScroll : MonoBehaviour
    {
        bool isPlay;
        [SerializeField]
        float speed = 3;
        float sx;
        float sy;
        public void Play(int way)
        {
            GetComponent<RawImage>().uvRect = new Rect(0, 0f, 1, 1);
            sx = (way == 0) ? -speed : speed;
            isPlay = true;
        }
        public void Stop()
        {
            isPlay = false;
        }
        void Update()
        {
            if (isPlay)
            {
                // Mathf.Repeat wraps the offset into [0, 1): with sx = 3 at time 2.5, 7.5 becomes
                // 0.5.
                float xt = Mathf.Repeat(Time.time * sx, 1f);
                float yt = Mathf.Repeat(Time.time * sy, 1f);

                // 上のxとyを使い、Rect構造体を更新
                Rect uvRect = new Rect(xt, yt, 1, 1);

                // uvRect プロパティを変更します
                GetComponent<RawImage>().uvRect = uvRect;
            }
        }
    }
}
