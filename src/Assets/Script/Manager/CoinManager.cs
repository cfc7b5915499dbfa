/*
 * Manages the coins on a coin-pusher table. It keeps one pool of inactive coin objects for each
 * coin type, fills those pools over many frames at startup, and keeps each pool's size near a
 * target afterwards. Player taps, held presses and the auto-spawn loop send coin-shot requests to
 * the server. Coins appear on the table only when the server answers with an AddCoins message:
 * AnsNetWork routes each origin either to SpawnerCoin or to SkillManager and CollectionManager
 * routines. SpawnerCoin takes coins from the pools and places them, and RecycleCoin puts them
 * back, with _useCoinList tracking every coin currently on the table.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.BaseClass;
using Assets.Script.Common;
using Assets.Script.Control;
using Assets.Script.Network;
using Msg;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Script.Manager
{
    /// <summary>
    /// 金币管理
    /// </summary>
    public class CoinManager : MonoBehaviour
    {
        /// <summary>
        /// Seconds of game time between two player-triggered shot requests, counted down in
        /// UpdateColdDown; with 0.3 a held press sends at most about three requests per second.
        /// </summary>
        private const float ColdDownTimer = 0.3f;                                   
        /// <summary>
        /// Looked up lazily the first time a coin spawns in gun mode and reused afterwards, so the
        /// scene path to the gun model must exist by then.
        /// </summary>
        private Animation GunAnimation;
        /// <summary>
        /// The single instance returned by GetInstance; Unity's overloaded bool test treats a
        /// destroyed instance as missing.
        /// </summary>
        private static CoinManager _instance;                             
        /// <summary>
        /// Found once by path in UpdatePutCoin and cached; used to raycast taps against the UI
        /// touch layer before any world raycast.
        /// </summary>
        private Camera _uiCamera;                                               

        /// <summary>
        /// 是否启用推币方式
        /// </summary>
        private bool _pushCoin = true;
        /// <summary>
        /// Cast to uint and sent as the first argument of every player-triggered shot request;
        /// changed by SwitchGameModel and reset to basket mode when the game scene is left.
        /// </summary>
        private GameMode _playMode = GameMode.Basketmode;
        /// <summary>
        /// 天降方式
        /// </summary>
        private PutMode _putMode = PutMode.NormalMode;
        /// <summary>
        /// Stays true from the frame the left button goes down until the frame it comes up, so
        /// holding lets UpdatePutCoin keep firing after each cooldown.
        /// </summary>
        private bool _isPress;                                                    

        /// <summary>
        /// Every coin object handed out by SpawnerCoin and not yet recycled; RecycleCoin removes
        /// entries, so callers must not iterate it while recycling.
        /// </summary>
        private List<GameObject> _useCoinList = new List<GameObject>();

        /// <summary>
        /// Indexed by (int)CoinType: entry n holds the inactive coins of type n. Entries are added
        /// in CoinType order by InitCoinPool, so this index only lines up with the enum once
        /// _initFinish is true.
        /// </summary>
        private List<Stack<GameObject>> _goldPoolList;                      // 金币对象池
        /// <summary>
        /// Number of coins created per type at startup, one entry per CoinType in enum order;
        /// summed, 12 entries of 10 plus 5, 5, 3 and 2 give 135 objects.
        /// </summary>
        private readonly List<int> _defaultPoolCount = new List<int>()
                                                            {
                                                                10,
                                                                10,
                                                                10,
                                                                10,
                                                                10,
                                                                10,

                                                                10,
                                                                10,
                                                                10,
                                                                10,
                                                                10,
                                                                10,
                                                                5,
                                                                5,
                                                                3,
                                                                2
                                                            };          // 默认对象池数量
        /// <summary>
        /// Target pool size per coin type; CheckFreeGoldCoinExpectation aims to keep each pool
        /// within this value plus or minus the matching boundary.
        /// </summary>
        private readonly List<int> _freeExpectation = new List<int>()
                                                           {
                                                               15,
                                                               15,
                                                               15,
                                                               15,
                                                               15,
                                                               15,

                                                               15,
                                                               15,
                                                               15,
                                                               15,
                                                               15,
                                                               15,
                                                               10,
                                                               10,
                                                               5,
                                                               4
                                                           };             // 期望
        /// <summary>
        /// Allowed distance from the target before the pool is resized; for ParValue1, 15 and 10
        /// give a band of 5 to 25 idle coins, and for Rainbow500, 4 and 2 give a band of 2 to 6.
        /// </summary>
        private readonly List<int> _parValueBoundary = new List<int>()
                                                           {
                                                               10,
                                                               10,
                                                               10,
                                                               10,
                                                               10,
                                                               10,

                                                               10,
                                                               10,
                                                               10,
                                                               10,
                                                               10,
                                                               10,
                                                               5,
                                                               5,
                                                               3,
                                                               2
                                                           };          // 界限边界
        /// <summary>
        /// Resource paths in the same order as CoinType, so _prefabList[(int)type] is the prefab
        /// for that type; filled once in OnPreloadingResources.
        /// </summary>
        private List<string> _prefabList;                                       
        /// <summary>
        /// Set only after every pool has been built; the expectation loop waits on it so it never
        /// indexes a pool that is not yet in _goldPoolList.
        /// </summary>
        private bool _initFinish;

        private float _coldDown;                                                // 金币抛出cd     
        /// <summary>
        /// Toggled by SwitchAutoSpawn; while true, AutoSpawn sends a shot request every autoTime
        /// seconds.
        /// </summary>
        private bool _autoSpawn;
        /// <summary>
        /// Server time of the last player activity, set by SetActiveState; PutGoldNotice compares
        /// the current server time against it.
        /// </summary>
        private int _putGoldTime;

        /// <summary>
        /// Value is sent to the server with shot requests, so the numbers must match what the
        /// server expects.
        /// </summary>
        public enum GameMode
        {
            Basketmode = 1,                           // 天降篮筐模式
            Shootingmode = 2                          // 射击模式
        }
        /// <summary>
        /// Read from the current map's configuration by RefreshPutMode; it selects how SpawnerCoin
        /// launches basket coins and whether the gun object is shown.
        /// </summary>
        public enum PutMode
        {
            GunMode = 1,                           // 枪支模式
            NormalMode = 2,                        // 普通模式
            ShootMode = 3                          // 射击模式
        }

        /// <summary>
        /// AnsNetWork casts the message's Type field straight to this enum, and the collection and
        /// item values are cast on to CollectionManager.CollectionType, so each number here must
        /// equal the server's value and the collection enum's value.
        /// </summary>
        public enum CoinOrigin
        {
            Undefine = 0,                           // 未定义   
            Put = 1,                                // 投币
            Init = 2,                               // 初始化
            Free50Coin = 3,                         // 免费50金币
            Free90Coin = 4,                         // 免费90金币
            Parvalue50 = 5,                         // 50倍
            Parvalue100 = 6,                        // 100倍
            Free15Sec = 7,                          // 免费15秒
            CrowSilverBox = 8,                      // 乌鸦银宝箱
            CrowGoldBox = 9,                        // 乌鸦金宝箱
            Free20Sec = 10,                         // 免费20秒
            Parvalue300 = 11,                       // 300倍
            Parvalue500 = 12,                       // 500倍
            SuperDraw = 13,                         // 超级彩池
            PushAll = 14,                           // 推至本质
            PoolPrize = 15,                         // 彩池
            Shoot = 16,                             // 射击 
            Rotate = 17,                            // 旋转
            Free10Coin = 18,                        // 免费10金币
            Free30Coin = 19,                        // 免费30金币
            FreeGiftCoin = 20,                      // 免费礼物
            FreeSpawnCoin = 21,                     // 免费生成

            // 道具掉落
            Freeze = 4001,                          // 冻结
            Accelerate = 4002,                      // 加速
            Shark = 4003,                           // 鲨鱼

            // 文字
            Carnations = 5001,                      // 康乃馨                   
            Hamburgers = 5002,                      // 汉堡 
            Bears = 5003,                           // 熊
            BowTies = 5004,                         // 领结
            SecretGift = 5005,                      // 神秘礼物

            // 伙伴收集品掉落
            Rabbit1Collection = 6011,               // 兔子1
            Rabbit2Collection = 6012,               // 兔子2
            Rabbit3Collection = 6013,               // 兔子3
            Rabbit4Collection = 6014,               // 兔子4
            Maid1Collection = 6021,                 // 女仆1
            Maid2Collection = 6022,                 // 女仆2
            Maid3Collection = 6023,                 // 女仆3
            Maid4Collection = 6024,                 // 女仆4
            Catwoman1Collection = 6031,             // 女猫1
            Catwoman2Collection = 6032,             // 女猫2
            Catwoman3Collection = 6033,             // 女猫3
            Catwoman4Collection = 6034,             // 女猫4
            Nurse1Collection = 6041,                // 护士1
            Nurse2Collection = 6042,                // 护士2
            Nurse3Collection = 6043,                // 护士3
            Nurse4Collection = 6044,                // 护士4
            Police1Collection = 6051,               // 警察1
            Police2Collection = 6052,               // 警察2
            Police3Collection = 6053,               // 警察3
            Police4Collection = 6054,               // 警察4
            Shaman1Collection = 6061,               // 女巫1
            Shaman2Collection = 6062,               // 女巫2
            Shaman3Collection = 6063,               // 女巫3
            Shaman4Collection = 6064,               // 女巫4

            // 万圣节女神之力
            GoddessEnergyCollection = 7001,
        }

        /// <summary>
        /// Each value is an index into _prefabList, _goldPoolList and the three pool-size lists, so
        /// adding or reordering members requires the same change in all of them and in
        /// InitCoinPool's upper bound, Rainbow500.
        /// </summary>
        public enum CoinType
        {
            ParValue1 = 0,                          // 正常金币1
            ParValue2 = 1,                          // 正常金币2
            ParValue3 = 2,                          // 正常金币3
            ParValue4 = 3,                          // 正常金币4
            ParValue5 = 4,                          // 正常金币5
            ParValue10 = 5,                         // 正常金币10

            Rainbow1 = 6,                           // 彩虹金币1
            Rainbow2 = 7,                           // 彩虹金币2
            Rainbow3 = 8,                           // 彩虹金币3
            Rainbow4 = 9,                           // 彩虹金币4
            Rainbow5 = 10,                          // 彩虹金币5
            Rainbow10 = 11,                         // 彩虹金币10
            Rainbow50 = 12,                         // 彩虹金币50
            Rainbow100 = 13,                        // 彩虹金币100
            Rainbow300 = 14,                        // 彩虹金币300
            Rainbow500 = 15,                        // 彩虹金币500
        }

        /// <summary>
        /// Creates the manager on first use: a new GameObject, hidden from the hierarchy and kept
        /// across scene loads, gets this component, whose Start then builds the pools and starts
        /// the background loops.
        /// </summary>
        public static CoinManager GetInstance()
        {
            if (_instance)
            {
                return _instance;
            }
            GameObject go = new GameObject("CoinManagerObject");
            _instance = go.AddComponent<CoinManager>();
            DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.HideInHierarchy;
            return _instance;
        }

        /// <summary>
        /// Sets up the prefab paths, starts pool creation and registers AnsNetWork for network
        /// packets; the non-null check on _goldPoolList makes later calls return at once, so the
        /// handler is registered only once.
        /// </summary>
        public void OnPreloadingResources()
        {
            if (_goldPoolList != null)
            {
                return;
            }

            // Order must follow CoinType, because entries are read back by (int)CoinType.
            _prefabList = new List<string>
                              {
                                  "Prefab/Gold/ParValue1",
                                  "Prefab/Gold/ParValue2",
                                  "Prefab/Gold/ParValue3",
                                  "Prefab/Gold/ParValue4",
                                  "Prefab/Gold/ParValue5",
                                  "Prefab/Gold/ParValue10",

                                  "Prefab/Gold/Rainbow1",
                                  "Prefab/Gold/Rainbow2",
                                  "Prefab/Gold/Rainbow3",
                                  "Prefab/Gold/Rainbow4",
                                  "Prefab/Gold/Rainbow5",
                                  "Prefab/Gold/Rainbow10",
                                  "Prefab/Gold/Rainbow50",
                                  "Prefab/Gold/Rainbow100",
                                  "Prefab/Gold/Rainbow300",
                                  "Prefab/Gold/Rainbow500"
                              };
            _goldPoolList = new List<Stack<GameObject>>();
            // Pools fill over many frames. _goldPoolList grows one stack at a time until
            // _initFinish is set.
            StartCoroutine(InitCoinPool());
            // From here on every incoming packet reaches AnsNetWork, even while the pools are
            // still being filled.
            NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
        }

        /// <summary>
        /// Builds one stack per coin type in enum order, creating _defaultPoolCount[index] inactive
        /// coins parented under this manager, then sets _initFinish.
        /// </summary>
        private IEnumerator InitCoinPool()
        {
            for (int index = 0; index <= (int)CoinType.Rainbow500; index++)
            {
                Stack<GameObject> parValueStack = new Stack<GameObject>();
                for (int i = 0; i < _defaultPoolCount[index]; i++)
                {
                    // Waiting one fixed update before each creation spreads the 135 instantiations
                    // over as many physics steps instead of stalling a single frame.
                    yield return new WaitForFixedUpdate();
                    GameObject go = ResManager.GetInstance().CreateGameObject(_prefabList[index], true);
                    go.transform.parent = transform;
                    go.SetActive(false);
                    parValueStack.Push(go);
                }
                // The stack is appended only when full, so _goldPoolList.Count tells how many
                // types are ready.
                _goldPoolList.Add(parValueStack);
            }

            // Releases CheckFreeGoldCoinExpectation, which skips every tick until this is set.
            _initFinish = true;
        }

        /// <summary>
        /// Returns the live list, not a copy; changes made by the caller affect the manager's
        /// tracking.
        /// </summary>
        public List<GameObject> GetUseCoinList()
        {
            return _useCoinList;
        }

        /// <summary>
        /// Handles network packets registered in OnPreloadingResources. For AddCoins it maps the
        /// message type to a CoinOrigin and, only inside the game scene, hands the coins to the
        /// matching spawn routine; origins not listed are ignored.
        /// </summary>
        public void AnsNetWork(int id, System.IO.Stream body)
        {
            switch ((Msg.MsgId)id)
            {
                case Msg.MsgId.ID_ModifyCoin: // 处理修改金币消息
                    {
                        Msg.ModifyCoin mes = new Msg.ModifyCoin();
                        Msg.ModifyCoin.Deserialize(body, mes);
                    }
                    break;

                case Msg.MsgId.ID_AddCoins:
                    {
                        Msg.AddCoins mes = new Msg.AddCoins();
                        Msg.AddCoins.Deserialize(body, mes);
                        // The message's numeric type is reused as a CoinOrigin, for example 16
                        // becomes Shoot.
                        CoinOrigin origin = (CoinOrigin)(int)mes.Type;
                        // The body is already deserialized, so the stream is consumed even when
                        // the coins are dropped outside the game scene.
                        if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                        {
                            return;
                        }

                        switch (origin)
                        {
                            case CoinOrigin.Free15Sec:
                            case CoinOrigin.Free20Sec:
                                {
                                    List<CoinInfo> coinList = new List<CoinInfo>();
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        CoinInfo info = new CoinInfo();
                                        info.Type = coin.Type;
                                        info.Gold = coin.Gold;
                                        info.Id = coin.Id;
                                        info.X = coin.X;
                                        info.Y = coin.Y;
                                        info.Z = coin.Z;
                                        coinList.Add(info);
                                    }
                                    // Copies each network coin into a CoinInfo and lets
                                    // SkillManager drop them over the free-time period.
                                    StartCoroutine(SkillManager.GetInstance().PayFreeSec(coinList));
                                    // Free15Sec adds 15 seconds to the heaven-coins buff timer and
                                    // Free20Sec adds 20; nothing is added if no BuffManager
                                    // exists.
                                    var time = origin == CoinOrigin.Free15Sec ? 15f : 20f;
                                    if (BuffManager.Instance)
                                    {
                                        BuffManager.Instance.AddTimerTime(BuffManager.BuffType.Heavengoldcoins, time);
                                    }
                                }
                                break;

                            case CoinOrigin.Free50Coin:
                            case CoinOrigin.Free90Coin:
                            case CoinOrigin.Free10Coin:
                            case CoinOrigin.Free30Coin:
                                {
                                    List<CoinInfo> coinList = new List<CoinInfo>();
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        CoinInfo info = new CoinInfo();
                                        info.Type = coin.Type;
                                        info.Gold = coin.Gold;
                                        info.Id = coin.Id;
                                        info.X = coin.X;
                                        info.Y = coin.Y;
                                        info.Z = coin.Z;
                                        coinList.Add(info);
                                    }
                                    // Free coin rewards of every listed size take the same path,
                                    // differing only in how many coins the server sends.
                                    StartCoroutine(SkillManager.GetInstance().PayFreeCoin(coinList));
                                }
                                break;
                            
                            case CoinOrigin.Put:
                                {
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        Vector3 pos = new Vector3(coin.X, coin.Y, coin.Z);
                                        // Basket coins are spawned at once; the coin type comes
                                        // from the coin's gold value, and SpawnerCoin overrides y
                                        // and z according to the current put mode.
                                        SpawnerCoin(coin.Id, pos, SpawnType.Basket, Assets.Script.BaseClass.Coin.GetCoinType((int)coin.Gold));
                                    }
                                }
                                break;

                            case CoinOrigin.CrowSilverBox:
                            case CoinOrigin.CrowGoldBox:
                                {
                                    List<CoinInfo> coinList = new List<CoinInfo>();
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        CoinInfo tempInfo = new CoinInfo();
                                        tempInfo.Type = coin.Type;
                                        tempInfo.Gold = coin.Gold;
                                        tempInfo.Id = coin.Id;
                                        // Each coin's x gets a random offset between -1 and 1 so
                                        // coins from one box do not land on the same spot.
                                        tempInfo.X = coin.X + Random.Range(-1.0f, 1.0f);
                                        tempInfo.Y = coin.Y;
                                        tempInfo.Z = coin.Z;
                                        coinList.Add(tempInfo);
                                    }
                                    StartCoroutine(SkillManager.GetInstance().CrowBoxReward(coinList));
                                }
                                break;

                            case CoinOrigin.Parvalue50:
                            case CoinOrigin.Parvalue100:
                            case CoinOrigin.Parvalue300:
                            case CoinOrigin.Parvalue500:
                                {
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        CoinInfo info = new CoinInfo();
                                        info.Type = coin.Type;
                                        info.Gold = coin.Gold;
                                        info.Id = coin.Id;
                                        info.X = coin.X;
                                        info.Y = coin.Y;
                                        info.Z = coin.Z;
                                        // Par-value coins are passed to SkillManager one at a time
                                        // rather than as a list.
                                        SkillManager.GetInstance().LuckyDrawParValue(info);
                                    }
                                    // After the par-value payout, pushing is re-enabled and the
                                    // lucky draw is marked finished.
                                    SetPushCoinStatus(true);
                                    LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawFinish);
                                }
                                break;

                            case CoinOrigin.SuperDraw:
                            case CoinOrigin.PoolPrize:
                                {
                                    List<CoinInfo> coinInfoList = new List<CoinInfo>();
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        CoinInfo info = new CoinInfo();
                                        info.Type = coin.Type;
                                        info.Gold = coin.Gold;
                                        info.Id = coin.Id;
                                        info.X = coin.X;
                                        info.Y = coin.Y;
                                        info.Z = coin.Z;
                                        coinInfoList.Add(info);
                                    }
                                    // Sorted ascending by gold value, with nulls first, before the
                                    // winnings routine runs.
                                    coinInfoList.Sort(CompareByPareValue);

                                    StartCoroutine(SkillManager.GetInstance().LuckyDrawWinnings(coinInfoList));
                                    break;                                    
                                }
                               
                            case CoinOrigin.Init:
                            case CoinOrigin.PushAll:
                                {
                                    List<CoinInfo> coinList = new List<CoinInfo>();
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        CoinInfo tempInfo = new CoinInfo();
                                        tempInfo.Type = coin.Type;
                                        tempInfo.Gold = coin.Gold;
                                        tempInfo.Id = coin.Id;
                                        tempInfo.X = coin.X;
                                        tempInfo.Y = coin.Y;
                                        tempInfo.Z = coin.Z;
                                        coinList.Add(tempInfo);
                                    }
                                    // Initial table coins and push-all coins both go through
                                    // SkillManager.AddInitialCoin.
                                    StartCoroutine(SkillManager.GetInstance().AddInitialCoin(coinList));
                                }
                                break;

                            case CoinOrigin.Shoot:
                                {
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        Vector3 pos = new Vector3(coin.X, coin.Y, coin.Z);
                                        // Shot coins use SpawnType.Shoot, which keeps only the
                                        // server's x and launches the coin with a speed derived
                                        // from the crow's height.
                                        SpawnerCoin(coin.Id, pos, SpawnType.Shoot, Assets.Script.BaseClass.Coin.GetCoinType((int)coin.Gold));
                                    }
                                }
                                break;

                            case CoinOrigin.FreeGiftCoin:
                                {
                                    List<CoinInfo> coinList = new List<CoinInfo>();
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        CoinInfo info = new CoinInfo();
                                        info.Type = coin.Type;
                                        info.Gold = coin.Gold;
                                        info.Id = coin.Id;
                                        info.X = coin.X;
                                        info.Y = coin.Y;
                                        info.Z = coin.Z;
                                        coinList.Add(info);
                                    }
                                    // Gift coins are paid out by their own SkillManager routine.
                                    StartCoroutine(SkillManager.GetInstance().PayFreeGiftCoin(coinList));
                                }
                                break;

                            case CoinOrigin.Rotate:
                                {
                                    List<CoinInfo> coinList = new List<CoinInfo>();
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        CoinInfo info = new CoinInfo();
                                        info.Type = coin.Type;
                                        info.Gold = coin.Gold;
                                        info.Id = coin.Id;
                                        info.X = coin.X;
                                        info.Y = coin.Y;
                                        info.Z = coin.Z;
                                        coinList.Add(info);
                                    }
                                    // Coins from the rotate reward follow the same
                                    // copy-then-coroutine pattern.
                                    StartCoroutine(SkillManager.GetInstance().PayRotateCoin(coinList));
                                }
                                break;

                            case CoinOrigin.Rabbit1Collection:
                            case CoinOrigin.Rabbit2Collection:
                            case CoinOrigin.Rabbit3Collection:
                            case CoinOrigin.Rabbit4Collection:
                            case CoinOrigin.Maid1Collection:
                            case CoinOrigin.Maid2Collection:
                            case CoinOrigin.Maid3Collection:
                            case CoinOrigin.Maid4Collection:
                            case CoinOrigin.Catwoman1Collection:
                            case CoinOrigin.Catwoman2Collection:
                            case CoinOrigin.Catwoman3Collection:
                            case CoinOrigin.Catwoman4Collection:
                            case CoinOrigin.Nurse1Collection:
                            case CoinOrigin.Nurse2Collection:
                            case CoinOrigin.Nurse3Collection:
                            case CoinOrigin.Nurse4Collection:
                            case CoinOrigin.Police1Collection:
                            case CoinOrigin.Police2Collection:
                            case CoinOrigin.Police3Collection:
                            case CoinOrigin.Police4Collection:
                            case CoinOrigin.Shaman1Collection:
                            case CoinOrigin.Shaman2Collection:
                            case CoinOrigin.Shaman3Collection:
                            case CoinOrigin.Shaman4Collection:                            
                            case CoinOrigin.Carnations:
                            case CoinOrigin.Hamburgers:
                            case CoinOrigin.Bears:
                            case CoinOrigin.BowTies:
                            case CoinOrigin.SecretGift:
                            case CoinOrigin.Freeze:
                            case CoinOrigin.Accelerate:
                            case CoinOrigin.Shark:
                                {
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        // The origin value is cast to a collection type, so each
                                        // listed origin must have a collection member with the
                                        // same number; the false argument is passed through
                                        // unchanged.
                                        CollectionManager.GetInstance().SpawnerCollection(coin.Id, (CollectionManager.CollectionType)origin, false);
                                    }
                                    // Unlike the goddess-energy case below, these drops also
                                    // re-enable pushing and end the lucky draw.
                                    GetInstance().SetPushCoinStatus(true);
                                    LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawFinish);
                                }
                                break;

                            case CoinOrigin.GoddessEnergyCollection:
                                {
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        // Spawns the collection items but leaves the push status
                                        // and lucky draw state untouched.
                                        CollectionManager.GetInstance().SpawnerCollection(coin.Id, (CollectionManager.CollectionType)origin, false);
                                    }
                                }
                                break;

                            case CoinOrigin.FreeSpawnCoin:
                                {
                                    foreach (Msg.Coin coin in mes.Coins)
                                    {
                                        // Starts a separate coroutine per coin, so the coins play
                                        // out in parallel.
                                        StartCoroutine(SkillManager.GetInstance().PlaySpawnCoin(coin));
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Comparison for List.Sort: nulls order before any coin, then coins order ascending by
        /// Gold; for golds 100, 10 and 50 the result is 10, 50, 100.
        /// </summary>
        public static int CompareByPareValue(CoinInfo x, CoinInfo y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
            }

            // Two nulls compare equal above; this line is reached only when both are non-null.
            return x.Gold.CompareTo(y.Gold);
        }

        /// <summary>
        /// Called by Unity once the component is live: prepares the pools and handler, then starts
        /// the three background loops, which run for the lifetime of this persistent object.
        /// </summary>
        void Start()
        {
            OnPreloadingResources();
            StartCoroutine(CheckFreeGoldCoinExpectation());
            StartCoroutine(PutGoldNotice());
            StartCoroutine(AutoSpawn());
        }

        /// <summary>
        /// 投币提示
        /// </summary>
        private IEnumerator PutGoldNotice()
        {
            // Every 10 seconds, if the game scene is open and more than 10 server-time units have
            // passed since the last activity, plays the avatar's place-gold animation.
            while (true)
            {
                yield return new WaitForSeconds(10);
                if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                {
                    continue;
                }
                int curTime = TimeManager.GetInstance().GetServerTime();
                int deltaTime = curTime - _putGoldTime;
                // For example, if the last put was at 100 and the current server time is 111, the
                // difference of 11 triggers the animation.
                if (deltaTime > 10)
                {
                    if (AvatarManager.GetInstance() == null)
                    {
                        continue;
                    }
                    AvatarManager.GetInstance().PlayAvatarAni(AvatarManager.AnimationType.PlaceGold);
                    // Resetting the activity time means the animation repeats only after another
                    // idle period, not on every check.
                    SetActiveState();
                }
            }
        }

        //默认自动推币间隔时间  主要是动画播放等的时间
        private float autoTime = 0.5f;
        /// <summary>
        /// 自动推币
        /// </summary>
        private IEnumerator AutoSpawn()
        {
            // Every autoTime seconds, while in the game scene with auto-spawn on and pushing
            // allowed, sends one shot request for the player's current coin type.
            while (true)
            {
                yield return new WaitForSeconds(autoTime);
                if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
                {
                    continue;
                }
                if (!_autoSpawn)
                {
                    continue;
                }
                if(!_pushCoin)
                {
                    continue;
                }
                // The random horizontal offset in the range -2 to 2 varies where auto-spawned
                // coins land.
                float offsetX = UnityEngine.Random.Range(-2.0f, 2.0f);
                Msg.Coin coin = new Msg.Coin();

                {
                    coin.Gold = Assets.Script.BaseClass.Coin.GetParValue((CoinManager.CoinType)PlayerManager.GetInstance().GetCurCoinType());
                    coin.Type = 1;
                    coin.X = offsetX ;
                }

                // Auto-spawned shots always use basket mode, whatever _playMode is; nothing is
                // spawned here, as coins only appear when the server's AddCoins reply arrives.
                Assets.Script.Network.NetworkMgr.PSend.SEND_CG_REQ_SHOT_GOLD((uint)GameMode.Basketmode, coin);
            }
        }

        /// <summary>
        /// Called from UpdatePress on button edges and open to callers that need to clear a held
        /// press.
        /// </summary>
        public void SetPress(bool status)
        {
            _isPress = status;
        }

        /// <summary>
        /// Each call flips the flag, so two calls in a row return to the starting state.
        /// </summary>
        public void SwitchAutoSpawn()
        {
            _autoSpawn = !_autoSpawn;
        }

        public bool GetAutoSpawn()
        {
            return _autoSpawn;
        }

        /// <summary>
        /// Defers EnterGameStatus by 0.1 seconds; Invoke finds the method by its name string, so
        /// renaming it stops this call from reaching it.
        /// </summary>
        public void InitPlatformCoin()
        {
            Invoke("EnterGameStatus", 0.1f);
        }

        /// <summary>
        /// Shows the play panel, unlocks touch, lays out the current map's starting coins and
        /// applies the map's put mode.
        /// </summary>
        private void EnterGameStatus()
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.PlayPanel);
            UIManager.GetInstance().SetNguiTouchLock(false);
            MapObject map = MapManager.GetInstance().GetMapInfo(MapManager.GetInstance().GetMapIndex());
            // A map flag of 0 uses the normal initial coin routine; any other value starts the
            // wall and uses the map-specific coin layout.
            if (map.Flag == 0) //0是普通地图   1 是伊甸园地图
            {
                StartCoroutine(SkillManager.GetInstance().AddInitialCoin(map.Coins));
            }
            else
            {
                SkillManager.GetInstance().WallStart();
                StartCoroutine(SkillManager.GetInstance().InitMapCoins(map.Coins));
            }
            // Sent with a null sender so listeners refresh for the selected coin type.
            NotificationCenter.DefaultCenter().PostNotification(null, "OnCoinTypeChange");

            // Must run after entering the game scene, since it looks up the scene's gun object.
            RefreshPutMode();
        }

        /// <summary>
        /// 刷新投币模式
        /// </summary>
        private void RefreshPutMode()
        {
            // 更新投币模式
            MapConf mapConf = MapManager.GetInstance().GetMapConf(MapManager.GetInstance().GetMapIndex());
            // The map config's game mode number is reused directly as a PutMode.
            _putMode = (PutMode)mapConf.GameMode;

            // Requires a root object named Dynamic with a child Gun; the gun is shown only in gun
            // mode.
            GameObject gun = GameObject.Find("Dynamic").transform.Find("Gun").gameObject;
            gun.SetActive(_putMode == PutMode.GunMode);
        }

        public void OnExitGameSence()
        {
            // The coins are copied into a new list first because RecycleCoin removes from
            // _useCoinList, and changing it during the foreach would throw; the Where drops
            // objects whose Coin component is missing or destroyed.
            List<Assets.Script.BaseClass.Coin> coinList = _useCoinList.Select(go => go.GetComponent<Assets.Script.BaseClass.Coin>()).Where(coin => coin).ToList();
            foreach (var coin in coinList)
            {
                RecycleCoin(coin);
            }
            _playMode = GameMode.Basketmode;
        }

        /// <summary>
        /// 金币期望检查
        /// </summary>
        private IEnumerator CheckFreeGoldCoinExpectation()
        {
            // Every 0.2 seconds after pool setup, nudges each pool toward its target: one idle
            // coin is destroyed when the pool is above target plus boundary, and one is created
            // when it is below target minus boundary.
            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                if (!_initFinish)
                {
                    continue;
                }
                // At most one coin per type is created or destroyed per tick, so the pools
                // converge gradually.
                for (int index = 0; index <= (int)CoinType.Rainbow500; index++)
                {
                    // With ParValue1's 15 and 10, a pool holding 26 coins loses one coin per tick
                    // until it holds 25.
                    if (_goldPoolList[index].Count > (_freeExpectation[index] + _parValueBoundary[index]))
                    {
                        GameObject go = _goldPoolList[index].Pop();
                        Destroy(go);
                    }
                    else
                    {
                        // With the same numbers, a pool drained to 4 gains one coin per tick until
                        // it holds 5; the startup count of 10 sits inside the band, so nothing
                        // changes until coins are taken.
                        if (_goldPoolList[index].Count < (_freeExpectation[index] - _parValueBoundary[index]))
                        {
                            GameObject go = ResManager.GetInstance().CreateGameObject(_prefabList[index], true);
                            go.transform.parent = transform;
                            go.SetActive(false);
                            _goldPoolList[index].Push(go);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an idle coin of the given type from its pool, activating it, or instantiates a
        /// new one under this manager when the pool is empty.
        /// </summary>
        public GameObject GetGoldCoin(CoinType coinType)
        {
            GameObject go = null;
            // Indexes the pool by coin type, so it relies on InitCoinPool having finished.
            if (_goldPoolList[(int)coinType].Count > 0)
            {
                go = _goldPoolList[(int)coinType].Pop();
                go.SetActive(true);
            }
            else
            {
                // New coins are created even when the pool is empty, so demand is never refused;
                // the expectation loop later rebuilds the pool.
                go = ResManager.GetInstance().CreateGameObject(_prefabList[(int)coinType], true);
                go.transform.parent = transform;
            }
            return go;
        }

        /// <summary>
        /// Runs once per frame; putting coins reads _isPress before UpdatePress updates it for this
        /// frame.
        /// </summary>
        private void Update()
        {
            // The cooldown is decremented after this check, so a cooldown set here counts down
            // from the next call.
            UpdatePutCoin();
            UpdateColdDown();
            UpdatePress();
        }

        /// <summary>
        /// 更新按压
        /// </summary>
        private void UpdatePress()
        {
            // Only button-down and button-up edges change the flag; frames in between leave it as
            // it was.
            if (Input.GetMouseButtonDown(0))
            {
                SetPress(true);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                SetPress(false);
            }
        }

        private void UpdateColdDown()
        {
            // The value may end slightly below zero; any value at or below zero counts as ready.
            if (_coldDown > 0)
            {
                _coldDown -= Time.deltaTime;
            }
        }
        /// <summary>
        /// 更新投币
        /// </summary>
        private void UpdatePutCoin()
        {
            // Turns a tap or held press into a shot request, passing through the scene,
            // push-status, cooldown, input, touch-lock, funds and two raycast checks in order.
            if (SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
            {
                return;
            }

            // Pushing disabled during a lucky draw or an active cooldown blocks every put.
            if (!_pushCoin || _coldDown > 0)
            {
                return;
            }

            // A new tap or a held press is needed, and the UI must allow touch input.
            if (((!Input.GetMouseButtonDown(0))&&(!_isPress)) || !UIManager.GetInstance().CheckTouchEnable())
            {
                return;
            }

            int parvalue = (int)Assets.Script.BaseClass.Coin.GetParValue((CoinType)PlayerManager.GetInstance().GetCurCoinType());
            // The funds check applies only on the frame the button goes down, when the tip is
            // shown; for example, money of 3 with a current par value of 5 shows the tip on a tap.
            if (PlayerManager.GetInstance().GetPlayUser().ShowMoney < parvalue && Input.GetMouseButtonDown(0))
            {
                UIManager.GetInstance().ShowTips("Your coins are insufficient", Color.white, 1f);
                return;
            }

            // Shifting 1 by the layer index builds a mask for that single layer.
            LayerMask touchLayerMask = 1 << LayerMask.NameToLayer("TouchLayer");
            if (_uiCamera == null)
            {
                // Found by path on first use; the UI Root/Camera object must exist in the scene.
                _uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
            }
            Ray ray = _uiCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Taps that miss the UI touch layer within 600 units are ignored and start no
            // cooldown.
            if (!Physics.Raycast(ray, out hit, 600f, touchLayerMask))
            {
                return;
            }

            // The cooldown starts here, before the world raycast, so a tap that then misses the
            // mouse touch layer still waits 0.3 seconds before the next attempt.
            _coldDown = ColdDownTimer;
            Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            LayerMask mouseTouchLayerMask = 1 << LayerMask.NameToLayer("MouseTouchLayer");//射线只检测鼠标点击层级碰撞体
            // The main camera's ray must hit a collider on the mouse touch layer within 1200
            // units; its hit point gives the coin's x and y.
            if (!Physics.Raycast(mouseRay, out hit, 1200f, mouseTouchLayerMask))
            {
                return;
            }

            Msg.Coin coin = new Msg.Coin();
            coin.Gold = Assets.Script.BaseClass.Coin.GetParValue((CoinManager.CoinType)PlayerManager.GetInstance().GetCurCoinType());
            coin.Type = 1;
            // Only x and y of the hit point are sent; z stays at its default and SpawnerCoin sets
            // the final height and depth.
            coin.X = hit.point.x;
            coin.Y = hit.point.y;

            // Sends the current play mode with the coin; the coin itself appears only when the
            // server's reply reaches AnsNetWork.
            Assets.Script.Network.NetworkMgr.PSend.SEND_CG_REQ_SHOT_GOLD((uint)_playMode, coin);

            WizardManager.GetInstance().FinishWizard(WizardManager.WizardType.Wizard2);
            // Marks activity so PutGoldNotice does not prompt the player right after a put.
            SetActiveState();
        }

        /// <summary>
        /// Records the current server time as the latest activity.
        /// </summary>
        public void SetActiveState()
        {
            _putGoldTime = TimeManager.GetInstance().GetServerTime();
        }

        /// <summary>
        /// False blocks both player puts and auto-spawn; the lucky-draw and item-drop handlers set
        /// it back to true.
        /// </summary>
        public void SetPushCoinStatus(bool status)
        {
            _pushCoin = status;
        }

        /// <summary>
        /// 在指定位置生成金币
        /// </summary>
        /// <param name="coinId">金币唯一id</param>
        /// <param name="pos">位置</param>
        /// <param name="spawnType">生成类型</param>
        /// <param name="coinType">金币类型</param>
        public BaseClass.Coin SpawnerCoin(uint coinId, Vector3 pos, SpawnType spawnType, CoinType coinType = CoinType.ParValue1)
        {
            // Takes a coin from the pool, tracks it, gives it the server id, and when it has a
            // Rigidbody sets its position and launch velocity according to spawnType and, for
            // basket coins, _putMode; it always sets the final position and a rotation of -90
            // degrees about x.
            GameObject go = GetGoldCoin(coinType);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Coin, false);
            // Tracked until RecycleCoin removes it, which lets OnExitGameSence return every live
            // coin to the pools.
            _useCoinList.Add(go);
            BaseClass.Coin coin = go.GetComponent<BaseClass.Coin>();
            if (coin == null)
            {
                coin = go.AddComponent<BaseClass.Coin>();
            }
            coin.SetGoldCoinId(coinId);
            // Without a Rigidbody none of the position overrides below apply and the server
            // position is used unchanged.
            if (go.GetComponent<Rigidbody>() != null)
            {
                if (spawnType == SpawnType.Shoot)
                {
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Shoot, false);
                    // The server's x is kept while y and z are reset to the launch point.
                    pos.y = 0;
                    pos.z = 0;

                    //速度设定
                    Vector3 position = CrowManager.GetInstance().GetCrowPosition();
                    // The upward speed grows with the crow's height: a crow at y = 1 gives 4.5 +
                    // 2.3 = 6.8, combined with a forward speed of 20.
                    float speed = 4.5f + position.y * 2.3f;
                    //设置金币冲力
                    go.GetComponent<Rigidbody>().velocity = new Vector3(0, speed, 20);
                    go.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
                    coin.SetBullet(true);
                }
                else if (spawnType == SpawnType.Basket)
                {
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Coin, false);
                    // Normal mode drops the coin still from height 5 and depth 12 with a spawn
                    // effect; gun and shoot modes launch it from depth 1 at 15 up and 20 forward.
                    if (_putMode == PutMode.NormalMode)
                    {
                        pos.y = 5;
                        pos.z = 12;
                        go.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
                        go.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
                        EffectsManager.Instance.ShowCoinEffect(pos);
                    }
                    else if (_putMode == PutMode.GunMode)
                    {
                        pos.y = 0;
                        pos.z = 1;
                        float speed = 15;
                        //设置金币冲力
                        go.GetComponent<Rigidbody>().velocity = new Vector3(0, speed, 20);
                        go.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);

                        if (GunAnimation == null)
                        {
                            GameObject modelObj = GameObject.Find("Dynamic").gameObject;
                            GunAnimation = modelObj.transform.Find("Gun/GunFbx").gameObject.GetComponent<Animation>();
                        }

                        if (GunController.Instance)
                        {
                            // In gun mode the coin's x follows the gun, mirrored in sign,
                            // replacing the server's x.
                            pos.x = -GunController.Instance.transform.localPosition.x;
                        }
                        // Stopping first restarts the shoot animation from its beginning on every
                        // coin.
                        if (GunAnimation.isPlaying)
                        {
                            GunAnimation.Stop();
                        }
                        GunAnimation.Play("Shoot");
                    }
                    else if (_putMode == PutMode.ShootMode)
                    {
                        AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Shoot, false);
                        pos.y = 0;
                        pos.z = 1;
                        //设置金币冲力
                        go.GetComponent<Rigidbody>().velocity = new Vector3(0, 15, 20);
                        go.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
                    }
                }
                else if (spawnType == SpawnType.Reward)
                {
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Coin, false);
                    // Reward coins keep the server's x and y and only get a fixed depth.
                    pos.z = 9.8f;
                    EffectsManager.Instance.ShowRewardCoinEffect(pos);
                    go.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
                    go.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
                }
                else if (spawnType == SpawnType.Instance)
                {
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Coin, false);
                    pos.z = 9.8f;
                    pos.y = 2;
                    go.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
                    go.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
                }
                else if (spawnType == SpawnType.Init)
                {
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Coin, false);
                    EffectsManager.Instance.ShowRewardCoinEffect(pos);
                    go.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
                    go.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
                }
                else if (spawnType == SpawnType.FreeSpawn)
                {
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Coin, false);
                    // Free-spawn coins ignore the server position entirely and always appear at
                    // the same point.
                    pos = new Vector3(0, -0.5f, 6.5f);
                    EffectsManager.Instance.ShowRewardCoinEffect(pos);
                    go.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
                    go.GetComponent<Rigidbody>().angularVelocity = new Vector3(0, 0, 0);
                }
            }
            // Applied after the velocity is set and for every spawn type, including coins without
            // a Rigidbody.
            go.transform.position = pos;
            //设置金币方向
            go.transform.eulerAngles = new Vector3(-90, 0, 0);
            return coin;
        }

        /// <summary>
        /// Returns a coin to the pool matching its CoinType, deactivates it and stops tracking it;
        /// OnCleanUp runs first, while the coin is still active.
        /// </summary>
        public void RecycleCoin(BaseClass.Coin coin)
        {
            coin.OnCleanUp();
            // The pool is chosen from the coin's own type, so a coin always returns to the stack
            // it was created for.
            _goldPoolList[(int)coin.CoinType].Push(coin.gameObject);
            coin.gameObject.SetActive(false);
            _useCoinList.Remove(coin.gameObject);
        }

        /// <summary>
        /// Shooting mode hides the basket and makes later player puts send shooting mode; otherwise
        /// basket mode is restored and the basket shown. Requires the Dynamic root with a basket
        /// child.
        /// </summary>
        public void SwitchGameModel(bool shootingmode)
        {
            GameObject basket = GameObject.Find("Dynamic").transform.Find("basket").gameObject;
            if (shootingmode)
            {
                _playMode = GameMode.Shootingmode;
                basket.SetActive(false);
                return;
            }

            _playMode = GameMode.Basketmode;
            basket.SetActive(true);
        }

        /// <summary>
        /// 生成类型
        /// </summary>
        public enum SpawnType
        {
            /// <summary>
            /// SpawnerCoin's placement branch is chosen by these values; Basket additionally
            /// depends on _putMode.
            /// </summary>
            Basket = 0,                         // 篮筐
            Shoot = 1,                          // 射击
            Reward = 2,                         // 奖励
            Init = 3,                           // 初始化
            FreeSpawn = 4,                      // 免费生成   
            Instance = 5                        // 实例化（用于水果机类的指定落下位置并添加暴击标识）
        }
    }
}
