/*
 * Drives the main screen's top and bottom bars. Start looks up the NGUI widgets by child path,
 * fills them from the player data in PlayerManager, and wires click handlers that open panels or
 * switch scenes. It also registers for change notifications; their handlers re-read the player
 * data and refresh one widget each. Two endless coroutines run alongside: one counts down to the
 * timed reward through the shared DeadLine field, which OnFreeTimeChange reloads, and one drifts
 * the jackpot figure upward. Start also decides whether the daily bonus or a tutorial step comes
 * first.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Common;
using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.Load
{
    public class FunctionPanel : MonoBehaviour
    {
        private UISlider _expSlider;
        private UILabel _levelLabel;
        private UILabel _expLabel;
        private UILabel _coinLabel;
        private UILabel _rainbowLabel;
        public GameObject CloseBtn;
        private UISprite _headSprite;
        private UIButton _headButton;
        private GameObject _extendPanel;
        private GameObject _clothesBtn;
        private GameObject activityBtn;
        private UILabel _paceLabel;
        /// <summary>
        /// Public like TimeRewardBtn, FacebookShareBtn and VipSprite, but Start overwrites all four
        /// with child lookups, so inspector values for them are replaced.
        /// </summary>
        public UILabel TimeRewardLabel;
        public GameObject TimeRewardBtn;
        public GameObject FacebookShareBtn;
        public UISprite VipSprite;

        /// <summary>
        /// Server-time moment when the timed reward becomes collectable. TimeRewardUpdate reads it
        /// each second and OnTimeRewardClick reads it on click; it is reset from PlayerManager in
        /// Start and OnFreeTimeChange.
        /// </summary>
        public int DeadLine;

        public GameObject ActivityPs;
        public GameObject TimerRewardPs;

        public GameObject EmailRedPoint;
        public GameObject AchievementRedPoint;
        public GameObject ClothesRedPoint;


        public UILabel JackpotLabel;
        public UILabel JackpotNameLabel;
        /// <summary>
        /// Kept as a float so the small random steps in PlayJackpotAni add up over time, while the
        /// label shows only the truncated whole part.
        /// </summary>
        public float PoolCount;

        /// <summary>
        /// Unlike the looked-up widgets, these fields are never set in this class. The same goes
        /// for CloseBtn, the two effect objects, the red points and the jackpot labels. They must
        /// be assigned from outside, e.g. in the inspector, because Start uses them directly.
        /// </summary>
        public GameObject LimitSalePanel;
        public GameObject LimitSaleBtn;

        public Script.View.FacebookPanel FacebookPanel;

        private bool _extendSwitch = true;

        void Start()
        {
            // Paths are relative to this object; Find returns null for a missing child, so
            // renaming a node in the hierarchy makes Start throw at the matching lookup.
            _expSlider = transform.Find("topBg/ExpProgress").gameObject.GetComponent<UISlider>();
            VipSprite = transform.Find("HeadPanel/VipIcon").gameObject.GetComponent<UISprite>();
            _levelLabel = transform.Find("topBg/ExpProgress/levelLabel").gameObject.GetComponent<UILabel>();
            _expLabel = transform.Find("topBg/ExpProgress/expLabel").gameObject.GetComponent<UILabel>();
            _coinLabel = transform.Find("topBg/CoinPanel/LabelCount").gameObject.GetComponent<UILabel>();
            _rainbowLabel = transform.Find("topBg/RainbowPanel/LabelCount").gameObject.GetComponent<UILabel>();

            _headSprite = transform.Find("HeadPanel/SpriteHeadBg").gameObject.GetComponent<UISprite>();
            _headButton = transform.Find("HeadPanel/SpriteHeadBg").gameObject.GetComponent<UIButton>();

            GameObject achievementBtn = transform.Find("bottombg/AchievementBtn").gameObject;
            GameObject manualBtn = transform.Find("bottombg/ManualBtn").gameObject;
            GameObject shopBtn = transform.Find("bottombg/ShopBtn").gameObject;
            GameObject settingBtn = transform.Find("bottombg/SettingBtn").gameObject;
            GameObject rankingBtn = transform.Find("bottombg/RankingBtn").gameObject;
            GameObject emailBtn = transform.Find("bottombg/EmailBtn").gameObject;

            GameObject headSpriteBg = transform.Find("HeadPanel/SpriteHeadBg").gameObject;
            GameObject headSpriteCoin = transform.Find("topBg/SpriteIcon").gameObject;
            GameObject labelCoinCount = transform.Find("topBg/CoinPanel/LabelCount").gameObject;

            UIEventListener.Get(CloseBtn).onClick = OnCloseBtnClick;
            UIEventListener.Get(achievementBtn).onClick = OnAchievementBtnClick;
            UIEventListener.Get(manualBtn).onClick = OnManualBtnClick;
            UIEventListener.Get(shopBtn).onClick = OnShopBtnClick;
            UIEventListener.Get(settingBtn).onClick = OnSettingBtnClick;
            UIEventListener.Get(rankingBtn).onClick = OnRankingBtnClick;

            UIEventListener.Get(headSpriteBg).onClick = OnProfileBtnClick;

            activityBtn = transform.Find("topBg/activityBtn").gameObject;
            _paceLabel=transform.Find("topBg/activityBtn/paceLabel").gameObject.GetComponent<UILabel>();
            TimeRewardBtn = transform.Find("topBg/timeReward").gameObject;
            TimeRewardLabel = transform.Find("topBg/timeReward/timeLabel").gameObject.GetComponent<UILabel>();
            FacebookShareBtn = transform.Find("topBg/FacebookShareBtn").gameObject;

            TimeRewardLabel.text = "------";

            // Uses activityBtn and _paceLabel found just above, so this call must stay after those
            // lookups.
            RefreshActivityStatus();

            UIEventListener.Get(emailBtn).onClick = OnEmailBtnClick;
            UIEventListener.Get(activityBtn).onClick = OnActivityBtnClick;
            UIEventListener.Get(TimeRewardBtn).onClick = OnTimeRewardClick;
            // The coin icon and the coin count open the shop as well, the same as the shop button.
            UIEventListener.Get(headSpriteCoin).onClick = OnShopBtnClick;
            UIEventListener.Get(labelCoinCount).onClick = OnShopBtnClick;
            UIEventListener.Get(FacebookShareBtn).onClick = OnFacebookBtnClick;
            UIEventListener.Get(LimitSaleBtn).onClick = OnLimitSaleBtnClick;

            _extendPanel = transform.Find("bottombg").gameObject;

            _clothesBtn = transform.Find("ClothesBtn").gameObject;
            UIEventListener.Get(_clothesBtn).onClick = ClothesBtnClick;

            // Example: CurExp 50 with GetExpMax 200 sets the slider to 0.25 and the label to
            // "50/200"; OnCurExpChange repeats the same steps on each change.
            int experience = (int)PlayerManager.GetInstance().GetPlayUser().CurExp;
            float loadingValue = (float)experience / (float)PlayerManager.GetInstance().GetExpMax();
            _expSlider.value = loadingValue;
            _expLabel.text = "" + experience + "/" + PlayerManager.GetInstance().GetExpMax();
            _coinLabel.text = PlayerManager.GetInstance().GetPlayUser().CurMoney.ToString();
            _levelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();
            _rainbowLabel.text = PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin.ToString();
            uint headIndex = PlayerManager.GetInstance().GetPlayUser().HeadIndex;
            HeadConf headConf = PlayerManager.GetInstance().GetHeadConf((int)headIndex);

            // Without a head config the head keeps its sprite; the rest is set up all the same.
            if (headConf != null)
            {
                _headSprite.spriteName = headConf.AtlasName;
                _headButton.normalSprite = headConf.AtlasName;
            }

            // Each string is the name of a handler method in this class, so renaming a handler
            // means changing its string too. The handlers re-read PlayerManager rather than take
            // values from the notification, except OnRedPointRefresh.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurMoneyChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurRainbowCoinChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnHeadIndexChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurExpChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurLevelChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnActivityInfoChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnVipLevelChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnFreeTimeChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnRedPointRefresh");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnRechargeVipChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnFaceBookChange");
            
            // Sign equal to 1 shows the daily bonus panel; any other value runs the first tutorial
            // check instead.
            if (PlayerManager.GetInstance().GetPlayUser().Sign==1)
            {
                UIManager.GetInstance().ShowUi(UIManager.Panel.DailyBounsPanel);
            }
            else
            {
                WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard1);

            }

            // Continues the tutorial from the current step: after step 6 it checks step 7, and
            // after step 8 it checks step 9, but only at level 2 or higher.
            if (WizardManager.GetInstance().CurrentWizardType == WizardManager.WizardType.Wizard6)
            {
                WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard7);
            }
            else if (WizardManager.GetInstance().CurrentWizardType == WizardManager.WizardType.Wizard8)
            {
                if (PlayerManager.GetInstance().GetPlayUser().CurLevel >= 2)
                {
                    WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard9);
                }
            }

            // DeadLine must be set before the countdown starts, because a coroutine runs to its
            // first yield at once and the first tick would otherwise compare against zero.
            DeadLine = PlayerManager.GetInstance().GetTimeRewardDeadLine();
            StartCoroutine(TimeRewardUpdate());
            // Handlers are called directly here to give their widgets a starting state, since no
            // notification has fired yet.
            OnVipLevelChange();

            // Only these three red-point types have markers on this panel; OnRedPointRefresh
            // handles the same three.
            bool redFlag = RedPointManager.GetInstance().GetRedPoint(RedPointManager.RedPointType.Achievement);
            AchievementRedPoint.SetActive(redFlag);
            redFlag = RedPointManager.GetInstance().GetRedPoint(RedPointManager.RedPointType.Clothes);
            ClothesRedPoint.SetActive(redFlag);
            redFlag = RedPointManager.GetInstance().GetRedPoint(RedPointManager.RedPointType.Email);
            EmailRedPoint.SetActive(redFlag);

            OnRechargeVipChange();
            OnFaceBookChange();
            JackPotData jackPotData = PlayerManager.GetInstance().GetPoolData();
            // Without pool data the jackpot labels keep their existing text and no animation
            // starts. This early return must stay last in Start, or any code placed after it would
            // be skipped.
            if (jackPotData == null)
            {
                return;
            }
            PoolCount = (float)jackPotData.CurPool;
            JackpotLabel.text = jackPotData.CurPool.ToString();
            JackpotNameLabel.text = jackPotData.Name;
            StartCoroutine(PlayJackpotAni());
        }


        private void OnFaceBookChange()
        {
            uint flag = PlayerManager.GetInstance().GetPlayUser().FaceBookState;
            FacebookShareBtn.SetActive(false);
        }

        private void OnCloseBtnClick(UnityEngine.GameObject go)
        {
            // Asks for confirmation through an exit notice rather than quitting directly.
            UIManager.GetInstance().ShowNotice(UIManager.NoticeType.ExitGameNotice, null);
        }

        private void OnFacebookBtnClick(UnityEngine.GameObject go)
        {
            FacebookPanel.PlayOpenAnim();
        }

        private void OnLimitSaleBtnClick(UnityEngine.GameObject go)
        {
            // LimitSalePanel must carry a LimitShopPanel component for this click to work.
            LimitSalePanel.GetComponent<Script.View.LimitShopPanel>().ShowLimitShopPanel();
        }

        private void OnRechargeVipChange()
        {
            bool priceFlag = PlayerManager.GetInstance().GetLimitSaleState();
            // Shows or hides the button's parent, so anything grouped with the button appears and
            // disappears with it.
            LimitSaleBtn.transform.parent.gameObject.SetActive(priceFlag);
        }

        IEnumerator PlayJackpotAni()
        {
            while (true)
            {
                // Every half second the pool grows by a random amount between 0 and 1, about one
                // unit per second on average. Example: 100.7 plus 0.4 gives 101.1, shown as 101.
                yield return new WaitForSeconds(0.5f);

                PoolCount += UnityEngine.Random.Range(0f, 1f);
                int showCount = (int)PoolCount;
                JackpotLabel.text = showCount.ToString();
            }

        }

        private void OnRedPointRefresh(Notification notifyParams)
        {
            // The notification data carries the red-point type as a boxed int. Types other than
            // the three cases below fall through and change nothing.
            RedPointManager.RedPointType type = (RedPointManager.RedPointType)((int)notifyParams.data);
            bool redFlag = RedPointManager.GetInstance().GetRedPoint(type);
            switch (type)
            {
                case RedPointManager.RedPointType.Achievement:
                    AchievementRedPoint.SetActive(redFlag);
                    break;
                case RedPointManager.RedPointType.Clothes:
                    ClothesRedPoint.SetActive(redFlag);
                    break;
                case RedPointManager.RedPointType.Email:
                    EmailRedPoint.SetActive(redFlag);
                    break;
            }
        }

        private void OnFreeTimeChange()
        {
            // Re-enables the button disabled by OnTimeRewardClick and reloads DeadLine. The
            // running countdown reads the field on its next tick, so it needs no restart.
            TimeRewardBtn.GetComponent<UIButton>().isEnabled = true;
            DeadLine = PlayerManager.GetInstance().GetTimeRewardDeadLine();
        }

        private void OnVipLevelChange()
        {
            uint vipLevel=PlayerManager.GetInstance().GetPlayUser().VIPLevel;
            // Builds the sprite name from the level; e.g. VIP level 3 gives "Vip3". A sprite with
            // that name must exist for each level that can occur.
            VipSprite.spriteName = "Vip" + vipLevel;
        }

        IEnumerator TimeRewardUpdate()
        {
            while (true)
            {
                int time = TimeManager.GetInstance().GetServerTime();
                // Runs once a second and is never stopped, so a new DeadLine shows within a
                // second.
                int remain = DeadLine - time;
                if (remain <= 0)
                {
                    TimeRewardLabel.text = "collect";
                    TimerRewardPs.SetActive(true);
                }
                else
                {
                    TimerRewardPs.SetActive(false);
                    // Splits the remaining seconds into hours, minutes and seconds. E.g. 3725
                    // gives 1:02:05: hours take at least one digit, minutes and seconds two.
                    vp_TimeUtility.Units remainUnits = vp_TimeUtility.TimeToUnits(remain);
                    string showStr = string.Format("{0:D1}:{1:D2}:{2:D2}", remainUnits.hours, remainUnits.minutes, remainUnits.seconds);
                    TimeRewardLabel.text = showStr;
                }
                yield return new WaitForSeconds(1f);
            }
        }

        private void OnAchievementBtnClick(UnityEngine.GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.AchievementPanel);
        }

        private void OnManualBtnClick(UnityEngine.GameObject go)
        {          
            UIManager.GetInstance().ShowUi(UIManager.Panel.ManualPanel);
        }
  
        private void OnShopBtnClick(UnityEngine.GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.ShopPanel);                
        }

        private void OnSettingBtnClick(UnityEngine.GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.SettingPanel);
        }
        private void OnRankingBtnClick(UnityEngine.GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.RankingPanel);
        }

        private void OnEmailBtnClick(UnityEngine.GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.EmailPanel);
        }

        private void ClothesBtnClick(GameObject go)
        {
            // Leaves for another scene instead of opening a panel over this one.
            SceneManager.GetInstance().EnterScene(SceneManager.Scene.ClothesScene);
        }
        private void OnProfileBtnClick(UnityEngine.GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.ProfilePanel);     
        }
  
        void OnActivityBtnClick(UnityEngine.GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.ActivityPanel);
        }

        private void OnTimeRewardClick(UnityEngine.GameObject go)
        {
            int curTime=TimeManager.GetInstance().GetServerTime();
            int remain = DeadLine - curTime;
            // Zero or below, as the countdown shows "collect".
            if (remain <= 0)
            {
                // Stays disabled until OnFreeTimeChange re-enables it, so the settlement panel
                // cannot be opened twice for one reward.
                go.GetComponent<UIButton>().isEnabled = false;
                UIManager.GetInstance().ShowUi(UIManager.Panel.TimeSettlement);
            }
            else
            {
                UIManager.GetInstance().ShowTips("Less than to receive rewards", Color.white, 1);
            }
        }

        private void OnCurMoneyChange()
        {
            _coinLabel.text = PlayerManager.GetInstance().GetPlayUser().CurMoney.ToString();
        }

        private void OnCurRainbowCoinChange()
        {
            _rainbowLabel.text = PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin.ToString();
        }

        private void OnHeadIndexChange()
        {
            int headIndex = (int)PlayerManager.GetInstance().GetPlayUser().HeadIndex;
            HeadConf headConf = PlayerManager.GetInstance().GetHeadConf(headIndex);
            // An unknown head index leaves the current head sprite unchanged.
            if (headConf == null)
            {
                return;
            }
            _headSprite.spriteName = headConf.AtlasName;
            // Set on the button too, since a UIButton shows its normalSprite again when it returns
            // to the normal state.
            _headButton.normalSprite = headConf.AtlasName;
        }
        
        private void OnCurExpChange()
        {
            int experience = (int)PlayerManager.GetInstance().GetPlayUser().CurExp;
            float loadingValue = (float)experience / (float)PlayerManager.GetInstance().GetExpMax();
            _expSlider.value = loadingValue;
            _expLabel.text = "" + experience + "/" + PlayerManager.GetInstance().GetExpMax();
        }

        private void OnCurLevelChange()
        {
            _levelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();
        }
        private void OnActivityInfoChange()
        {
            RefreshActivityStatus();
        }

        private void RefreshActivityStatus()
        {
            // Called from Start and again on each activity-info change notification.
            CurActivityInfo curActivityInfo = ActivityManager.GetInstance().getCurActivityInfo();
            ActivityConf conf = null;
            if (curActivityInfo != null)
            {
                conf = ActivityManager.GetInstance().getActivityConf(curActivityInfo.Id);
            }

            if (curActivityInfo == null || conf == null)
            {
                //1.没有进行中的活动，2.进行中的活动没有配置对应的表,此时隐藏入口按钮
                activityBtn.SetActive(false);
            }
            else
            {
                activityBtn.SetActive(true);
                activityBtn.transform.Find("activityIcon").gameObject.GetComponent<UISprite>().spriteName = conf.Icon;
                // Below the target (e.g. 3 of 10), the effect is hidden and the label gets an
                // inline markup tag before the slash. At or above the target (10 of 10), the
                // effect shows and the text is plain.
                if (curActivityInfo.Num < conf.Num)
                {
                    ActivityPs.SetActive(false);
                    _paceLabel.text = string.Format("{0}[610404]/{1}", curActivityInfo.Num, conf.Num);
                }
                else
                {
                    ActivityPs.SetActive(true);
                    _paceLabel.text = string.Format("{0}/{1}", curActivityInfo.Num, conf.Num);
                }
            }
        }
    }
}
