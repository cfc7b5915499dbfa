/*
 * Presents the timed gold reward with its level and VIP bonuses, then flies a coin effect to the
 * top bar and claims the gold. Each time the panel is enabled, it rewinds and replays its entry
 * tweens, fills the labels from player data and plays a short chain of sounds. A confirm click
 * starts a particle at the coin icon and moves it along a Bezier curve in fixed-step time. When
 * the curve ends, a delayed call sends the free-gold request and switches to the Begin panel.
 * _animState blocks a second click while the coin is flying.
 */
using System.Collections;

using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Network;
using Msg;

namespace Assets.Script.View
{
    /// <summary>
    /// 定时奖励面板
    /// </summary>
    public class TimeSettlement : MonoBehaviour
    {
        private UILabel _levelLabel;
        private UILabel _levelAddLabel;
        private UISprite _vipSprite;
        private UILabel _vipAddLabel;
        private UILabel _levelGold;
        private UILabel _vipGold;
        private UILabel _totalGoldLabel;
        private UILabel _rewardCountLabel;
        private Bezier _mBezier;
        /// <summary>
        /// The curve parameter is reset to 0 on each click and advanced in CoinBezier until it
        /// passes 1.
        /// </summary>
        private float _mBezierTime;
        private GameObject _particleObj;
        /// <summary>
        /// True from the confirm click until the coin flight ends.
        /// </summary>
        private bool _animState;
        /// <summary>
        /// Multiplier on fixedDeltaTime. At a 0.02 s fixed step the curve advances 0.03 per step
        /// and passes 1 after 34 steps, about 0.68 s.
        /// </summary>
        float Speed = 1.5f;
        public GameObject ConfirmBtn;
        public Transform CoinTransform;
        public TweenPosition RewardCountLabelTweenPosition;
        public TweenScale RewardCountLabelTweenScale;
        public TweenPosition Reward1TweenPosition;
        public TweenPosition Reward2TweenPosition;
        public TweenScale SettlementTweenScale;
        public TweenPosition ConfirmBtnTweenPosition;
        #region Mono
        private void Awake()
        {
            // Every reference is fetched by child path here, so the public tween fields end up
            // holding these children's components whatever they held before. A renamed child
            // breaks the lookup.
            UIEventListener.Get(transform.Find("timeSettlement/confirmBtn").gameObject).onClick = ButtonClick;
            _levelLabel = transform.Find("timeSettlement/reward1/LevelIcon/levelLabel").gameObject.GetComponent<UILabel>();
            _levelAddLabel = transform.Find("timeSettlement/reward1/percent").gameObject.GetComponent<UILabel>();
            _levelGold = transform.Find("timeSettlement/reward1/total").gameObject.GetComponent<UILabel>();

            _vipSprite = transform.Find("timeSettlement/reward2/vipIcon").gameObject.GetComponent<UISprite>();
            _vipAddLabel = transform.Find("timeSettlement/reward2/percent").gameObject.GetComponent<UILabel>();
            _vipGold = transform.Find("timeSettlement/reward2/total").gameObject.GetComponent<UILabel>();

            _rewardCountLabel = transform.Find("timeSettlement/rewardCountLabel").gameObject.GetComponent<UILabel>();

            _totalGoldLabel = transform.Find("timeSettlement/settlement/totalGoldLabel").gameObject.GetComponent<UILabel>();
            _particleObj = transform.Find("timeSettlement/settlement/goldAnim").gameObject;
            ConfirmBtn = transform.Find("timeSettlement/confirmBtn").gameObject;
            CoinTransform = transform.Find("timeSettlement/settlement/coinIcon");

            RewardCountLabelTweenPosition = transform.Find("timeSettlement/rewardCountLabel").gameObject.GetComponent<TweenPosition>();
            RewardCountLabelTweenScale = transform.Find("timeSettlement/rewardCountLabel").gameObject.GetComponent<TweenScale>();
            Reward1TweenPosition = transform.Find("timeSettlement/reward1").gameObject.GetComponent<TweenPosition>();
            Reward2TweenPosition = transform.Find("timeSettlement/reward2").gameObject.GetComponent<TweenPosition>();
            SettlementTweenScale = transform.Find("timeSettlement/settlement").gameObject.GetComponent<TweenScale>();
            ConfirmBtnTweenPosition = ConfirmBtn.GetComponent<TweenPosition>();
        }

        /// <summary>
        /// 刷新定时奖励面板
        /// </summary>
        private void RefreshTimeSettlement()
        {
            // Bonuses are percentages of the base reward, rounded half up by flooring x+0.5. For
            // example, 250 coins with TimeBounsAdd 15 gives 37.5, shown as 38. With TimeGift 10
            // the VIP part is 25, so the total shows 313.
            var rewardCount = PlayerManager.GetInstance().GetTimeRewardCount();
            _rewardCountLabel.text = rewardCount.ToString();
            _levelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();
            //等级加成
            var levelConf = PlayerManager.GetInstance().GetExpConf(PlayerManager.GetInstance().GetPlayUser().CurLevel);
            _levelAddLabel.text = levelConf.TimeBounsAdd + "%";
            var levelGold = (int)Mathf.Floor((rewardCount * levelConf.TimeBounsAdd) / 100f + 0.5f);
            _levelGold.text = levelGold.ToString();
            //VIP加成
            _vipSprite.spriteName = PlayerManager.GetInstance().GetVipIconPath();
            // The VIP bonus row is looked up by the player's VIP level, cast to int.
            var vipConf = PlayerManager.GetInstance().GetVipConf((int)PlayerManager.GetInstance().GetPlayUser().VIPLevel);
            _vipAddLabel.text = vipConf.TimeGift + "%";
            var vipGold = (int)Mathf.Floor((rewardCount * vipConf.TimeGift) / 100f + 0.5f);
            _vipGold.text = vipGold.ToString();
            
            _totalGoldLabel.text = (rewardCount + levelGold + vipGold).ToString();
        }

        private void OnEnable()
        {
            // Each transform is placed at its tween's from value before the reset, so the panel
            // shows the start pose rather than the end pose from the last showing.
            RewardCountLabelTweenPosition.transform.localPosition = RewardCountLabelTweenPosition.from;
            RewardCountLabelTweenScale.transform.localScale = RewardCountLabelTweenScale.from;
            Reward1TweenPosition.transform.localPosition = Reward1TweenPosition.from;
            Reward2TweenPosition.transform.localPosition = Reward2TweenPosition.from;
            SettlementTweenScale.transform.localScale = SettlementTweenScale.from;
            ConfirmBtnTweenPosition.transform.localPosition = ConfirmBtnTweenPosition.from;
            
            RewardCountLabelTweenPosition.ResetToBeginning();
            RewardCountLabelTweenPosition.PlayForward();
            RewardCountLabelTweenScale.ResetToBeginning();
            RewardCountLabelTweenScale.PlayForward();
            Reward1TweenPosition.ResetToBeginning();
            Reward1TweenPosition.PlayForward();
            Reward2TweenPosition.ResetToBeginning();
            Reward2TweenPosition.PlayForward();
            SettlementTweenScale.ResetToBeginning();
            SettlementTweenScale.PlayForward();
            ConfirmBtnTweenPosition.ResetToBeginning();
            ConfirmBtnTweenPosition.PlayForward();

            // The last claim hid the button and left the particle active, so both are restored
            // here.
            ConfirmBtn.SetActive(true);
            _particleObj.SetActive(false);
            RefreshTimeSettlement();

            // The sounds play about 0.1, 0.8, 1.3 and 1.8 s after enabling, spaced by the waits
            // below.
            StartCoroutine(PlayAudioEffect());
        }

        private IEnumerator PlayAudioEffect()
        {
            yield return new WaitForSeconds(0.1f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Star, false, true, true);
            yield return new WaitForSeconds(0.7f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Message, false, true, true);
            yield return new WaitForSeconds(0.5f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Message, false, true, true);
            yield return new WaitForSeconds(0.5f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Message, false, true, true);
        }
        #endregion

        private void ButtonClick(GameObject button)
        {
            // Clicks are ignored until the current coin flight finishes.
            if (_animState) return;
            _animState = true;
            ConfirmBtn.SetActive(false);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button,
                false, true, true);
            // The particle starts at the coin icon. The curve runs from that point to the top-bar
            // icon, found by a scene path outside this panel, with two fixed control points.
            _particleObj.transform.position = CoinTransform.position;
            _particleObj.SetActive(true);
            ParticleSystem particle = _particleObj.GetComponent<ParticleSystem>();
            particle.Play();
            _mBezierTime = 0;
            Transform iconTransform = GameObject.Find("UI Root/FunctionPanel/topBg/SpriteIcon").transform;
            _mBezier = new Bezier(_particleObj.transform.position, new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0),
                iconTransform.position);
            StartCoroutine(CoinBezier());
        }

        IEnumerator CoinBezier()
        {
            // The half-second wait lets the particle burst play in place before it starts moving.
            yield return new WaitForSeconds(0.5f);
            while (true)
            {
                // Stepping on WaitForFixedUpdate ties the flight length to the fixed step rather
                // than the frame rate.
                yield return new WaitForFixedUpdate();
                _mBezierTime += Time.fixedDeltaTime * Speed;
                Vector3 pos = _mBezier.GetPointAtTime(_mBezierTime);
                _particleObj.transform.position = pos;
                // Once the parameter passes 1, the flight is over. The parameter is reset, clicks
                // are allowed again, the arrival sound plays and TimeRewardEnd is scheduled.
                if (_mBezierTime > 1f)
                {
                    _mBezierTime = 0;
                    _animState = false;

                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Booked,
                        false, true, true);
                    Invoke("TimeRewardEnd", 0.8f);
                    break;
                }
            }
        }

        private void TimeRewardEnd()
        {
            // The gold is requested only here, 0.8 s after the coin lands, and then the Begin
            // panel takes over.
            NetworkMgr.PSend.SEND_CG_REQ_MSGID(MsgId.ID_GetFreeGold);
            UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
        }

    }
}
