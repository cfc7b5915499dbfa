namespace Assets.Script.View
{
    using Assets.Script.Manager;
    using Assets.Script.Network;

    using UnityEngine;

    /// <summary>
    /// The profile panel.
    /// </summary>
    public class ProfilePanel : MonoBehaviour
    {
        /// <summary>
        /// The head sprite.
        /// </summary>
        public UISprite HeadSprite;

        /// <summary>
        /// The head button.
        /// </summary>
        public UIButton HeadButton;

        /// <summary>
        /// The vip sprite.
        /// </summary>
        public UISprite VipSprite;

        /// <summary>
        /// The exp slider.
        /// </summary>
        public UISlider ExpSlider;

        /// <summary>
        /// The level label.
        /// </summary>
        public UILabel LevelLabel;

        /// <summary>
        /// The exp label.
        /// </summary>
        public UILabel ExpLabel;

        /// <summary>
        /// The coin label.
        /// </summary>
        public UILabel CoinLabel;

        /// <summary>
        /// The rainbow label.
        /// </summary>
        public UILabel RainbowLabel;

        /// <summary>
        /// The input user name.
        /// </summary>
        public GameObject InputUserName;

        /// <summary>
        /// The name label.
        /// </summary>
        public UILabel NameLabel;

        /// <summary>
        /// The id label.
        /// </summary>
        public UILabel IdLabel;

        /// <summary>
        /// The change name btn.
        /// </summary>
        public GameObject ChangeNameBtn;

        /// <summary>
        /// The confirm change name btn.
        /// </summary>
        public GameObject ConfirmChangeNameBtn;

        /// <summary>
        /// The privilege level label.
        /// </summary>
        public UILabel PrivilegeLevelLabel;

        /// <summary>
        /// The privilege desc label.
        /// </summary>
        public UILabel PrivilegeDescLabel;

        /// <summary>
        /// The recharge notice label.
        /// </summary>
        public UILabel RechargeNoticeLabel;

        /// <summary>
        /// The recharge vip level label.
        /// </summary>
        public UILabel RechargeVipLevelLabel;

        /// <summary>
        /// The privilege vip level label.
        /// </summary>
        public UILabel PrivilegeVipLevelLabel;

        /// <summary>
        /// The privilege vip desc label.
        /// </summary>
        public UILabel PrivilegeVipDescLabel;

        /// <summary>
        /// The shop btn.
        /// </summary>
        public GameObject ShopBtn;

        /// <summary>
        /// The close btn.
        /// </summary>
        public GameObject CloseBtn;

        /// <summary>
        /// The start.
        /// </summary>
        private void Start()
        {
            UIEventListener.Get(this.ShopBtn).onClick = this.OnShopBtnClick;
            UIEventListener.Get(this.CloseBtn).onClick = this.OnCloseClick;
            UIEventListener.Get(this.ChangeNameBtn).onClick = this.OnChangeNameBtnClick;
            UIEventListener.Get(this.ConfirmChangeNameBtn).onClick = this.OnChangeNameConfirmBtnClick;
            UIEventListener.Get(this.HeadButton.gameObject).onClick = this.OnHeadBtnClick;
            // Observers are added only in Start, and the notification names must match the method
            // names on this class.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurMoneyChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnHeadIndexChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurExpChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurLevelChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnVipLevelChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnItemCountChange");
        }

        /// <summary>
        /// The on enable.
        /// </summary>
        private void OnEnable()
        {
            this.RefreshPersonInfo();
            this.RefreshLevelPrivilege();
            this.RefreshVipPrivilege();
        }

        /// <summary>
        /// The refresh person info.
        /// </summary>
        private void RefreshPersonInfo()
        {
            int headIndex = (int)PlayerManager.GetInstance().GetPlayUser().HeadIndex;
            HeadConf headConf = PlayerManager.GetInstance().GetHeadConf(headIndex);
            // Without a config for the head index, the whole refresh is skipped, including the
            // exp, coin and name labels below.
            if (headConf == null)
            {
                return;
            }

            this.HeadSprite.spriteName = headConf.AtlasName;
            this.HeadButton.normalSprite = headConf.AtlasName;

            uint vipLevel = PlayerManager.GetInstance().GetPlayUser().VIPLevel;
            this.VipSprite.spriteName = "Vip" + vipLevel;

            int curExp = (int)PlayerManager.GetInstance().GetPlayUser().CurExp;
            // The cast to float avoids integer division. For example, 30 / 120 gives 0.25, where
            // integer division would give 0. If GetExpMax returns 0, the result is infinity or
            // NaN.
            float percent = (float)curExp / PlayerManager.GetInstance().GetExpMax();
            this.ExpSlider.value = percent;
            this.ExpLabel.text = curExp + "/" + PlayerManager.GetInstance().GetExpMax();
            this.CoinLabel.text = PlayerManager.GetInstance().GetPlayUser().CurMoney.ToString();
            this.RainbowLabel.text = PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin.ToString();
            this.LevelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();
            this.NameLabel.text = PlayerManager.GetInstance().GetPlayUser().UserName;
            this.IdLabel.text = "ID:" + PlayerManager.GetInstance().GetPlayUser().UserId;
        }

        /// <summary>
        /// The refresh level privilege.
        /// </summary>
        private void RefreshLevelPrivilege()
        {
            this.PrivilegeLevelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();
            ExpConf expConf = PlayerManager.GetInstance().GetExpConf(PlayerManager.GetInstance().GetPlayUser().CurLevel);
            // The config values are shown as whole percentages in NGUI color markup: green for the
            // value, then white again.
            int dailyPercent = (int)expConf.DailyBounsAdd;
            int timePercent = (int)expConf.TimeBounsAdd;
            int eventPercent = (int)expConf.ActivityAdd;
            string desc = string.Format("Daily Bonus [00ff00ff]+{0}%[ffffffff]\nTime Bonus [00ff00ff]+{1}%[ffffffff]\nCollect Event [00ff00ff]+{2}%[ffffffff]", dailyPercent, timePercent, eventPercent);
            this.PrivilegeDescLabel.text = desc;
        }

        /// <summary>
        /// The refresh vip privilege.
        /// </summary>
        private void RefreshVipPrivilege()
        {
            // 充值提示
            int vipLevel = (int)PlayerManager.GetInstance().GetPlayUser().VIPLevel;
            // Below VIP 6 the notice shows the next VIP level. At 6 or above it repeats the
            // current level.
            this.RechargeVipLevelLabel.text = vipLevel < 6 ? (vipLevel + 1).ToString() : vipLevel.ToString();
            float remainRmb = PlayerManager.GetInstance().GetRemainNextLevelRmb();
            string message = "to purchase [ffff00ff]{0:F2}$ [ffffffff]you can become";
            // The amount still needed for the next VIP level is shown with two decimals, for
            // example 4.5 shows as 4.50.
            message = string.Format(message, remainRmb);
            this.RechargeNoticeLabel.text = message;

            // vip 特权
            this.PrivilegeVipLevelLabel.text = vipLevel.ToString();
            VipConf vipConf = PlayerManager.GetInstance().GetVipConf(vipLevel);
            this.PrivilegeVipDescLabel.text = vipConf.VipPrivileges;
        }

        /// <summary>
        /// The on vip level change.
        /// </summary>
        private void OnVipLevelChange()
        {
            this.RefreshPersonInfo();
            this.RefreshVipPrivilege();
        }

        /// <summary>
        /// The on shop btn click.
        /// </summary>
        /// <param name="go">
        /// The go.
        /// </param>
        private void OnShopBtnClick(GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.ShopPanel);
        }

        /// <summary>
        /// The on change name btn click.
        /// </summary>
        /// <param name="go">
        /// The go.
        /// </param>
        private void OnChangeNameBtnClick(GameObject go)
        {
            AudioHelper.GetInstance().PlayAudio(
                this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1f, "Sounds/");
            this.InputUserName.SetActive(true);
        }

        /// <summary>
        /// The on change name confirm btn click.
        /// </summary>
        /// <param name="go">
        /// The go.
        /// </param>
        private void OnChangeNameConfirmBtnClick(GameObject go)
        {
            AudioHelper.GetInstance().PlayAudio(
                this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1f, "Sounds/");
            // The nickname is read from NameLabel, so the input field has to write into that label
            // for the typed name to be sent.
            string nickname = this.NameLabel.text;
            NetworkMgr.PSend.SEND_CG_REQ_MODIFY_NICKNAME(nickname);
            this.InputUserName.SetActive(false);
        }

        /// <summary>
        /// The on head btn click.
        /// </summary>
        /// <param name="go">
        /// The go.
        /// </param>
        private void OnHeadBtnClick(GameObject go)
        {
            AudioHelper.GetInstance().PlayAudio(
                this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1f, "Sounds/");
            UIManager.GetInstance().ShowUi(UIManager.Panel.HeadPanel);
        }

        /// <summary>
        /// The on cur money change.
        /// </summary>
        private void OnCurMoneyChange()
        {
            this.CoinLabel.text = PlayerManager.GetInstance().GetPlayUser().CurMoney.ToString();
        }

        /// <summary>
        /// The on head index change.
        /// </summary>
        private void OnHeadIndexChange()
        {
            int headIndex = (int)PlayerManager.GetInstance().GetPlayUser().HeadIndex;
            HeadConf headConf = PlayerManager.GetInstance().GetHeadConf(headIndex);
            if (headConf == null)
            {
                return;
            }

            // This repeats the head part of RefreshPersonInfo. Keep both the same.
            this.HeadSprite.spriteName = headConf.AtlasName;
            this.HeadButton.normalSprite = headConf.AtlasName;
        }

        /// <summary>
        /// The on cur exp change.
        /// </summary>
        private void OnCurExpChange()
        {
            int curExp = (int)PlayerManager.GetInstance().GetPlayUser().CurExp;
            float percent = (float)curExp / PlayerManager.GetInstance().GetExpMax();
            this.ExpSlider.value = percent;
            this.ExpLabel.text = curExp + "/" + PlayerManager.GetInstance().GetExpMax();
        }

        /// <summary>
        /// The on item count change.
        /// </summary>
        private void OnItemCountChange()
        {
            this.RainbowLabel.text = PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin.ToString();
        }

        /// <summary>
        /// The on cur level change.
        /// </summary>
        private void OnCurLevelChange()
        {
            this.LevelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();
        }

        /// <summary>
        /// The on close click.
        /// </summary>
        /// <param name="go">
        /// The go.
        /// </param>
        private void OnCloseClick(GameObject go)
        {
            // Closing goes back to the play panel during a game and to the start panel otherwise.
            if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.GameScene)
            {
                UIManager.GetInstance().ShowUi(UIManager.Panel.PlayPanel);
            }
            else
            {
                UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
            }
        }
    }
}
