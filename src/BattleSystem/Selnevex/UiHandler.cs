/*
 * Drives the battle command UI. It builds a hand of skill cards for the current party division,
 * slides the cards and the member portrait into place, and removes them once a card is chosen or
 * the choice is cancelled. Dealing and removal are tracked through isMove and _cardCounter, and
 * the coroutines wait on these before enabling input or destroying card objects. The usual order
 * is InitCreateSkillCardDeck, then DelCards with the chosen index, then DestroySkillCardDeck. Menu
 * handlers set flags on the BattleControl (command mode, auto, isInput), and view.isAction is
 * raised while banner animations run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using CoreSystem.SoundManager;
using DataSet;
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventTriggerExtension;

namespace BattleSystem.Selnevex
{
    public class UiHandler : ComponentsBase
    {

        [SerializeField]
        private BattleView view;
        [SerializeField]
        private BattleControl ctrl;
        [SerializeField]
        private SkillEffectInformation skillInfo;
        [SerializeField]
        private ItemUseControl itemUse;
        [SerializeField]
        private List<StatusControl> statusCtrl;
        [SerializeField]
        private AudioClip click;
        [SerializeField]
        private AudioClip cancel;
        [SerializeField]
        private AudioClip hover;
        [SerializeField]
        private GameObject CommonCommands;

        [SerializeField]
        private List<Image> CurrentMemberImages;

        /// <summary>
        /// Portrait targets, indexed by imagePosition (0 on the left, 1 on the right);
        /// StartimagePostion holds the matching off-screen points, 600 units further out.
        /// </summary>
        List<Vector2> EndimagePostion = new List<Vector2>() {
            new Vector2(-300f,-128f),
            new Vector2(300f,-128f),
        };

        List<Vector2> StartimagePostion = new List<Vector2>() {
            new Vector2(-900f,-128f),
            new Vector2(900f,-128f),
        };

        //UI：カードコマンド操作
        public DebugCardCommandListViewer debugCardCommandListViewer;
        [SerializeField]
        private List<CardCommandControl> cardCtrls;
        [SerializeField]
        private GameObject skillCardArea;
        [SerializeField]
        private GameObject skillCardPrefab;
        [SerializeField]
        private InformationScroll explanation;
        [SerializeField]
        private GameObject autoPanel;
        [SerializeField]
        private List<GameObject> menuButtons;
        [SerializeField]
        private TextMeshProUGUI roundCount;
        public List<CardCommandControl> CardCtrls { get { return cardCtrls; } }
        public bool buttonEnable;
        public bool ButtonStatus;
        public bool isCommonView = true;
        public int currentCard;
        public int commandMode = 5; //0:通常,-1:逃げる,-2:スキップ,1:スキル選択,2:スキル対象選択
        /// <summary>
        /// Skip and Escape store the mode that was in effect here before they overwrite commandMode
        /// with -2 or -1.
        /// </summary>
        public int commandModeBackup; //0:通常,-1:逃げる,-2:スキップ,1:スキル選択,2:スキル対象選択

        /// <summary>
        /// Builds a new list on every access by reading the Button from each menuButtons entry, so
        /// the fixed indices below (0 back through 6 auto) depend on the inspector order of
        /// menuButtons.
        /// </summary>
        public List<UnityEngine.UI.Button> MENUs
        {
            get
            {
                List<UnityEngine.UI.Button> menus = new List<UnityEngine.UI.Button>();
                foreach (GameObject g in menuButtons)
                {
                    menus.Add(g.GetComponent<UnityEngine.UI.Button>());
                }
                return menus;
            }
        }

        private UnityEngine.UI.Button back { get { return MENUs[0]; } }
        private UnityEngine.UI.Button information { get { return MENUs[1]; } }
        private UnityEngine.UI.Button option { get { return MENUs[2]; } }
        private UnityEngine.UI.Button item { get { return MENUs[3]; } }
        private UnityEngine.UI.Button escape { get { return MENUs[4]; } }
        private UnityEngine.UI.Button skip { get { return MENUs[5]; } }
        private UnityEngine.UI.Button auto { get { return MENUs[6]; } }

        public GameObject bossBattlePlate;
        public GameObject bossText;
        /// <summary>
        /// Once EscapeDestroy has run, every later show or enable of the menu buttons hides the
        /// escape button again.
        /// </summary>
        bool escapeDestroy = false;
        PointerEventData pointer;
        /// <summary>
        /// Card width and height. Slot i sits at x = (112 + 4) * i + 56, so slot 2 is at 288; new
        /// cards start at slot 7's x, which is 868.
        /// </summary>
        Vector2 cardsize = new Vector2(112f, 148f);
        //指定スキル作成，削除処理（カードを生成を含む）
        private int _cardCounter;
        private int _maxCard;

        /// <summary>
        /// _maxCard is the size of the current hand. _cardCounter counts up as cards are created,
        /// is reset to the hand size by DelCards, and drops as each exit tween ends, so zero means
        /// every card has left.
        /// </summary>
        public int cardCounter { get { return _cardCounter; } }
        public int maxCard { get { return _maxCard; } }

        /// <summary>
        /// Count of dealing tweens still running; DealCards waits on it before it makes the cards
        /// clickable.
        /// </summary>
        public int isMove;
        /// <summary>
        /// Index into CurrentMemberImages and both portrait position lists. It is never assigned in
        /// this class, so it stays 0.
        /// </summary>
        int imagePosition;
        /// <summary>
        /// Cleared while cards are being built or removed, and set once they are dealt; Back
        /// ignores cancel input while it is false.
        /// </summary>
        public bool rightClickPermit;
        void Start()
        {
            pointer = new PointerEventData(EventSystem.current);
        }
        /// <summary>
        /// Shows the boss banner. The plate opens from zero height, the text slides from x = 1280
        /// to 0, holds for one second, and slides out to -1280, then the plate closes and hides.
        /// view.isAction stays raised until the final tween's OnComplete, so anything waiting on it
        /// waits for the banner to finish.
        /// </summary>
        public IEnumerator ViewBossBattlePlate(string str)
        {
            view.isAction++;
            bossText.GetComponent<TextMeshProUGUI>().text = str;
            bossBattlePlate.GetComponent<RectTransform>().localScale = new Vector3(1, 0, 1);
            bossText.GetComponent<RectTransform>().anchoredPosition = new Vector2(1280, 0);
            bossBattlePlate.SetActive(true);
            bossBattlePlate.GetComponent<UVScroll>().Play(0);
            bool stepDone = false;
            bossBattlePlate.GetComponent<RectTransform>()
                .DOScaleY(1f, 0f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    stepDone = true;
                });
            yield return new WaitForSecondsSkipFunc(-1, () => !stepDone);
            // Each step resets stepDone, and its tween's OnComplete sets it again. The following
            // wait reads it to keep the steps in order.
            stepDone = false;
            bossText.GetComponent<RectTransform>()
                .DOAnchorPosX(0, 0f)
                .SetEase(Ease.OutExpo)
                .OnComplete(() =>
                {
                    stepDone = true;
                });
            yield return new WaitForSecondsSkipFunc(-1, () => !stepDone);

            yield return new WaitForSeconds(1f);
            stepDone = false;
            bossText.GetComponent<RectTransform>()
                .DOAnchorPosX(-1280, 0f)
                .SetEase(Ease.InCirc)
                .OnComplete(() =>
                {
                    stepDone = true;
                });
            yield return new WaitForSecondsSkipFunc(-1, () => !stepDone);
            // No wait follows this last tween, so the coroutine ends before the plate has closed;
            // the plate's cleanup happens in the OnComplete instead.
            bossBattlePlate.GetComponent<RectTransform>()
                .DOScaleY(0f, 0f)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    view.isAction--;
                    bossBattlePlate.SetActive(false);
                    Debug.Log("ボスプレート表示終了");
                });
        }

        public void SetRoundCount(int c)
        {
            roundCount.text = "R:" + c;
        }
        /// <summary>
        /// Expects at least three clips, in the order hover, click, cancel; a shorter array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void SetSoundClip(AudioClip[] clip)
        {
            hover = clip[0];
            click = clip[1];
            cancel = clip[2];
        }
        //指定スキル作成，削除処理（カードを生成を含む）
        public void InitCreateSkillCardDeck(int current)
        {
            // Builds one card for each active skill, regular and EX, of division current in the
            // first battle party, then starts DealCards. Each card runs its own CreateCard
            // coroutine, and its button stays off until dealing ends.
            rightClickPermit = false;
            // Replaces the previous list without destroying its cards, so DestroySkillCardDeck
            // should run first or the old card objects can no longer be reached through cardCtrls.
            cardCtrls = new List<CardCommandControl>();
            _cardCounter = 0;
            DivisionData dd = ctrl.calc.battleParty[0].division[current];
            Debug.Log(($"カレント番号：" + current + $" dd={dd.IsNull()}"));
            // The portrait sprite is loaded from "commands/com_" plus the image of the division's
            // first unit.
            CurrentMemberImages[imagePosition].GetComponent<Image>().sprite = AssetLoad.Load<Sprite>("commands/com_" + dd.units[0].unitDatas.image);
            List<int> skillIndices = FunctionDataSet.Instance.divisionDataF.GetActiveSkillIndex(dd, out List<int> skillLevels);
            // Regular and EX indices, and their levels, are appended in the same order, so
            // skillIndices[i] and skillLevels[i] stay paired.
            skillIndices.AddRange(FunctionDataSet.Instance.divisionDataF.GetActiveSkillIndexEX(dd, out List<int> skillLevelsEx));
            skillLevels.AddRange(skillLevelsEx);
            // For example, 3 regular and 2 EX skills give a hand of 5 cards.
            _maxCard = skillIndices.Count;
            Debug.Log(dd.unique + $"のスキルカード数：" + _maxCard);
            for (int i = 0; i < _maxCard; i++)
            {
                Debug.Log($" 作成開始[" + skillIndices[i] + "]：" + i + "/" + _maxCard);
                GameObject cardStencil = Instantiate(skillCardPrefab, skillCardArea.transform);
                // All new cards stack at slot 7's x (868) until DealCards slides each one to its
                // own slot.
                cardStencil.GetComponent<RectTransform>().localPosition = new Vector3((cardsize.x + 4) * 7 + (cardsize.x / 2), 0, 0);

                cardStencil.GetComponent<UnityEngine.UI.Button>().interactable = false;
                cardStencil.SetActive(true);
                // i is the same index the card gets in cardCtrls, and the same index that DelCards
                // takes as selected.
                cardStencil.GetComponentInChildren<CardCommandControl>().SetInitialize(explanation, ctrl, i);
                StartCoroutine(cardStencil.GetComponentInChildren<CardCommandControl>().CreateCard(ctrl.calc.battleParty[0], dd, UserDataSet.Save.activeSkill.skills[skillIndices[i]], skillLevels[i]));
                cardCtrls.Add(cardStencil.GetComponentInChildren<CardCommandControl>());
                _cardCounter++;
            }
            StartCoroutine(DealCards());
        }

        /// <summary>
        /// Slides the portrait on screen and each card i to its slot, counting the tweens in
        /// isMove. Once the count is back to zero, it enables every card and then sends
        /// pointer-enter to whatever is under the mouse, so a card already under the cursor reacts
        /// without the mouse moving.
        /// </summary>
        IEnumerator DealCards()
        {
            yield return new WaitForSecondsSkipFunc(-1, () => _cardCounter < _maxCard);
            CurrentMemberImages[imagePosition].GetComponent<RectTransform>()
                .DOAnchorPos(EndimagePostion[imagePosition], 0 * _maxCard * view.xWait)
                .SetEase(Ease.OutCubic)
                .OnStart(() => { isMove++; })
                .OnComplete(() => { isMove--; });
            for (int i = 0; i < cardCtrls.Count; i++)
            {
                // isMove is raised before each tween is created, so the later wait cannot see zero
                // while card tweens are still pending.
                isMove++;
                GameObject cardStencil = cardCtrls[i].transform.parent.gameObject;
                cardStencil.GetComponent<RectTransform>()
                    .DOAnchorPosX((cardsize.x + 4) * i + (cardsize.x / 2), 0 * view.xWait)
                    .SetEase(Ease.OutCirc)
                    .OnComplete(() => { isMove--; });
            }
            yield return new WaitForSecondsSkipFunc(-1, () => isMove > 0);
            for (int i = 0; i < cardCtrls.Count; i++)
            {
                cardCtrls[i].SetButtonInteractable();
            }
            CheckRaycastCard();
            rightClickPermit = true;
        }
        /// <summary>
        /// Raycasts all UI at the mouse position through the current EventSystem and fires
        /// pointer-enter on every hit, each with a fresh PointerEventData rather than the shared
        /// pointer.
        /// </summary>
        public void CheckRaycastCard()
        {
            List<RaycastResult> results = new List<RaycastResult>();
            pointer.position = Input.mousePosition;
            EventSystem.current.RaycastAll(pointer, results);
            Debug.Log($"ヒットしたUI:" + results.Count);
            foreach (var result in results)
            {
                ExecuteEvents.Execute(result.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            }
        }
        /// <summary>
        /// Clears the hand after a choice: selected is the chosen card index, or a negative value
        /// when going back. The portrait slides off, and its completion calls ImageMovedComplete.
        /// Each unselected card slides to x = 1280. A chosen card from 0 to 7 stretches to (0.05,
        /// 5) and rises to y = 700 with a click sound. Every exit that finishes lowers
        /// _cardCounter.
        /// </summary>
        public void DelCards(int selected)
        {
            rightClickPermit = false;
            int delay = 0;
            CurrentMemberImages[imagePosition].GetComponent<RectTransform>()
                .DOAnchorPos(StartimagePostion[imagePosition], 0 * view.xWait)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    ImageMovedComplete(selected);
                });
            _cardCounter = cardCtrls.Count; //このタイミングでのnullチェックを避ける
            for (int i = 0; i < cardCtrls.Count; i++)
            {
                GameObject cardStencil = cardCtrls[i].transform.parent.gameObject;
                // Every card, the selected one included, becomes non-interactable before any exit
                // tween starts.
                cardStencil.GetComponent<UnityEngine.UI.Button>().interactable = false;
                if (i == selected) continue;
                cardStencil.GetComponent<RectTransform>()
                    .DOAnchorPosX(1280, 0 * view.xWait)
                    .SetDelay(delay * 0)
                    .SetEase(Ease.InCirc)
                    .OnComplete(() => { _cardCounter--; });
                delay++;
            }
            if (selected > -1 && selected < 8)
            {
                cardCtrls[selected].transform.parent.gameObject.GetComponent<RectTransform>()
                    .DOScale(new Vector3(0.05f, 5f), 0 * view.xWait)
                    .SetDelay(delay * 0)
                    .SetEase(Ease.Linear);
                cardCtrls[selected].transform.parent.gameObject.GetComponent<RectTransform>()
                    .DOAnchorPosY(700, 0 * view.xWait)
                    .SetDelay(delay * 0)
                    .SetEase(Ease.InCirc)
                    .OnStart(() => { SoundManager5.Instance.PlaySystem(string.Empty, "effectaudio/TMA1_click94a", 0f); })
                    .OnComplete(() => { _cardCounter--; });
            }
        }
        //指定スキル作成，削除処理（カードを生成を含む）

        private void ImageMovedComplete(int selected)
        {
            Debug.Log("メンバーイメージ移動完了後に実行");
            // Any chosen card index, 0 or more, advances to the next member; -1 or lower returns
            // to the previous member.
            if (selected > -1)
            {
                ctrl.NextMember();
            }
            else
            {
                ctrl.PrevMember();
            }
        }

        /// <summary>
        /// Waits on _cardCounter &gt; 0, which DelCards counts down as its exit tweens finish, then
        /// destroys each card's parent object. The list itself is left in place until
        /// InitCreateSkillCardDeck replaces it.
        /// </summary>
        public IEnumerator DestroySkillCardDeck()
        {
            yield return new WaitForSecondsSkipFunc(-1, () => _cardCounter > 0);
            for (int i = 0; i < cardCtrls.Count; i++)
            {
                GameObject card = cardCtrls[i].transform.parent.gameObject;
                // Unity's bool conversion is false for destroyed objects, so cards that are
                // already gone are skipped.
                if (card)
                {
                    Destroy(card);
                }
            }
        }

        /// <summary>
        /// Toggles the Button component's enabled flag, which is separate from interactable; a
        /// disabled component ignores clicks whatever its interactable value is.
        /// </summary>
        public void SwitchCardButton(bool sw)
        {
            Debug.Log("カードボタンON/OFF");
            for (int i = 0; i < cardCtrls.Count; i++)
            {
                cardCtrls[i].transform.parent.gameObject.GetComponent<UnityEngine.UI.Button>().enabled = sw;
            }
        }
        public void SwitchStatusButton(bool sw)
        {
            Debug.Log("ステータスボタンON/OFF");
            // Only panels that are active are switched; inactive ones keep their previous button
            // state.
            foreach (StatusControl s in statusCtrl)
            {
                if (s.gameObject.activeSelf)
                {
                    s.SetButton(sw);
                }
            }
        }
        public void SwitchViewCommonButtons(bool sw)
        {
            // ButtonStatus turns false before the buttons are hidden, and true only after they are
            // shown.
            if (!sw)
            {
                ButtonStatus = sw;
            }
            for (int i = 0; i < menuButtons.Count; i++)
            {
                menuButtons[i].SetActive(sw);
            }
            if (sw)
            {
                ButtonStatus = sw;
            }
            if (escapeDestroy)
            {
                escape.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Follows the same pattern as SwitchViewCommonButtons but sets interactable instead. It
        /// reads MENUs on every iteration, which rebuilds the list each time.
        /// </summary>
        public void SwitchEnableCommonButtons(bool sw)
        {
            if (!sw)
            {
                ButtonStatus = sw;
            }
            for (int i = 0; i < menuButtons.Count; i++)
            {
                MENUs[i].interactable = sw;
            }
            if (sw)
            {
                ButtonStatus = sw;
            }
            if (escapeDestroy)
            {
                escape.gameObject.SetActive(false);
            }
            Debug.Log("メニューボタン：" + (!sw ? "無効" : "有効"));
        }
        /// <summary>
        /// Toggles the command bar: when isCommonView is true it moves to y = 400, otherwise to y =
        /// 332, over 1 second scaled by view.xWait. The flag is then flipped, so the next call goes
        /// the other way.
        /// </summary>
        public void SetupCommonCommand()
        {
            if (isCommonView)
            {
                CommonCommands.GetComponent<RectTransform>()
                    .DOAnchorPosY(400, 1f * view.xWait)
                    .SetEase(Ease.Linear);
            }
            else
            {
                CommonCommands.GetComponent<RectTransform>()
                    .DOAnchorPosY(332, 1f * view.xWait)
                    .SetEase(Ease.Linear);
            }
            isCommonView = !isCommonView;
        }
        public void SetCardCommands()
        {

        }
        //--------------メニュー--------------
        public void MenuInformation(string str)
        {
            explanation.Init(str);
        }
        public void MenuInformationExit()
        {
            explanation.ClearText();
        }
        /// <summary>
        /// Sets both auto flags on the BattleControl; ReleaseAuto clears only autoSkip and leaves
        /// isStartAuto set.
        /// </summary>
        public void Auto(ButtonEventData b)
        {
            ctrl.autoSkip = true;
            ctrl.isStartAuto = true;
        }
        public void ReleaseAuto(ButtonEventData b)
        {
            ctrl.autoSkip = false;
        }
        public void EnterAuto()
        {
            Debug.Log("EnterAuto()");
            // Red tint while the pointer is on the auto panel; ExitAuto restores white.
            autoPanel.GetComponent<Image>().color = new Color(1, 0, 0, 1);
        }
        public void ExitAuto()
        {
            Debug.Log("ExitAuto()");
            autoPanel.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        /// <summary>
        /// Saves the current mode, switches to skip (-2) and sets ctrl.isInput; Escape does the
        /// same with -1.
        /// </summary>
        public void Skip(ButtonEventData b)
        {
            commandModeBackup = commandMode;
            commandMode = -2;
            ctrl.isInput = true;
        }
        public void Escape(ButtonEventData b)
        {
            Debug.Log("commandMode=" + commandMode);
            commandModeBackup = commandMode;
            commandMode = -1;
            ctrl.isInput = true;
        }
        public void UseItem(ButtonEventData b)
        {
            itemUse.CreateUseItem();
            itemUse.ShowWindow();
        }
        public void Information(ButtonEventData b)
        {
            // Back and information stay locked while the skill info panel is open;
            // SkillInfoModeHide unlocks them.
            back.interactable = false;
            information.interactable = false;
            skillInfo.Initialized();
            skillInfo.Show();
        }
        public void SkillInfoModeHide()
        {
            information.interactable = true;
            back.interactable = true;
        }
        public void Back(ButtonEventData b)
        {
            // Cancel plays its sound and calls InputCancel only once cards are fully dealt and no
            // ally target selection is in progress.
            if (rightClickPermit)
            {
                if (!ctrl.isAllySelect)
                {
                    SoundManager5.Instance.PlaySystem(string.Empty, "effectaudio/TN08", 0f);
                    ctrl.InputCancel();
                }
            }
        }
        public void CancelAllySelect()
        {
            Debug.Log("自軍対象選択キャンセル(カード)");
            SoundManager5.Instance.PlaySystem(string.Empty, "effectaudio/TN08", 0f);
            // currentCard indexes cardCtrls, so it must point to a card in the current hand.
            cardCtrls[currentCard].CancelSelsectAlly();
        }
        public void CancelAllySelectItems()
        {
            Debug.Log("自軍対象選択キャンセル(アイテム)");
            SoundManager5.Instance.PlaySystem(string.Empty, "effectaudio/TN08", 0f);
            itemUse.prefabList[itemUse.currentItem].GetComponent<UseItemPrefabControl>().CancelSelsectAlly();
        }
        public void Option(ButtonEventData b)
        {
            CoreModalControl.Instance.SetLock(false);
            OptionControl.OnShow();
            Debug.Log("設定");
        }
        /// <summary>
        /// Slides escape to y = 60 over half a second, keeping view.isAction raised meanwhile, and
        /// marks it so later menu switches keep it hidden.
        /// </summary>
        public void EscapeDestroy()
        {
            escapeDestroy = true;
            escape.GetComponent<RectTransform>()
                .DOAnchorPosY(60, 0.5f)
                .SetEase(Ease.Linear)
                .OnStart(() => { view.isAction++; })
                .OnComplete(() => { view.isAction--; });
        }
        public void Help(ButtonEventData b)
        {

        }

        public override void ResetControlComponents()
        {
        }

        public override void SetControlComponents()
        {
        }
    }
}
