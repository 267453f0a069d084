using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using CoreSystem.SoundManager;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BattleSystem.Selnevex
{
    /// <summary>
    /// The assault-chain cut-in: one portrait per chain member slides across, with the members'
    /// speciality voices.
    /// </summary>
    public class AssaultChainControl : MonoBehaviour
    {
        [SerializeField] private GameObject panel;
        [SerializeField] private List<Image> portraits;

        public bool isCreate;
        public bool isShow;

        public IEnumerator Init(List<string> image, List<string> voice)
        {
            isCreate = true;
            isShow = true;
            for (int i = 0; i < portraits.Count; i++)
            {
                portraits[i].gameObject.SetActive(i < image.Count);
                if (i < image.Count)
                {
                    yield return AssetLoad.AssetBundleMount("battlecutin/" + image[i]);
                    portraits[i].sprite = AssetLoad.Load<Sprite>("battlecutin/" + image[i]);
                }
            }
            for (int i = 0; i < voice.Count; i++)
            {
                SoundManager5.Instance.PlayVoice("voiceaudio/" + voice[i]);
            }
            Debug.Log("アサルトチェイン：" + string.Join("/", image));
            isCreate = false;
        }

        /// <summary>
        /// Slides the panel in, holds it 1 s and slides it out; isShow drops at the end.
        /// </summary>
        public void Move()
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(panel.GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f))
                .AppendInterval(1f)
                .Append(panel.GetComponent<RectTransform>().DOAnchorPosX(-1280, 0.5f).OnComplete(() => isShow = false));
        }

        public void ResetPosition()
        {
            panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(1280, 0);
        }
    }
}
