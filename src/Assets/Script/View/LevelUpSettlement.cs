namespace Assets.Script.View
{
    using System.Collections;

    using Assets.Script.Manager;

    using UnityEngine;

    /// <summary>
    /// The level up settlement.
    /// </summary>
    public class LevelUpSettlement : MonoBehaviour
    {
        /// <summary>
        /// The star tween scale.
        /// </summary>
        public TweenScale StarTweenScale;

        /// <summary>
        /// The star tween position.
        /// </summary>
        public TweenPosition StarTweenPosition;

        /// <summary>
        /// The reward 1 tween position.
        /// </summary>
        public TweenPosition Reward1TweenPosition;

        /// <summary>
        /// The reward 2 tween position.
        /// </summary>
        public TweenPosition Reward2TweenPosition;

        /// <summary>
        /// The settlement tween scale.
        /// </summary>
        public TweenScale SettlementTweenScale;

        /// <summary>
        /// The buttom tween position.
        /// </summary>
        public TweenPosition ButtomTweenPosition;

        /// <summary>
        /// The _level label.
        /// </summary>
        private UILabel _levelLabel;

        /// <summary>
        /// The _level gold.
        /// </summary>
        private UILabel _levelGold;

        /// <summary>
        /// The _vip sprite.
        /// </summary>
        private UISprite _vipSprite;

        /// <summary>
        /// The _vip add label.
        /// </summary>
        private UILabel _vipAddLabel;

        /// <summary>
        /// The _vip gold.
        /// </summary>
        private UILabel _vipGold;

        /// <summary>
        /// The _level up label.
        /// </summary>
        private UILabel _levelUpLabel;

        /// <summary>
        /// The _total gold label.
        /// </summary>
        private UILabel _totalGoldLabel;

        /// <summary>
        /// The awake.
        /// </summary>
        private void Awake()
        {
            // button click
            GameObject confirmButton = this.transform.Find("LevelUp/levelUpBg/confirmBtn").gameObject;
            // All these paths are fixed by the prefab layout, and Find returning null would throw
            // here in Awake.
            UIEventListener.Get(confirmButton).onClick = this.ButtonClick;
            this._levelLabel = this.transform.Find("LevelUp/levelUpBg/reward1/LevelIcon/levelLabel").gameObject.GetComponent<UILabel>();
            this._levelGold = this.transform.Find("LevelUp/levelUpBg/reward1/total").gameObject.GetComponent<UILabel>();

            this._vipSprite = this.transform.Find("LevelUp/levelUpBg/reward2/vipIcon").gameObject.GetComponent<UISprite>();
            this._vipAddLabel = this.transform.Find("LevelUp/levelUpBg/reward2/percent").gameObject.GetComponent<UILabel>();
            this._vipGold = this.transform.Find("LevelUp/levelUpBg/reward2/total").gameObject.GetComponent<UILabel>();

            this._levelUpLabel = this.transform.Find("LevelUp/levelUpBg/Sprite/level").gameObject.GetComponent<UILabel>();
            this._totalGoldLabel = this.transform.Find("LevelUp/levelUpBg/settlement/totalGoldLabel").gameObject.GetComponent<UILabel>();
        }

        /// <summary>
        /// The refresh level up settlement.
        /// </summary>
        private void RefreshLevelUpSettlement()
        {
            // levelup label
            int upgradeLevel = (int)PlayerManager.GetInstance().GetPlayUser().CurLevel;
            // The header label and the reward label both show the level the player has reached.
            this._levelUpLabel.text = upgradeLevel.ToString();
            
            // reward level
            this._levelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();

            // 升级奖励;
            int levelGold = 0;
            // UpgradeLevelCache counts levels gained since the last settlement, and each gained
            // level adds its own reward, walking down from the current level. For example, going
            // from level 5 to 7 gives a cache of 2 and sums the rewards of levels 7 and 6.
            for (int i = 0; i < PlayerManager.GetInstance().GetPlayUser().UpgradeLevelCache; i++)
            {
                ExpConf expConf = PlayerManager.GetInstance().GetExpConf(PlayerManager.GetInstance().GetPlayUser().CurLevel - (uint)i);
                // If several levels are crossed, the int sum of the rewards could overflow.
                levelGold += (int)expConf.RewardCount;
            }

            // level gold label
            this._levelGold.text = levelGold.ToString();

            // vip sprite
            this._vipSprite.spriteName = PlayerManager.GetInstance().GetVipIconPath();

            // vip add lebel
            VipConf vipConf = PlayerManager.GetInstance().GetVipConf((int)PlayerManager.GetInstance().GetPlayUser().VIPLevel);
            // UpgradeGift is a percentage bonus applied to the level reward.
            this._vipAddLabel.text = vipConf.UpgradeGift + "%";

            // vip gold label
            int vipGold = (int)Mathf.Floor(levelGold * vipConf.UpgradeGift / 100f + 0.5f);
            this._vipGold.text = vipGold.ToString();

            // The total is the level reward plus the VIP bonus, for example 150 + 23 = 173.
            this._totalGoldLabel.text = (levelGold + vipGold).ToString();
            
            // clear cache
            PlayerManager.GetInstance().GetPlayUser().UpgradeLevelCache = 0;
        }

        /// <summary>
        /// The on enable.
        /// </summary>
        private void OnEnable()
        {
            // Every tween is reset before it plays, so the entrance animation restarts each time
            // the panel is shown, not just the first time.
            this.StarTweenScale.ResetToBeginning();
            this.StarTweenScale.PlayForward();

            this.StarTweenPosition.ResetToBeginning();
            this.StarTweenPosition.PlayForward();

            this.Reward1TweenPosition.ResetToBeginning();
            this.Reward1TweenPosition.PlayForward();

            this.Reward2TweenPosition.ResetToBeginning();
            this.Reward2TweenPosition.PlayForward();

            this.SettlementTweenScale.ResetToBeginning();
            this.SettlementTweenScale.PlayForward();

            this.ButtomTweenPosition.ResetToBeginning();
            this.ButtomTweenPosition.PlayForward();

            // The labels are filled on every enable, not in Awake, because the level and cache
            // change between showings.
            this.RefreshLevelUpSettlement();

            // The sound delays are cumulative, about 0.1s, 0.8s, 1.3s and 1.8s after enable, and
            // are meant to line up with the tween timings.
            this.StartCoroutine(this.PlayAudioEffect());
        }

        /// <summary>
        /// The play audio effect.
        /// </summary>
        /// <returns>
        /// The
        ///     <see cref="IEnumerator"/>
        ///     .
        /// </returns>
        private IEnumerator PlayAudioEffect()
        {
            yield return new WaitForSeconds(0.1f);
            AudioHelper.GetInstance().PlayAudio(
                this.gameObject, AudioHelper.MusicTypeEffect.Star, false, true, true, 1f, "Sounds/");

            yield return new WaitForSeconds(0.7f);
            AudioHelper.GetInstance().PlayAudio(
                this.gameObject, AudioHelper.MusicTypeEffect.Message, false, true, true, 1f, "Sounds/");

            yield return new WaitForSeconds(0.5f);
            AudioHelper.GetInstance().PlayAudio(
                this.gameObject, AudioHelper.MusicTypeEffect.Message, false, true, true, 1f, "Sounds/");

            yield return new WaitForSeconds(0.5f);
            AudioHelper.GetInstance().PlayAudio(
              this.gameObject, AudioHelper.MusicTypeEffect.Message, false, true, true, 1f, "Sounds/");
        }

        /// <summary>
        /// The button click.
        /// </summary>
        /// <param name="button">
        /// The button.
        /// </param>
        private void ButtonClick(GameObject button)
        {
            AudioHelper.GetInstance().PlayAudio(
               this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1f, "Sounds/");
            UIManager.GetInstance().ShowUi(UIManager.Panel.PlayPanel);
        }
    }
}
