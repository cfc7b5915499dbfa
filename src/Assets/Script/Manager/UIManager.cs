/*
 * Drives the game's pop-up UI: one persistent component builds every panel from prefabs, hides
 * them, then switches between them through a GDGeek state machine whose state and event names are
 * the ToString text of the Panel and NoticeType enums. Callers post a name through ShowUi,
 * ShowNotice or ShowEmailContent; the leaving state's onOver closes its panel, mostly with a
 * shrinking iTween whose PlayComplete callback deactivates it and clears the touch lock, and the
 * entering state's onStart shows its own. OnPreloadingResources must run before any panel state is
 * entered, and fields carry the notice argument, email ID and reward amount into those states.
 */
using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.View;
using GDGeek;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Lives on the DontDestroyOnLoad object made by GetInstance, so the panels parented under it
    /// survive scene loads; the same GameObject is the target of every closing animation's
    /// PlayComplete message.
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        #region UI枚举

        /// <summary>
        /// Each value's ToString text doubles as a state name and an event name in _fsm, so these
        /// names must stay distinct from every Panel name; renaming one changes registration and
        /// posting together because both sides call ToString.
        /// </summary>
        public enum NoticeType
        {
            ExitGameNotice = 0,                 // 退出游戏提示
            ExitPlayNotice = 1,                 // 退出关卡提示
            BuyClothesNotice = 2,               // 购买装备提示
            ReconnectNotice = 3,                // 断线重连提示
        }

        /// <summary>
        /// Like NoticeType, each member's name serves as a state and event name in _fsm and is also
        /// stored in CurPanel. The four notice dialogs run under the NoticeType names, while
        /// ExitPlayScene is the value CurPanel holds during the exit-level dialog.
        /// </summary>
        public enum Panel
        {
            Begin = 0,                  // 开始界面
            PlayPanel,                  // 游玩界面
            ProfilePanel,               // 个人信息
            DailyBounsPanel,            // 每日奖励
            DailyBounsSettlement,       // 每日奖励结算
            LevelUpSettlement,          // 等级提升奖励结算
            UnlockPanel,                // 解锁
            ShopPanel,                  // 商店
            RankingPanel,               // 排行榜
            AchievementPanel,           // 成就
            SettingPanel,               // 设置
            ManualPanel,                // 手动模式
            ExitGame,                   // 退出游戏确认框
            ExitPlayScene,              // 退出关卡确认框
            SuperDrawPanel,             // 超级大转盘
            HeadPanel,                  // 头像选择框
            ActivityPanel,              // 活动
            BuyConfirm,                 // 购买装备
            Reconnect,                  // 重连框
            CdkeyPanel,                 // 领取码输入框
            TimeSettlement,             // 限时任务结算
            EmailPanel,                 // 邮件
            EmailContent,               // 邮件内容
            /// <summary>
            /// End's state only records End in CurPanel and registers no events.
            /// </summary>
            End,
        }

        #endregion

        #region 变量

        // UI管理器单例
        public static UIManager _instance;

        // 通知参数
        private object _noticeParameter;

        // 个人信息界面
        private GameObject _profilePanel;

        // 每日奖励信息
        private GameObject _dailyBounsPanel;

        // 每日奖励结算
        private GameObject _dailyBounsSettlement;

        // 等级提升奖励结算
        private GameObject _levelUpSettlement;

        // 解锁界面
        private GameObject _unlockPanel;

        // 商店界面
        private GameObject _shopPanel;

        // 排行榜界面
        private GameObject _rankingPanel;

        // 成就界面
        private GameObject _achievementPanel;

        // 手动模式界面
        private GameObject _manualPanel;

        // 设置界面
        private GameObject _settingPanel;

        // 通知界面
        private GameObject _noticePanel;

        // 超级大转盘
        private GameObject _superDrawPanel;

        // 头像选择框
        private GameObject _headPanel;

        // 活动
        private GameObject _activityPanel;

        // 领取码输入框
        private GameObject _cdkeyPanel;

        // 限时任务结算
        private GameObject _timeSettlement;

        // 邮箱界面
        private GameObject _emailPanel;

        // 邮件内容
        private GameObject _emailContent;

        // UI层级管理器
        private GDGeek.FSM _fsm = new GDGeek.FSM();

        // 飘字
        public HUDText HudTips;

        // 用于禁止点击的Ngui图层
        public GameObject DisableTouchLayer;

        // 当前模糊区域
        public UnityStandardAssets.ImageEffects.Blur CameraBlur;

        // 当前面板类型
        public Panel CurPanel;

        // 每日奖励加金币数量
        public int DailyBounsRewardCount;

        // 当前邮件ID
        public uint EmailId;

        // 上次飘字时间
        public int LastTime;

        // 上次飘字文本
        public object TipsStr;

        // 提示语Conf控制器
        public Dictionary<int, TipsConf> TipsConfs = new Dictionary<int, TipsConf>();

        // 触控
        private bool _touchLock;
        #endregion

        #region UIManager初始化
        /// UI管理器Get方法
        public static UIManager GetInstance()
        {
            // Returns the existing instance when there is one. The field is typed as a Unity
            // object, so this comparison uses Unity's overloaded null test and a destroyed
            // component also counts as missing, which leads to a new one being created.
            if (_instance != null)
            {
                return _instance;
            }

            // Creates a fresh, empty GameObject and adds this component; Unity calls Start on it
            // before its first Update, and only then does the state machine receive its states.
            GameObject uiManagerObj = new GameObject("UIMangerObj");
            _instance = uiManagerObj.AddComponent<UIManager>();
            // Keeps the manager, and every panel later parented to it in OnPreloadingResources,
            // alive across scene loads.
            DontDestroyOnLoad(uiManagerObj);

            return _instance;
        }

        /// UI管理器初始化方法
        public void OnPreloadingResources()
        {
            // 初始化需要预加载的预制件
            _profilePanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/Profile/ProfilePanel", false);
            _dailyBounsPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/DailyBouns/DailyBounsPanel", false);
            _dailyBounsSettlement = ResManager.GetInstance().CreateGameObject("Prefab/UI/DailyBounsSettlement/DailyBounsSettlement", false);
            _levelUpSettlement = ResManager.GetInstance().CreateGameObject("Prefab/UI/LevelUpSettlement/LevelUpSettlement", false);
            _unlockPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/Unlock/UnlockPanel", false);
            _shopPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/Shop/ShopPanel", false);
            _rankingPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/Ranking/RankingPanel", false);
            _achievementPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/Achievement/AchievementPanel", false);
            _manualPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/Manual/ManualPanel", false);
            _settingPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/Setting/SettingPanel", false);
            _noticePanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/NoticePanel/NoticePanel", false);
            // The HUD panel is kept only in a local: it is parented and positioned below, its
            // HudTips child is cached, and unlike the other panels it is never deactivated here,
            // so floating text can appear at any time.
            var hudPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/HUdPanel/HUdPanel", false);
            _superDrawPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/SuperDrawPanel/SuperDrawPanel", false);
            _headPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/HeadPanel/HeadPanel", false);
            _activityPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/ActivityPanel/ActivityPanel", false);
            _cdkeyPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/Setting/CdkeyPanel", false);
            _timeSettlement = ResManager.GetInstance().CreateGameObject("Prefab/UI/TimeSettlement/TimeSettlement", false);
            _emailPanel = ResManager.GetInstance().CreateGameObject("Prefab/UI/Email/EmailPanel", false);
            _emailContent = ResManager.GetInstance().CreateGameObject("Prefab/UI/Email/EmailContentPanel", false);

            // Parenting every panel under this manager lets them outlive scene changes with it;
            // because they no longer sit under UI Root, each state later copies UI Root's
            // localScale onto its panel so it renders at the NGUI root's size.
            _profilePanel.transform.parent = transform;
            _dailyBounsPanel.transform.parent = transform;
            _dailyBounsSettlement.transform.parent = transform;
            _levelUpSettlement.transform.parent = transform;
            _unlockPanel.transform.parent = transform;
            _shopPanel.transform.parent = transform;
            _rankingPanel.transform.parent = transform;
            _achievementPanel.transform.parent = transform;
            _manualPanel.transform.parent = transform;
            _settingPanel.transform.parent = transform;
            _noticePanel.transform.parent = transform;
            hudPanel.transform.parent = transform;
            _superDrawPanel.transform.parent = transform;
            _headPanel.transform.parent = transform;
            _activityPanel.transform.parent = transform;
            _cdkeyPanel.transform.parent = transform;
            _timeSettlement.transform.parent = transform;
            _emailPanel.transform.parent = transform;
            _emailContent.transform.parent = transform;

            // Zero position and rotation with UI Root's scale line the HUD up with the NGUI root;
            // GameObject.Find needs an active object named UI Root in the scene when this method
            // runs.
            hudPanel.transform.localPosition = Vector3.zero;
            hudPanel.transform.localScale = GameObject.Find("UI Root").gameObject.transform.localScale;
            hudPanel.transform.localEulerAngles = Vector3.zero;

            // Caches the HUDText that ShowTips writes to; the HUD prefab must have a direct child
            // named HudTips carrying that component.
            HudTips = hudPanel.transform.Find("HudTips").gameObject.GetComponent<HUDText>();

            // All pop-up panels start hidden; a state's onStart activates its panel, and closing
            // hides it again either directly in onOver or later through PlayComplete.
            _profilePanel.SetActive(false);
            _dailyBounsPanel.SetActive(false);
            _dailyBounsSettlement.SetActive(false);
            _levelUpSettlement.SetActive(false);
            _unlockPanel.SetActive(false);
            _shopPanel.SetActive(false);
            _rankingPanel.SetActive(false);
            _achievementPanel.SetActive(false);
            _manualPanel.SetActive(false);
            _settingPanel.SetActive(false);
            _noticePanel.SetActive(false);
            _superDrawPanel.SetActive(false);
            _headPanel.SetActive(false);
            _activityPanel.SetActive(false);
            _cdkeyPanel.SetActive(false);
            _timeSettlement.SetActive(false);
            _emailPanel.SetActive(false);
            _emailContent.SetActive(false);

            // Fills TipsConfs from the CSV once the panels are built; GetTipsConf reads from this
            // dictionary afterwards.
            InitTipsConf();
        }

        /// <summary>
        /// 初始化TipsConf
        /// </summary>
        private void InitTipsConf()
        {
            // Each CSV row becomes one TipsConf: column 0 is the integer key TipsIndex, column 1
            // goes to CnText and column 2 to EnText, with rows read by index from 0 up to
            // getRowCount minus one.
            var fileName = "Config/TipsConf.csv";
            CSVReader tipsReader = new CSVReader(fileName);
            var rowCount = tipsReader.getRowCount();
            for (int index = 0; index < rowCount; index++)
            {
                var tipsConf = new TipsConf();
                tipsConf.TipsIndex = tipsReader.getInt(index, 0);
                tipsConf.CnText = tipsReader.getString(index, 1);
                tipsConf.EnText = tipsReader.getString(index, 2);
                // Dictionary.Add throws ArgumentException when a key is already present, so every
                // TipsIndex in the CSV must be unique; for example, two rows both keyed 5 stop the
                // load at the second of them.
                TipsConfs.Add(tipsConf.TipsIndex,tipsConf);
            }
        }

        /// <summary>
        /// 获取某个tipsConf
        /// </summary>
        /// <param name="tipsIndex"></param>
        /// <returns></returns>
        public TipsConf GetTipsConf(int tipsIndex)
        {
            // A missing index yields a new default TipsConf instead of null, so callers can read
            // its fields without a null check; that object is never stored, so each miss returns a
            // fresh one.
            if (!TipsConfs.ContainsKey(tipsIndex))
            {
                return new TipsConf();
            }

            return TipsConfs[tipsIndex];
        }

        #endregion

        #region 退出游戏指令监听

        /// <summary>
        /// 监听退出游戏指令
        /// </summary>
        private void Update()
        {
            // Polled every frame so the Escape key, which Unity also reports for the Android back
            // button, is caught in the frame it is pressed.
            ExitCmdUpdate();
        }

        /// <summary>
        /// 退出游戏指令更新
        /// </summary>
        private void ExitCmdUpdate()
        {
            // GetKeyDown is true only in the frame the key goes down, so holding Escape posts one
            // notice, not one per frame.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Inside GameScene, Escape asks to leave the level; anywhere else it asks to quit.
                // PlayState's event map includes ExitPlayNotice and BeginState's includes
                // ExitGameNotice, while the other states map neither name, so for example Escape
                // with the shop open reaches no exit dialog.
                if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.GameScene)
                {
                    ShowNotice(NoticeType.ExitPlayNotice);
                }
                else
                {
                    ShowNotice(NoticeType.ExitGameNotice);
                }

            }
        }

        #endregion

        #region UI调用方法

        /// <summary>
        /// 设置Ngui上触碰效果
        /// </summary>
        /// <param name="status"></param>
        public void SetNguiTouchLock(bool status)
        {
            // The flag only stores a value; it matters where other code asks CheckTouchEnable. In
            // this class it is set true when PlayState ends and set false by PlayComplete and by
            // the LevelUpSettlement and ExitPlayNotice onOver handlers.
            _touchLock = status;
        }

        /// <summary>
        /// 检查触碰状态
        /// </summary>
        /// <returns></returns>
        public bool CheckTouchEnable()
        {
            // Inverts the lock: true while no lock is set, false for example between leaving
            // PlayState and the next animated close reaching PlayComplete.
            return !_touchLock;
        }

        /// <summary>
        /// 设置每日奖励面板加的金币数
        /// </summary>
        /// <param name="addGold"></param>
        public void SetDailyBounsRewardCount(int addGold)
        {
            // Stores the amount that DailyBounsSettlement's onOver adds to the shown money; it has
            // to be set before that settlement closes to have any effect.
            DailyBounsRewardCount = addGold;
        }

        /// <summary>
        /// 面板切换
        /// </summary>
        /// <param name="panel"></param>
        public void ShowUi(Panel panel)
        {
            // Posts the enum name as an event; the current state's addEvent entries decide which
            // state it leads to, so a panel opens from the states that list it, for example
            // ShopPanel from Begin, PlayPanel or ProfilePanel.
            _fsm.post(panel.ToString());
        }

        /// <summary>
        /// 显示通知
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="noticeType"></param>
        public void ShowNotice(NoticeType noticeType, object parameter=null)
        {
            // The parameter is stored before posting because the notice states read
            // _noticeParameter in their onStart and hand it to RefreshNoticePanel; the next notice
            // overwrites it, and the default null is passed through unchanged.
            _noticeParameter = parameter;
            _fsm.post(noticeType.ToString());
        }

        /// <summary>
        /// 显示邮件内容
        /// </summary>
        /// <param name="emailId"></param>
        public void ShowEmailContent(uint emailId)
        {
            // EmailId is set first since EmailContentState's onStart passes it to
            // RefreshEmailContent; the post opens EmailContent from EmailPanel, whose map lists
            // it, and EmailContent can also post back to EmailPanel.
            EmailId = emailId;
            _fsm.post(Panel.EmailContent.ToString());
        }

        #endregion

        #region UI状态机

        /// <summary>
        /// UI切换状态机
        /// </summary>
        private void Start()
        {
            // Each builder method runs once here, so every state's onStart and onOver handlers are
            // created once and reused on each entry; they capture this instance and its panel
            // fields rather than copies.
            _fsm.addState(Panel.Begin.ToString(), BeginState());
            _fsm.addState(Panel.PlayPanel.ToString(), PlayState());
            _fsm.addState(Panel.ProfilePanel.ToString(), ProfileState());
            // The third argument names an already registered state, here ProfilePanel, under which
            // HeadPanel is added; the same form ties DailyBounsSettlement to DailyBounsPanel,
            // CdkeyPanel to SettingPanel and EmailContent to EmailPanel.
            _fsm.addState(Panel.HeadPanel.ToString(),HeadPanelState(),Panel.ProfilePanel.ToString());
            _fsm.addState(Panel.DailyBounsPanel.ToString(), DailyBounsState());
            _fsm.addState(Panel.DailyBounsSettlement.ToString(), DailyBounsSettlementState(), Panel.DailyBounsPanel.ToString());
            _fsm.addState(Panel.LevelUpSettlement.ToString(), LevelUpSettlementState());
            _fsm.addState(Panel.UnlockPanel.ToString(), UnlockState());
            _fsm.addState(Panel.ShopPanel.ToString(), ShopState());
            _fsm.addState(Panel.RankingPanel.ToString(), RankingState());
            _fsm.addState(Panel.AchievementPanel.ToString(), AchievementState());
            _fsm.addState(Panel.SettingPanel.ToString(), SettingState());
            _fsm.addState(Panel.CdkeyPanel.ToString(), CdkeyState(), Panel.SettingPanel.ToString());
            _fsm.addState(Panel.ManualPanel.ToString(), ManualState());
            _fsm.addState(Panel.SuperDrawPanel.ToString(), SuperDrawState());
            _fsm.addState(Panel.ActivityPanel.ToString(), ActivityState());
            _fsm.addState(Panel.TimeSettlement.ToString(), TimeSettlementState());
            _fsm.addState(Panel.EmailPanel.ToString(), EmailPanelState());
            _fsm.addState(Panel.EmailContent.ToString(), EmailContentState(), Panel.EmailPanel.ToString());
            // The four notice dialogs are registered under NoticeType names, not under the Panel
            // members ExitGame, ExitPlayScene, BuyConfirm and Reconnect, so ShowNotice rather than
            // ShowUi is the way to reach them.
            _fsm.addState(NoticeType.ExitGameNotice.ToString(), ExitGameState());
            _fsm.addState(NoticeType.ExitPlayNotice.ToString(), ExitPlayState());
            _fsm.addState(NoticeType.BuyClothesNotice.ToString(), BuyConfirmState());
            _fsm.addState(NoticeType.ReconnectNotice.ToString(), ReconnectState());
            _fsm.addState(Panel.End.ToString(), EndState());
            // init enters Begin and runs its onStart, which hides the touch-blocking layer and
            // turns off the scene blur.
            _fsm.init(Panel.Begin.ToString());
        }

        /// <summary>
        /// 开始界面状态机
        /// </summary>
        /// <returns></returns>
        private State BeginState()
        {
            // Begin is the hub: its map reaches the daily reward, unlock, play, shop, ranking,
            // achievement, profile, manual, setting, activity, timed settlement and mailbox
            // panels, plus the quit, purchase and reconnect notices.
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // Every lookup is by name under UI Root, and a missing UI Root or child is skipped
                // rather than failing, so Begin can run in a scene that lacks this overlay.
                CurPanel = Panel.Begin;
                var root = GameObject.Find("UI Root");
                if (root)
                {
                    var disabletouchLayer = root.transform.Find("disableTouchLayer");
                    if (disabletouchLayer)
                    {
                        disabletouchLayer.gameObject.SetActive(false);
                    }

                    var cameraScene = root.transform.Find("CameraScene");
                    if (cameraScene)
                    {
                        cameraScene.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = false;
                    }
                }
            };
            // Leaving Begin turns the touch-blocking layer and the CameraScene blur back on, so
            // the next panel sits over a blurred, blocked scene until Begin or PlayPanel turns
            // them off again.
            state.onOver += () =>
            {
                var root = GameObject.Find("UI Root");
                if (root)
                {
                    var disabletouchLayer = root.transform.Find("disableTouchLayer");
                    if (disabletouchLayer)
                    {
                        disabletouchLayer.gameObject.SetActive(true);
                    }
                    var cameraScene = root.transform.Find("CameraScene");
                    if (cameraScene)
                    {
                        cameraScene.GetComponent<UnityStandardAssets.ImageEffects.Blur>().enabled = true;
                    }
                }
            };
            state.addEvent(Panel.DailyBounsPanel.ToString(), Panel.DailyBounsPanel.ToString());
            state.addEvent(Panel.UnlockPanel.ToString(), Panel.UnlockPanel.ToString());
            state.addEvent(Panel.PlayPanel.ToString(), Panel.PlayPanel.ToString());
            state.addEvent(Panel.ShopPanel.ToString(), Panel.ShopPanel.ToString());
            state.addEvent(Panel.RankingPanel.ToString(), Panel.RankingPanel.ToString());
            state.addEvent(Panel.AchievementPanel.ToString(), Panel.AchievementPanel.ToString());
            state.addEvent(Panel.ProfilePanel.ToString(), Panel.ProfilePanel.ToString());
            state.addEvent(Panel.ManualPanel.ToString(), Panel.ManualPanel.ToString());
            state.addEvent(Panel.SettingPanel.ToString(), Panel.SettingPanel.ToString());
            state.addEvent(Panel.ActivityPanel.ToString(), Panel.ActivityPanel.ToString());
            state.addEvent(Panel.TimeSettlement.ToString(), Panel.TimeSettlement.ToString());
            state.addEvent(Panel.EmailPanel.ToString(), Panel.EmailPanel.ToString());
            state.addEvent(NoticeType.ExitGameNotice.ToString(), NoticeType.ExitGameNotice.ToString());
            state.addEvent(NoticeType.BuyClothesNotice.ToString(), NoticeType.BuyClothesNotice.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// UiMgr结束状态机
        /// </summary>
        /// <returns></returns>
        private State EndState()
        {
            // Only records End in CurPanel; its onOver is empty and it maps no events, so there is
            // nothing to undo on leaving it.
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                CurPanel = Panel.End;
            };
            state.onOver += () =>
            {

            };

            return state;
        }

        /// <summary>
        /// 游戏界面状态机
        /// </summary>
        /// <returns></returns>
        private State PlayState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // On first entry the blur on Avatar/AvatarCamera and UI Root's disableTouchLayer
                // are looked up and cached in the public fields; both objects must exist in the
                // scene at that moment, and later entries reuse the cached references.
                CurPanel = Panel.PlayPanel;
                if (CameraBlur == null)
                {
                    CameraBlur =
                        GameObject.Find("Avatar/AvatarCamera").GetComponent<UnityStandardAssets.ImageEffects.Blur>();
                    DisableTouchLayer = GameObject.Find("UI Root").gameObject.transform.Find("disableTouchLayer").gameObject;
                }
                // Gameplay runs without blur and with the blocking layer hidden, so that layer
                // does not cover the scene during play.
                CameraBlur.enabled = false;
                DisableTouchLayer.SetActive(false);
            };
            // The guard checks only DisableTouchLayer, which is assigned in the same step as
            // CameraBlur on first entry. Leaving play also sets the touch lock, which stays set
            // until a panel's closing PlayComplete or the LevelUpSettlement or ExitPlayNotice
            // onOver clears it.
            state.onOver += () =>
            {
                if (DisableTouchLayer != null)
                {
                    DisableTouchLayer.SetActive(true);
                    CameraBlur.enabled = true;
                }
                SetNguiTouchLock(true);
            };
            // From play the machine can return to Begin or open profile, level-up settlement,
            // super draw, activity, shop, the exit-level notice or the reconnect notice.
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(Panel.ProfilePanel.ToString(), Panel.ProfilePanel.ToString());
            state.addEvent(Panel.LevelUpSettlement.ToString(), Panel.LevelUpSettlement.ToString());
            state.addEvent(Panel.SuperDrawPanel.ToString(), Panel.SuperDrawPanel.ToString());
            state.addEvent(Panel.ActivityPanel.ToString(), Panel.ActivityPanel.ToString());
            state.addEvent(Panel.ShopPanel.ToString(), Panel.ShopPanel.ToString());
            state.addEvent(NoticeType.ExitPlayNotice.ToString(), NoticeType.ExitPlayNotice.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 个人信息
        /// </summary>
        /// <returns></returns>
        State ProfileState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                // Opening pattern shared by the pop-style states: activate, centre, collapse scale
                // to zero, then tween for 0.5 seconds back to UI Root's localScale with
                // easeOutBack, which overshoots slightly before settling.
                CurPanel = Panel.ProfilePanel;
                var panel = GameObject.Find("UI Root");
                _profilePanel.SetActive(true);
                _profilePanel.transform.localPosition = Vector3.zero;
                _profilePanel.transform.localScale = Vector3.zero;
                iTween.ScaleTo(_profilePanel, iTween.Hash("scale", panel.transform.localScale, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                // Closing pattern shared by the pop-style states: shrink to zero over 0.5 seconds
                // with easeInBack, then iTween sends PlayComplete by name to this GameObject with
                // the panel as argument, which deactivates it and clears the touch lock. The
                // method is named only in this string, so renaming PlayComplete stops every such
                // close from hiding its panel.
                iTween.ScaleTo(_profilePanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _profilePanel));
            };
            // Besides Begin and play, profile leads to its nested head picker, the shop and super
            // draw.
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(Panel.HeadPanel.ToString(),Panel.HeadPanel.ToString());
            state.addEvent(Panel.PlayPanel.ToString(), Panel.PlayPanel.ToString());
            state.addEvent(Panel.ShopPanel.ToString(), Panel.ShopPanel.ToString());
            state.addEvent(Panel.SuperDrawPanel.ToString(), Panel.SuperDrawPanel.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }


        /// <summary>
        /// 每日奖励
        /// </summary>
        /// <returns></returns>
        State DailyBounsState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // Opens with the Winning sound rather than the Button sound that most other states
                // play.
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Winning, false, true, true);

                CurPanel = Panel.DailyBounsPanel;
                var panel = GameObject.Find("UI Root");
                _dailyBounsPanel.SetActive(true);
                _dailyBounsPanel.transform.localScale = Vector3.zero;
                _dailyBounsPanel.transform.localPosition = Vector3.zero;
                iTween.ScaleTo(_dailyBounsPanel, iTween.Hash("scale", panel.transform.localScale, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                iTween.ScaleTo(_dailyBounsPanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _dailyBounsPanel));
            };
            // The daily reward panel has no direct route back to Begin: it moves on to
            // DailyBounsSettlement or the reconnect notice, and the settlement is what leads back
            // to Begin.
            state.addEvent(Panel.DailyBounsSettlement.ToString(), Panel.DailyBounsSettlement.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 等级提升奖励结算
        /// </summary>
        /// <returns></returns>
        State LevelUpSettlementState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // The level-up settlement appears at full scale with no tween and plays no opening
                // sound.
                CurPanel = Panel.LevelUpSettlement;
                var panel = GameObject.Find("UI Root");
                _levelUpSettlement.SetActive(true);
                _levelUpSettlement.transform.localScale = panel.transform.localScale;
                _levelUpSettlement.transform.localPosition = Vector3.zero;
            };
            // Closing hides the panel at once instead of animating, so the touch lock is cleared
            // here directly, as no PlayComplete callback is scheduled for it.
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                SetNguiTouchLock(false);
                _levelUpSettlement.SetActive(false);

            };
            // Reached from play; leads back to play or on to super draw.
            state.addEvent(Panel.PlayPanel.ToString(), Panel.PlayPanel.ToString());
            state.addEvent(Panel.SuperDrawPanel.ToString(), Panel.SuperDrawPanel.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 每日奖励结算
        /// </summary>
        /// <returns></returns>
        State DailyBounsSettlementState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                // Shown instantly at UI Root's scale, with no pop animation, after the button
                // sound.
                CurPanel = Panel.DailyBounsSettlement;
                var panel = GameObject.Find("UI Root");
                _dailyBounsSettlement.SetActive(true);
                _dailyBounsSettlement.transform.localScale = panel.transform.localScale;
                _dailyBounsSettlement.transform.localPosition = Vector3.zero;
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                // Applies the stored reward to the displayed money and zeroes it, so it is added
                // once per close: after SetDailyBounsRewardCount(200), closing adds 200 to
                // ShowMoney, and a second close with no new call adds 0.
                PlayerManager.GetInstance().GetPlayUser().ShowMoney += DailyBounsRewardCount;
                DailyBounsRewardCount = 0;
                _dailyBounsSettlement.SetActive(false);

            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 解锁界面
        /// </summary>
        /// <returns></returns>
        State UnlockState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                CurPanel = Panel.UnlockPanel;
                var panel = GameObject.Find("UI Root");
                _unlockPanel.SetActive(true);
                // Shown at full scale at once; the matching onOver hides it at once too, so no
                // PlayComplete runs for this panel.
                _unlockPanel.transform.localScale = panel.transform.localScale;
                _unlockPanel.transform.localPosition = Vector3.zero;
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                _unlockPanel.SetActive(false);
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 商店状态
        /// </summary>
        /// <returns></returns>
        State ShopState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                CurPanel = Panel.ShopPanel;
                var panel = GameObject.Find("UI Root");
                _shopPanel.SetActive(true);
                _shopPanel.transform.localScale = Vector3.zero;
                _shopPanel.transform.localPosition = Vector3.zero;
                iTween.ScaleTo(_shopPanel, iTween.Hash("scale", panel.transform.localScale, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                iTween.ScaleTo(_shopPanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _shopPanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(Panel.PlayPanel.ToString(), Panel.PlayPanel.ToString());
            state.addEvent(Panel.SuperDrawPanel.ToString(), Panel.SuperDrawPanel.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 排行榜状态
        /// </summary>
        /// <returns></returns>
        State RankingState()
        {
            StateWithEventMap state = new StateWithEventMap();

            state.onStart += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                // Asks the server for ranking data on every opening, passing 1 as given, so the
                // list is requested again each time the panel opens rather than kept here.
                Assets.Script.Network.NetworkMgr.PSend.SEND_CG_REQ_RANK_DATA(1);
                CurPanel = Panel.RankingPanel;
                var panel = GameObject.Find("UI Root");
                _rankingPanel.SetActive(true);
                _rankingPanel.transform.localScale = Vector3.zero;
                _rankingPanel.transform.localPosition = Vector3.zero;
                iTween.ScaleTo(_rankingPanel, iTween.Hash("scale", panel.transform.localScale, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                iTween.ScaleTo(_rankingPanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _rankingPanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 成就状态
        /// </summary>
        /// <returns></returns>
        State AchievementState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // Opening the achievements clears their red-point marker and requests achievement
                // data by message ID on each entry.
                RedPointManager.GetInstance().SetRedPoint(RedPointManager.RedPointType.Achievement, false);
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                Assets.Script.Network.NetworkMgr.PSend.SEND_CG_REQ_MSGID(Msg.MsgId.ID_AchievementData);
                CurPanel = Panel.AchievementPanel;
                var panel = GameObject.Find("UI Root");
                _achievementPanel.SetActive(true);
                _achievementPanel.transform.localScale = Vector3.zero;
                _achievementPanel.transform.localPosition = Vector3.zero;
                iTween.ScaleTo(_achievementPanel, iTween.Hash("scale", panel.transform.localScale, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                iTween.ScaleTo(_achievementPanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _achievementPanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 设置状态
        /// </summary>
        /// <returns></returns>
        State SettingState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                CurPanel = Panel.SettingPanel;
                var panel = GameObject.Find("UI Root");
                _settingPanel.SetActive(true);
                _settingPanel.transform.localScale = Vector3.zero;
                _settingPanel.transform.localPosition = Vector3.zero;
                iTween.ScaleTo(_settingPanel, iTween.Hash("scale", panel.transform.localScale, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                iTween.ScaleTo(_settingPanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _settingPanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(Panel.CdkeyPanel.ToString(), Panel.CdkeyPanel.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 领取码输入状态
        /// </summary>
        /// <returns></returns>
        State CdkeyState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                CurPanel = Panel.CdkeyPanel;
                var panel = GameObject.Find("UI Root");
                _cdkeyPanel.SetActive(true);
                // Variant pattern: the panel itself is set to full scale at once and only its
                // panelbg child pops in, from zero to Vector3.one, since the child's scale is
                // relative to the already scaled panel.
                _cdkeyPanel.transform.localScale = panel.transform.localScale;
                _cdkeyPanel.transform.localPosition = Vector3.zero;
                var panelBg = _cdkeyPanel.transform.Find("panelbg").gameObject;
                panelBg.transform.localScale = Vector3.zero;
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                var panelBg = _cdkeyPanel.transform.Find("panelbg").gameObject;
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                // Only panelbg shrinks, but the callback argument is the whole _cdkeyPanel, so the
                // entire panel is deactivated when the tween finishes.
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _cdkeyPanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            // Nested under SettingPanel, the cdkey dialog can post back to it or go to Begin.
            state.addEvent(Panel.SettingPanel.ToString(), Panel.SettingPanel.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 手动模式状态
        /// </summary>
        /// <returns></returns>
        State ManualState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                CurPanel = Panel.ManualPanel;
                var panel = GameObject.Find("UI Root");
                _manualPanel.SetActive(true);
                _manualPanel.transform.localScale = Vector3.zero;
                _manualPanel.transform.localPosition = Vector3.zero;
                iTween.ScaleTo(_manualPanel, iTween.Hash("scale", panel.transform.localScale, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                iTween.ScaleTo(_manualPanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _manualPanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 退出游戏确认框状态
        /// </summary>
        /// <returns></returns>
        State ExitGameState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // CurPanel is left unchanged, so it still names the panel beneath, which is Begin,
                // the only state that maps ExitGameNotice.
                var panel = GameObject.Find("UI Root");
                _noticePanel.SetActive(true);
                _noticePanel.transform.localScale = panel.transform.localScale;
                _noticePanel.transform.localPosition = Vector3.zero;
                var panelBg = _noticePanel.transform.Find("panelbg").gameObject;
                panelBg.transform.localScale = Vector3.zero;
                // The shared NoticePanel is filled for this notice type with the argument stored
                // by ShowNotice before the background pops in; the exit-level, purchase and
                // reconnect states reuse this same panel object with their own type.
                _noticePanel.GetComponent<NoticePanel>().RefreshNoticePanel(NoticeType.ExitGameNotice, _noticeParameter);
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                var panelBg = _noticePanel.transform.Find("panelbg").gameObject;
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _noticePanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 退出关卡状态
        /// </summary>
        /// <returns></returns>
        State ExitPlayState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // Unlike the other notice states, this one records ExitPlayScene in CurPanel.
                CurPanel = Panel.ExitPlayScene;
                var panel = GameObject.Find("UI Root");
                _noticePanel.SetActive(true);
                _noticePanel.transform.localScale = panel.transform.localScale;
                _noticePanel.transform.localPosition = Vector3.zero;
                var panelBg = _noticePanel.transform.Find("panelbg").gameObject;
                panelBg.transform.localScale = Vector3.zero;
                _noticePanel.GetComponent<NoticePanel>().RefreshNoticePanel(NoticeType.ExitPlayNotice, _noticeParameter);
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            // Closes instantly and clears the touch lock here, since no PlayComplete callback is
            // scheduled for this notice.
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                SetNguiTouchLock(false);
                _noticePanel.SetActive(false);
            };
            // Besides play and Begin, the exit-level dialog can lead to super draw and reconnect.
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(Panel.PlayPanel.ToString(), Panel.PlayPanel.ToString());
            state.addEvent(Panel.SuperDrawPanel.ToString(), Panel.SuperDrawPanel.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 超级大转盘状态
        /// </summary>
        /// <returns></returns>
        State SuperDrawState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // Super draw plays no sound on opening or closing and only leads back to play or
                // to the reconnect notice.
                CurPanel = Panel.SuperDrawPanel;
                var panel = GameObject.Find("UI Root");
                _superDrawPanel.SetActive(true);
                _superDrawPanel.transform.localScale = Vector3.zero;
                _superDrawPanel.transform.localPosition = Vector3.zero;
                iTween.ScaleTo(_superDrawPanel, iTween.Hash("scale", panel.transform.localScale, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                iTween.ScaleTo(_superDrawPanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _superDrawPanel));
            };
            state.addEvent(Panel.PlayPanel.ToString(), Panel.PlayPanel.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 头像面板状态
        /// </summary>
        /// <returns></returns>
        State HeadPanelState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                CurPanel = Panel.HeadPanel;
                var panel = GameObject.Find("UI Root");
                _headPanel.SetActive(true);
                _headPanel.transform.localScale = panel.transform.localScale;
                _headPanel.transform.localPosition = Vector3.zero;
                // Pops in the headPanelbg child rather than the whole panel, using the same
                // full-scale parent pattern as the cdkey and notice dialogs; the child must carry
                // exactly this name.
                var panelBg = _headPanel.transform.Find("headPanelbg").gameObject;
                panelBg.transform.localScale = Vector3.zero;
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                var panelBg = _headPanel.transform.Find("headPanelbg").gameObject;
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _headPanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(Panel.ProfilePanel.ToString(), Panel.ProfilePanel.ToString());
            // Apart from its parent ProfilePanel and Begin, the head picker can also move to super
            // draw.
            state.addEvent(Panel.SuperDrawPanel.ToString(),Panel.SuperDrawPanel.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 活动状态
        /// </summary> 
        /// <returns></returns>
        State ActivityState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // Opens without a sound but plays the Button sound when closing.
                CurPanel = Panel.ActivityPanel;
                var panel = GameObject.Find("UI Root");
                _activityPanel.SetActive(true);
                _activityPanel.transform.localScale = Vector3.zero;
                _activityPanel.transform.localPosition = Vector3.zero;
                iTween.ScaleTo(_activityPanel, iTween.Hash("scale", panel.transform.localScale, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                iTween.ScaleTo(_activityPanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _activityPanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(Panel.PlayPanel.ToString(), Panel.PlayPanel.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 限时任务结算状态
        /// </summary>
        /// <returns></returns>
        State TimeSettlementState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // Shown and hidden instantly like the other settlement panels; Begin is the only
                // state that maps the TimeSettlement event.
                CurPanel = Panel.TimeSettlement;
                var panel = GameObject.Find("UI Root");
                _timeSettlement.SetActive(true);
                _timeSettlement.transform.localScale = panel.transform.localScale;
                _timeSettlement.transform.localPosition = Vector3.zero;
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                _timeSettlement.SetActive(false);
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 购买装备状态
        /// </summary>
        /// <returns></returns>
        State BuyConfirmState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // The purchase confirmation leaves CurPanel unchanged and is reached from Begin,
                // the only state mapping BuyClothesNotice.
                var panel = GameObject.Find("UI Root");
                _noticePanel.SetActive(true);
                _noticePanel.transform.localScale = panel.transform.localScale;
                _noticePanel.transform.localPosition = Vector3.zero;
                var panelBg = _noticePanel.transform.Find("panelbg").gameObject;
                panelBg.transform.localScale = Vector3.zero;
                _noticePanel.GetComponent<NoticePanel>().RefreshNoticePanel(NoticeType.BuyClothesNotice, _noticeParameter);
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                var panelBg = _noticePanel.transform.Find("panelbg").gameObject;
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _noticePanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            return state;
        }

        /// <summary>
        /// 重连框状态
        /// </summary>
        /// <returns></returns>
        State ReconnectState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                // Every state except End and this one maps ReconnectNotice, so this dialog can
                // replace any open panel, whose onOver then closes it; its own map leads only to
                // Begin or play.
                var panel = GameObject.Find("UI Root");
                _noticePanel.SetActive(true);
                _noticePanel.transform.localScale = panel.transform.localScale;
                _noticePanel.transform.localPosition = Vector3.zero;
                var panelBg = _noticePanel.transform.Find("panelbg").gameObject;
                panelBg.transform.localScale = Vector3.zero;
                _noticePanel.GetComponent<NoticePanel>().RefreshNoticePanel(NoticeType.ReconnectNotice, _noticeParameter);
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                var panelBg = _noticePanel.transform.Find("panelbg").gameObject;
                iTween.ScaleTo(panelBg, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _noticePanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(Panel.PlayPanel.ToString(), Panel.PlayPanel.ToString());
            return state;
        }

        /// <summary>
        /// Opening clears the email red point before showing the mailbox with the pop pattern; from
        /// here EmailContent is opened through ShowEmailContent.
        /// </summary>
        State EmailPanelState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                RedPointManager.GetInstance().SetRedPoint(RedPointManager.RedPointType.Email, false);
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                CurPanel = Panel.EmailPanel;
                var panel = GameObject.Find("UI Root");
                _emailPanel.SetActive(true);
                _emailPanel.transform.localScale = Vector3.zero;
                _emailPanel.transform.localPosition = Vector3.zero;
                iTween.ScaleTo(_emailPanel, iTween.Hash("scale", panel.transform.localScale, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                iTween.ScaleTo(_emailPanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _emailPanel));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            state.addEvent(Panel.EmailContent.ToString(),Panel.EmailContent.ToString());
            return state;
        }

        State EmailContentState()
        {
            StateWithEventMap state = new StateWithEventMap();
            state.onStart += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);

                CurPanel = Panel.EmailContent;
                var panel = GameObject.Find("UI Root");
                _emailContent.SetActive(true);
                _emailContent.transform.localScale = panel.transform.localScale;
                _emailContent.transform.localPosition = Vector3.zero;
                // The Content child pops in while the full panel sits at UI Root's scale;
                // RefreshEmailContent fills it from EmailId before the tween starts, so the text
                // is in place as it grows.
                var panelContent = _emailContent.transform.Find("Content").gameObject;
                panelContent.transform.localScale = Vector3.zero;
                _emailContent.GetComponent<EmailContentPanel>().RefreshEmailContent(EmailId);
                iTween.ScaleTo(panelContent, iTween.Hash("scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            };
            state.onOver += () =>
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true);
                var panelContent = _emailContent.transform.Find("Content").gameObject;
                iTween.ScaleTo(panelContent, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", _emailContent));
            };
            state.addEvent(Panel.Begin.ToString(), Panel.Begin.ToString());
            state.addEvent(NoticeType.ReconnectNotice.ToString(), NoticeType.ReconnectNotice.ToString());
            // Posting EmailPanel returns to the mailbox list this state is nested under.
            state.addEvent(Panel.EmailPanel.ToString(), Panel.EmailPanel.ToString());
            return state;
        }

        #endregion

        #region Ngui 飘字

        /// <summary>
        /// Drops repeat tips: a tip is skipped when it equals the last shown one and fewer than 2
        /// server-time units have passed. For example, tip A at 100 shows, A again at 101 is
        /// dropped, A at 102 shows because 102 - 100 is not below 2, and B at 101 shows at once.
        /// </summary>
        public void ShowTips(object obj, Color c,float stayDuration=1f)
        {
            var timeNow = TimeManager.GetInstance().GetServerTime();
            // The time test comes first, so Equals is only called when it passes; Equals is the
            // stored object's own override, so strings compare by text and other types by their
            // own definition.
            if (timeNow - LastTime < 2 && TipsStr.Equals(obj))
            {
                return;
            }
            // Only shown tips update LastTime and TipsStr, so a dropped repeat does not push the
            // 2-unit window forward.
            LastTime = timeNow;
            TipsStr = obj;
            // Colour and stayDuration, which defaults to 1, go straight to the cached HUDText.
            HudTips.Add(obj, c, stayDuration);
        }

        #endregion

        #region 重载UI动画回调方法

        /// <summary>
        /// 动画结束操作回调
        /// </summary>
        /// <param name="go"></param>
        void PlayComplete(GameObject go)
        {
            // Called by name through iTween's oncomplete; it hides the panel passed as
            // oncompleteparams and releases the touch lock set when PlayState ended, so every
            // animated close also unlocks touch.
            go.SetActive(false);
            SetNguiTouchLock(false);
        }

        #endregion

    }
}
