/*
 * Runs the coin-pusher's skills and reward payouts from one scene-wide instance that Awake
 * registers and GetInstance returns. Awake finds the scene objects by path and loads coin layouts
 * from a CSV file. The payout coroutines then spawn coins through CoinManager one at a time and
 * stop as soon as the current scene is no longer GameScene. Each timed effect (ice, acceleration,
 * wall, basket pause) uses a status flag and an accumulator of extra seconds, and an Invoke-driven
 * check method either re-arms itself or ends the effect. PayRewardStair plays the reward sound and
 * effect and stops the pusher, then PayReward applies the reward two seconds later.
 */
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.BaseClass;
using Assets.Script.Control;
using Assets.Script.Manager;
using Assets.Script.Network;
using Msg;
using UnityEngine;
using Coin = Assets.Script.BaseClass.Coin;

namespace Assets.Script.Manager
{
    // 技能管理器
    public class SkillManager : MonoBehaviour
    {
        #region 技能效果

        /// <summary>
        /// Values are cast to int to look up items and skill configs in PlayClothesSkill, which
        /// handles 2001–2006. PayRewardStair picks a sound and effect for each value from 0 to 22;
        /// values 23 and above still get the lucky notice and PayReward.
        /// </summary>
        public enum SkillType
        {
            FreezeCollection = 0, // 锁住当前场景 气球
            AccelerateCollection = 1, // 加速 气球
            SharkCollection = 2, // 震动抖出物品 气球
            Free10Coin = 3, // 赠送5个10
            Free30Coin = 4, // 赠送2个30
            Free50Coin = 5, // 赠送1个50币
            Free90Coin = 6, // 赠送1个90币
            Parvalue50 = 7, // 赠送(超级抽奖50)
            Wall20Sec = 8, // 获得挡板20S(20秒抽奖)
            Parvalue100 = 9, // 赠送(超级抽奖100)
            Free15Sec = 10, // 获得挡板15S(15秒抽奖)
            CrowSilverBox = 11, // 奖励(银色宝箱)
            CrowGoldBox = 12, // 奖励(金色宝箱)
            PushAll = 13, // 推得全掉
            Free20Sec = 14, // 获得挡板20S(20秒抽奖)
            Parvalue300 = 15, // 赠送(超级抽奖300)
            Parvalue500 = 16, // 赠送(超级抽奖500)
            SuperDraw = 17, // 超级抽奖(400-500)
            Carnations = 18, // 奖励(康乃馨)
            Hamburgers = 19, // 奖励(汉堡)
            Bears = 20, // 奖励(小熊)
            BowTies = 21, // 奖励(蝴蝶结)
            SecretGift = 22, // 赠送(神秘盒子)
            FreezeSkill = 23, // 物品技能:停止气球
            AccelerateSkill = 24, // 物品技能:加速
            SharkSkill = 25, // 物品技能:震动
            CoinInitSkill = 26, // 初始化币
            CoinResetSkill = 27, // 重新生成币位置
            CrowFreeCoin = 28, // 掉落币
            Winnings100Percent = 29, // 中奖比例
            Winnings70Percent = 30,
            Winnings50Percent = 31,
            Winnings30Percent = 32,
            Winnings500Coin = 33,
            Winnings300Coin = 34,
            Winnings200Coin = 35,
            Winnings100Coin = 36,
            BasketPause = 2001,
            FreeLuckyDraw = 2002,
            FreeGiftCoin = 2003,
            ChangeCoin = 2004,
            FreeSkillWall = 2005,
            FreeSkillDouble = 2006,
        }

        #endregion 技能效果

        /// <summary>
        /// Assigned in Awake, so GetInstance returns null before Awake runs, and the most recent
        /// Awake wins if there are several instances.
        /// </summary>
        private static SkillManager _instance;

        /// <summary>
        /// Seconds of acceleration requested while it is already running; CheckAccelerateEnd spends
        /// them by re-invoking itself once, then zeroes the value.
        /// </summary>
        private float _accelerateTime;
        /// <summary>
        /// True from the first AccelerateSkillStart until CheckAccelerateEnd finds no time left; it
        /// decides between starting the effect and extending it.
        /// </summary>
        private bool _accelerateStatus; // Accelerate buff
        /// <summary>
        /// Extra freeze seconds gathered while the ice effect is active; CheckIceStatus uses them
        /// the same way.
        /// </summary>
        private float _iceTime;
        private bool _iceStatus; //Ice buff
        /// <summary>
        /// Extra wall seconds requested while the wall is already out.
        /// </summary>
        private float _wallTime;
        private bool _wallStatus; //Wall buff
        /// <summary>
        /// True while the basket is paused; later PlayBasketPause calls only add to _basketTime.
        /// </summary>
        private bool _basketStatus; //暂停吊篮移动
        private float _basketTime; //时间

        private GameObject _mainCamera;
        private GameObject _coinPusher; //推币机


        public PhysicMaterial Material; //推币台物理属性
        public GameObject Wall; //活动挡板
        public GameObject Taimian; //台面不冻结
        public GameObject Bingmian; //台面冻结
        public Transform GenPosition; //生成坐标

        // 加速推币台
        private float _accelerate = 15;

        // 台面不可滑动
        private float _ice = 15;
        // 挡板
        private float _wall = 20;

        private float _coinDiameter; // 币直径

        #region 预设生成

        /// <summary>
        /// Wait before each spawn in most payout coroutines, so 20 coins take about one second.
        /// </summary>
        private readonly float _freeCoindelay = 0.05f; //抛币间隔
        /// <summary>
        /// Interval for PayFreeSec; freeTime there also grows by 1/3 per coin, so the phase of the
        /// sine advances 40/3, about 13.33 radians, per coin.
        /// </summary>
        private readonly float _freeSecDelay = 1f / 3f; //抛币间隔(坐标)
        /// <summary>
        /// Multiplies freeTime inside the sine in PayFreeSec, which spreads consecutive coins
        /// across the width instead of sweeping smoothly.
        /// </summary>
        private float _speed = 40; //移动速度

        #endregion 预设生成

        /// <summary>
        /// Base friction restored by CloseIcePlatform; the freeze halves both values, for example
        /// 0.4 to 0.2 and 0.6 to 0.3.
        /// </summary>
        private readonly float _dynamicFriction = 0.4f; //动摩擦力
        private readonly float _staticFriction = 0.6f; //静摩擦力
        /// <summary>
        /// Keyed by layout index; when the CSV has several rows with one index, the first row is
        /// kept.
        /// </summary>
        private Dictionary<int, CoinLayout> _initCoinLayouts = new Dictionary<int, CoinLayout>();

        public static SkillManager GetInstance()
        {
            return _instance;
        }

        // 退出游戏场景
        public void OnExitGameSence()
        {
            StopAllCoroutines();
        }

        #region 初始化布局

        /// <summary>
        /// Sets the instance before anything else so other objects can reach it. Every Find path
        /// must exist in the scene, because each result is dereferenced at once. The layout config
        /// loads last.
        /// </summary>
        private void Awake()
        {
            _instance = this;
            _mainCamera = GameObject.Find("Main Camera");
            _coinPusher = GameObject.Find("Dynamic/Pusher");
            _coinDiameter = 1.05f;
            var stationary = GameObject.Find("Stationary");
            Taimian = stationary.transform.Find("platformNormal").gameObject;
            Bingmian = stationary.transform.Find("platformIce").gameObject;
            Wall = GameObject.Find("Dynamic/Wall");
            var boxCollider = GameObject.Find("collider/platformcollider/GameObject").GetComponent<BoxCollider>();
            // Keeps the platform collider's material itself, so later friction changes affect that
            // collider directly.
            Material = boxCollider.material;
            InitCoinLayoutConf();
        }

        /// <summary>
        /// Each CSV row holds one layout: column 0 is the index, columns 3–8 give coin counts for
        /// six rows, and N (the sum of those counts) coin types start at column 9. N x positions
        /// follow from 9+N, then six z values from 9+2N. For example, counts 2,1,0,0,0,0 give N=3:
        /// types in columns 9–11, x in 12–14, z in 15–20.
        /// </summary>
        public void InitCoinLayoutConf()
        {
            var reader = new CSVReader("Config/CoinLayout.csv");
            var rowCount = reader.getRowCount();
            for (var rowI = 0; rowI < rowCount; rowI++)
            {
                var coinLayout = new CoinLayout();
                coinLayout.LayoutIndex = reader.getInt(rowI, 0);
                // Reads the six per-row coin counts from columns 3 to 8.
                for (var columnI = 0; columnI < 6; columnI++)
                {
                    var colNumber = 3 + columnI;
                    coinLayout.RowList.Add(reader.getInt(rowI, colNumber));
                }
                var colLen = 9;
                var totalCoinCount = 0;
                // Sums the six counts into N, which fixes where the x and z blocks start.
                for (var columnI = 0; columnI < 6; columnI++)
                {
                    for (var rowJ = 0; rowJ < coinLayout.RowList[columnI]; rowJ++)
                    {
                        totalCoinCount++;
                    }
                }
                // Reads the N coin types in row order, so CoinList and CoinPosition share indices.
                for (var columnI = 0; columnI < 6; columnI++)
                {
                    for (var rowJ = 0; rowJ < coinLayout.RowList[columnI]; rowJ++)
                    {
                        var coinType = reader.getInt(rowI, colLen);
                        coinLayout.CoinList.Add(coinType);
                        colLen += 1;
                    }
                }
                // The z values come after the x block, but they are read first because every
                // position needs its row's z.
                colLen = 9 + 2 * totalCoinCount;
                for (var columnI = 0; columnI < 6; columnI++)
                {
                    coinLayout.CoinColList.Add(reader.getFloat(rowI, colLen));
                    colLen += 1;
                }
                // Moves back to the x block. Each coin takes its own x, the fixed height -0.73 and
                // the z of its row; in the example above, the third coin (row 1) gets x from
                // column 14 and z from column 16.
                colLen = 9 + totalCoinCount;
                for (var columnI = 0; columnI < 6; columnI++)
                {
                    for (var rowJ = 0; rowJ < coinLayout.RowList[columnI]; rowJ++)
                    {
                        var z = coinLayout.CoinColList[columnI];
                        coinLayout.CoinPosition.Add(new Vector3(reader.getFloat(rowI, colLen), -0.73f, z));
                        colLen += 1;
                    }
                }
                if (!_initCoinLayouts.ContainsKey(coinLayout.LayoutIndex))
                {
                    _initCoinLayouts.Add(coinLayout.LayoutIndex, coinLayout);
                }
            }
        }

        // 推币机抛出金币
        public System.Collections.IEnumerator PayRotateCoin(List<CoinInfo> coinList)
        {
            // Waits before every coin, the first included, and drops each one at height 4.5 and z
            // 10 with a random x from -2 to 2. It does not switch the pusher back on.
            foreach (var ci in coinList)
            {
                yield return new WaitForSeconds(_freeCoindelay);
                if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                {
                    break;
                }
                var offsetX = Random.Range(-2f, 2f);
                var pos = new Vector3(offsetX, 4.5f, 10);
                CoinManager.GetInstance().SpawnerCoin(ci.Id, pos, CoinManager.SpawnType.Reward,
                    Coin.GetCoinType((int)ci.Gold));
            }
        }

        // 获得金币特效
        public System.Collections.IEnumerator PlaySpawnCoin(Msg.Coin coin)
        {
            // Plays the gold effect first and spawns 0.1 s later, so the coin appears after the
            // effect has started. The FreeSpawn type is given the zero vector as its position.
            EffectsManager.Instance.PlaySpawnGoldPs(); //播放获得金币特效
            yield return new WaitForSeconds(0.1f);
            CoinManager.GetInstance().SpawnerCoin(coin.Id, Vector3.zero,
                CoinManager.SpawnType.FreeSpawn, Coin.GetRainbowType((int)coin.Gold));
        }

        // 生成初始化币列表
        public System.Collections.IEnumerator InitMapCoins(List<CoinInfo> coinList)
        {
            // Zero Gold marks a collection item, which is spawned through CollectionManager with
            // Type cast to its enum. Otherwise types 1, 2, 16 and 17 use the plain coin type for
            // the gold value and all others use the rainbow type.
            foreach (var ci in coinList)
            {
                yield return new WaitForSeconds(_freeCoindelay);
                if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                {
                    break;
                }
                var offsetX = Random.Range(-2f, 2f);
                var pos = new Vector3(offsetX, 4.5f, 10);
                if (ci.Gold == 0)
                {
                    CollectionManager.GetInstance().SpawnerCollection(ci.Id, (CollectionManager.CollectionType)ci.Type, false);
                }
                else if (ci.Type == 1 || ci.Type == 2 || ci.Type == 16 || ci.Type == 17)
                {
                    CoinManager.GetInstance().SpawnerCoin(ci.Id, pos, CoinManager.SpawnType.Reward, Coin.GetCoinType((int)ci.Gold));
                }
                else
                {
                    CoinManager.GetInstance().SpawnerCoin(ci.Id, pos, CoinManager.SpawnType.Reward, Coin.GetRainbowType((int)ci.Gold));

                }
            }
            // Runs after the loop even when it ended early through the scene check, so the pusher
            // is switched on in both cases.
            CoinManager.GetInstance().SetPushCoinStatus(true); //开启推币机
        }

        /// <summary>
        ///     免费抛币
        /// </summary>
        /// <param name="coinList"></param>
        /// <returns></returns>
        public System.Collections.IEnumerator PayFreeCoin(List<CoinInfo> coinList)
        {
            // Like PayFreeGiftCoin, but afterwards it restarts the pusher and marks the lucky draw
            // finished.
            foreach (var ci in coinList)
            {
                yield return new WaitForSeconds(_freeCoindelay);
                if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                {
                    break;
                }
                var offsetX = Random.Range(-2f, 2f);
                var pos = new Vector3(offsetX, 4.5f, 10);
                CoinManager.GetInstance().SpawnerCoin(ci.Id, pos,
                    CoinManager.SpawnType.Reward,
                    Coin.GetRainbowType((int)ci.Gold));
            }
            CoinManager.GetInstance().SetPushCoinStatus(true);
            LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawFinish);
        }

        /// <summary>
        ///     免费赠送物品
        /// </summary>
        /// <param name="coinList"></param>
        /// <returns></returns>
        public System.Collections.IEnumerator PayFreeGiftCoin(List<CoinInfo> coinList)
        {
            // Spawns the coins only; pusher state and lucky-draw state are left unchanged.
            foreach (var ci in coinList)
            {
                yield return new WaitForSeconds(_freeCoindelay);
                if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                {
                    break;
                }
                var offsetX = Random.Range(-2f, 2f);
                var pos = new Vector3(offsetX, 4.5f, 10);
                CoinManager.GetInstance().SpawnerCoin(ci.Id, pos,
                    CoinManager.SpawnType.Reward,
                    Coin.GetRainbowType((int)ci.Gold));
            }
        }

        /// <summary>
        ///     免费抛币(左右抛出)
        /// </summary>
        /// <param name="coinList"></param>
        /// <returns></returns>
        public System.Collections.IEnumerator PayFreeSec(List<CoinInfo> coinList)
        {
            // Sweeps the drop point left and right with x = 2·sin(freeTime·40), which always lies
            // between -2 and 2. For the first coin freeTime is 1/3, the phase is 13.33 and x is
            // about 1.39.
            var freeTime = 0f;
            foreach (var ci in coinList)
            {
                yield return new WaitForSeconds(_freeSecDelay);
                if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                {
                    break;
                }
                freeTime += 1f / 3;
                var offsetX = Mathf.Sin(freeTime * _speed) * 2;
                var pos = new Vector3(offsetX, 4.5f, 10);
                CoinManager.GetInstance().SpawnerCoin(ci.Id, pos,
                    CoinManager.SpawnType.Reward,
                    Coin.GetRainbowType((int)ci.Gold));
            }
            // Like PayFreeCoin, it restarts the pusher and finishes the lucky draw after the last
            // coin, or after an early exit.
            CoinManager.GetInstance().SetPushCoinStatus(true);
            LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawFinish);
        }

        #endregion 初始化布局

        #region 技能冻结

        /// <summary>
        ///     技能开始冻住推币机
        /// </summary>
        public void FreezeSkillStart()
        {
            // The first use swaps in the ice platform, halves friction and schedules the end in
            // _ice seconds. A use during the effect only adds _ice to _iceTime. For example, uses
            // at t=0 and t=5 end at t=30: the t=15 check finds 15 s banked and re-invokes itself.
            if (!_iceStatus)
            {
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Ice, false, true, true);
                _iceStatus = true;
                Bingmian.SetActive(true);
                Taimian.SetActive(false);
                // Halving friction makes coins slide more easily; Material is the shared collider
                // material, so the change applies to every collider using it until
                // CloseIcePlatform restores it.
                Material.dynamicFriction = _dynamicFriction * 0.5f;
                Material.staticFriction = _staticFriction * 0.5f;
                // Called by method name, so renaming CheckIceStatus breaks this call silently.
                Invoke("CheckIceStatus", _ice);
            }
            else
                _iceTime += _ice;

            // The buff display gets _ice more seconds on every call, whether the call started the
            // effect or extended it.
            BuffManager.Instance.AddTimerTime(BuffManager.BuffType.Icetimer, _ice);
        }


        //关闭冻结推币台
        private void CloseIcePlatform()
        {
            // Restores the normal platform and both base friction values, undoing each change
            // FreezeSkillStart made.
            Taimian.SetActive(true);
            Bingmian.SetActive(false);
            Material.dynamicFriction = _dynamicFriction;
            Material.staticFriction = _staticFriction;
        }

        /// <summary>
        /// Spends the banked seconds in one rescheduled call and zeroes them. Uses that arrive
        /// after this point add to a fresh accumulator for the next check.
        /// </summary>
        private void CheckIceStatus()
        {
            if (_iceTime > 0)
            {
                Invoke("CheckIceStatus", _iceTime);
                _iceTime = 0f;
            }
            else
            {
                CloseIcePlatform();
                _iceStatus = false;
            }
        }

        #endregion 技能冻结

        #region 技能加速

        //启动加速技能
        public void AccelerateSkillStart()
        {
            // Same pattern as the freeze: the first call turns on the pusher's faster rate and
            // schedules CheckAccelerateEnd in _accelerate seconds; later calls bank more time.
            if (!_accelerateStatus)
            {
                _accelerateStatus = true;
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Speed, false, true, true);
                _coinPusher.GetComponent<CoinPusher>().SetAccelerateRate(true);
                Invoke("CheckAccelerateEnd", _accelerate); //设置加速时间
            }
            else
                _accelerateTime += _accelerate;//加速持续时间
            //通知Buff系统补充时间
            BuffManager.Instance.AddTimerTime(BuffManager.BuffType.Accelerate, _accelerate);

        }


        //取消推币机带币速度
        private void CloseSkillAccelerate()
        {
            _coinPusher.GetComponent<CoinPusher>().SetAccelerateRate(false);
        }

        /// <summary>
        /// Re-arms for the banked time, or switches the faster rate off and clears the flag when
        /// none is left.
        /// </summary>
        private void CheckAccelerateEnd()
        {
            if (_accelerateTime <= 0)
            {
                CloseSkillAccelerate();
                _accelerateStatus = false;
            }
            else
            {
                Invoke("CheckAccelerateEnd", _accelerateTime);
                _accelerateTime = 0f;
            }
        }

        #endregion 技能加速

        #region 技能挡板

        /// <summary>
        ///     开量移动挡板
        /// </summary>
        /// <param name="time"></param>
        public void WallStart(float time = 20, bool buffTime = true)
        {
            // Any time within 0.1 of 20 is replaced by _wall, so the default and WallStart(20)
            // both follow the field's value.
            if (Mathf.Abs(time - 20) < 0.1) time = _wall;
            if (!_wallStatus)
            {
                _wallStatus = true;
                // Slides the wall to local z 5.5 over 2 s. The check fires at time+2 so the
                // slide-in does not eat into the active time; with time 20 the wall starts back at
                // 22 s.
                iTween.MoveTo(Wall, iTween.Hash("position", new Vector3(0, 0, 5.5f), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
                Invoke("CheckWallStatus", time + 2f);
                // buffTime only controls the first notification; extensions always notify the buff
                // system.
                if (buffTime)
                {
                    //通知Buff系统补充时间
                    BuffManager.Instance.AddTimerTime(BuffManager.BuffType.Walltimer, time + 2f);
                }
            }
            else
            {
                // Extensions add only time, without the 2 s slide offset.
                _wallTime += time;
                //通知Buff系统补充时间
                BuffManager.Instance.AddTimerTime(BuffManager.BuffType.Walltimer, time);
            }
        }

        private void WallStartComplete()
        {
            // Slides the wall back to local z 0 over 2 s, the reverse of the move in WallStart.
            iTween.MoveTo(Wall, iTween.Hash("position", new Vector3(0, 0, 0), "time", 2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        }

        /// <summary>
        /// Same reschedule-or-finish logic as CheckIceStatus; the flag clears before the return
        /// slide starts.
        /// </summary>
        private void CheckWallStatus()
        {
            if (_wallTime <= 0)
            {
                _wallStatus = false;
                WallStartComplete();
            }
            else
            {
                Invoke("CheckWallStatus", _wallTime);
                _wallTime = 0f;
            }
        }

        #endregion 技能挡板

        #region 技能震动

        /// <summary>
        /// Plays the shake sound, starts the force pulses and plays the camera Animation
        /// component's default clip.
        /// </summary>
        public void SharkSkillStart()
        {
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Shake, false, true, true);
            var cameraAnimation = _mainCamera.GetComponent<Animation>();
            StartCoroutine(SharkIEnumerator());
            cameraAnimation.Play();
        }

        /// <summary>
        /// Takes a snapshot of the active coins and collection items when it starts, so objects
        /// spawned during the shake are left alone. It applies 5 random pushes 0.05 s apart, about
        /// a quarter second in all.
        /// </summary>
        private System.Collections.IEnumerator SharkIEnumerator()
        {
            var sharkList = new List<GameObject>();
            sharkList.AddRange(CoinManager.GetInstance().GetUseCoinList());
            sharkList.AddRange(CollectionManager.GetInstance().GetUseCollectList());
            var i = 0;
            while (i < 5)
            {
                yield return new WaitForSeconds(0.05f);
                foreach (var go in sharkList)
                {
                    // Unity's null check also skips objects destroyed after the snapshot was
                    // taken.
                    if (go == null)
                    {
                        continue;
                    }
                    var coin = go.GetComponent<Coin>();
                    var collect = go.GetComponent<Assets.Script.BaseClass.Collection>();
                    var rb = go.GetComponent<Rigidbody>();
                    // Objects with neither component are skipped; the rest are expected to carry a
                    // Rigidbody.
                    if (!(coin || collect)) {
                        continue;
                    }
                    // Scaling by mass gives every object the same range of velocity change
                    // whatever its weight: x from -40 to 40, y upward only, z from -40 to 0.
                    var sharkforceX = Random.Range(-40f, 40f) * rb.mass;
                    var sharkforceY = Random.Range(0f, 40f) * rb.mass;
                    var sharkforceZ = Random.Range(-40f, 0f) * rb.mass;
                    go.GetComponent<Rigidbody>().AddForce(new Vector3(sharkforceX, sharkforceY, sharkforceZ));
                }
                i++;
            }
        }

        #endregion 技能震动

        #region 技能推币

        // 技能推币
        public void SkillPushAll()
        {
            _coinPusher.GetComponent<CoinPusher>().PlayPushAll();
        }

        #endregion 技能推币

        #region 特别不同奖品

        // 乌鸦中奖
        public System.Collections.IEnumerator CrowBoxReward(List<CoinInfo> coinList)
        {
            // Uses the position in each CoinInfo instead of a random x, with the usual 0.05 s
            // spacing and the scene check.
            foreach (var ci in coinList)
            {
                yield return new WaitForSeconds(0.05f);
                if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                {
                    break;
                }
                var pos = new Vector3(ci.X, ci.Y, ci.Z);
                CoinManager.GetInstance().SpawnerCoin(ci.Id, pos,
                    CoinManager.SpawnType.Reward,
                    Coin.GetRainbowType((int)ci.Gold));
            }
        }

        // LuckyDraw中奖物品
        public System.Collections.IEnumerator LuckyDrawWinnings(List<CoinInfo> coinList)
        {
            foreach (var coinInfo in coinList)
            {
                yield return new WaitForSeconds(0.05f);
                if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                {
                    break;
                }
                var offsetX = Random.Range(-2f, 2f);
                // Coins of 100 gold or more wait an extra 0.2 s and drop at the center (x 0), so
                // they stand apart from the random scatter.
                if (coinInfo.Gold >= 100)
                {
                    yield return new WaitForSeconds(0.2f);
                    offsetX = 0;
                }
                CoinManager.GetInstance().SpawnerCoin(coinInfo.Id, new Vector3(offsetX, 4f, 10.5f),
                  CoinManager.SpawnType.Reward,
                  Coin.GetRainbowType((int)coinInfo.Gold));
            }
            CoinManager.GetInstance().SetPushCoinStatus(true); //开启推币机
            LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawFinish);
        }

        // LuckyDraw中Par值奖品
        public void LuckyDrawParValue(CoinInfo coinInfo)
        {
            // Spawns a single coin at once at the central drop point used by LuckyDrawWinnings,
            // with no delay or scene check.
            CoinManager.GetInstance().SpawnerCoin(coinInfo.Id, new Vector3(0, 4f, 10.5f),
            CoinManager.SpawnType.Reward,
            Coin.GetRainbowType((int)coinInfo.Gold));
        }

        //增加初始化币
        public System.Collections.IEnumerator AddInitialCoin(List<CoinInfo> coinList)
        {
            //整理好coinList;
            var coinDictionary = new Dictionary<uint, Stack<CoinInfo>>();
            // Groups the incoming coins by gold value into stacks, so the coins of one value are
            // handed out last-added first.
            foreach (var coinInfo in coinList)
            {
                if (coinDictionary.ContainsKey(coinInfo.Gold))
                {
                    var coinInfos = coinDictionary[coinInfo.Gold];
                    coinInfos.Push(coinInfo);
                }
                else
                {
                    var coinInfos = new Stack<CoinInfo>();
                    coinInfos.Push(coinInfo);
                    coinDictionary[coinInfo.Gold] = coinInfos;
                }
            }
            CoinLayout cl;
            // Expects a layout loaded for the current map index, because cl is used directly
            // afterwards.
            _initCoinLayouts.TryGetValue(MapManager.GetInstance().GetMapIndex(), out cl);
            var coins = new List<CoinInfo>();
            var coinTypesList = cl.CoinList;
            var index = 0;
            // Walks the layout slots in order and gives each slot a coin of matching value, if one
            // is left. The index advances for every slot so positions stay aligned with CoinList.
            // Golds [10,10,30] on slots [10,30,10,50] fill slots 0–2; slot 3 stays empty, and
            // coins without a slot are never spawned.
            foreach (var coinType in coinTypesList)
            {
                if (coinDictionary.ContainsKey((uint)coinType))
                {
                    var coinInfos = coinDictionary[(uint)coinType];
                    if (coinInfos.Count >= 1)
                    {
                        var ci = coinInfos.Pop();
                        ci.X = cl.CoinPosition[index].x;
                        ci.Y = cl.CoinPosition[index].y;
                        ci.Z = cl.CoinPosition[index].z;
                        coins.Add(ci);
                    }
                }
                index += 1;
            }
            foreach (var coinInfo in coins)
            {
                yield return new WaitForSeconds(0.05f);
                if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                {
                    break;
                }
                // Initial coins use the plain coin type, not the rainbow type, and the Init spawn
                // type at their layout positions.
                var coinType = Coin.GetCoinType((int)coinInfo.Gold);
                CoinManager.GetInstance().SpawnerCoin(coinInfo.Id, new Vector3(coinInfo.X, coinInfo.Y, coinInfo.Z),
                            CoinManager.SpawnType.Init, coinType);
            }
            CoinManager.GetInstance().SetPushCoinStatus(true); //开启推币机
        }

        #endregion 特别不同奖品

        #region 衣服技能

        //设置技能
        public void PlayClothesSkill(SkillType type)
        {
            // Only runs if the player holds at least one item of this type and the skill has a
            // config.
            var data = ItemManager.GetInstance().GetItemObject((int)type);
            if (data.ItemCount <= 0)
            {
                return;
            }
            var skillLv = data.SkillLv;
            var skillConf = ClothesManager.GetInstance().GetSkillConf((int)type);
            if (skillConf == null) return;
            // Skill levels start at 1, so level 1 reads entry 0.
            var skillUpConf = skillConf.SkillUpConfs[skillLv - 1];
            switch (type)
            {
                case SkillType.BasketPause:
                    // SkillProperty is parsed as whole seconds; int.Parse throws if the text is
                    // not an integer.
                    var pauseTime = int.Parse(skillUpConf.SkillProperty);
                    PlayBasketPause(pauseTime);
                    AvatarManager.GetInstance().PlayAvatarAni(AvatarManager.AnimationType.Rabbit);
                    break;

                case SkillType.FreeLuckyDraw:
                    // A roll is requested only when CheckLuckyDrawStatus allows it; the animation
                    // plays in either case.
                    if (LuckyDrawManager.GetInstance().CheckLuckyDrawStatus())
                    {
                        LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawRoll);
                        NetworkMgr.PSend.SEND_CG_REQ_ROTATE_START(3u, 0);
                    }
                    AvatarManager.GetInstance().PlayAvatarAni(AvatarManager.AnimationType.Maid);
                    break;

                case SkillType.FreeGiftCoin:
                    AvatarManager.GetInstance().PlayAvatarAni(AvatarManager.AnimationType.Catwoman);
                    break;

                case SkillType.ChangeCoin:
                    AvatarManager.GetInstance().PlayAvatarAni(AvatarManager.AnimationType.Nurse);
                    break;

                case SkillType.FreeSkillWall:
                    var time = int.Parse(skillUpConf.SkillProperty);
                    // A configured 20 is replaced by _wall inside WallStart; the buff timer is
                    // notified.
                    WallStart(time, true);
                    AvatarManager.GetInstance().PlayAvatarAni(AvatarManager.AnimationType.Police);
                    break;

                case SkillType.FreeSkillDouble:
                    AvatarManager.GetInstance().PlayAvatarAni(AvatarManager.AnimationType.Shaman);
                    break;
            }
        }

        #endregion 衣服技能

        #region 爪子暂停技能

        //启动爪子暂停技能
        public void PlayBasketPause(float time)
        {
            // Same start-or-extend pattern as the other timers, but the buff timer gets exactly
            // the requested time on both paths.
            if (!_basketStatus)
            {
                _basketStatus = true;
                BasketController.instance.PauseBasketMove();
                Invoke("CheckBasketStatus", time);
                BuffManager.Instance.AddTimerTime(BuffManager.BuffType.PauseBasket, time);
            }
            else
            {
                _basketTime += time;
                BuffManager.Instance.AddTimerTime(BuffManager.BuffType.PauseBasket, time);
            }
        }

        /// <summary>
        /// Resumes the basket once no banked time is left; otherwise it waits out the banked
        /// seconds once more.
        /// </summary>
        private void CheckBasketStatus()
        {
            if (_basketTime <= 0)
            {
                _basketStatus = false;
                BasketController.instance.ResumeBasketMove();
            }
            else
            {
                Invoke("CheckBasketStatus", _basketTime);
                _basketTime = 0f;
            }
        }

        #endregion 爪子暂停技能

        /// <summary>
        ///     副作用技能
        /// </summary>
        /// <param name="type"></param>
        public void PayRewardStair(SkillType type)
        {
            //音效
            if (type == SkillType.FreezeCollection ||
                type == SkillType.AccelerateCollection ||
                type == SkillType.SharkCollection ||
                type == SkillType.Free50Coin ||
                type == SkillType.Free90Coin ||
                type == SkillType.Parvalue50 ||
                type == SkillType.Free10Coin ||
                type == SkillType.Free30Coin)
            {
                // The first group plays the normal winning sound with the Prizes effect.
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Winning, false, true, true);
                EffectsManager.Instance.SetRewardEffect(EffectsManager.RewardType.Prizes);
            }
            else if (type == SkillType.Wall20Sec ||
                     type == SkillType.Parvalue100 ||
                     type == SkillType.CrowSilverBox ||
                     type == SkillType.CrowGoldBox ||
                     type == SkillType.Carnations ||
                     type == SkillType.Hamburgers ||
                     type == SkillType.Bears ||
                     type == SkillType.BowTies ||
                     type == SkillType.SecretGift ||
                     type == SkillType.Free15Sec)
            {
                // The second group shares the sound but uses the Winning effect.
                AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Winning, false, true, true);
                EffectsManager.Instance.SetRewardEffect(EffectsManager.RewardType.Winning);
            }
            else if (type == SkillType.SuperDraw ||
                     type == SkillType.PushAll ||
                     type == SkillType.Free20Sec ||
                     type == SkillType.Parvalue300 ||
                     type == SkillType.Parvalue500)
            {
                // SuperDraw alone gets the big-win sound; the rest of this group get the normal
                // one, and the whole group uses the Award effect.
                if (type == SkillType.SuperDraw)
                {
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Bigwin, false, true, true);
                }
                else
                {
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Winning, false, true, true);
                }
                EffectsManager.Instance.SetRewardEffect(EffectsManager.RewardType.Award);
            }

            EffectsManager.Instance.PlayLuckyNotice(type); //抽中技能号召
            // Stopping the pusher here keeps the table still during the reward. In this code it is
            // switched back on by the Wall20Sec case and by the coroutines that call
            // SetPushCoinStatus(true).
            CoinManager.GetInstance().SetPushCoinStatus(false); //关掉推币机
            // The reward itself is applied by the coroutine after its delay, so this method
            // returns before any reward takes effect.
            StartCoroutine(PayReward(type)); //返回技能值
        }

        /// <summary>
        /// Waits 2 s so the notice and effect can play first. If the scene has changed by then,
        /// nothing happens and no completion message is sent.
        /// </summary>
        private System.Collections.IEnumerator PayReward(SkillType type)
        {
            yield return new WaitForSeconds(2f);
            if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.GameScene)
            {
                switch (type)
                {
                    // PushAll is the only in-scene case that sends no draw-complete message.
                    case SkillType.PushAll: //推全台
                        SkillPushAll();
                        break;

                    case SkillType.Wall20Sec: //获得挡位测试
                        CoinManager.GetInstance().SetPushCoinStatus(true);
                        NetworkMgr.PSend.SEND_CG_REQ_LUCKY_DRAW_COMPLETE(); //解除锁定
                        LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawFinish);
                        // 20 is replaced by _wall inside WallStart, with the buff timer notified.
                        WallStart(20);
                        break;

                    case SkillType.CrowSilverBox: //乌鸦掉落银色宝箱
                        NetworkMgr.PSend.SEND_CG_REQ_LUCKY_DRAW_COMPLETE(); //解除锁定
                        // Both box rewards pass their own SkillType so CrowManager knows which box
                        // to drop.
                        CrowManager.GetInstance().GenLuckyBox(type);
                        EffectsManager.Instance.ShowFallEffect(); //掉落效果
                        break;

                    case SkillType.CrowGoldBox: //乌鸦掉落金色宝箱
                        NetworkMgr.PSend.SEND_CG_REQ_LUCKY_DRAW_COMPLETE(); //解除锁定
                        CrowManager.GetInstance().GenLuckyBox(type);
                        EffectsManager.Instance.ShowFallEffect(); //掉落效果
                        break;

                    case SkillType.SuperDraw: //超级抽奖
                        NetworkMgr.PSend.SEND_CG_REQ_LUCKY_DRAW_COMPLETE(); //解除锁定
                        // The super draw continues in its panel once the completion message has
                        // been sent.
                        UIManager.GetInstance().ShowUi(UIManager.Panel.SuperDrawPanel);
                        break;

                    default:
                        // Every other type only sends the completion message; the pusher stays off
                        // here.
                        NetworkMgr.PSend.SEND_CG_REQ_LUCKY_DRAW_COMPLETE(); //解除锁定
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Holds one layout loaded from the CSV: six per-row coin counts, coin types and positions in
    /// matching order, and six row z values read before the positions are built.
    /// </summary>
    public class CoinLayout
    {
        public int LayoutIndex;
        public List<int> RowList = new List<int>();
        public List<int> CoinList = new List<int>();
        public List<Vector3> CoinPosition = new List<Vector3>();
        public List<float> CoinColList = new List<float>();
    }
}
