/*
 * Shows the daily bonus payout: the base reward of the segment the wheel landed on, a level bonus
 * and a VIP bonus as percentages of it, and their sum. The values are filled once in Start from
 * PlayerManager data. On enable it replays a timed sound sequence. The confirm button then flies a
 * coin particle along a Bezier curve to the top bar icon. Once the coin arrives, the panel returns
 * to Begin and runs the Wizard1 check.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View
{
    //每日签到结算面板.cs
    public class DailyBounsSettlement : MonoBehaviour
    {
        /// <summary>
        /// Scales curve progress per fixed step; at 1.5 the flight takes about two-thirds of a
        /// second after its 0.5 s delay.
        /// </summary>
        float Speed = 1.5f;//金币粒子移动速度
        //等级显示的label
        private UILabel _levelLabel;
        private UILabel _levelAddLabel;
        private UISprite _vipSprite;
        private UILabel _vipAddLabel;
        private UILabel _levelGold;
        private UILabel _vipGold;
        private UILabel _totalGoldLabel;
        private UILabel _dailyBounsLabel;
        private Bezier _mBezier;
        /// <summary>
        /// Curve parameter, running from 0 to just past 1.
        /// </summary>
        private float _mBezierTime;
        private GameObject _particleObj;
        /// <summary>
        /// True while the coin flight runs; blocks repeat confirm clicks.
        /// </summary>
        private bool _animState;
        private int _addGoldCount = 0;

        // Use this for initialization
        void Start()
        {
            UIEventListener.Get(transform.Find("dailyBouns/dailyBounsBg/confirmBtn").gameObject).onClick = ButtonClick;
            _levelLabel = transform.Find("dailyBouns/dailyBounsBg/reward1/LevelIcon/levelLabel").gameObject.GetComponent<UILabel>();
            _levelAddLabel = transform.Find("dailyBouns/dailyBounsBg/reward1/percent").gameObject.GetComponent<UILabel>();
            _levelGold = transform.Find("dailyBouns/dailyBounsBg/reward1/total").gameObject.GetComponent<UILabel>();
            _vipSprite = transform.Find("dailyBouns/dailyBounsBg/reward2/vipIcon").gameObject.GetComponent<UISprite>();
            _vipAddLabel = transform.Find("dailyBouns/dailyBounsBg/reward2/percent").gameObject.GetComponent<UILabel>();
            _vipGold = transform.Find("dailyBouns/dailyBounsBg/reward2/total").gameObject.GetComponent<UILabel>();
            _dailyBounsLabel = transform.Find("dailyBouns/dailyBounsBg/DailyBounsGold").gameObject.GetComponent<UILabel>();
            _totalGoldLabel = transform.Find("dailyBouns/dailyBounsBg/settlement/totalGoldLabel").gameObject.GetComponent<UILabel>();
            _particleObj = transform.Find("dailyBouns/dailyBounsBg/settlement/goldAnim").gameObject;

            RefreshDailyBounsSettlement();
        }

        void RefreshDailyBounsSettlement()
        {
            // Segment index stored by the wheel panel from the server reply.
            long index = PlayerManager.GetInstance().GetPlayUser().DailyBouns;
            DailyBounsConf dailyBounsConf = PlayerManager.GetInstance().GetDailyBounsConf((int)index);//领取的金币数量
            if (dailyBounsConf == null)
            {
                // No config for the index: the labels keep whatever they showed before.
                return;
            }
            _levelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();//玩家当前等级
            ExpConf expConf = PlayerManager.GetInstance().GetExpConf(PlayerManager.GetInstance().GetPlayUser().CurLevel);
            _levelAddLabel.text = expConf.DailyBounsAdd + "%";
            // Rounds half up via +0.5 and Floor: a reward of 333 at 15% gives 49.95 + 0.5 = 50.45,
            // so 50.
            float curLevelExtraCount = (float)dailyBounsConf.RewardCount * expConf.DailyBounsAdd / 100 + 0.5f;
            int curLevelGold = (int)Mathf.Floor(curLevelExtraCount);//当前等级领取的金币数量
            _levelGold.text = curLevelGold.ToString();//当前等级因额外加成而增加到的金额

            _vipSprite.spriteName = PlayerManager.GetInstance().GetVipIconPath();
            VipConf vipConf = PlayerManager.GetInstance().GetVipConf((int)PlayerManager.GetInstance().GetPlayUser().VIPLevel);//当前VIP的信息
            _vipAddLabel.text = vipConf.DailyBounsGift + "%";
            // Same half-up rounding for the VIP share: 1000 at 5% gives 50.
            float curVipAdd = dailyBounsConf.RewardCount * vipConf.DailyBounsGift / 100f + 0.5f;
            int curVipGold = (int)Mathf.Floor(curVipAdd);
            _vipGold.text = curVipGold.ToString();//当前VIP等级因额外加成而增加到的金额

            _dailyBounsLabel.text = dailyBounsConf.RewardCount.ToString();

            // Total is base plus level share plus VIP share: 1000 + 150 + 50 = 1200.
            _totalGoldLabel.text = (dailyBounsConf.RewardCount + curLevelGold + curVipGold).ToString();
            _addGoldCount = dailyBounsConf.RewardCount + curLevelGold + curVipGold;
        }

        void OnEnable()
        {
            // Restores the confirm button that a previous click hid.
            transform.Find("dailyBouns/dailyBounsBg/confirmBtn").gameObject.SetActive(true);
            StartCoroutine(PlayAudioEffect());
        }

        IEnumerator PlayAudioEffect()
        {
            // Plays the first sound at 0.1 s, then three message sounds at 0.8, 1.3 and 1.8 s
            // after enable.
            yield return new WaitForSeconds(0.1f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Star, false, true);
            yield return new WaitForSeconds(0.7f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Message);
            yield return new WaitForSeconds(0.5f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Message);
            yield return new WaitForSeconds(0.5f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Message);
        }

        void ButtonClick(GameObject button)
        {
            if(_animState)
            {
                return;
            }
            _animState = true; 
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, true);
            transform.Find("dailyBouns/dailyBounsBg/confirmBtn").gameObject.SetActive(false);
            // Starts the coin at the settlement sprite so that the curve begins there.
            _particleObj.transform.position = transform.Find("dailyBouns/dailyBounsBg/settlement/Sprite").position;
            _particleObj.SetActive(true);
            ParticleSystem particleSystem = _particleObj.GetComponent<ParticleSystem>();
            particleSystem.Play();
            _mBezierTime = 0.0f;
            Transform endTransform = GameObject.Find("UI Root/FunctionPanel/topBg/SpriteIcon").transform;
            // The curve runs from the coin's start to the top bar coin icon, with the two fixed
            // vectors as its middle points.
            _mBezier = new Bezier(_particleObj.transform.position, new Vector3(-0.5f, 0.5f, 0.0f), new Vector3(0.5f, -0.5f, 0.0f), endTransform.position);
            StartCoroutine(CoinBezier());
        }

        IEnumerator CoinBezier()
        {
            // Lets the particle play in place for half a second before it moves.
            yield return new WaitForSeconds(0.5f);
            while (true)
            {
                yield return new WaitForFixedUpdate();
                // With Unity's default 0.02 s fixed step this adds 0.03 per step, so about 34
                // steps pass before it exceeds 1.
                _mBezierTime += Time.fixedDeltaTime * Speed;
                Vector3 pos = _mBezier.GetPointAtTime(_mBezierTime);
                // Position is set before the end check, so the last frame uses a value slightly
                // past 1.
                _particleObj.transform.position = pos;
                if (_mBezierTime > 1.0f)
                {
                    _mBezierTime = 0;
                    _animState = false;
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Booked, false, true);
                    // Leaves 0.8 s for the arrival sound before switching panels.
                    Invoke("DailyBounsEnd", 0.8f);
                    break;
                }
            }
        }

        private void DailyBounsEnd()
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
            WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard1);
        }
    }
}
