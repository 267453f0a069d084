/*
 * Plays a skill cut-in. InitStart stores the ActionCode. Init puts the back line, face, frame and
 * skill pane at their start positions and fills in the sprites, skill name and back-line color.
 * MoveSkillPane then moves them to their resting positions and plays the action's voice when the
 * pane's delayed tween starts. isMove goes up by the number of tweens about to run and drops as
 * each one finishes. PanelFadeOut later hides every graphic and resets positions and colors, and
 * its last step clears isShow.
 */
using CoreSystem.SoundManager;
using DataSet;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CoreSystem;

namespace BattleSystem.Selnevex
{
    public class SkillAttackCutinControl : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is where Init places the cut-in base and index 1 is where MoveSkillPane moves
        /// it. Both are given for side 0 and mirrored for other sides.
        /// </summary>
        [SerializeField] private List<Vector3> imagePosition = new List<Vector3> { new Vector3(900.0f, -220.0f, 0.0f), new Vector3(0.0f, -220.0f, 0.0f) };
        /// <summary>
        /// The skill pane uses the same two-step layout. RestartPosition puts it back at index 0
        /// without mirroring.
        /// </summary>
        [SerializeField] private List<Vector3> textPosition = new List<Vector3> { new Vector3(900.0f, -285.0f, 0.0f), new Vector3(64.0f, -285.0f, 0.0f) };
        /// <summary>
        /// Back-line colors are picked by act.color. An index of -1 is read as 0, and any other
        /// value must fall within the eight entries.
        /// </summary>
        System.Collections.Generic.List<string> color = new List<string> { "#FFFFFFFF"
                                                        , "#FB4141FF"
                                                        , "#76EEFFFF"
                                                        , "#7EF247FF"
                                                        , "#B6B107FF"
                                                        , "#FFFDC5FF"
                                                        , "#583681FF"
                                                        , "#FFFFFFFF" };

        /// <summary>
        /// Mirrors x for any side other than 0 and drops z: (900, -220, 0) on side 1 becomes (-900,
        /// -220).
        /// </summary>
        Vector2 GetSidePosition(Vector3 vec)
        {
            return new Vector2(act.side != 0 ? -vec.x : vec.x, vec.y);
        }

        [SerializeField] private List<Sprite> flameImages;
        [SerializeField] private List<Sprite> pedestalImages;

        [SerializeField] BattleView view;
        [SerializeField] GameObject cutinBase;
        [SerializeField] GameObject cutinBackLine;
        [SerializeField] GameObject face;
        [SerializeField] GameObject flame;
        [SerializeField] GameObject skill;
        [SerializeField] TextMeshProUGUI text;
        [SerializeField] Image icon;

        /// <summary>
        /// Counts slide tweens still running. Init adds one for each tween MoveSkillPane will
        /// start, and each completion subtracts one, so the count returns to its earlier value once
        /// the cut-in has settled.
        /// </summary>
        public int isMove;
        /// <summary>
        /// Set by Init when a face sprite was given. MoveSkillPane moves the cut-in base only in
        /// that case.
        /// </summary>
        bool isImage;


        /// <summary>
        /// True from Init until RestartFade runs. PanelFadeOut does nothing while it is false.
        /// </summary>
        public bool isShow;

        Color backColor;
        ActionCode act;

        /// <summary>
        /// 必殺スキルカットイン再生処理(初期スタート時)
        /// </summary>
        public void InitStart(ActionCode ac, Sprite sp, Sprite ic)
        {
            // Stored first because Init, GetSidePosition and PlayVoice all read act.
            act = ac;
         
            //初期化
            Init(sp, ic, act.name, act.color);
           
            MoveSkillPane();
        }

        public void Init(Sprite sp, Sprite ic, string sk, int col)
        {
            cutinBase.GetComponent<RectTransform>().anchoredPosition = GetSidePosition(imagePosition[0]);
            skill.GetComponent<RectTransform>().anchoredPosition = GetSidePosition(textPosition[0]);

            // act.attack selects both the frame sprite and the pedestal sprite, so it must be a
            // valid index into both lists.
            flame.GetComponent<Image>().sprite = flameImages[act.attack];
            skill.GetComponent<Image>().sprite = pedestalImages[act.attack];


            isShow = true;

            if (sp.IsNull())
            {
                // Only the skill pane tween will run, so one completion is expected. The face
                // image keeps whatever sprite it already had.
                isMove++;

                isImage = false;
            }
            else
            {
                // Both the skill pane and the cut-in base will tween, so two completions are
                // expected.
                isMove += 2;

                face.GetComponent<Image>().sprite = sp;
                isImage = true;
            }


            // 画像が設定されていなかった場合
            if (ic.IsNull())
            {
                icon.enabled = false;
            }
            else
            {
                icon.sprite = ic;
                icon.enabled = true;
            }

            text.text = sk;

            col = (col != -1 ? col : 0);

            // If the string does not parse, the back line keeps its previous color.
            if (ColorUtility.TryParseHtmlString(color[col], out backColor))
            {
                cutinBackLine.GetComponent<RawImage>().color = backColor;
            }
        }

        public void MoveSkillPane()
        {
            cutinBackLine.GetComponent<UVScroll>().Play(0);

            // Zero duration with a 0.15 second delay, so the pane jumps to its resting spot once
            // the delay ends. OnStart fires at that moment, which is when the voice starts.
            skill.GetComponent<RectTransform>()
                .DOAnchorPos(GetSidePosition(textPosition[1]), 0f)
                .OnStart(() =>
                {
                    PlayVoice();
                })
                .SetDelay(0.15f)
                .SetEase(Ease.OutQuad)
                .OnComplete
                (
                    () =>
                    {
                        isMove--;
                    }
                );

            // Without a face image the cut-in base stays at its start position and no second
            // decrement happens, matching the single increment in Init.
            if (isImage)
            {
                cutinBase.GetComponent<RectTransform>()
                    .DOAnchorPos(GetSidePosition(imagePosition[1]), 0f)
                    .SetEase(Ease.OutQuad)
                    .OnComplete
                    (
                        () =>
                        {
                            isMove--;
                        }
                    );
            }
        }

        // 呪文名が高確率でLoopしてしまう現象の対応策
        void PlayVoice()
        {
            // Nothing plays when the action has no voice name. Otherwise the voice is requested
            // under voiceaudio/.
            if( !act.voice.IsEmpty() )
            {
                SoundManager5.Instance.PlayVoice("voiceaudio/" + act.voice);
            }
        }


        /// <summary>
        /// スキル演出パネルのフェードアウト処理
        /// </summary>
        public void PanelFadeOut()
        {
            if (isShow)
            {
                // Each fade has zero duration. Its completion callback puts the graphic back at
                // its reset position in opaque white, which undoes both the fade and the back-line
                // tint set by Init.
                cutinBackLine.GetComponent<RawImage>()
                    .DOFade(0.0f, 0.0f)
                    .OnComplete
                    (
                        () =>
                        {
                            RestartPosition(Vector2.zero, cutinBackLine);
                        }
                    );

                face.GetComponent<Image>()
                    .DOFade(0.0f, 0.0f)
                    .OnComplete
                    (
                        () =>
                        {
                            RestartPosition(Vector2.zero, face);
                        }
                    );

                flame.GetComponent<Image>()
                    .DOFade(0.0f, 0.0f)
                    .OnComplete
                    (
                        () =>
                        {
                            RestartPosition(Vector2.zero, flame);
                        }
                    );

                skill.GetComponent<Image>()
                    .DOFade(0.0f, 0.0f)
                    .OnComplete
                    (
                        () =>
                        {
                            RestartPosition(textPosition[0], skill);
                        }
                    );

                text.DOFade(0.0f, 0.0f)
                    .OnComplete
                    (
                        () =>
                        {
                            // The text and icon callbacks both call RestartFade. It only assigns
                            // fixed values, so running it twice leaves the same state.
                            RestartFade();
                        }
                    );

                icon.DOFade(0.0f, 0.0f)
                    .OnComplete
                    (
                        () =>
                        {
                            RestartFade();
                        }
                    );
            }
        }

        void RestartPosition(Vector2 pos, GameObject obj)
        {
            obj.GetComponent<RectTransform>().anchoredPosition = pos;
            // obj must carry a Graphic component.
            obj.GetComponent<Graphic>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

        void RestartFade()
        {
            text.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            icon.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            // Uses imagePosition[0] as stored, without side mirroring. Init sets the mirrored
            // position again before the next cut-in.
            cutinBase.GetComponent<RectTransform>().anchoredPosition = imagePosition[0];
            isShow = false;
        }

    }
}
