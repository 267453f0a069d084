/*
 * Drives the battle scene's presentation from a stream of string-array cues. OnExecCue reads the
 * first element, decodes the rest into a code object and starts the matching coroutine: stage
 * setup, enemy sprites, status panels, attacks, guards, cut-ins, gauges, modals, scripts or result
 * plates. BattleInit builds the background and mounts the asset bundles, raising isReadEnemy and
 * then isCreateStage, which MakeSprite waits on. Attacks, guards and status updates coordinate
 * through the isAction counter, the per-level hierarchy counters, the attackFx list and the
 * nonAttackFx flag. isMove counts running camera and plate tweens so a key press can complete them
 * all.
 */
using CoreSystem;
using BeautifyEffect;
using DataSet;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using CoreSystem.SoundManager;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
namespace BattleSystem.Selnevex
{
    public class BattleView : ViewCueBase
    {
        [SerializeField] private UiHandler uiHandler;
        [SerializeField] private StageLoader stageLoader;
        [SerializeField] private GameObject waitCanvas;
        [SerializeField] private ParticlePlayer particlePlayer;

        [SerializeField] private BattleControl ctrl;
        [SerializeField] private BattleCalc battleCalc;
        [SerializeField] private BattleExec battleExec;
        [SerializeField] private BattleResultControl result;

        [SerializeField] private GameObject backImage;
        [SerializeField] private GameObject backCollier;

        [SerializeField] private GameObject fadePanel;

        [SerializeField] private GameObject cameraObject = default;
        [SerializeField] private GameObject mainCamera = default;
        [SerializeField] private GameObject statusCamera = default;

        [SerializeField] private InformationScroll Explanation;

        /// <summary>
        /// Enemy unit slots indexed by the slot number carried in sprite, status and action cues.
        /// GetSideObject returns this list for any side value other than 0.
        /// </summary>
        [SerializeField] private List<GameObject> unitSpriteEnemy;
        /// <summary>
        /// Player unit slots, returned by GetSideObject for side 0 and shown or hidden by
        /// MakeStatus.
        /// </summary>
        [SerializeField] private List<GameObject> unitSpritePlayer;

        [SerializeField] private List<GameObject> statusParent;
        /// <summary>
        /// Status panels indexed like the unit slots. MakeStatus and UpdateStatus pick this list
        /// for side 0 and the enemy list for any other side.
        /// </summary>
        [SerializeField] private List<StatusControl> statusCtrlPlayer;
        [SerializeField] private List<StatusControl> statusCtrlEnemy;
        public EnemyStatusGroupControl statusGroupCtrlEnemy;
        [SerializeField] private GameObject battleScript;
        /// <summary>
        /// Indexed by side: entry 0 receives player gauge values and entry 1 enemy gauge values,
        /// both in BattleInit and in SpecialGaugeUpdate.
        /// </summary>
        [SerializeField] private List<SpecialGaugeControl> spGauges;
        [SerializeField] private SkillAttackCutinControl skillCutinCtrl = default;
        [SerializeField] private AssaultChainControl assaultChainCtrl = default;
        [SerializeField] private GameObject WarfarePanle;
        [SerializeField] private TextMeshProUGUI WarfarePanleText;
        [SerializeField] private List<Sprite> warfarePanleImages;
        [SerializeField] private List<GameObject> selfExplosion = default;
        [SerializeField] private GameObject panelParent;

        [HideInInspector] public GameObject tipObject;
        public bool tipView;

        [SerializeField] private GameObject virtualPlayerBeacon;
        [SerializeField] private GameObject targetMark;
        [SerializeField] private GameObject targetMarkCanvas;
        /// <summary>
        /// Indexed by the size value of a sprite cue in MakeSprite, so every size that a cue can
        /// send needs an entry here.
        /// </summary>
        public List<Sprite> SpriteShadowList = default;
        /// <summary>
        /// Indexed by the sky value of the register code in SetCmaeraLight. A sky value of -1 never
        /// reaches this list.
        /// </summary>
        public List<Material> skyboxs;

        public ParticlePlayer pp{ get { return particlePlayer; } }
        public BattleControl btlCtrl { get { return ctrl; } }
        private DataSet.GameData gamedata => UserDataSet.Save.gameData;
        public BattleCalc calc{ get { return battleCalc; } }
        public BattleExec exec{ get { return battleExec; } }
        public BattleResultControl viewResult{ get { return result; } }

        /// <summary>
        /// Looks the Camera component up on every read. Attack and Guard pass it to the recovery
        /// motion.
        /// </summary>
        public Camera camera { get { return mainCamera.GetComponent<Camera>(); } }
        public List<SpecialGaugeControl> specialGauges { get { return spGauges; } }
        public UserDataSet userdata { get { return UserDataSet.Save; } }

        /// <summary>
        /// A single instance is reused for every result cue: Decode writes into it, and ShowResult
        /// hands it to the result control.
        /// </summary>
        private ResultCode resultCode = new ResultCode();
        // 処理制御関連
        private List<Vector3> statusPosion;
        /// <summary>
        /// Replaced by each register cue. The target cursor, CameraControlX and the open cue read
        /// it later, so a register cue has to arrive before them.
        /// </summary>
        private RegisterCode registerCode;
        private List<ActionCode> actionCode;
        private List<AssaultCutinCode> cutinCode;

        [HideInInspector] public bool isCreateStage;

        [HideInInspector] public bool isReadEnemy;
        [HideInInspector] public bool isViewStage;
        [HideInInspector] public bool isWaitModal;
        [HideInInspector] public bool isBattleExec;
        public bool isTagExe;
        private int _isSetFx;
        [HideInInspector]
        public int isSetFx { get => _isSetFx; set => _isSetFx = value; }

        private int _isPlayFx;
        [HideInInspector]
        public int isPlayFx { get => _isPlayFx; set => _isPlayFx = value; }

        [HideInInspector] public bool battleStartFlg;

        /// <summary>
        /// Read by ViewInit, whose start-up wait holds while this value is above zero.
        /// </summary>
        private int _isMake;
        [HideInInspector]
        public int isMake { get => _isMake; set => _isMake = value; }

        /// <summary>
        /// Counts running camera and plate tweens. Each starter adds one, and the tween's
        /// completion callback subtracts one. ClickSkip polls this count and can force it to zero.
        /// </summary>
        private int _isMove;
        [HideInInspector]
        public int isMove { get => _isMove; set => _isMove = value; }

        /// <summary>
        /// Counts Attack and Guard coroutines in progress. Each adds one on entry and subtracts one
        /// near its end, then waits for the count to drain, so a batch of actions finishes
        /// together. BattleScript, SpecialGaugeUpdate and UpdateStatus also wait on it.
        /// </summary>
        private int _isAction;
        [HideInInspector]
        public int isAction { get => _isAction; set => _isAction = value; }

        private int _isPanels;
        [HideInInspector]
        public int isPanel { get => _isPanels; set => _isPanels = value; }

        [HideInInspector]
        public CoreSystem.OptionDataSet optionData;

        [HideInInspector]
        public List<Vector3> unitDefaultPositions;

        /// <summary>
        /// OnPassiveWaitModal and RoundBattlingEnd read this as the signal that ends their wait.
        /// Nothing in this class sets it.
        /// </summary>
        [HideInInspector] public bool isClickSkip;


        // オプション取得
        [HideInInspector]
        public bool isAuto { get => _optoinData.battleOption.auto; set =>_optoinData.battleOption.auto = value; }
        [HideInInspector]
        public int autoType { get { return _optoinData.battleOption.autoType; } set => _optoinData.battleOption.autoType = value; }
        [HideInInspector]
        public bool isClick { get => _optoinData.battleOption.click; set => _optoinData.battleOption.click = value; }
        /// <summary>
        /// Reading adds miniStop to the stored click wait, while writing stores the raw value. With
        /// miniStop at 0.5, setting 1.0 reads back as 1.5.
        /// </summary>
        [HideInInspector]
        public float zWait { get => _optoinData.battleOption.clickWait + miniStop; set => _optoinData.battleOption.clickWait = value; }
        /// <summary>
        /// Reading adds miniWait to the stored wait time. A stored 0.5 reads as 0.65, and
        /// BattleInit uses that value as its fade-out length.
        /// </summary>
        [HideInInspector]
        public float xWait { get => _optoinData.battleOption.waitTime + miniWait; set => _optoinData.battleOption.waitTime = value; }
        [HideInInspector]
        public bool particle { get { return _optoinData.battleOption.particle; } }
        [HideInInspector]
        public bool viewCutin { get { return _optoinData.battleOption.viewCutin; } }
        [HideInInspector]
        public bool viewPlate { get { return _optoinData.battleOption.viewPlate; } }
        [HideInInspector]
        public int scriptEvent { get { Debug.Log("_optoinData.battleOption.script=" + _optoinData.battleOption); return _optoinData.battleOption.script; } }
        [HideInInspector]
        public float tipWait { get { return _optoinData.battleOption.tooltip; } set { _optoinData.battleOption.tooltip = value; } }

        /// <summary>
        /// Chooses the background branch in BattleInit: true loads a 3D stage scene, false shows a
        /// 2D sprite.
        /// </summary>
        [HideInInspector]
        public bool backDisplay { get { return _optoinData.battleOption.display; } }

        [HideInInspector] public bool modalMode;
        [HideInInspector] public bool InitializeEnd;
        /// <summary>
        /// Fixed offsets added on read by xWait and zWait. They keep both waits above zero even
        /// when the option values are zero.
        /// </summary>
        [HideInInspector] public float miniWait = 0.15f;
        [HideInInspector] public float miniStop = 0.5f;
        [HideInInspector] public bool nonAttackFx;
        [HideInInspector] public bool nonDefenseFx;

        /// <summary>
        /// Seconds per hit index, used when no attack particle supplies hit timing; hit 3 waits
        /// 0.75 seconds. UpdateStatus also multiplies it by combo for enemy panels.
        /// </summary>
        private float hitDelay = 0.25f;

        /// <summary>
        /// Read only in ViewInit and never assigned in this class, so it stays false there.
        /// </summary>
        private bool makeStart;

        public int bgPoint;
        [HideInInspector] public DataSet.LDUnitScriptDataSet LDunitScriptDataSet;
        [HideInInspector] public DataSet.LDSkillInformationDataSet skillInformationDataSet;

        private List<string> charaID = new List<string>();

        public bool is3D;
        public string bgScene = "BMap_bg000";
        /// <summary>
        /// Returned by isTest. Nothing in this class assigns it after the initialiser.
        /// </summary>
        private bool _nonDataSet = true;

        public CameraClearFlags cameraClearFlags = CameraClearFlags.Skybox;
        public int skyNo = 1;
        public int testCameraPos = 1;

        private int createSpriteNumber;
        private bool isWarfare;
        private bool startCutin;
        /// <summary>
        /// ActionInit replaces these lists with empty ones. Guard and UpdateStatus compare the
        /// count of attackFx with maxParticle and read the isHit flag of the entry at the hit
        /// index.
        /// </summary>
        [HideInInspector] public List<GameObject> attackFx;
        [HideInInspector] public List<GameObject> damageFx;

        public bool isPlaySkillFaceCutin;

        private List<string> imageCash = new List<string>();
        /// <summary>
        /// Names collected by BattleInit, kept unique by a linear search before each add. These
        /// lists are not cleared in this class, so a later register cue only adds names not yet
        /// listed.
        /// </summary>
        private List<string> particleCache = new List<string>();
        private List<string> soundCache = new List<string>();
        /// <summary>
        /// Distinct enemy image names from the enemy party. BattleInit mounts one enemy bundle and
        /// one cut-in bundle for each entry.
        /// </summary>
        private List<string> enemyCache  = new List<string>();

        /// <summary>
        /// One counter for each hierarchy level, 0 to 3. Attack and Guard raise the counter of
        /// their level on entry and lower it on exit, and an action at level n waits while any
        /// level below n is non-zero. For example, two level-0 attacks and one level-1 guard give
        /// [2,1,0,0], and the guard waits until the first entry falls back to 0.
        /// </summary>
        private List<int> hierarchy = DataSetDef.SetInitialize<int>(4, 0);

        private void Update()
        {
            // Recomputed every frame: the view counts as standing by only while no dialog is open,
            // and then the inherited update step runs.
            isStandBy = !DialogControl.isDialog;
            UpdateCall();
        }
        public override void ResetControlComponents()
        {
            SetControlComponents();
        }
        public override void SetControlComponents() { }
        public bool isTest { get { return _nonDataSet; } }

        private void Start()
        {
            // Starts the panel fully opaque, so the scene stays hidden until BattleInit fades it
            // out.
            fadePanel.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            StartCoroutine(ViewInit());
        }

        /// <summary>
        /// Start-up sequence. It waits for the user data and the option set, then waits while
        /// isMake is above zero. Only after that does it keep the options, load the unit script and
        /// skill information data sets, and raise battleStartFlg.
        /// </summary>
        private IEnumerator ViewInit()
        {
            // データ読込待機
            yield return new WaitForSecondsSkipFunc(-1, () => CoreExtensions.IsNull(_userData));
            Debug.Log("各種データ読込完了：" + _userData);

            // オプション読込待機 ロックバグ対策
            yield return new WaitForSecondsSkipFunc(-1, () => CoreExtensions.IsNull(_optoinData));
            // The option properties such as isAuto, zWait and xWait all dereference _optoinData,
            // so they can only be read once this wait has passed.
            Debug.Log("バトルオプション設定完了：" + _optoinData.battleOption);

            // ユニットステータス作成待機
            Debug.Log("ユニット情報作成待ち：" + makeStart);
            yield return new WaitForSecondsSkipFunc(-1, () => !makeStart && isMake > 0);
            optionData = _optoinData;
            LDunitScriptDataSet   = AssetLoad.ReadDataSet<DataSet.LDUnitScriptDataSet>("dataset/LDUnitScriptDataSet");
            skillInformationDataSet = AssetLoad.ReadDataSet<DataSet.LDSkillInformationDataSet>("dataset/LDSkillInformationDataSet");
            battleStartFlg = true;
        }

        /// <summary>
        /// Builds one enemy slot from a sprite cue. Slots start staggered by 0.25 seconds times the
        /// slot number, so slot 2 starts after 0.5 seconds. A disabled slot is hidden and the
        /// routine stops. Otherwise the sprite is prepared once BattleInit has mounted the enemy
        /// bundles (isReadEnemy) and spawned only after the stage is ready (isCreateStage).
        /// </summary>
        private IEnumerator MakeSprite(SpriteCode c)
        {
            Debug.Log("ユニット作成[" + c.num + "][" + c.enable + "]：" + c.name);
            yield return new WaitForSeconds(0.25f * c.num);

            if (!c.enable)
            {
                unitSpriteEnemy[c.num].SetActive(false);
                yield break;
            }

            // 敵情報読込終了待機
            yield return new WaitForSecondsSkipFunc(-1, () => !isReadEnemy);

            // The shadow sprite is chosen from SpriteShadowList by the cue's size value.
            unitSpriteEnemy[c.num].GetComponent<UnitMotionControl>().StandbyInit(c, AssetLoad.Load<Sprite>(c.image), SpriteShadowList[c.size]);
            Debug.Log("ユニット画像読み込み：" + c.image);
            // 戦闘状態読込終了待機
            yield return new WaitForSecondsSkipFunc(-1, () => !isCreateStage);

            unitSpriteEnemy[c.num].GetComponent<UnitMotionControl>().Spawn();
            Debug.Log("ユニット作成終了");
        }

        public void ShowSpriteEnemyTarget() => ShowSpriteEnemyTarget(statusGroupCtrlEnemy.target);

        /// <summary>
        /// Places the target cursor over guide beacon 2 of the given enemy slot, projected through
        /// the main camera onto the cursor canvas. The vertical offset follows the camera index of
        /// the last register cue: camera 0 lowers the cursor by 40 and camera 3 raises it by 58. An
        /// index above 3 throws.
        /// </summary>
        public void ShowSpriteEnemyTarget(int num)
        {
            targetMark.GetComponent<TargetMarkControl>().Switch(true);
            UnitMotionControl unitMotion = unitSpriteEnemy[num].GetComponent<UnitMotionControl>();
            List<int> offset = new List<int>() { -40, -20, 0, 58 };
            Debug.Log("カーソルオフセット[" + registerCode.camera + "]：" + offset[registerCode.camera]);
            EffectData.CoordinateTransformation(targetMark, targetMarkCanvas,
                                                unitMotion.guideBeacons[2].transform,
                                                new Vector2(0, offset[registerCode.camera]),
                                                mainCamera.GetComponent<Camera>());
            targetMark.GetComponent<TargetMarkControl>().MoveStart();
        }
        public void HideSpriteEnemyTarget() => targetMark.GetComponent<TargetMarkControl>().Switch(false);

        /// <summary>
        /// Moves the camera's parent along local Z using camera index 0 to 3; index 2 puts it at
        /// -9. The duration is 0, so the ease has no visible span, but isMove still counts the
        /// tween until it completes.
        /// </summary>
        private void CameraControlZ(int t)
        {
            isMove++;
            float[] CamPos = { -8f, -8f, -9f, -10f };
            mainCamera.transform.parent.transform.DOLocalMoveZ(CamPos[t], 0)
                .SetEase(Ease.InOutQuart).OnComplete(() => isMove--);
        }

        public void CameraControlX() => CameraControlX(registerCode.camera);
        /// <summary>
        /// Pitches the camera itself rather than its parent, using the battle pitch table; index 2
        /// gives 8 degrees.
        /// </summary>
        private void CameraControlX(int t)
        {
            isMove++;
            float[] camPitch = { 10, 10, 8f, 0f };
            mainCamera.transform.DOLocalRotate(new Vector3(camPitch[t], 0, 0), 0)
                .SetEase(Ease.OutSine).OnComplete(() => isMove--);
        }
        /// <summary>
        /// The same zero-length pitch move with the opening table that BattleInit uses: index 0
        /// gives 14 degrees and index 3 gives 5.
        /// </summary>
        public void DefaultCameraControlX(int t)
        {
            isMove++;
            float[] camPitch = { 14f, 12f, 10f, 5f };
            mainCamera.transform.DOLocalRotate(new Vector3(camPitch[t], 0, 0), 0)
                .SetEase(Ease.OutSine).OnComplete(() => isMove--);
        }

        private IEnumerator MakeField(FieldCode code)
        {
            // 地面作成
            yield break;
        }
        /// <summary>
        /// Applies the clear mode from the register code's flag. In skybox mode, a sky of -1
        /// switches to a solid colour. Any other value picks the skybox material by index and takes
        /// the sun from a scene object named Directional Light, which must exist.
        /// </summary>
        private void SetCmaeraLight(RegisterCode code)
        {
            mainCamera.GetComponent<Camera>().clearFlags = (CameraClearFlags)code.flag;
            if (mainCamera.GetComponent<Camera>().clearFlags == CameraClearFlags.Skybox)
            {
                if (code.sky == -1)
                {
                    mainCamera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
                }
                else
                {
                    RenderSettings.skybox = skyboxs[code.sky];
                    RenderSettings.sun = GameObject.Find("Directional Light").GetComponent<Light>();
                }
            }
        }

        /// <summary>
        /// Polls once per frame while any counted tween is running. The first key or click
        /// completes every DOTween tween, then forces isMove to 0 whatever the completion callbacks
        /// left behind.
        /// </summary>
        private IEnumerator ClickSkip()
        {
            while (isMove > 0)
            {
                if (Input.anyKeyDown)
                {
                    Debug.Log("クリック スキップ");
                    DOTween.CompleteAll();
                    isMove = 0;
                    break;
                }

                yield return null;
            }
        }
        /// <summary>
        /// Fades the panel to transparent over 0.5 seconds and deactivates it on completion. It
        /// then holds another 0.5 real-time seconds, so a caller waits about one second in total.
        /// </summary>
        public IEnumerator BlackIn()
        {
            Debug.Log("フェードイン");
            yield return fadePanel.GetComponent<Image>()
                .DOFade(0f, 0.5f)
                .OnComplete(() => fadePanel.SetActive(false))
                .WaitForCompletion();
            yield return new WaitForSecondsRealtime(0.5f);
        }
        /// <summary>
        /// Reactivates the panel before fading it in, because BlackIn and BattleInit leave it
        /// inactive.
        /// </summary>
        public IEnumerator BlackOut()
        {
            Debug.Log("フェードアウト");
            fadePanel.SetActive(true);
            yield return fadePanel.GetComponent<Image>().DOFade(1f, 0.5f).WaitForCompletion();
        }

        /// <summary>
        /// Waits on isAction == 0, the reverse sense of the isAction &gt; 0 waits in Attack and
        /// Guard. It then restores the modal and clears isWaitModal.
        /// </summary>
        private IEnumerator Delete()
        {
            Debug.Log("終了消去処理 Delete()");
            yield return new WaitForSecondsSkipFunc(-1, () => isAction == 0);
            Debug.Log("移動終了+++");
            CoreModalControl.Instance.RestorModal();
            isWaitModal = false;
        }

        /// <summary>
        /// Runs only while isWaitModal is false, so repeated modal cues push the wait canvas once.
        /// It unlocks input on the modal and closes any open condition tooltip, clearing both
        /// tooltip fields.
        /// </summary>
        private void OnActiveWaitModal()
        {
            Debug.Log("<b>isWaitModal=</b>" + isWaitModal);
            if (!isWaitModal)
            {
                Debug.Log("＋＋モーダル化[" + waitCanvas.name + "]＋＋＋");
                CoreModalControl.Instance.ActiveModal(waitCanvas);
                CoreModalControl.Instance.SetLock(false);
                isWaitModal = true;
                Debug.Log("<color=#FF4444>--ウエイトモーダル表示(" + isWaitModal + ")--</color>");

                if (tipView)
                {
                    tipObject.GetComponent<ConditionTipBoardControl>().Deleted();
                    tipView   = false;
                    tipObject = null;
                }
            }
        }
        /// <summary>
        /// Waits with no time limit until isClickSkip turns true. It then locks input, restores the
        /// modal, fades out a skill cut-in that is still showing, and clears the tag, modal-mode
        /// and dot-playback flags.
        /// </summary>
        private IEnumerator OnPassiveWaitModal()
        {
            yield return new WaitForSecondsSkipFunc(-1, () => !isClickSkip);
            // クリックロック
            CoreModalControl.Instance.SetLock(true);
            CoreModalControl.Instance.RestorModal();
            if (skillCutinCtrl.isShow) { skillCutinCtrl.PanelFadeOut(); }
            isWaitModal = false;
            isTagExe = false;
            modalMode = false;
            ctrl.isPlayDot = false;
            Debug.Log("<color=#FF4444>--ウエイトモーダル解除-実行-(" + isWaitModal + ")--</color>");
        }
        /// <summary>
        /// In click mode the wait has no time limit and ends only when isClickSkip turns true.
        /// Otherwise it also ends after zWait seconds, for example 1.5 seconds for a stored click
        /// wait of 1.0. Only then is the round battle flag cleared.
        /// </summary>
        private IEnumerator RoundBattlingEnd()
        {
            yield return new WaitForSecondsSkipFunc(isClick?-1 : zWait, () => !isClickSkip);
            ctrl.isRoundBattle = false;
            Debug.Log("<color=#FF4444>--ラウンド戦闘終了処理-実行-(" + ctrl.isRoundBattle + ")--</color>");
        }

        /// <summary>
        /// Slides the plate to x 0 over one second, holds it for one second, and slides it out to x
        /// -800, about three seconds in all. The text depends only on whether time is 0. The
        /// coroutine returns at once, so callers do not wait for the slide; isMove and ClickSkip
        /// track it instead.
        /// </summary>
        private IEnumerator ShowWarfarePlate(int time)
        {
            Debug.Log("開戦プレート表示");
            // テキスト
            WarfarePanleText.text = (time == 0) ? "-開 戦-" : "-夜 戦-";

            isMove++;
            Sequence seq = DOTween.Sequence();
            seq.Append(
                WarfarePanle.GetComponent<RectTransform>().DOAnchorPosX(0, 1f)
                .SetEase(Ease.OutExpo))
                .AppendInterval(1f)
                .Append(WarfarePanle.GetComponent<RectTransform>().DOAnchorPosX(-800, 1f)
                .SetEase(Ease.InExpo)
                .OnComplete(() => isMove--)
            );

            StartCoroutine(ClickSkip());
            yield break;
        }

        /// <summary>
        /// Picks the plate text from the result value: -3 and -1 share one text, and -2, 0, 1, 2
        /// and 3 each have their own. Any other value leaves the previous text in place. This plate
        /// leaves to the right at x 800, the opposite direction from the opening plate.
        /// </summary>
        private IEnumerator ShowResultPlate(int result)
        {
            Debug.Log("戦果プレート表示");

            // テキスト
            switch (result)
            {
                case -3:
                case -1: WarfarePanleText.text = "-完 勝-"; break;
                case -2: WarfarePanleText.text = "-勝 利-"; break;
                case 0: WarfarePanleText.text = "-引 分-"; break;
                case 2: WarfarePanleText.text = "-敗 北-"; break;
                case 1: WarfarePanleText.text = "-全 滅-"; break;
                case 3: WarfarePanleText.text = "-撤 退-"; break;
            }

            isMove++;
            Sequence seq = DOTween.Sequence();
            seq.Append(
                WarfarePanle.GetComponent<RectTransform>().DOAnchorPosX(0, 1f)
                .SetEase(Ease.OutExpo))
                .AppendInterval(1f)
                .Append(WarfarePanle.GetComponent<RectTransform>().DOAnchorPosX(800, 1f)
                .SetEase(Ease.InExpo)
                .OnComplete(() => isMove--)
            );

            StartCoroutine(ClickSkip());
            yield break;
        }
        /// <summary>
        /// Starts the result screen with the code decoded by the latest result cue and returns
        /// without waiting for it.
        /// </summary>
        private IEnumerator ShowResult()
        {
            Debug.Log("戦闘結果表示");
            // 戦闘結果リザルトだよ
            StartCoroutine(result.Initialize(resultCode));
            yield break;
        }

        private IEnumerator ShowMotion(RegisterCode code)
        {
            Debug.Log("戦闘表示開始");
            IsShow = true;
            yield break;
        }

        private IEnumerator CloseMotion()
        {
            Debug.Log("戦闘表示終了");
            IsShow = false;
            yield break;
        }
        /// <summary>
        /// Skips the chain cut-in when both the click wait and the wait time are 0, marking it not
        /// shown so the isShow waits in Attack, Guard and UpdateStatus let them through. Otherwise
        /// it waits until the cut-in is created, starts the move, waits while it is shown, and then
        /// resets its position.
        /// </summary>
        private IEnumerator Cutin(AssaultCutinCode acc)
        {
            if(_optoinData.battleOption.clickWait == 0 && _optoinData.battleOption.waitTime == 0)
            {
                assaultChainCtrl.isShow = false;
                yield break;
            }
            StartCoroutine(assaultChainCtrl.Init(acc.image, acc.voice));
            yield return new WaitForSecondsSkipFunc(-1, () => assaultChainCtrl.isCreate);
            Debug.Log("カットイン作成終了");
            assaultChainCtrl.Move();
            yield return new WaitForSecondsSkipFunc(-1, () => assaultChainCtrl.isShow);
            Debug.Log("カットイン移動終了");
            assaultChainCtrl.ResetPosition();
        }

        /// <summary>
        /// Side 0 is the player. Every other side value maps to the enemy slots.
        /// </summary>
        private List<GameObject> GetSideObject(int side) => side == 0 ? unitSpritePlayer : unitSpriteEnemy;

        /// <summary>
        /// Type 0 runs the attacker sequence, and every other type runs the defender sequence.
        /// </summary>
        private void Action(ActionCode ac)
        {
            if (ac.type == 0)
            {
                StartCoroutineSynchronized(Attack(ac));
            }
            else
            {
                StartCoroutineSynchronized(Guard(ac));
            }
        }

        public bool SkillCutinPlayCheck { get { return skillCutinCtrl.isShow; } }

        /// <summary>
        /// Replaces both effect lists and zeroes the particle counter. Attack calls this after its
        /// hierarchy wait, so anything in the lists before that point is dropped, and Guard's count
        /// comparisons start again from zero.
        /// </summary>
        public void ActionInit()
        {
            attackFx = new List<GameObject>();
            damageFx = new List<GameObject>();
            particlePlayer.isPlayParticle = 0;
        }
        /// <summary>
        /// Attacker sequence for one action cue. It waits for the chain cut-in and for lower
        /// hierarchy levels, then resets the shared effect state and plays the face cut-in and
        /// voice once per sequence. After the unit's motion it plays either the out-of-MP response
        /// or particles, sound, panels and damage text, followed by the enemy life motion.
        /// </summary>
        private IEnumerator Attack(ActionCode ac)
        {
            Debug.Log("<color=#ff0000><b>†攻撃側処理<" + ac.index + ">[" + ac.side + "." + ac.local + "]</b></color>");
            // Raised here and lowered near the end. Higher-level actions wait on the hierarchy
            // counter, and every action waits on isAction before its last steps.
            isAction++;
            hierarchy[ac.hierarchy]++;

            // nonAttackFx changes only for active attacks. An empty particle name marks the attack
            // as having no effect, so Guard and UpdateStatus time hits with hitDelay instead of
            // particle hits. Inactive attacks keep the last value.
            if (ac.active) { if (StringExtensions.IsEmpty(ac.particle))
                {
                    Debug.Log("攻撃Fxパーティクル<color=red>未使用</color>");
                    nonAttackFx = true;
                }
                else
                {
                    Debug.Log("攻撃Fxパーティクル</color=blue>使用</color>");
                    nonAttackFx = false;
                } }

            // カットイン演出終了
            yield return new WaitForSecondsSkipFunc(-1, () => assaultChainCtrl.isShow);

            float exec_time = Time.realtimeSinceStartup;
            Debug.Log("【攻撃】ヒエラルキー処理待機[" + ac.hierarchy + "]：" + string.Join("/",
                        hierarchy.ConvertAll<string>(delegate (int a) { return a.ToString(); }).ToArray()));
            // Level 0 does not wait here. Level n waits while any lower level still has running
            // actions.
            switch (ac.hierarchy)
            {
                case 1:
                    // 攻撃ヒエラルキーは防御ヒエラルキーよりも前になるまで待機
                    yield return new WaitForSecondsSkipFunc(-1, () => hierarchy[0] > 0);
                    break;
                case 2:
                    // 攻撃ヒエラルキーは防御ヒエラルキーよりも前になるまで待機
                    yield return new WaitForSecondsSkipFunc(-1, () => hierarchy[0] > 0 || hierarchy[1] > 0);
                    break;
                case 3:
                    // 攻撃ヒエラルキーは防御ヒエラルキーよりも前になるまで待機
                    yield return new WaitForSecondsSkipFunc(-1, () => hierarchy[0] > 0 || hierarchy[1] > 0 || hierarchy[2] > 0);
                    break;
            }
            Debug.Log("【攻撃】ヒエラルキー処理待機終了[" + ac.hierarchy + "]：" + string.Join("/",
            hierarchy.ConvertAll<string>(delegate (int a) { return a.ToString(); }).ToArray()));

            // アクションシリーズ初期化
            ActionInit();

            // 戦闘ユニットの取得
            GameObject battleObject = GetSideObject(ac.side)[ac.local];
            battleObject.GetComponent<UnitMotionControl>().ActionInit(ac);
            // Real-time delay, so the time scale does not stretch it.
            yield return new WaitForSecondsRealtime(ac.delay);
            Debug.Log("カットイン再生[" + isPlaySkillFaceCutin + "]");
            // isPlaySkillFaceCutin is only ever set true in this class. The face cut-in and attack
            // voice therefore play for the first attack after the flag was cleared elsewhere, and
            // are skipped for later ones.
            if (!isPlaySkillFaceCutin)
            {
                isPlaySkillFaceCutin = true;
                // After the fade-out request, the routine waits while the previous cut-in is still
                // on screen, then shows the new one only if cut-ins are enabled.
                skillCutinCtrl.PanelFadeOut();
                // 道中カットイン終了待機
                yield return new WaitForSecondsSkipFunc(-1, () => skillCutinCtrl.isShow);
                if (viewCutin)
                {
                    Debug.Log("+++ スキルカットイン再生開始 +++");
                    var s_spr = AssetLoad.Load<Sprite>("battlecutin/" + ac.face);
                    // The card chip name is built by appending the color value, so color 3 gives
                    // card_chip_03.
                    var c_spr = AssetLoad.Load<Sprite>("commonresource@card_chipset:card_chip_0" + ac.color);
                    skillCutinCtrl.InitStart(ac, s_spr, c_spr);
                }
                Debug.Log("[" + ac.side + "]攻撃音声再生：" + ac.voice);
                // Voices play only when the wait time is above zero. The bundle is mounted for the
                // load and unmounted once playback has started.
                if (!StringExtensions.IsEmpty(ac.voice) && _optoinData.battleOption.waitTime > 0)
                {
                    yield return AssetLoad.AssetBundleMount("voiceaudio/" + ac.voice);
                    var voiceClip = AssetLoad.Load<AudioClip>("voiceaudio/" + ac.voice);
                    SoundManager5.Instance.PlayVoice(voiceClip, "voiceaudio/" + ac.voice, true, 0);
                    AssetLoad.AssetBundleUnMount("voiceaudio/" + ac.voice);
                }
            }

            // ユニットのモーション待機処理終了待機
            yield return new WaitForSecondsSkipFunc(-1, () => battleObject.GetComponent<UnitMotionControl>().waiting);
            float wait_time = Time.realtimeSinceStartup - exec_time;
            Debug.Log("<color=#008844>＋攻撃各種待機終了(" + ac.local + ")--[待機時間：" + wait_time.ToString("0.00000") + "]</color>");

            Debug.Log("＋攻撃待機後の処理開始+[勢力" + ac.side + " 番号：" + ac.local + "] 行動種別:" + ac.active);
            Debug.Log("行動ユニットオブジェクト(攻撃 [ID:" + ac.index + "][Lack:" + ac.lack + "])：" + battleObject.name);
            // コメント
            battleObject.GetComponent<UnitMotionControl>().AttackComment(ac);

            // Out-of-MP actions pause for one real-time second and play the lack response only. No
            // particle, panel, damage text or life motion follows.
            if (ac.lack)
            {
                yield return new WaitForSecondsRealtime(1f);
                // MP不足時の処理
                Debug.Log("[" + ac.index + "]行動不能");
                // 行動不能時筐体演出
                battleObject.GetComponent<UnitMotionControl>().LackOfMP(ac, skillCutinCtrl.gameObject);
            }
            else
            {
                // モーション実行「死亡」以外
                if (ac.active)
                {
                    Debug.Log("行動可能 " + ac.particle);
                    // 攻撃エネミーパーティクル設定
                    if (!StringExtensions.IsEmpty(ac.particle))
                    {
                        GameObject particle = AssetLoad.Load<GameObject>(ac.particle);
                        Debug.Log("攻撃パーティクル：" + particle.GetComponent<ParticleSetter>().lavel);
                        // The particle's label picks the player routine, and Misc reuses the Aura
                        // routine. A label not listed starts no routine, but the sound still
                        // plays.
                        switch (particle.GetComponent<ParticleSetter>().lavel)
                        {
                            case ParticleSetter.Lavel.Aura: StartCoroutine(particlePlayer.Aura(ac, particle)); break;
                            case ParticleSetter.Lavel.Bomb: StartCoroutine(particlePlayer.Bomb(ac, particle)); break;
                            case ParticleSetter.Lavel.Direction: StartCoroutine(particlePlayer.Direction(ac, particle)); break;
                            case ParticleSetter.Lavel.Emission: StartCoroutine(particlePlayer.Emission(ac, particle)); break;
                            case ParticleSetter.Lavel.Laser: StartCoroutine(particlePlayer.Laser(ac, particle)); break;
                            case ParticleSetter.Lavel.Misc: StartCoroutine(particlePlayer.Aura(ac, particle)); break;
                            case ParticleSetter.Lavel.Shot: StartCoroutine(particlePlayer.Shot(ac, particle)); break;
                            case ParticleSetter.Lavel.Slash: StartCoroutine(particlePlayer.Slash(ac, particle)); break;
                        }
                        Debug.Log("サウンド再生：" + ac.sound);
                        SoundManager5.Instance.PlaySound("", ac.sound);
                    }
                    else
                    {   // パーティクル再生無し
                        Debug.Log("パーティクル再生無し:" + ac.index);
                        // Without a particle, SetAttack receives the attack's side, relative,
                        // local, target and overall values, and the sound plays on its own.
                        particlePlayer.SetAttack(ac.side, ac.relative, ac.local, ac.target, ac.overall);
                        SoundManager5.Instance.PlaySound("", ac.sound);
                    }
                }
                // Panels show only when plates are enabled and the action lists at least one.
                if (viewPlate && ac.panels.Count > 0)
                {
                    // 攻撃側：稼働パネル処理
                    Debug.Log("[" + ac.index + "]攻撃パネル表示：" + string.Join("/", ac.panels.ToArray()));
                    particlePlayer.SetAttack(ac.side, ac.relative, ac.local, ac.target, ac.overall);
                    StartCoroutine(battleObject.GetComponent<UnitMotionControl>().Panel(ac));
                }


                // 攻撃側：状態変化向き待機処理
                Debug.Log("[" + ac.index + "]ダメージ表示：" + string.Join("/", ac.recovery.ToArray()));
                // Damage text is shown for every attack that is not out of MP, whether active or
                // not.
                battleObject.GetComponent<UnitMotionControl>().ViewDamage(ac, particlePlayer.GetDamagePrefabList(ac.side));

                // パーティクル実行待機
                yield return new WaitForSecondsSkipFunc(-1, () => particlePlayer.isPlayParticle > 0);

                // After waiting while particles are still playing, life motions run only for
                // active enemy-side attackers. Death, Resuscitation, Recovery and Revive first
                // wait while the unit's paneler count is above zero, then run their motion. Any
                // other value returns the unit to its normal pose.
                if (ac.side == 1 && ac.active)
                {
                    switch (ac.life)
                    {
                        case "Death":
                            Debug.Log("死亡モーション");
                            // 敵のモーション始動待機
                            yield return new WaitForSecondsSkipFunc(-1, () => battleObject.GetComponent<UnitMotionControl>().paneler > 0);
                            yield return StartCoroutine(battleObject.GetComponent<UnitMotionControl>().Dead());
                            break;
                        case "Resuscitation":
                            Debug.Log("蘇生モーション");
                            // 蘇生モーション
                            yield return new WaitForSecondsSkipFunc(-1, () => battleObject.GetComponent<UnitMotionControl>().paneler > 0);
                            yield return StartCoroutine(battleObject.GetComponent<UnitMotionControl>().Resuscitation());
                            battleObject.GetComponent<UnitMotionControl>().Normal();
                            break;
                        case "Recovery":
                        case "Revive":
                            Debug.Log("再生モーション");
                            yield return new WaitForSecondsSkipFunc(-1, () => battleObject.GetComponent<UnitMotionControl>().paneler > 0);
                            yield return StartCoroutine(battleObject.GetComponent<UnitMotionControl>().Recovery(camera, ac.life));
                            battleObject.GetComponent<UnitMotionControl>().Normal();
                            break;
                        default:
                            Debug.Log("通常待機モーション");
                            // 敵のモーション始動待機
                            battleObject.GetComponent<UnitMotionControl>().Normal();
                            break;
                    }
                }
            }

            // From here on, exec_time holds the elapsed seconds instead of the start stamp.
            isAction--;
            hierarchy[ac.hierarchy]--;
            exec_time = Time.realtimeSinceStartup - exec_time;
            Debug.Log("<color=green>＋攻撃側処理終了(" + ac.local + ")--[処理時間：" + exec_time.ToString("0.00000") + "]</color>");

            // Holds until every action in flight has finished and the skill cut-in is gone, then
            // re-arms the once-per-batch defender sound that Guard checks.
            yield return new WaitForSecondsSkipFunc(-1, () => isAction > 0);
            yield return new WaitForSecondsSkipFunc(-1, () => skillCutinCtrl.isShow);
            calc.isPlaySoundDefender = false;
            Debug.Log("＋＋＋ 攻撃側行動処理完全終了 ＋＋＋");
        }

        /// <summary>
        /// GuardStart
        /// </summary>
        /// <returns></returns>
        private IEnumerator Guard(ActionCode ac)
        {
            // Defender sequence for one action cue. It shares the counters and hierarchy waits
            // with Attack but never resets the effect lists, so it reads the attackFx gathered for
            // the current attack.
            Debug.Log("<color=#8888ff><b>◆防御側処理<" + ac.index + ">[" + ac.side + "." + ac.local + "]</b></color>");
            isAction++;

            hierarchy[ac.hierarchy]++;

            // カットイン演出終了
            yield return new WaitForSecondsSkipFunc(-1, () => assaultChainCtrl.isShow);

            float exec_time = Time.realtimeSinceStartup;
            Debug.Log("【防御】ヒエラルキー処理待機[" + ac.hierarchy + "]：" + string.Join("/",
            hierarchy.ConvertAll<string>(delegate (int a) { return a.ToString(); }).ToArray()));

            switch (ac.hierarchy)
            {
                case 1:
                    // 攻撃ヒエラルキーは防御ヒエラルキーよりも前になるまで待機
                    yield return new WaitForSecondsSkipFunc(-1, () => hierarchy[0] > 0);
                    break;
                case 2:
                    // 攻撃ヒエラルキーは防御ヒエラルキーよりも前になるまで待機
                    yield return new WaitForSecondsSkipFunc(-1, () => hierarchy[0] > 0 || hierarchy[1] > 0);
                    break;
                case 3:
                    // 攻撃ヒエラルキーは防御ヒエラルキーよりも前になるまで待機
                    yield return new WaitForSecondsSkipFunc(-1, () => hierarchy[0] > 0 || hierarchy[1] > 0 || hierarchy[2] > 0);
                    break;
            }

            Debug.Log("【防御】ヒエラルキー処理待機終了[" + ac.hierarchy + "]：" + string.Join("/",
            hierarchy.ConvertAll<string>(delegate (int a) { return a.ToString(); }).ToArray()));


            // 戦闘ユニットの取得
            GameObject battleObject = GetSideObject(ac.side)[ac.local];
            battleObject.GetComponent<UnitMotionControl>().ActionInit(ac);

            // ユニットのモーション待機処理終了待機
            yield return new WaitForSecondsSkipFunc(-1, () => battleObject.GetComponent<UnitMotionControl>().waiting);
            float wait_time = Time.realtimeSinceStartup - exec_time;

            Debug.Log("<color=#008844>＋防御各種待機終了<" + ac.index + ">(" + ac.local + ")--[待機時間：" + wait_time.ToString("0.00000") + "]</color>");

            Debug.Log("＋防御待機後の処理開始+[勢力" + ac.side + " 番号：" + ac.local + "] 行動種別:" + ac.active);
            Debug.Log("行動ユニットオブジェクト【防御<ID:" + ac.index + "> [combo:" + ac.combo + "]】：" + battleObject.name);

            // Only active level-0 defenders synchronise with the attacker's effects. Other
            // defenders wait ac.delay, show damage text when ac.main has entries, and show the
            // panel unless ac.off is set.
            if (ac.active && ac.hierarchy == 0)
            {
                Debug.Log("hierarchy=" + ac.hierarchy + " [maxParticle:" + ac.maxParticle + "]攻撃パーティクル作成終了待ち(防御)[nonAttackFx:" + nonAttackFx + "]/[attackFx:" + attackFx.Count + "]");
                // Waits while the number of attack effects differs from maxParticle, unless the
                // attack had no particle. With maxParticle 3 it waits until the third effect is
                // present.
                yield return new WaitForSecondsSkipFunc(-1, () => { return ac.maxParticle != attackFx.Count && !nonAttackFx; });
                Debug.Log(ac.hierarchy + "[" + ac.maxParticle + "]攻撃パーティクル作成完了(防御)：" + attackFx.Count);
                // パーティクル設定
                Debug.Log("パーティクル設定[" + ac.hierarchy + "]：" + ac.particle);
                if (!StringExtensions.IsEmpty(ac.particle))
                {
                    // パーティクルの取得
                    GameObject particle = AssetLoad.Load<GameObject>(ac.particle);
                    Debug.Log("Fx効果使用フラグ：" + nonAttackFx);

                    // 攻撃ヒットActionFx再生
                    if (!nonAttackFx && attackFx.Count > 0)
                    {
                        // With attack effects present, this waits while the effect at the hit
                        // index has not reported a hit, so hit must be below the list's count.
                        // Otherwise it waits hitDelay times hit, 0.5 seconds for hit 2.
                        yield return new WaitForSecondsSkipFunc(-1, () => !attackFx[ac.hit].GetComponent<ParticleSetter>().isHit);
                        Debug.Log("防御[" + ac.hit + "]ヒットしましたよ！" + attackFx[ac.hit].GetComponent<ParticleSetter>().isHit);
                    }
                    else
                    {
                        Debug.Log("攻撃パーティクル未設定時のヒット再生遅延:" + (hitDelay * ac.hit));
                        yield return new WaitForSeconds(hitDelay * ac.hit);
                    }
                    Debug.Log("再生遅延[" + ac.particle + "]：" + ac.delay);
                    yield return new WaitForSecondsRealtime(ac.delay);

                    ParticleSetter ps = particle.GetComponent<ParticleSetter>();

                    // Only the Aura, Hits and Misc labels show panel, damage text, voice and the
                    // hit particle. Other labels go straight to the shake delay.
                    switch (ps.lavel)
                    {
                        case ParticleSetter.Lavel.Aura:
                        case ParticleSetter.Lavel.Hits:
                        case ParticleSetter.Lavel.Misc:


                            if (viewPlate)
                            {
                                // 防御側(aura系専用処理)
                                Debug.Log("ヒット処理[ID:" + ac.index + "] [Panel:" + string.Join("/", ac.panels.ConvertAll<string>(delegate (string a) { return a; }).ToArray()) + "]");
                                // ac.off suppresses the panel even when plates are shown.
                                if (!ac.off)
                                {
                                    StartCoroutine(battleObject.GetComponent<UnitMotionControl>().Panel(ac));
                                }
                            }

                            // 防御側：稼働パネル処理
                            Debug.Log("防御側ダメージ表示：" + string.Join("/", ac.main.ConvertAll<string>(delegate (string a) { return a.ToString(); }).ToArray()));
                            battleObject.GetComponent<UnitMotionControl>().ViewDamage(ac, particlePlayer.GetDamagePrefabList(ac.side));
                            Debug.Log("防御音声再生：" + ac.voice);
                            if (!StringExtensions.IsEmpty(ac.voice) && _optoinData.battleOption.waitTime > 0)
                            {
                                yield return AssetLoad.AssetBundleMount("voiceaudio/" + ac.voice);
                                var voiceClip = AssetLoad.Load<AudioClip>("voiceaudio/" + ac.voice);
                                SoundManager5.Instance.PlayVoice(voiceClip, "voiceaudio/" + ac.voice, true, 0);
                                AssetLoad.AssetBundleUnMount("voiceaudio/" + ac.voice);
                            }
                            StartCoroutine(particlePlayer.Hit(ac, particle));
                            // Only the first defender after the flag was cleared plays the sound.
                            // Attack clears the flag once all actions have ended.
                            if (!calc.isPlaySoundDefender)
                            {
                                calc.isPlaySoundDefender = true;
                                Debug.Log("サウンド再生：" + ac.sound);
                                SoundManager5.Instance.PlaySound("", ac.sound);
                            }
                            // ステータス演出
                            if (ac.side == 0)
                            {
                                // Only player status panels get this hit effect.
                                statusCtrlPlayer[ac.local].PlayerStatusHitEffect(ac);
                            }
                            break;
                    }

                    // Waits the shake delay set on the defender particle before the life motion.
                    yield return new WaitForSeconds(ps.shakeDelay);
                }
                else
                {
                    // 攻撃ヒットActionFx再生
                    if (!nonAttackFx && attackFx.Count > 0)
                    {
                        yield return new WaitForSecondsSkipFunc(-1, () => !attackFx[ac.hit].GetComponent<ParticleSetter>().isHit);
                        Debug.Log("防御[" + ac.hit + "]ヒットしましたよ！" + attackFx[ac.hit].GetComponent<ParticleSetter>().isHit);
                    }
                    else
                    {
                        Debug.Log("攻撃パーティクル未設定時のヒット再生遅延:" + (hitDelay * ac.hit));
                        yield return new WaitForSeconds(hitDelay * ac.hit);
                    }
                    // Without a defender particle, the order is: hit timing, sound, voice,
                    // ac.delay, then panel and damage text.
                    if (!calc.isPlaySoundDefender)
                    {
                        calc.isPlaySoundDefender = true;
                        Debug.Log("サウンド再生：" + ac.sound);
                        SoundManager5.Instance.PlaySound("", ac.sound);
                    }
                    // パーティクル再生無し
                    Debug.Log("防御音声再生：" + ac.voice);
                    if (!StringExtensions.IsEmpty(ac.voice) && _optoinData.battleOption.waitTime > 0)
                    {
                        yield return AssetLoad.AssetBundleMount("voiceaudio/" + ac.voice);
                        var voiceClip = AssetLoad.Load<AudioClip>("voiceaudio/" + ac.voice);
                        SoundManager5.Instance.PlayVoice(voiceClip, "voiceaudio/" + ac.voice, true, 0);
                        AssetLoad.AssetBundleUnMount("voiceaudio/" + ac.voice);
                    }
                    Debug.Log("再生遅延[" + ac.active + "]：" + ac.delay);
                    yield return new WaitForSecondsRealtime(ac.delay);
                    if (viewPlate && !ac.off)
                    {
                        StartCoroutine(battleObject.GetComponent<UnitMotionControl>().Panel(ac));
                    }
                    battleObject.GetComponent<UnitMotionControl>().ViewDamage(ac, particlePlayer.GetDamagePrefabList(ac.side));
                }

                // Enemy defenders run a life motion unless ac.off is set. The gate here is ac.off,
                // whereas Attack gates on ac.active.
                if (ac.side == 1 && !ac.off)
                {
                    // 敵のモーション始動待機
                    Debug.Log("稼働パネル数：" + battleObject.GetComponent<UnitMotionControl>().paneler);
                    switch (ac.life)
                    {
                        case "Death":
                            // 死亡モーション処理
                            Debug.Log("死亡モーション");
                            yield return new WaitForSecondsSkipFunc(-1, () => battleObject.GetComponent<UnitMotionControl>().paneler > 0);
                            yield return StartCoroutine(battleObject.GetComponent<UnitMotionControl>().Dead());
                            break;
                        case "Resuscitation":
                            // 蘇生モーション
                            Debug.Log("蘇生モーション"); yield return new WaitForSecondsSkipFunc(-1, () => battleObject.GetComponent<UnitMotionControl>().paneler > 0);
                            yield return StartCoroutine(battleObject.GetComponent<UnitMotionControl>().Resuscitation());
                            battleObject.GetComponent<UnitMotionControl>().Normal();
                            break;
                        case "Recovery":
                        case "Revive":
                            // 再生モーション
                            Debug.Log("再生モーション");
                            yield return new WaitForSecondsSkipFunc(-1, () => battleObject.GetComponent<UnitMotionControl>().paneler > 0);
                            yield return StartCoroutine(battleObject.GetComponent<UnitMotionControl>().Recovery(camera, ac.life));
                            battleObject.GetComponent<UnitMotionControl>().Normal();
                            break;
                        default:
                            Debug.Log("通常待機モーション");
                            // 通常モーション処理
                            battleObject.GetComponent<UnitMotionControl>().Normal();
                            break;
                    }
                }
            }
            else
            {
                // パーティクル再生無し
                Debug.Log("再生遅延[" + ac.active + "]：" + ac.delay);
                yield return new WaitForSecondsRealtime(ac.delay);
                if (ac.main.Count > 0)
                {
                    Debug.Log("防御側ダメージ表示：" + string.Join("/", ac.main.ConvertAll<string>(delegate (string a) { return a.ToString(); }).ToArray()));
                    battleObject.GetComponent<UnitMotionControl>().ViewDamage(ac, particlePlayer.GetDamagePrefabList(ac.side));
                }
                if (viewPlate && !ac.off)
                {
                    StartCoroutine(battleObject.GetComponent<UnitMotionControl>().Panel(ac));
                }
            }

            isAction--;
            hierarchy[ac.hierarchy]--;
            exec_time = Time.realtimeSinceStartup - exec_time;
            Debug.Log("<color=green>＋[" + ac.hierarchy + "]防御側処理終了(" + ac.side + "." + ac.local + ")--[処理時間：" + exec_time.ToString("0.00000") + "]</color>");

            // Like Attack, this holds until all actions and the skill cut-in have ended, but it
            // leaves the defender sound flag as it is.
            yield return new WaitForSecondsSkipFunc(-1, () => isAction > 0);
            yield return new WaitForSecondsSkipFunc(-1, () => skillCutinCtrl.isShow);
            Debug.Log("＋＋＋ 防御側行動処理完全終了 ＋＋＋");
        }

        /// <summary>
        /// SpecialGauge
        /// </summary>
        /// <returns></returns>
        public IEnumerator SpecialGaugeUpdate(SpecialCode sc)
        {
            // Waits on running actions with 1 as the first argument instead of the -1 used
            // elsewhere. It then applies the cue's values to that side's gauge only when the cue
            // carried any.
            yield return new WaitForSecondsSkipFunc(1, () => isAction > 0);
            if (sc.sp.Count > 0)
            {
                Debug.Log("防御側SPゲージ変動：" + string.Join("/", sc.sp.ConvertAll<string>(delegate (float a) { return a.ToString(); }).ToArray()));
                spGauges[sc.side].SetValues(sc.sp, sc.side);
            }
        }
        /// <summary>
        /// Returns every enemy that exists and is not dead to the normal pose.
        /// calc.BTL_Enemy.division entries are matched to enemy slots by index, so the slot list
        /// must be at least as long.
        /// </summary>
        public void EnemySpriteUpdate()
        {
            for (var i = 0; i < calc.BTL_Enemy.division.Count; i++)
            {
                if (CoreExtensions.IsNull(calc.BTL_Enemy.division[i])) { continue; }
                if (calc.BTL_Enemy.division[i].DEATH) { continue; }
                GameObject character = GetSideObject(1)[i];
                Debug.Log("通常待機モーション");
                character.GetComponent<UnitMotionControl>().Normal();
            }
        }
        /// <summary>
        /// Status panel update timed against the current attack. It waits for the chain cut-in and
        /// for lower hierarchy levels like Attack, but raises no counter. A disabled cue does
        /// nothing, and an only cue forces nonAttackFx so timing falls back to hitDelay.
        /// </summary>
        private IEnumerator UpdateStatus(StatusCode c)
        {
            Debug.Log("<color=blue>--ステータス更新[" + c.num + "/" + c.enable + "/" + nonAttackFx + "]--</color>");
            // ステータス演出
            if (!c.enable) { yield break; }

            if (c.only) { nonAttackFx = true; }

            // カットイン演出終了
            yield return new WaitForSecondsSkipFunc(-1, () => assaultChainCtrl.isShow);

            Debug.Log("【ステータス】ヒエラルキー処理待機[" + c.hierarchy + "]：" + string.Join("/",
            hierarchy.ConvertAll<string>(delegate (int a) { return a.ToString(); }).ToArray()));
            switch (c.hierarchy)
            {
                case 1:
                    // 攻撃ヒエラルキーは防御ヒエラルキーよりも前になるまで待機
                    yield return new WaitForSecondsSkipFunc(-1, () => hierarchy[0] > 0);
                    break;
                case 2:
                    // 攻撃ヒエラルキーは防御ヒエラルキーよりも前になるまで待機
                    yield return new WaitForSecondsSkipFunc(-1, () => hierarchy[0] > 0 || hierarchy[1] > 0);
                    break;
                case 3:
                    // 攻撃ヒエラルキーは防御ヒエラルキーよりも前になるまで待機
                    yield return new WaitForSecondsSkipFunc(-1, () => hierarchy[0] > 0 || hierarchy[1] > 0 || hierarchy[2] > 0);
                    break;
            }
            Debug.Log("【ステータス】ヒエラルキー処理待機終了[" + c.hierarchy + "]：" + string.Join("/",
            hierarchy.ConvertAll<string>(delegate (int a) { return a.ToString(); }).ToArray()));

            // Waits while the attack effect count differs from maxParticle.
            if (!nonAttackFx)
            {
                Debug.Log("[" + c.maxParticle + "]攻撃パーティクル作成終了待ち(ステータス)：" + attackFx.Count);
                yield return new WaitForSecondsSkipFunc(-1, () => { return c.maxParticle != attackFx.Count; });
            }

            if (!nonAttackFx && c.maxParticle > 0)
            {
                // 攻撃ヒットActionFx再生
                yield return new WaitForSecondsSkipFunc(-1, () => !attackFx[c.hit].GetComponent<ParticleSetter>().isHit);
                Debug.Log("ステータス[" + c.hit + "]ヒットしましたよ！" + attackFx[c.hit].GetComponent<ParticleSetter>().isHit);
            }
            else
            {
                // A maxParticle of 0 also takes this timed branch, so attackFx is not indexed
                // then; hit 2 waits 0.5 seconds.
                yield return new WaitForSeconds(hitDelay * c.hit);
            }

            // Side 0 updates the player panel at once. Enemies can first move the target mark and
            // then wait an extra hitDelay per combo step, so combo 2 adds 0.5 seconds.
            switch (c.side)
            {
                case 0:
                    StartCoroutine(statusCtrlPlayer[c.num].UpdateStatus(c)); break;
                default:
                    if (c.target)
                    {
                        statusGroupCtrlEnemy.target = c.num;
                        statusGroupCtrlEnemy.SetTargetMark();
                        Debug.Log("ターゲット表示：" + c.num);
                    }
                    yield return new WaitForSeconds(hitDelay * c.combo);
                    StartCoroutine(statusCtrlEnemy[c.num].UpdateStatus(c));
                    break;
            }

            Debug.Log("<color=blue>--ステータス更新終了[" + c.num + "]--</color>");

            // Waits while actions are still running, so this coroutine ends together with the
            // batch.
            yield return new WaitForSecondsSkipFunc(-1, () => isAction > 0);
            Debug.Log("＋＋＋ ステータス処理完全終了 ＋＋＋");
        }

        /// <summary>
        /// Creates or hides the status panel for one slot. The division is looked up before the
        /// enable check, so the slot index must be valid in battleParty even for disabled slots.
        /// Disabling a player slot also hides its unit sprite, while enemy sprites are left to
        /// MakeSprite.
        /// </summary>
        private IEnumerator MakeStatus(StatusCode c)
        {
            Debug.Log("ステータス作成[S:" + c.side + " No." + c.num + "　En." + c.enable + "  tar." + c.target + "]");
            DataSet.DivisionData division = battleCalc.battleParty[c.side].division[c.num];
            switch (c.side)
            {
                case 0:
                    if (!c.enable)
                    {
                        statusCtrlPlayer[c.num].GetTipParent.gameObject.SetActive(false);
                        statusCtrlPlayer[c.num].gameObject.SetActive(false);
                        unitSpritePlayer[c.num].gameObject.SetActive(false);
                        yield break;
                    }
                    statusCtrlPlayer[c.num].GetTipParent.gameObject.SetActive(true);
                    statusCtrlPlayer[c.num].gameObject.SetActive(true);

                    unitSpritePlayer[c.num].gameObject.SetActive(true);

                    StartCoroutine(statusCtrlPlayer[c.num].MakeStatus(c, division));
                    break;
                default:
                    if (!c.enable)
                    {
                        statusCtrlEnemy[c.num].GetTipParent.gameObject.SetActive(false);
                        statusCtrlEnemy[c.num].gameObject.SetActive(false);
                        yield break;
                    }
                    statusCtrlEnemy[c.num].GetTipParent.gameObject.SetActive(true);
                    statusCtrlEnemy[c.num].gameObject.SetActive(true);
                    StartCoroutine(statusCtrlEnemy[c.num].MakeStatus(c, division));
                    // Sets the enemy group's current target, which the parameterless
                    // ShowSpriteEnemyTarget uses.
                    if (c.target)
                    {
                        statusGroupCtrlEnemy.target = c.num;
                        statusGroupCtrlEnemy.SetTargetMark();
                        Debug.Log("ターゲット表示：" + c.num);
                    }
                    break;
            }
            Debug.Log("ステータス作成終了");
        }
        /// <summary>
        /// Resets totals only on slots that are currently active, so hidden slots keep theirs.
        /// </summary>
        public void InitTotal()
        {
            for (var i = 0; i < unitSpritePlayer.Count; i++) { if (unitSpritePlayer[i].activeSelf) { unitSpritePlayer[i].GetComponent<UnitMotionControl>().InitTotal(); } }
            for (var i = 0; i < unitSpriteEnemy.Count; i++) { if (unitSpriteEnemy[i].activeSelf) { unitSpriteEnemy[i].GetComponent<UnitMotionControl>().InitTotal(); } }
        }
        /// <summary>
        /// Waits for running actions, then pushes the script canvas as a modal only if it is not
        /// already showing. It plays the lines to the end and then pushes the wait canvas again.
        /// </summary>
        public IEnumerator BattleScript(ScriptCode _sc)
        {
            yield return new WaitForSecondsSkipFunc(-1, () => isAction > 0);
            Debug.Log("戦闘会話(.IsShow:" + battleScript.GetComponent<ScriptControl>().IsShow + "):" + _sc.lines);
            if (!battleScript.GetComponent<ScriptControl>().IsShow)
            {
                Debug.Log("＋＋モーダル化[" + battleScript.name + "]＋＋＋");
                CoreModalControl.Instance.ActiveModal(battleScript);
            }
            yield return StartCoroutine(battleScript.GetComponent<ScriptControl>().ViewScript(_sc));
            Debug.Log("＋＋モーダル化[" + waitCanvas.name + "]＋＋＋");
            CoreModalControl.Instance.ActiveModal(waitCanvas);
        }
        /// <summary>
        /// Restores one modal level, then hides the script panel.
        /// </summary>
        public IEnumerator BattleScriptEnd()
        {
            CoreModalControl.Instance.RestorModal();
            Debug.Log("<b>IsShow=</b>" + battleScript.GetComponent<ScriptControl>().IsShow);
            battleScript.GetComponent<ScriptControl>().HideScript();
            Debug.Log("戦闘会話終了");
            yield break;
        }

        /// <summary>
        /// Dispatches one cue by its first element. Each payload is decoded into a fresh code
        /// object, except result, which reuses resultCode. Unknown names, field and standbyUpdata
        /// do nothing.
        /// </summary>
        public override void OnExecCue(string[] tag)
        {
            Debug.Log(tag[0] + ".タグ処理：tag[" + string.Join("/", tag) + "]");
            switch (tag[0])
            {
                case "open":
                    StartCoroutineSynchronized(ShowMotion(registerCode));
                    break;
                case "close":
                    StartCoroutineSynchronized(CloseMotion());
                    break;
                case "register":
                    registerCode = new RegisterCode();
                    registerCode.Decode(tag);
                    StartCoroutineSynchronized(BattleInit(registerCode));
                    Debug.Log("<b>[" + tag[0] + "]戦場作成</b>");
                    break;
                case "sprite":
                    SpriteCode sp_code = new SpriteCode();
                    sp_code.Decode(tag);
                    StartCoroutineSynchronized(MakeSprite(sp_code));
                    Debug.Log("<b>[" + tag[0] + "]敵ユニットスプライト作成</b>");
                    break;
                case "field":
                    break;
                case "status":
                    StatusCode st_code = new StatusCode();
                    st_code.Decode(tag);
                    if (st_code.pattern == "Create") { StartCoroutineSynchronized(MakeStatus(st_code)); }
                    if (st_code.pattern == "Update") { StartCoroutineSynchronized(UpdateStatus(st_code)); }
                    Debug.Log("<b>[" + tag[0] + "]ステータスの作成と更新</b>");
                    break;
                case "assault":
                    AssaultCutinCode ab_code = new AssaultCutinCode();
                    ab_code.Decode(tag);
                    StartCoroutineSynchronized(Cutin(ab_code));
                    Debug.Log("<b>[" + tag[0] + "]カットイン</b>");
                    break;
                case "SpecialGauge":
                    SpecialCode sc_code = new SpecialCode();
                    sc_code.Decode(tag);
                    StartCoroutineSynchronized(SpecialGaugeUpdate(sc_code));
                    Debug.Log("<b>[" + tag[0] + "]奥義ゲージ</b>");
                    break;
                case "action":
                    ActionCode a_code = new ActionCode();
                    a_code.Decode(tag);
                    // Action starts its own coroutine, so this branch calls it directly.
                    Action(a_code);
                    Debug.Log("<b>[" + tag[0] + "]行動</b>");
                    break;
                case "roundEndAttack":
                    Debug.Log("<b>[" + tag[0] + "]継続用初期化</b>");
                    // Marks dot playback as running; OnPassiveWaitModal clears this flag.
                    ctrl.isPlayDot = true;
                    particlePlayer.SetSimpleAttack();
                    break;
                case "modal":
                    OnActiveWaitModal();
                    break;
                case "restore":
                    StartCoroutineSynchronized(OnPassiveWaitModal()); //ウエイト状態に一旦戻す
                    break;
                case "lastAttack":
                    StartCoroutineSynchronized(RoundBattlingEnd());
                    break;
                case "nextRound":
                    StartCoroutineSynchronized(NextRound());
                    break;
                case "VsResult":
                    // The result value is parsed from the second element, and parsing throws if it
                    // is not an integer.
                    StartCoroutineSynchronized(ShowResultPlate(int.Parse(tag[1])));
                    break;
                case "result":
                    resultCode.Decode(tag);
                    StartCoroutineSynchronized(ShowResult());
                    Debug.Log("<b>[" + tag[0] + "]戦闘結果表示</b>");
                    break;
                case "script":
                    ScriptCode _sc = new ScriptCode();
                    _sc.Decode(tag);
                    StartCoroutineSynchronized(BattleScript(_sc));
                    break;
                case "scriptEnd":
                    StartCoroutineSynchronized(BattleScriptEnd());
                    break;
                case "blackin":
                    StartCoroutineSynchronized(BlackIn());
                    break;
                case "blackout":
                    StartCoroutineSynchronized(BlackOut());
                    break;
                case "standbyUpdata":
                    break;
            }
        }
        public override void SetInitialize(object obj)
        {
        }
        public override void DrawUpdate()
        {
        }

        private IEnumerator test()
        {
            WaitForSecondsSkipEvent waitForSecondsSkipEvent = null;
            yield return new WaitForSecondsSkipFunc(-1f, () => true);
            waitForSecondsSkipEvent.OnSkip();
            yield return new WaitForSecondsSkipEvent(-1f, ref waitForSecondsSkipEvent);
        }

        /// <summary>
        /// 戦闘状態作成
        /// </summary>
        /// <returns></returns>
        private IEnumerator BattleInit(RegisterCode code)
        {
            // Builds the stage for a register cue. The order matters: background, camera pitch and
            // music come first, then the asset bundles. isReadEnemy is raised once the enemy
            // bundles are mounted, and isCreateStage only at the very end, after the fade and
            // gauge setup. MakeSprite waits on both flags.
            IsShow = true;
            if (backDisplay)
            {
                Debug.Log("背景3D");
                is3D = true;
                backImage.SetActive(false);
                backCollier.SetActive(false);
                // 背景書き換え
                ctrl.grandScene = code.scene;
                // After the stage scene loads, a point of -1 picks one of four stage positions at
                // random. Integer Random.Range excludes 4, so the result is 0 to 3. This object is
                // then moved to that position.
                Debug.Log("背景シーン：" + code.scene + " 位置ポイント：" + code.point);
                // 3D背景作成
                yield return StartCoroutine(stageLoader.LoadStageScene(code.scene));

                // ポイント選定
                int point = code.point != -1 ? code.point : Random.Range(0, 4);

                // 位置座標決定
                gameObject.transform.SetPositionAndRotation(stageLoader.positions[point].position,
                                                                    stageLoader.positions[point].rotation);
            }
            else
            {
                Debug.Log("背景2D");
                is3D = false;
                mainCamera.GetComponent<Beautify>().enabled = false;
                backImage.SetActive(true);
                backCollier.SetActive(true);

                // ポイント選定
                int point = 0;
                // The 2D background has only variants 0 and 3. Point 3 keeps 3, and every other
                // value, including -1, uses 0.
                switch (code.point)
                {
                    case -1: break;
                    case 3: point = 3; break;
                    default: break;
                }

                // シーン初期化条件情報読込：スプライトの状態で保存されたままの状態
                yield return AssetLoad.AssetBundleMount("battleback/" + string.Format("{0}-0{1}", code.scene.ToLower(), point));
                // With a scene of Field and point 3, the bundle is battleback/field-03 and the
                // sprite key is battleback/field-03:field-03.
                Sprite spr = AssetLoad.Load<Sprite>("battleback/" + string.Format("{0}-0{1}:{0}-0{1}", code.scene.ToLower(), point));
                Debug.Log("スプライトロード：" + spr);
                backImage.GetComponent<SpriteRenderer>().sprite = spr;

                // 背景画像解除
                Debug.Log("画像解除");
                // Once the sprite is assigned, every mounted bundle whose name contains battleback
                // is released.
                AssetLoad.AssetBundleUnMountContains("battleback");
            }

            // カメラ位置初期化
            DefaultCameraControlX(code.camera);
            yield return AssetLoad.AssetBundleMount("musicaudio/" + code.music);
            CoreSystem.SoundManager.SoundManager5.Instance.PlayBgm("musicaudio/"+code.music);

            //カードチップセットマウント 
            yield return AssetLoad.AssetBundleMount("cards/card_chipset");

            // コマンド・カットイン事前ロードマウント
            for (int i = 0; i < calc.battleParty[0].division.Count; i++)
            {
                if (CoreExtensions.IsNull(calc.battleParty[0].division[i])) { continue; }

                var dd = calc.battleParty[0].division[i];
                // For each player division, command and cut-in bundles named after the first
                // unit's image are mounted. Empty division slots are skipped.
                yield return AssetLoad.AssetBundleMount("commands/com_" + dd.units[0].unitDatas.image);
                yield return AssetLoad.AssetBundleMount("battlecutin/bc_" + dd.units[0].unitDatas.image);
            }

            // 敵座標カットイン事前ロード
            for (int i = 0; i < calc.battleParty[1].division.Count; i++)
            {
                if (CoreExtensions.IsNull(calc.battleParty[1].division[i])) { continue; }

                var dd = calc.battleParty[1].division[i];
                Debug.Log("dd[" + i + "]=" + CoreExtensions.IsNull(dd));
                // Enemy images are only collected here, one entry per distinct image. Mounting
                // happens after the sound bundles.
                if (enemyCache.FindIndex(delegate (string a) { return a == dd.units[0].unitDatas.image; }) == -1)
                {
                    enemyCache.Add(dd.units[0].unitDatas.image);
                }

            }


            // スキルエフェクト事前読込
            for (int i = 0; i < calc.battleParty.Count; i++)
            {
                // Walks every active skill of every division on both sides and records its effect
                // names fx1, fx2, fx3 and sound names sound1, sound2, sound3, skipping empty names
                // and names already listed. The fx1, fx2, sound1 and sound2 entries are read at
                // indexes 0 and 1, so each must hold at least two entries.
                for (int j = 0; j < calc.battleParty[i].division.Count; j++)
                {
                    if (CoreExtensions.IsNull(calc.battleParty[i].division[j])) { continue; }

                    DataSet.DivisionData division = calc.battleParty[i].division[j];
                    List<int> index = FunctionDataSet.Instance.divisionDataF.GetActiveSkillIndex(division, out List<int> panels);
                    for (int k = 0; k < index.Count; k++)
                    {
                        // 技IDの取得
                        DataSet.ActiveSkillData active = userdata.activeSkill.skills[index[k]];
                        Debug.Log("スキル名【" + active.datas.name + "】");
                        // 攻撃エネミーパーティクル,自信パーティクル設定 
                        if (!StringExtensions.IsEmpty(active.datas.fx1[0]) &&
                             particleCache.FindIndex(delegate (string a) { return a == active.datas.fx1[0]; }) == -1)
                        {
                            particleCache.Add(active.datas.fx1[0]);
                            Debug.Log("　fx1[0] particleCache.Add:" + active.datas.fx1[0]);
                        }
                        if (!StringExtensions.IsEmpty(active.datas.sound1[0]) &&
                             soundCache.FindIndex(delegate (string a) { return a == active.datas.sound1[0]; }) == -1)
                        {
                            soundCache.Add(active.datas.sound1[0]);
                            Debug.Log("　sound1[0] soundCache.Add:" + active.datas.sound1[0]);
                        }

                        // 攻撃パーティクル,自信パーティクル設定
                        if (!StringExtensions.IsEmpty(active.datas.fx1[1]) &&
                             particleCache.FindIndex(delegate (string a) { return a == active.datas.fx1[1]; }) == -1)
                        {
                            particleCache.Add(active.datas.fx1[1]);
                            Debug.Log("　fx1[1] particleCache.Add:" + active.datas.fx1[1]);
                        }
                        if (!StringExtensions.IsEmpty(active.datas.sound1[1]) &&
                             soundCache.FindIndex(delegate (string a) { return a == active.datas.sound1[1]; }) == -1)
                        {
                            soundCache.Add(active.datas.sound1[1]);
                            Debug.Log("　sound1[1] soundCache.Add:" + active.datas.sound1[1]);
                        }

                        // 攻撃パーティクル,自信パーティクル設定
                        if (!StringExtensions.IsEmpty(active.datas.fx2[0]) &&
                             particleCache.FindIndex(delegate (string a) { return a == active.datas.fx2[0]; }) == -1)
                        {
                            particleCache.Add(active.datas.fx2[0]);
                            Debug.Log("　fx2[0] particleCache.Add:" + active.datas.fx2[0]);
                        }
                        if (!StringExtensions.IsEmpty(active.datas.sound2[0]) &&
                             soundCache.FindIndex(delegate (string a) { return a == active.datas.sound2[0]; }) == -1)
                        {
                            soundCache.Add(active.datas.sound2[0]);
                            Debug.Log("　sound2[0] soundCache.Add:" + active.datas.sound2[0]);
                        }

                        // 攻撃パーティクル,自信パーティクル設定
                        if (!StringExtensions.IsEmpty(active.datas.fx2[1]) &&
                             particleCache.FindIndex(delegate (string a) { return a == active.datas.fx2[1]; }) == -1)
                        {
                            particleCache.Add(active.datas.fx2[1]);
                            Debug.Log("　fx2[1] particleCache.Add:" + active.datas.fx2[1]);
                        }
                        if (!StringExtensions.IsEmpty(active.datas.sound2[1]) &&
                             soundCache.FindIndex(delegate (string a) { return a == active.datas.sound2[1]; }) == -1)
                        {
                            soundCache.Add(active.datas.sound2[1]);
                            Debug.Log("　sound2[1] soundCache.Add:" + active.datas.sound2[1]);
                        }

                        // 攻撃パーティクル,自信パーティクル設定
                        if (!StringExtensions.IsEmpty(active.datas.fx3) &&
                             particleCache.FindIndex(delegate (string a) { return a == active.datas.fx3; }) == -1)
                        {
                            particleCache.Add(active.datas.fx3);
                            Debug.Log("　fx3 particleCache.Add:" + active.datas.fx3);
                        }
                        if (!StringExtensions.IsEmpty(active.datas.sound3) &&
                             soundCache.FindIndex(delegate (string a) { return a == active.datas.sound3; }) == -1)
                        {
                            soundCache.Add(active.datas.sound3);
                            Debug.Log("　sound3 soundCache.Add:" + active.datas.sound3);
                        }
                    }
                }
            }

            // Adds the active skills of items whose flags equal 2, found by the item's active id.
            // Items whose id matches no skill are skipped.
            for (int i = 0; i < DataSet.LDDataSetBase<DataSet.LDItemDataSet, DataSet.ItemDataSet>.Instance.Count; i++)
            {
                if (DataSet.LDDataSetBase<DataSet.LDItemDataSet, DataSet.ItemDataSet>.Instance[i].flags != 2) { continue; }
                DataSet.ActiveSkillDataSet asd = DataSet.LDDataSetBase<DataSet.LDActiveSkillDataSet, DataSet.ActiveSkillDataSet>.Instance.Find(a =>
                                                 a.id == DataSet.LDDataSetBase<DataSet.LDItemDataSet, DataSet.ItemDataSet>.Instance[i].active.id);
                if (CoreExtensions.IsNull(asd)) { continue; }
                if (!StringExtensions.IsEmpty(asd.fx1[0]) &&
                     particleCache.FindIndex(delegate (string a) { return a == asd.fx1[0]; }) == -1)
                {
                    particleCache.Add(asd.fx1[0]);
                    Debug.Log("　fx1[0] particleCache.Add:" + asd.fx1[0]);
                }
                if (!StringExtensions.IsEmpty(asd.sound1[0]) &&
                     soundCache.FindIndex(delegate (string a) { return a == asd.sound1[0]; }) == -1)
                {
                    soundCache.Add(asd.sound1[0]);
                    Debug.Log("　sound1[0] soundCache.Add:" + asd.sound1[0]);
                }

                // 攻撃パーティクル,自信パーティクル設定
                if (!StringExtensions.IsEmpty(asd.fx1[1]) &&
                     particleCache.FindIndex(delegate (string a) { return a == asd.fx1[1]; }) == -1)
                {
                    particleCache.Add(asd.fx1[1]);
                    Debug.Log("　fx1[1] particleCache.Add:" + asd.fx1[1]);
                }
                if (!StringExtensions.IsEmpty(asd.sound1[1]) &&
                     soundCache.FindIndex(delegate (string a) { return a == asd.sound1[1]; }) == -1)
                {
                    soundCache.Add(asd.sound1[1]);
                    Debug.Log("　sound1[1] soundCache.Add:" + asd.sound1[1]);
                }

                // 攻撃パーティクル,自信パーティクル設定
                if (!StringExtensions.IsEmpty(asd.fx2[0]) &&
                     particleCache.FindIndex(delegate (string a) { return a == asd.fx2[0]; }) == -1)
                {
                    particleCache.Add(asd.fx2[0]);
                    Debug.Log("　fx2[0] particleCache.Add:" + asd.fx2[0]);
                }
                if (!StringExtensions.IsEmpty(asd.sound2[0]) &&
                     soundCache.FindIndex(delegate (string a) { return a == asd.sound2[0]; }) == -1)
                {
                    soundCache.Add(asd.sound2[0]);
                    Debug.Log("　sound2[0] soundCache.Add:" + asd.sound2[0]);
                }

                // 攻撃パーティクル,自信パーティクル設定
                if (!StringExtensions.IsEmpty(asd.fx2[1]) &&
                     particleCache.FindIndex(delegate (string a) { return a == asd.fx2[1]; }) == -1)
                {
                    particleCache.Add(asd.fx2[1]);
                    Debug.Log("　fx2[1] particleCache.Add:" + asd.fx2[1]);
                }
                if (!StringExtensions.IsEmpty(asd.sound2[1]) &&
                     soundCache.FindIndex(delegate (string a) { return a == asd.sound2[1]; }) == -1)
                {
                    soundCache.Add(asd.sound2[1]);
                    Debug.Log("　sound2[1] soundCache.Add:" + asd.sound2[1]);
                }

                // 攻撃パーティクル,自信パーティクル設定
                if (!StringExtensions.IsEmpty(asd.fx3) &&
                     particleCache.FindIndex(delegate (string a) { return a == asd.fx3; }) == -1)
                {
                    particleCache.Add(asd.fx3);
                    Debug.Log("　fx3 particleCache.Add:" + asd.fx3);
                }
                if (!StringExtensions.IsEmpty(asd.sound3) &&
                     soundCache.FindIndex(delegate (string a) { return a == asd.sound3; }) == -1)
                {
                    soundCache.Add(asd.sound3);
                    Debug.Log("　sound3 soundCache.Add:" + asd.sound3);
                }
            }

            // Particles come from this single fx bundle, while each collected sound gets its own
            // effectaudio bundle below.
            yield return AssetLoad.AssetBundleMount("fx");
            Debug.Log("アクティブスキル効果パーティクルマウント：");

            // スキルサウンド読込
            for (int i = 0; i < soundCache.Count; i++)
            {
                yield return AssetLoad.AssetBundleMount("effectaudio/" + soundCache[i]);
                Debug.Log("アクティブスキル効果音マウント：" + soundCache[i]);
            }

            // 敵ユニットマウント
            for (int i = 0; i < enemyCache.Count; i++)
            {
                yield return AssetLoad.AssetBundleMount(string.Format("enemys/bm_{0}:bm_{0}", enemyCache[i]));
                yield return AssetLoad.AssetBundleMount("battlecutin/bc_" + enemyCache[i]);
                Debug.Log("ユニット画像マウント：" + enemyCache[i]);
            }
            // Releases MakeSprite's first wait, because enemy images can now be loaded.
            isReadEnemy = true;

            // その他サウンド関係
            for (int i = 0; i < DataSetDef.STR_BATTLE_SOUNDS.Count; i++)
            { 
                yield return AssetLoad.AssetBundleMount("effectaudio/" + DataSetDef.STR_BATTLE_SOUNDS[i]);
            }

            yield return AssetLoad.AssetBundleMount("effectaudio/TMA1_click9in2");

            // コメントに使う効果音
            yield return AssetLoad.AssetBundleMount("effectaudio/TMA1_click9h");
            yield return AssetLoad.AssetBundleMount("effectaudio/TN11");
            yield return AssetLoad.AssetBundleMount("effectaudio/TMA1_click94a");
            yield return AssetLoad.AssetBundleMount("effectaudio/TN08");
            yield return AssetLoad.AssetBundleMount("effectaudio/TMA1_se16");
            yield return AssetLoad.AssetBundleMount("effectaudio/TN03s");
            yield return AssetLoad.AssetBundleMount("effectaudio/TN06");
            yield return AssetLoad.AssetBundleMount("effectaudio/ads14_sword_parry_04");
            yield return AssetLoad.AssetBundleMount("effectaudio/ads16_beatdown_01");
            yield return AssetLoad.AssetBundleMount("effectaudio/ads02_human_run_02");
            yield return AssetLoad.AssetBundleMount("effectaudio/ads02_human_runs_02");
            yield return AssetLoad.AssetBundleMount("effectaudio/ads13_knife_slash_01");
            yield return AssetLoad.AssetBundleMount("effectaudio/SE0895_general_04");
            yield return AssetLoad.AssetBundleMount("effectaudio/ads02_human_dash_01");
            yield return AssetLoad.AssetBundleMount("effectaudio/ads19_magic_explosion_01");
            yield return AssetLoad.AssetBundleMount("effectaudio/ads20_magic_holy_01");
            yield return AssetLoad.AssetBundleMount("effectaudio/bts30__thunder_spell_impact_01");

            // These three clips come from bundles mounted just above. They are handed to the UI
            // handler along with the saved round count.
            AudioClip[] clips = {AssetLoad.Load<AudioClip>("effectaudio/TMA1_click9in2"),
                                 AssetLoad.Load<AudioClip>("effectaudio/TN11"),
                                 AssetLoad.Load<AudioClip>("effectaudio/TN08")};

            uiHandler.SetSoundClip(clips);
            uiHandler.SetRoundCount(gamedata.battleData.round);

            // 「MAKE」表示が長いため多少の遅延
            yield return fadePanel.GetComponent<Image>().DOFade(0f, 1f * xWait).WaitForCompletion();
            // After the start panel has faded over xWait seconds, the register voice plays only
            // when the wait time is above zero.
            if (!StringExtensions.IsEmpty(code.voice) && _optoinData.battleOption.waitTime > 0)
            {
                yield return AssetLoad.AssetBundleMount("voiceaudio/" + code.voice);
                var voiceClip = AssetLoad.Load<AudioClip>("voiceaudio/" + code.voice);
                AssetLoad.AssetBundleUnMount("voiceaudio/" + code.voice);
                SoundManager5.Instance.PlayVoice(voiceClip, code.voice, true, 0);
                AssetLoad.AssetBundleUnMount("voiceaudio/" + code.voice);
            }

            // 各ゲージの初期値登録
            if (code.gaugeP.Count > 0) { spGauges[0].SetValues(code.gaugeP, 0); }
            // Initial gauge values are applied only for a side whose list in the register cue is
            // not empty.
            if (code.gaugeE.Count > 0) { spGauges[1].SetValues(code.gaugeE, 1); }

            // カメラ位置設定
            CameraControlZ(code.camera);
            // With the camera's Z set for the chosen index, the panel is hidden and the stage is
            // marked ready, which lets MakeSprite spawn the enemies.
            fadePanel.SetActive(false);
            isCreateStage = true;

            Debug.Log("＋＋戦闘表示準備完了＋＋");


        }
        /// <summary>
        /// ラウンド移動演出
        /// </summary>
        private IEnumerator NextRound()
        {
            // Only logs the round battle flag and ends.
            Debug.Log("<color=#FF4444>--ラウンド継続処理-実行-(" + ctrl.isRoundBattle + ")--</color>");
            yield break;
        }
        /// <summary>
        /// Completes every running DOTween tween at once, without resetting isMove the way
        /// ClickSkip does.
        /// </summary>
        private IEnumerator AllComplete()
        {
            Debug.Log("全Tween演出終了");
            DOTween.CompleteAll();
            yield break;
        }
    }
}
