/*
 * Drives a three-reel slot animation by scrolling each reel's material texture, then pays a reward
 * from the three symbols the reels stop on. A GameRotateResult packet arrives through AnsNetWork,
 * and LuckyDrawResultReturn turns its single item id into three reel symbols. LuckyDrawStart then
 * arms per-reel accelerate, cruise and brake countdowns. FixedUpdate only moves the reels while
 * the state is LuckyDrawRoll, which a caller sets through SetLuckyDrawStatus, so a spin needs both
 * that state and a start. When the last reel stops, CheckRollerComplete moves to LuckyDrawReward,
 * clears the animation flag and calls PayLuckyDrawReward, which on a loss returns to
 * LuckyDrawFinish and notifies the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Network;
using Msg;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Awake stores the scene instance that GetInstance returns, so GetInstance yields null until
    /// Awake has run.
    /// </summary>
    public class LuckyDrawManager : MonoBehaviour
    {
        /// <summary>
        /// Spin lifecycle: Roll while reels may move, Reward once all three have stopped, and
        /// Finish when idle and ready for another spin.
        /// </summary>
        public enum LuckyDrawState
        {
            LuckyDrawRoll,
            LuckyDrawReward,
            LuckyDrawFinish
        }

        /// <summary>
        /// For values 1 to 24 the int value is the symbol's slot on the reel strip: RollerUpdate
        /// turns it into the stop position value * 0.125 - 0.0625. The server's result id is cast
        /// straight to this type.
        /// </summary>
        public enum RollerItem
        {
            //第一列 8 
            Unreturn,//未激活
            Parvalue100,//100币
            Hamburgers,//汉堡
            Wild,//万能牌
            Parvalue300,//300币
            Free20Sec,//免费玩20秒        *
            Bears,//玩偶熊
            Free50Coin,//免费50币
            //第二列 8
            Parvalue500,//500币
            CrowGoldBox,//金色相框
            BowTies,//绑带
            Free15Sec,//免费玩15秒 
            Free10Coin,//10币 
            Accelerate,//加速
            Parvalue50,//50币 
            CrowSilverBox,//银色相框
            //第三列 8
            Superdraw,//超级抽奖券
            Free30Coin,//30币
            Shark,//鲨场
            SecretGift,//服装
            Pushall,//全推落壁
            Free90Coin,//90币+成就1
            Carnations,//康乃馨
            Wall20Sec,//20秒落壁  
            Ice,//堆雪人

            Winnings1, //头奖1 转动时不出现
            Winnings2, //头奖2 转动时不出现
            Winnings3, //头奖3 转动时不出现
            Winnings4, //头奖4 转动时不出现
            Winnings5, //头奖5 转动时不出现
            Winnings6, //头奖6 转动时不出现
            Winnings7, //头奖7 转动时不出现
            Winnings8, //头奖8 转动时不出现
            /// <summary>
            /// NotWinning is the losing id; LuckyDrawResultReturn replaces it with a random losing
            /// combination of visible symbols.
            /// </summary>
            NotWinning,//未中奖
        }

        private static LuckyDrawManager _instance;

        /// <summary>
        /// Cruise speed in reel units per second; one full reel cycle is 3 units, so a cruising
        /// reel turns once every 1.5 s.
        /// </summary>
        private readonly float _maxSpeed = 2f;
        /// <summary>
        /// Per-reel phase lengths in seconds, indexed by reel 0 to 2 like every other per-reel list
        /// here.
        /// </summary>
        private readonly List<float> _accelerateTimeList;
        private readonly List<float> _decelerateTimeList;
        /// <summary>
        /// Cruise time after acceleration; with the 3 s brake the reels stop 1 + 0.6 + 3 = 4.6 s,
        /// 1.5 + 1.3 + 3 = 5.8 s and 2 + 2 + 3 = 7 s after LuckyDrawStart, one after another, if
        /// the result is already known.
        /// </summary>
        private readonly List<float> _averageTimeList;

        /// <summary>
        /// Seconds left in each phase; LuckyDrawStart refills them from the time lists, and
        /// RollerUpdate counts them down to choose the current phase.
        /// </summary>
        private List<float> _accelerateList;
        private List<float> _decelerateList;
        private List<float> _averageList;

        /// <summary>
        /// True while a reel is still moving; RollerUpdate skips reels that are false, and the spin
        /// completes when all three are false.
        /// </summary>
        private bool[] _rollerStatus;
        /// <summary>
        /// Scroll position of each reel, rebuilt every step from the phase formulas rather than
        /// accumulated.
        /// </summary>
        private List<float> _rollerDistance;
        /// <summary>
        /// Added to each formula so a new spin starts where the last one stopped; it is rewritten
        /// once at the end of cruise to aim the stop, then reduced modulo 3 when the reel stops.
        /// </summary>
        private List<float> _rollerOffset;
        /// <summary>
        /// Seconds since LuckyDrawStart, shared by all reels; the cruise and brake positions are
        /// computed directly from it.
        /// </summary>
        private float _rotationTime;

        private List<RollerItem> _result;
        private List<Renderer> _rollerRenderers;
        private LuckyDrawState _luckyDrawStatus;
        /// <summary>
        /// True from LuckyDrawStart until all reels stop; it blocks a second start.
        /// </summary>
        private bool _luckyDrawAnimState;

        /// <summary>
        /// Height of one texture strip in reel units; four strips of 0.75 make up the 3-unit cycle.
        /// </summary>
        private readonly float _distance;

        /// <summary>
        /// Unity runs this constructor when it creates the component, before Awake. All results
        /// start as Unreturn and the state as Finish, so CheckLuckyDrawStatus is true at load.
        /// </summary>
        public LuckyDrawManager()
        {
            _accelerateTimeList = new List<float> { 1f, 1.5f, 2f };
            _decelerateTimeList = new List<float> { 3f, 3f, 3f };
            _averageTimeList = new List<float> { 0.6f, 1.3f, 2f };

            _accelerateList = new List<float> { 0, 0, 0 };
            _decelerateList = new List<float> { 0, 0, 0 };
            _averageList = new List<float> { 0, 0, 0 };

            _rollerStatus = new[] { false, false, false };
            _rollerDistance = new List<float> { 0, 0, 0 };
            _rollerOffset = new List<float> { 0.3125f, 0.3125f, 0.3125f };

            _result = new List<RollerItem> { RollerItem.Unreturn, RollerItem.Unreturn, RollerItem.Unreturn };
            _luckyDrawStatus = LuckyDrawState.LuckyDrawFinish;

            _distance = 0.75f;
        }

        public static LuckyDrawManager GetInstance()
        {
            return _instance;
        }

        private void Awake()
        {
            _instance = this;
        }

        // Use this for initialization
        void Start()
        {
            // Renderers are stored in reel order; RollerUpdate indexes them with the same 0 to 2
            // used by the other per-reel lists.
            _rollerRenderers = new List<Renderer>();
            var go = GameObject.Find("Dynamic/Roller");
            var roller1 = go.transform.Find("Roller1").gameObject.GetComponent<Renderer>();
            var roller2 = go.transform.Find("Roller2").gameObject.GetComponent<Renderer>();
            var roller3 = go.transform.Find("Roller3").gameObject.GetComponent<Renderer>();
            _rollerRenderers.Add(roller1);
            _rollerRenderers.Add(roller2);
            _rollerRenderers.Add(roller3);

            // OnExitGameSence removes this same delegate.
            NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
        }

        public void AnsNetWork(int id, Stream body)
        {
            // Every packet reaches this handler. Only ID_GameRotateResult is read, and its Id is
            // passed on as an int RollerItem value.
            var msgId = (MsgId)id;
            switch (msgId)
            {
                case MsgId.ID_GameRotateResult:
                    {
                        var info = new GameRotateResult();
                        GameRotateResult.Deserialize(body, info);
                        LuckyDrawResultReturn((int)info.Id);
                        break;
                    }
                default:
                    break;
            }
        }

        public void OnExitGameSence()
        {
            NetworkMgr.GetInstance().DelDelegatePacketProc(AnsNetWork);
        }

        void FixedUpdate()
        {
            // Nothing advances outside LuckyDrawRoll, not even _rotationTime, so the reels freeze
            // in place if the state changes mid-spin.
            if (_luckyDrawStatus != LuckyDrawState.LuckyDrawRoll)
            {
                return;
            }

            // Inside FixedUpdate, Unity reports Time.deltaTime as the fixed step, so this clock
            // and the phase countdowns in RollerUpdate advance by the same amount.
            _rotationTime += Time.fixedDeltaTime;
            RollerUpdate();
        }

        /// <summary>
        /// Picks each moving reel's phase by the first countdown still positive (accelerate,
        /// cruise, brake), else stops it, then writes the texture offset.
        /// </summary>
        private void RollerUpdate()
        {
            for (var i = 0; i < 3; i++)
            {
                if (!_rollerStatus[i])
                {
                    continue;
                }

                // Constant rates that reach or leave _maxSpeed in the phase time. With a 3 s brake
                // at speed 2, the brake covers 2/3 * 9 / 2 = 3 units, exactly one reel cycle.
                var accelerateAc = _maxSpeed / _accelerateTimeList[i];
                var decelerateAc = _maxSpeed / _decelerateTimeList[i];
                var decelerateDistance = decelerateAc * _decelerateTimeList[i] * _decelerateTimeList[i] / 2;

                //Accelerate
                if (_accelerateList[i] > 0)
                {
                    _accelerateList[i] -= Time.deltaTime;
                    var t = _accelerateTimeList[i] - _accelerateList[i];
                    // Distance under constant acceleration. At the phase end it reaches _maxSpeed
                    // * time / 2 (1 unit for reel 0), and the cruise formula gives the same value
                    // at that moment, so the reel does not jump.
                    _rollerDistance[i] = accelerateAc * t * t / 2 + _rollerOffset[i];
                }
                //AverageMoving
                else if (_averageList[i] > 0 || (_result[i] == RollerItem.Unreturn))
                {
                    // This branch also keeps running while the result is Unreturn, so a reel
                    // cruises on until a symbol is known.
                    _averageList[i] -= Time.deltaTime;
                    _rollerDistance[i] = _rotationTime * _maxSpeed - accelerateAc * _accelerateTimeList[i] *_accelerateTimeList[i] / 2 + _rollerOffset[i];

                    // For a known result this runs once and sets the stop target x: the symbol
                    // centre result * 0.125 - 0.0625 in the next 3-unit cycle ahead. For symbol 1
                    // at distance 2.5, floor(2.5 / 3 + 1) * 3 = 3, so x = 3.0625.
                    if (_averageList[i] <= 0)
                    {
                        var luckyDrawAnimAddDistance = (int)_result[i] * 0.125f - 0.0625f;
                        var x = luckyDrawAnimAddDistance + Mathf.Floor(_rollerDistance[i] / 3f + 1f) * 3f;
                        // The offset is rebuilt so that the brake, which adds decelerateDistance
                        // to the raw distance, ends exactly on x.
                        _rollerDistance[i] = _rollerDistance[i] - _rollerOffset[i];
                        _rollerOffset[i] = x - decelerateDistance - _rollerDistance[i];
                    }
                }
                //Decelerate
                else if (_decelerateList[i] > 0)
                {
                    _decelerateList[i] -= Time.deltaTime;
                    var t = _decelerateTimeList[i] - _decelerateList[i];
                    // Cruise position minus the speed lost while braking. After the full brake the
                    // raw distance has grown by decelerateDistance and the reel rests on x.
                    _rollerDistance[i] = _maxSpeed * _rotationTime - decelerateAc * t * t / 2 - accelerateAc * _accelerateTimeList[i] * _accelerateTimeList[i] / 2 + _rollerOffset[i];
                }
                //MovingFinish
                else if (_rollerStatus[i])
                {
                    // Keeps the resting position within one cycle; the next spin adds it as its
                    // starting point, so the reel continues from the symbol it shows.
                    _rollerOffset[i] = _rollerDistance[i] % 3;
                    _rollerStatus[i] = false;
                    // Runs once per reel stop and only acts when this was the last reel still
                    // moving.
                    CheckRollerComplete();
                    AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Slotstop, false, true, true, 1f, "Sounds/");
                }
                // Each 0.75 units moves the horizontal offset one quarter step from 0.75 down to
                // 0, and the remainder scrolls vertically. At distance 1.0, index 1 gives x = (3 -
                // 1) * 0.25 = 0.5 and y = -0.75 + 0.25 = -0.5.
                var index = (int)Mathf.Floor(_rollerDistance[i] / _distance);
                var v2 = new Vector2((3 - (index % 4)) * 0.25f, -_distance + (_rollerDistance[i] % _distance));
                _rollerRenderers[i].material.SetTextureOffset("_MainTex", v2);
            }
        }

        /// <summary>
        /// True only when idle with no animation running; LuckyProgress checks this before starting
        /// a new draw.
        /// </summary>
        public bool CheckLuckyDrawStatus()
        {
            return _luckyDrawStatus == LuckyDrawState.LuckyDrawFinish && !_luckyDrawAnimState;
        }

        private void CheckRollerComplete()
        {
            // Reached on the last reel's stop, so reward payment and the wizard checks happen once
            // per spin.
            if (!_rollerStatus[0] && !_rollerStatus[1] && !_rollerStatus[2])
            {
                _luckyDrawStatus = LuckyDrawState.LuckyDrawReward;
                SetLuckyDrawComplete();
                PayLuckyDrawReward();
                WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard4);
                WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard5);
            }
        }

        /// <summary>
        /// Ignored while a spin is animating, so a second result during a spin is dropped. The
        /// flag is cleared by SetLuckyDrawComplete when the reels stop.
        /// </summary>
        public void LuckyDrawStart(RollerItem a = RollerItem.Unreturn, RollerItem b = RollerItem.Unreturn, RollerItem c = RollerItem.Unreturn)
        {
            if (_luckyDrawAnimState)
            {
                return;
            }

            _luckyDrawAnimState = true;

            AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Slot, false, true, true, 1f, "Sounds/");
            // Every countdown is refilled and every reel marked moving. The state is not changed
            // here, so the reels only move while LuckyDrawRoll is set.
            _accelerateList[0] = _accelerateTimeList[0];
            _accelerateList[1] = _accelerateTimeList[1];
            _accelerateList[2] = _accelerateTimeList[2];

            _decelerateList[0] = _decelerateTimeList[0];
            _decelerateList[1] = _decelerateTimeList[1];
            _decelerateList[2] = _decelerateTimeList[2];

            _averageList[0] = _averageTimeList[0];
            _averageList[1] = _averageTimeList[1];
            _averageList[2] = _averageTimeList[2];

            _rollerStatus[0] = true;
            _rollerStatus[1] = true;
            _rollerStatus[2] = true;

            _rotationTime = 0;

            // The result is stored last. With the Unreturn defaults, the reels cruise until
            // SetLuckyDrawResult supplies symbols.
            SetLuckyDrawResult(a, b, c);
        }

        /// <summary>
        /// A reel reads its stop target from _result when its cruise ends, so a later change does
        /// not move that reel's stop, but PayLuckyDrawReward still reads the new values.
        /// </summary>
        public void SetLuckyDrawResult(RollerItem a, RollerItem b, RollerItem c)
        {
            _result[0] = a;
            _result[1] = b;
            _result[2] = c;
        }

        /// <summary>
        /// A win needs three equal symbols, or one Wild with the other two equal; for example
        /// Free15Sec, Wild, Free15Sec pays Free15Sec.
        /// </summary>
        private void PayLuckyDrawReward()
        {
            //三為為相同圖 or 有萬用牌
            if ((_result[0] == _result[1] && _result[1] == _result[2]) ||
                (_result[0] == RollerItem.Wild && _result[1] == _result[2]) ||
                (_result[1] == RollerItem.Wild && _result[0] == _result[2]) ||
                (_result[2] == RollerItem.Wild && _result[0] == _result[1]))
            {
                // The paid item is the first reel unless that is Wild; then it is the second reel,
                // which the win rule makes equal to the third. Three Wilds, or a match with no
                // case below, pay nothing.
                var rewardItem = _result[0];
                if (rewardItem == RollerItem.Wild)
                {
                    rewardItem = _result[1];
                }

                switch (rewardItem)
                {
                    case RollerItem.Free20Sec://免費玩20秒
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Free20Sec);
                        break;
                    case RollerItem.Free15Sec://免費玩15秒
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Free15Sec);
                        break;
                    case RollerItem.Parvalue50://50幣
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Parvalue50);
                        break;
                    case RollerItem.Parvalue100://100幣
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Parvalue100);
                        break;
                    case RollerItem.Parvalue300://300幣
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Parvalue300);
                        break;
                    case RollerItem.Parvalue500://500幣
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Parvalue500);
                        break;
                    case RollerItem.Free50Coin://免費50
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Free50Coin);
                        break;
                    case RollerItem.Free90Coin://免費90
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Free90Coin);
                        break;
                    case RollerItem.CrowSilverBox://银相框
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.CrowSilverBox);
                        break;
                    case RollerItem.CrowGoldBox://金相框
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.CrowGoldBox);
                        break;
                    case RollerItem.Wall20Sec://20秒落壁
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Wall20Sec);
                        break;
                    case RollerItem.Pushall://全推落壁
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.PushAll);
                        break;
                    case RollerItem.Accelerate://加速
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.AccelerateCollection);
                        break;
                    case RollerItem.Ice://堆雪人
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.FreezeCollection);
                        break;
                    case RollerItem.Shark://鲨场
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.SharkCollection);
                        break;
                    case RollerItem.Superdraw://超级抽奖券
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.SuperDraw);
                        break;
                    case RollerItem.Carnations://康乃馨
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Carnations);
                        break;
                    case RollerItem.Hamburgers://汉堡
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Hamburgers);
                        break;
                    case RollerItem.Bears://玩偶熊
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Bears);
                        break;
                    case RollerItem.BowTies://绑带
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.BowTies);
                        break;
                    case RollerItem.SecretGift://服装
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.SecretGift);
                        break;
                    case RollerItem.Free10Coin://10币
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Free10Coin);
                        break;
                    case RollerItem.Free30Coin://30币
                        SkillManager.GetInstance().PayRewardStair(SkillManager.SkillType.Free30Coin);
                        break;
                }
            }
            else
            {
                // Only a loss returns to Finish and tells the server the draw is over here; a win
                // leaves the state at LuckyDrawReward.
                SetLuckyDrawStatus(LuckyDrawState.LuckyDrawFinish);
                NetworkMgr.PSend.SEND_CG_REQ_LUCKY_DRAW_COMPLETE();
            }
        }

        /// <summary>
        /// Clears the flag that blocks LuckyDrawStart and keeps CheckLuckyDrawStatus false;
        /// CheckRollerComplete calls it when the reels stop.
        /// </summary>
        public void SetLuckyDrawComplete()
        {
            _luckyDrawAnimState = false;
        }

        public void SetLuckyDrawStatus(LuckyDrawState state)
        {
            _luckyDrawStatus = state;
        }

        public LuckyDrawState GetLuckyDrawState()
        {
            return _luckyDrawStatus;
        }

        /// <summary>
        /// Expands one server item id into three reel symbols and starts the spin; an Unreturn id
        /// is ignored.
        /// </summary>
        public void LuckyDrawResultReturn(int result)
        {
            var resultItem = (RollerItem)result;
            if (resultItem == RollerItem.Unreturn)
            {
                return;
            }

            if (resultItem == RollerItem.NotWinning)
            {
                // A losing result gets a random combination that can never meet the win rule in
                // PayLuckyDrawReward.
                var resultList = new[] { RollerItem.NotWinning, RollerItem.NotWinning, RollerItem.NotWinning };

                // Integer Random.Range excludes its upper bound, so random1 < 4 gives a 4 in 20
                // near miss: a pair from symbols 1 to 12 plus one from 13 to 24. The ranges never
                // overlap, so three of a kind cannot occur.
                var random1 = UnityEngine.Random.Range(0, 20);
                if (random1 < 4)
                {
                    var random2 = UnityEngine.Random.Range(0, 2);
                    var tempA = (RollerItem)UnityEngine.Random.Range(1, 13);
                    var tempB = (RollerItem)UnityEngine.Random.Range(13, 25);

                    // Wild is swapped out, since a Wild beside a pair would count as a win.
                    if (tempA == RollerItem.Wild)
                    {
                        tempA = RollerItem.Parvalue100;
                    }

                    if (random2 == 0)
                    {
                        resultList[0] = tempA;
                        resultList[1] = tempA;
                        resultList[2] = tempB;
                    }
                    else
                    {
                        resultList[0] = tempA;
                        resultList[1] = tempB;
                        resultList[2] = tempB;
                    }
                }
                else
                {
                    // Otherwise each reel draws from its own third of 1 to 24, so all three
                    // differ. A Wild can only land on the first reel, and the other two still
                    // differ, so the result still loses.
                    resultList[0] = (RollerItem)UnityEngine.Random.Range(1, 9);
                    resultList[1] = (RollerItem)UnityEngine.Random.Range(9, 17);
                    resultList[2] = (RollerItem)UnityEngine.Random.Range(17, 25);
                }
                // Swaps each position with a random one, so the pair or the Wild does not always
                // land on the same reel.
                for (var i = 0; i < resultList.Length; i++)
                {
                    var swap = resultList[i];
                    var random = UnityEngine.Random.Range(0, resultList.Length);
                    resultList[i] = resultList[random];
                    resultList[random] = swap;
                }

                LuckyDrawStart(resultList[0], resultList[1], resultList[2]);
            }
            else
            {
                // A win shows three of the item. 4 times in 20 the middle one becomes Wild and the
                // order is shuffled, and PayLuckyDrawReward still pays the same item because the
                // other two match.
                var resultList = new[] { resultItem, resultItem, resultItem };
                if (UnityEngine.Random.Range(0, 20) < 4)
                {
                    resultList[1] = RollerItem.Wild;
                    for (var i = 0; i < resultList.Length; i++)
                    {
                        var swap = resultList[i];
                        var random = UnityEngine.Random.Range(0, resultList.Length);
                        resultList[i] = resultList[random];
                        resultList[random] = swap;
                    }
                }

                LuckyDrawStart(resultList[0], resultList[1], resultList[2]);
            }
        }
    }
}
