/*
 * Keeps the player's state and config tables in one persistent Unity component and keeps them in
 * step with server messages. GetInstance creates the hidden host object on first use and keeps it
 * across scene loads. OnPreloadingResources must run once before lookups: it registers AnsNetWork
 * with the network manager, fills the dictionaries from CSV files and starts the coroutine that
 * drains ShowGoldList. AnsNetWork deserializes each known message into the shared PlayerUser,
 * PlayerVip, JackPotData and ranking objects and posts notifications for views. Getters read those
 * objects, with fallbacks for missing keys, and UserSetting keeps its values in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System;
using Assets.Script.Network;
using Msg;
using System.Collections.Generic;
using System.Timers;
using static Assets.Script.View.ShopPanel;
using Assets.Script.Common;

namespace Assets.Script.Manager
{

    /// <summary>
    /// mInstance is assigned only inside GetInstance, so a copy of this component added to a scene
    /// by other means is not the one GetInstance returns.
    /// </summary>
    public class PlayerManager : MonoBehaviour
    {

        /// <summary>
        /// Null until the first GetInstance call, then holds the component created there.
        /// </summary>
        private static PlayerManager mInstance = null;

        /// <summary>
        /// This object is shared by reference: GetPlayUser returns it, so whatever AnsNetWork
        /// writes here is seen by every caller holding it.
        /// </summary>
        private PlayerUser _playUser = new PlayerUser();
        private RoleObject _roleObject = new RoleObject();
        private UserSetting _userSetting = new UserSetting();
        /// <summary>
        /// Filled only from VipInfo messages; the VIP level and exp used by GetVipLevel and
        /// GetRemainNextLevelRmb come from _playUser instead.
        /// </summary>
        private PlayerVip _playVip = new PlayerVip();
        /// <summary>
        /// Updated field by field from PoolData messages; a field missing from a message keeps its
        /// last value, and all start at 0 or null.
        /// </summary>
        private JackPotData _poolData = new JackPotData();

        /// <summary>
        /// The config tables are keyed by column 0 of each CSV file and filled once by
        /// OnPreloadingResources; Dictionary.Add throws on a repeated key, so a duplicate row or a
        /// second load call stops loading with an exception.
        /// </summary>
        public Dictionary<uint, ExpConf> ExpConfs = new Dictionary<uint, ExpConf>();
        public Dictionary<int, HeadConf> HeadConfs = new Dictionary<int, HeadConf>();
        public Dictionary<int, DailyBounsConf> DailyBounsConfs = new Dictionary<int, DailyBounsConf>();
        public Dictionary<int, VipConf> VipConfs = new Dictionary<int, VipConf>();
        /// <summary>
        /// Pending display-only increments: AddShowGold appends entries, and the CheckShowGoldList
        /// coroutine counts them down and removes them once applied.
        /// </summary>
        public List<ShowGoldObject> ShowGoldList = new List<ShowGoldObject>();
        public Dictionary<int, ShopConf> ShopConfs = new Dictionary<int, ShopConf>();
        /// <summary>
        /// Both values come from the first row of the time box table, read by InitTimeRewardConf.
        /// </summary>
        public int TimeRewardSecond;
        public int TimeRewardCount;
        /// <summary>
        /// One entry per ranking type, created when the first RankData of that type arrives and
        /// updated in place afterwards.
        /// </summary>
        public Dictionary<uint, RankingObject> RankingDictionary = new Dictionary<uint, RankingObject>();

        /// <summary>
        /// Reads through UserSetting from PlayerPrefs, so the choice survives restarts and is 0
        /// when never saved.
        /// </summary>
        public int GetCurCoinType()
        {
            return _userSetting.CurCoinType;
        }

        /// <summary>
        /// 获取实例;
        /// </summary>
        /// <returns>The instance.</returns>
        public static PlayerManager GetInstance()
        {
            // Lazy creation with no locking; Unity objects must be created on the main thread
            // anyway, so this relies on single-threaded calls.
            if (mInstance == null)
            {
                GameObject gameObject = new GameObject("playerManagerObject");
                mInstance = gameObject.AddComponent<PlayerManager>();
                // Keeps the host and all its data alive across scene loads; without it the cached
                // mInstance would refer to a destroyed component after a load.
                DontDestroyOnLoad(gameObject);
                // Only hides the host from the Hierarchy window; it still exists and runs its
                // coroutine.
                gameObject.hideFlags = HideFlags.HideInHierarchy;
            }
            return mInstance;
        }

        //JackPot Data--------------------------------------->////
        public JackPotData GetPoolData()
        {
            return _poolData;
        }
        //Load to get Manager data--------------------------------------->////
        //About Login
        public void OnPreloadingResources()
        {
            // The handler is registered before the tables load, and the loads below run
            // synchronously, so lookups made after this method returns see filled tables.
            NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
            InitExpConfig();
            InitHeadConf();
            InitDailyBouns();
            InitVipConf();
            InitShopConf();
            InitTimeRewardConf();
            // The countdown loop runs on this component, so it lives as long as the host object
            // does.
            StartCoroutine(CheckShowGoldList());
            SDKManager.GetInstance().OnPreloadingResources();
        }

        void InitTimeRewardConf()
        {
            // Only row 0 is read: column 1 goes to TimeRewardSecond and column 2 to
            // TimeRewardCount, and any further rows are ignored.
            CSVReader reader = new CSVReader("Config/TimeBoxConf.csv");
            TimeRewardSecond = reader.getInt(0, 1);
            TimeRewardCount = reader.getInt(0, 2);
        }

        public int GetTimeRewardCount()
        {
            return TimeRewardCount;
        }

        public int GetTimeRewardSecond()
        {
            return TimeRewardSecond;
        }

        /// <summary>
        /// Every 0.2 seconds subtracts 0.2 from each pending entry and applies those at zero or
        /// below. Example: an entry added with delay 0.5 drops to 0.3, then 0.1, then -0.1 on the
        /// third tick, so it is applied about 0.6 seconds after it was added; an entry with delay 0
        /// or less waits one tick. Each tick subtracts a fixed 0.2 even if the real wait ran
        /// longer.
        /// </summary>
        IEnumerator CheckShowGoldList()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.2f);

                // Due entries are collected first and removed in a second loop, because removing
                // from ShowGoldList while a foreach walks it would throw.
                List<ShowGoldObject> dueList = new List<ShowGoldObject>();
                foreach (ShowGoldObject sgo in ShowGoldList)
                {
                    sgo.DelayTime -= 0.2f;
                    if (sgo.DelayTime <= 0)
                    {
                        dueList.Add(sgo);
                    }
                }

                foreach (ShowGoldObject sgo in dueList)
                {
                    // Type 1 raises ShowMoney; every other type value raises ShowRainbowCoin.
                    if (sgo.Type == 1)
                    {
                        _playUser.ShowMoney += sgo.ParValue;
                    }
                    else
                    {
                        _playUser.ShowRainbowCoin += sgo.ParValue;
                    }
                    // ShowGoldObject does not override equality, so Remove takes out this exact
                    // entry even when another holds the same values.
                    ShowGoldList.Remove(sgo);
                }
            }
        }

        /// <summary>
        /// Returns null for a type that no RankData has filled yet, so callers must check the
        /// result.
        /// </summary>
        public RankingObject GetRankingObject(uint rankingType)
        {
            if (RankingDictionary.ContainsKey(rankingType))
            {
                return RankingDictionary[rankingType];
            }
            return null;
        }

        //Instance by ExitRoom To Room Panel
        public void FinishInstanceGold()
        {
            // Moves the amount held in InstanceGold, which a type-17 GoldChange sets, into the
            // displayed balance and zeroes it; a second call therefore adds nothing more.
            _playUser.ShowMoney = _playUser.ShowMoney + _playUser.InstanceGold;
            _playUser.InstanceGold = 0;
        }

        public int GetVipLevel()
        {
            // Comes from the VipLv field of PlayerInfo, not from the Lv carried by VipInfo
            // messages.
            return (int)_playUser.VIPLevel;
        }

        //Player Free Reward Money---------------->////
        public void AddShowGold(int parValue, float delay, int type)
        {
            // Nothing is applied here; the coroutine adds ParValue once the delay has run out, to
            // ShowMoney for type 1 and to ShowRainbowCoin otherwise, and CurMoney and
            // CurRainbowCoin stay untouched.
            ShowGoldObject sgo = new ShowGoldObject();
            sgo.ParValue = parValue;
            sgo.DelayTime = delay;
            sgo.Type = type;
            ShowGoldList.Add(sgo);
        }

        //Player unlock gold type-------------------->///
        public List<int> GetUnlockCoinTypeList()
        {
            // Maps each stored unlock value to a position: 1 to 0, 2 to 1, 3 to 2, 4 to 3, 5 to 4
            // and 10 to 5, skipping any other value. Example: UnlockGold holding 1, 5 and 10
            // yields 0, 4 and 5. The list is new on each call and keeps UnlockGold's order and
            // repeats.
            List<int> coinTypeList = new List<int>();
            foreach (uint unlockGold in _playUser.UnlockGold)
            {
                if (unlockGold == 1)
                {
                    coinTypeList.Add(0);
                }
                else if (unlockGold == 2)
                {
                    coinTypeList.Add(1);
                }
                else if (unlockGold == 3)
                {
                    coinTypeList.Add(2);
                }
                else if (unlockGold == 4)
                {
                    coinTypeList.Add(3);
                }
                else if (unlockGold == 5)
                {
                    coinTypeList.Add(4);
                }
                else if (unlockGold == 10)
                {
                    coinTypeList.Add(5);
                }
            }
            return coinTypeList;
        }

        //Get VipIcon Path
        public string GetVipIconPath()
        {
            // Levels 0 to 6 get their own icon name; any other level falls back to the level-0
            // name.
            switch (_playUser.VIPLevel)
            {
                case 0:
                    return "Vip0";
                case 1:
                    return "Vip1";
                case 2:
                    return "Vip2";
                case 3:
                    return "Vip3";
                case 4:
                    return "Vip4";
                case 5:
                    return "Vip5";
                case 6:
                    return "Vip6";
                default:
                    return "Vip0";
            }
        }

        //Init Shop Config.//////
        private void InitShopConf()
        {
            // Each row becomes one ShopConf keyed by column 0; column 7 is never read, so the
            // discount comes from column 8 and the rainbow count from column 9.
            CSVReader reader = new CSVReader("Config/ShopConf.csv");
            int rowCount = reader.getRowCount();
            for (int i = 0; i < rowCount; i++)
            {
                ShopConf conf = new ShopConf();
                int index = reader.getInt(i, 0);
                conf.Index = index;
                conf.Type = reader.getInt(i, 1);
                conf.LimitLevel = reader.getInt(i, 2);
                conf.ItemIndex = reader.getInt(i, 3);
                conf.ItemCount = reader.getInt(i, 4);
                conf.Price = reader.getFloat(i, 5);
                conf.GoogleIabId = reader.getString(i, 6);
                conf.Discount = reader.getInt(i, 8);
                conf.RainbowCount = reader.getInt(i, 9);
                ShopConfs.Add(index, conf);
            }
        }


        private void InitVipConf()
        {
            // Columns 0 to 7 fill the numeric fields, column 8 is skipped, and columns 9 to 13
            // hold up to five privilege lines where the literal text NONE marks an empty slot.
            CSVReader reader = new CSVReader("Config/VIPConf.csv");
            int rowCount = reader.getRowCount();
            for (int i = 0; i < rowCount; i++)
            {
                VipConf vipConf = new VipConf();
                int vipLevel = reader.getInt(i, 0);
                vipConf.VipLevel = vipLevel;
                vipConf.RechargeRmb = reader.getFloat(i, 1);
                vipConf.RechargeGift = reader.getInt(i, 2);
                vipConf.DailyBounsGift = reader.getInt(i, 3);
                vipConf.TimeGift = reader.getInt(i, 4);
                vipConf.VipGift = reader.getInt(i, 5);
                vipConf.UpgradeGift = reader.getInt(i, 6);
                vipConf.AutoProduce = reader.getInt(i, 7);

                string[] privileges = { 
                                                 reader.getString (i, 9),
                                                 reader.getString (i, 10),
                                                 reader.getString (i, 11),
                                                 reader.getString (i, 12),
                                                 reader.getString (i, 13)
                                             };
                string vipPrivilegesInfo = string.Empty;
                // Joins the kept privileges with a newline after each one. Example: A, NONE, B,
                // NONE, NONE gives A and B on two lines with a trailing newline; five NONE values
                // leave an empty string.
                foreach (string privilege in privileges)
                {
                    if (privilege.Equals ("NONE"))
                    {
                        continue;
                    }

                    vipPrivilegesInfo += privilege;
                    vipPrivilegesInfo+="\n";
                }

                vipConf.VipPrivileges = vipPrivilegesInfo;

                VipConfs.Add(vipLevel, vipConf);
            }
        }

        public VipConf GetVipConf(int viplevel)
        {
            // An unknown level yields a new VipConf with zero numbers and null VipPrivileges
            // instead of null, so callers need no null check but get zeros for missing rows.
            if (VipConfs.ContainsKey(viplevel))
            {
                return VipConfs[viplevel];
            }
            return new VipConf();
        }

        //Experienice By Level
        private void InitExpConfig()
        {
            // Columns are not read in field order: column 6 goes to MaxEnergy and column 7 to
            // ActivityAdd. The uint fields are read as int and cast, so in the default unchecked
            // context a cell of -1 would become 4294967295.
            CSVReader reader = new CSVReader("Config/ExpConf.csv");
            int rowCount = reader.getRowCount();
            for (int i = 0; i < rowCount; i++)
            {
                ExpConf expConf = new ExpConf();
                int level = reader.getInt(i, 0);
                expConf.Level = (uint)level;
                expConf.ExpTotal = (uint)reader.getInt(i, 1);
                expConf.ExpCount = (uint)reader.getInt(i, 2);
                expConf.RewardCount = (uint)reader.getInt(i, 3);
                expConf.DailyBounsAdd = (uint)reader.getInt(i, 4);
                expConf.TimeBounsAdd = (uint)reader.getInt(i, 5);
                expConf.ActivityAdd = (uint)reader.getInt(i, 7);
                expConf.MaxEnergy = reader.getInt(i, 6);
                expConf.BallonGoldCount = reader.getInt(i, 8);
                expConf.ShareGoldCount = reader.getInt(i, 9);
                expConf.ShareRainbowCount = reader.getInt(i, 10);
                ExpConfs.Add(expConf.Level, expConf);
            }
        }

        // Get MaxEnergy---------------------------------->///
        public int GetMaxEnergy()
        {
            // Uses the row for CurLevel; 20 is returned when that level has no row, for instance
            // before any PlayerInfo has set the level.
            uint level = _playUser.CurLevel;
            if (ExpConfs.ContainsKey(level))
            {
                return ExpConfs[level].MaxEnergy;
            }
            return 20;
        }

        //Init Head_Conf
        private void InitHeadConf()
        {
            // Column 0 is the key and column 1 the atlas name; other columns are ignored.
            CSVReader reader = new CSVReader("Config/HeadConf.csv");
            int rowCount = reader.getRowCount();
            for (int i = 0; i < rowCount; i++)
            {
                HeadConf headConf = new HeadConf();
                int headIndex = reader.getInt(i, 0);
                headConf.HeadIndex = headIndex;
                headConf.AtlasName = reader.getString(i, 1);
                HeadConfs.Add(headIndex, headConf);
            }
        }

        private void InitDailyBouns()
        {
            // Rows are keyed by column 0, with the reward amount in column 1.
            CSVReader reader = new CSVReader("Config/DailyBouns.csv");
            int rowCount = reader.getRowCount();
            for (int i = 0; i < rowCount; i++)
            {
                DailyBounsConf dailyBounsConf = new DailyBounsConf();
                int index = reader.getInt(i, 0);
                dailyBounsConf.DailyBounsIndex = index;
                dailyBounsConf.RewardCount = reader.getInt(i, 1);
                DailyBounsConfs.Add(index, dailyBounsConf);
            }
        }

        public int GetTimeRewardDeadLine()
        {
            // Returns the FreeTime stored by the last PlayerInfo that carried it, cast to int.
            return (int)_playUser.FreeTime;
        }

        public DailyBounsConf GetDailyBounsConf(int index)
        {
            if (DailyBounsConfs.ContainsKey(index))
            {
                return DailyBounsConfs[index];
            }
            return new DailyBounsConf();
        }

        /// <summary>
        /// A missing index gives a HeadConf with index 0 and a null AtlasName rather than null.
        /// </summary>
        public HeadConf GetHeadConf(int headIndex)
        {
            if (HeadConfs.ContainsKey(headIndex))
            {
                return HeadConfs[headIndex];
            }
            return new HeadConf();
        }

        /// <summary>
        /// 获取目前等级经验最大值;
        /// </summary>
        /// <returns>The exp max.</returns>
        public int GetExpMax()
        {
            // The cap is ExpCount, not ExpTotal, for the current level; the fallback of 1 keeps a
            // ratio of exp over this cap from dividing by zero when the level has no row.
            uint level = _playUser.CurLevel;
            if (ExpConfs.ContainsKey(level))
            {
                ExpConf conf = ExpConfs[level];
                return (int)conf.ExpCount;
            }

            return 1;
        }

        /// <summary>
        /// 获取玩家经验配置;
        /// </summary>
        /// <returns>The exp conf.</returns>
        /// <param name="level">Level.</param>
        public ExpConf GetExpConf(uint level)
        {
            // Unlike GetExpMax, the level is passed in, so any level's row can be read; an unknown
            // level yields an ExpConf with all fields zero.
            if (ExpConfs.ContainsKey(level))
            {
                return ExpConfs[level];
            }
            return new ExpConf();
        }

        public Dictionary<int, ShopConf> GetShopConfsDict()
        {
            // Returns the live dictionary, so changes made through it are seen by GetShopConf.
            return ShopConfs;
        }

        public ShopConf GetShopConf(int index)
        {
            // Unlike the other config lookups, an unknown index gives null rather than a default
            // object.
            if (ShopConfs.ContainsKey(index))
            {
                return ShopConfs[index];
            }
            return null;
        }

        /// <summary>
        /// Registered in OnPreloadingResources and called with every packet id; ids without a case
        /// are ignored. Each case deserializes the body into a new message object, and most cases
        /// copy only the fields whose has flag is set, so absent fields keep their earlier values.
        /// </summary>
        public void AnsNetWork(int id, System.IO.Stream body)
        {
            switch ((MsgId)id)
            {
                case MsgId.ID_PoolData:
                    {
                        PoolData msg = new PoolData();
                        PoolData.Deserialize(body, msg);
                        if (msg.hasCurPool)
                        {
                            _poolData.CurPool = msg.CurPool;
                        }
                        if (msg.hasName)
                        {
                            _poolData.Name = msg.Name;
                        }
                        if (msg.hasCoin)
                        {
                            _poolData.Coin = msg.Coin;
                        }
                        if (msg.hasTime)
                        {
                            _poolData.Time = msg.Time;
                        }
                        break;
                    }
                case MsgId.ID_RankData:
                    {
                        RankData msg = new RankData();
                        RankData.Deserialize(body, msg);
                        // Type selects the board; the entry's slot, list and value are all
                        // replaced on every message for that type.
                        uint type = msg.Type;

                        if (!RankingDictionary.ContainsKey(type))
                        {
                            RankingDictionary.Add(type, new RankingObject());
                        }
                        RankingObject rankingObject = RankingDictionary[type];
                        rankingObject.MySlot = (int)msg.Slot;
                        rankingObject.RankingType = type;
                        rankingObject.RankingList = msg.Ranks;
                        rankingObject.Value = msg.Value;
                        // One notification name covers every ranking type, so listeners need
                        // GetRankingObject to read the board they care about.
                        NotificationCenter.DefaultCenter().PostNotification(null, "OnRankingDateRefresh");
                        break;
                    }
                case MsgId.ID_Login:
                    {
                        Login msg = new Login();
                        Login.Deserialize(body, msg);
                        // Only result 200 goes on; 101, 102 and 103 each show their own tip, any
                        // other code shows a generic one, and none of those paths requests player
                        // data.
                        if (msg.Result == 101)
                        {
                            UIManager.GetInstance().ShowTips("UserName is Unable, Code:" + 101, Color.white, 1);
                        }
                        else if (msg.Result == 102)
                        {
                            UIManager.GetInstance().ShowTips("password error,Code:" + 102, Color.white, 1);
                        }
                        else if (msg.Result == 103)
                        {
                            UIManager.GetInstance().ShowTips("system error,Code:" + 103, Color.white, 1);
                        }
                        else if (msg.Result == 200)
                        {
                            // Saves the account through UserSetting into PlayerPrefs, then
                            // requests player data with flag 1 when already on the game server and
                            // 0 otherwise; the PlayerInfo reply is handled further down.
                            _userSetting.AccountId = msg.Account;
                            int state = NetworkMgr.GetInstance().IsGameServer ? 1 : 0;
                            NetworkMgr.PSend.SEND_CG_REQ_PLAYER_DATA(msg.Accid, (uint)state);
                        }
                        else
                        {
                            UIManager.GetInstance().ShowTips("system error", Color.white, 1);

                        }
                        break;
                    }
                case MsgId.ID_CoinChange:
                    {
                        CoinChange msg = new CoinChange();
                        CoinChange.Deserialize(body, msg);
                        //彩钞改变;
                        _playUser.CurRainbowCoin = _playUser.CurRainbowCoin + (uint)msg.Coin;
                        // CurRainbowCoin has already changed whatever the type. Type 2 in the game
                        // scene shows a tip for the slot instead of raising ShowRainbowCoin, so
                        // there only the real balance moves here; every other case raises the
                        // display directly.
                        if (msg.Type == 2)
                        {
                            if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.GameScene)
                            {
                                TipsManager.GetInstance().AddRainbowCoinTip(msg.Slot, msg.Coin);
                            }
                            else
                            {
                                _playUser.ShowRainbowCoin += msg.Coin;
                            }
                        }
                        else
                        {
                            _playUser.ShowRainbowCoin += msg.Coin;
                        }
                        break;
                    }
                case MsgId.ID_GoldChange:
                    {
                        GoldChange msg = new GoldChange();
                        GoldChange.Deserialize(body, msg);

                        //改变当前金币;
                        _playUser.CurMoney = _playUser.CurMoney + (uint)msg.Gold;
                        // CurMoney has already been raised for every type; the type decides only
                        // the display. Type 4 adds to ShowMoney and opens the LevelUpSettlement
                        // panel when the play panel is current, type 17 parks the amount until
                        // FinishInstanceGold, type 2 in the game scene becomes a coin tip, type 1
                        // goes only to the daily bonus panel, and all others add to ShowMoney.
                        if (msg.Type == 4)
                        {
                            if (UIManager.GetInstance().CurPanel == UIManager.Panel.PlayPanel)
                            {
                                UIManager.GetInstance().ShowUi(UIManager.Panel.LevelUpSettlement);
                            }
                            _playUser.ShowMoney = _playUser.ShowMoney + msg.Gold;
                        }
                        else if (msg.Type == 17)
                        {
                            // Assignment, not addition: a second type-17 message before
                            // FinishInstanceGold replaces the first amount. Example: 300 then 200
                            // leaves 200 to be shown.
                            _playUser.InstanceGold = msg.Gold;
                        }
                        else if (msg.Type == 2)
                        {
                            if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.GameScene)
                            {
                                TipsManager.GetInstance().AddCoinTip(msg.Slot, msg.Gold);
                            }
                            else
                            {
                                _playUser.ShowMoney = _playUser.ShowMoney + msg.Gold;
                            }
                        }
                        else if (msg.Type == 1)
                        {
                            UIManager.GetInstance().SetDailyBounsRewardCount(msg.Gold);
                        }
                        else
                        {
                            _playUser.ShowMoney = _playUser.ShowMoney + msg.Gold;
                        }
                        break;
                    }
                case MsgId.ID_VipInfo:
                    {
                        //VIP 信息回复;
                        VipInfo msg = new VipInfo();
                        VipInfo.Deserialize(body, msg);
                        // Only fields present in the message are copied; this object is separate
                        // from the VIP level and exp held on the player record.
                        if (msg.hasLv)
                        {
                            _playVip.Lv = msg.Lv;
                        }
                        if (msg.hasExp)
                        {
                            _playVip.Exp = msg.Exp;
                        }
                        if (msg.hasRmb)
                        {
                            _playVip.Rmb = msg.Rmb;
                        }
                        break;
                    }
                case MsgId.ID_UseSkill:
                    {
                        //使用技能;
                        UseSkill msg = new UseSkill();
                        UseSkill.Deserialize(body, msg);
                        // The skill id goes straight to the clothes manager; no player state
                        // changes here.
                        int skill = (int)msg.Id;
                        ClothesManager.GetInstance().PlayClothesSkill(skill);
                        break;
                    }
                case MsgId.ID_PlayerInfo:
                    {
                        //玩家数据回复;
                        PlayerInfo msg = new PlayerInfo();
                        PlayerInfo.Deserialize(body, msg);
                        // Each field is applied only when present, so a partial PlayerInfo leaves
                        // the rest as it was. Gold and coin overwrite both the real and displayed
                        // balances, and entries still waiting in ShowGoldList are added on top of
                        // the new display later.
                        if (msg.hasAccount)
                        {
                            _playUser.AccountName = msg.Account;
                        }
                        if (msg.hasNickname)
                        {
                            _playUser.UserName = msg.Nickname;
                        }
                        if (msg.hasGold)
                        {
                            _playUser.CurMoney = msg.Gold;
                            _playUser.ShowMoney = (int)msg.Gold;
                        }
                        if (msg.hasCoin)
                        {
                            _playUser.CurRainbowCoin = msg.Coin;
                            _playUser.ShowRainbowCoin = (int)msg.Coin;
                        }
                        if (msg.hasEnergy)
                        {
                            _playUser.Energy = msg.Energy;
                        }
                        if (msg.hasHead)
                        {
                            _playUser.HeadIndex = msg.Head;
                        }
                        if (msg.hasPlayerId)
                        {
                            _playUser.UserId = msg.PlayerId;
                        }
                        if (msg.hasLv)
                        {
                            _playUser.CurLevel = msg.Lv;
                        }
                        if (msg.hasExp)
                        {
                            _playUser.CurExp = msg.Exp;
                        }
                        if (msg.hasVipLv)
                        {
                            _playUser.VIPLevel = msg.VipLv;
                        }
                        if (msg.hasVipExp)
                        {
                            _playUser.VIPExp = msg.VipExp;
                        }
                        if (msg.hasDress)
                        {
                            _playUser.ClothesIndex = msg.Dress;
                            // The clothes notification is posted only while the clothes scene is
                            // current, and it passes TimeGold as its argument.
                            if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.ClothesScene)
                            {
                                NotificationCenter.DefaultCenter().PostNotification(null, "OnClothesChange", _playUser.TimeGold);
                            }
                        }
                        if (msg.hasCurPet)
                        {
                            _playUser.SummonIndex = msg.CurPet;
                        }

                        if (msg.hasPool)
                        {
                            _playUser.PrizePool = msg.Pool;
                        }
                        if (msg.hasUnlockGold)
                        {
                            // The existing lists are cleared and refilled in place rather than
                            // replaced, so references to them held elsewhere stay valid and see
                            // the new contents.
                            List<uint> unlockGolds = _playUser.UnlockGold;
                            unlockGolds.Clear();
                            foreach (uint unlockGoldNum in msg.UnlockGold)
                            {
                                unlockGolds.Add(unlockGoldNum);
                            }
                        }
                        if (msg.hasUnlockRate)
                        {
                            List<uint> unlockRates = _playUser.UnlockRate;
                            unlockRates.Clear();
                            foreach (uint unlockRateNum in msg.UnlockRate)
                            {
                                unlockRates.Add(unlockRateNum);
                            }
                        }
                        if (msg.hasUnlockClothes)
                        {
                            List<uint> unlockClothes = _playUser.UnlockClothes;
                            unlockClothes.Clear();
                            foreach (uint unlockClotheNum in msg.UnlockClothes)
                            {
                                unlockClothes.Add(unlockClotheNum);
                            }
                        }
                        if (msg.hasMapId)
                        {
                            _playUser.UnlockLevel = msg.MapId;
                        }
                        if (msg.hasSign)
                        {
                            _playUser.Sign = msg.Sign;
                        }
                        // From here on, each field posts its own notification right after storing
                        // its value, so listeners run only for the parts that arrived.
                        if (msg.hasShareFb)
                        {
                            _playUser.FaceBookState = msg.ShareFb;
                            NotificationCenter.DefaultCenter().PostNotification(null, "OnFaceBookChange");
                        }
                        if (msg.hasTimeGold)
                        {
                            _playUser.TimeGold = msg.TimeGold;
                            NotificationCenter.DefaultCenter().PostNotification(null, "OnTimeGoldChange", _playUser.TimeGold);
                        }
                        if (msg.hasGuide)
                        {
                            _playUser.Guides = (int)msg.Guide;
                            NotificationCenter.DefaultCenter().PostNotification(null, "OnWizardChange");
                        }
                        if (msg.hasFreeTime)
                        {
                            _playUser.FreeTime = msg.FreeTime;
                            NotificationCenter.DefaultCenter().PostNotification(null, "OnFreeTimeChange");
                        }
                        if (msg.hasVipGift)
                        {
                            _playUser.VipGift = msg.VipGift;
                            NotificationCenter.DefaultCenter().PostNotification(null, "OnRechargeVipChange");
                        }
                        if (msg.hasTaskNum)
                        {
                            _playUser.TaskNum = msg.TaskNum;
                            NotificationCenter.DefaultCenter().PostNotification(null, "OnTaskChange");
                        }
                        if (msg.hasBallNum)
                        {
                            _playUser.BallNum = msg.BallNum;
                        }
                        //最后修改AccountId的值
                        if (msg.hasAccid)
                        {
                            // UnlockLevelCache takes the UnlockLevel set just above, and
                            // IsGameServer turns true, so a later Login reply requests data with
                            // flag 1. A PlayerInfo without this field updates data but never
                            // changes scene.
                            _playUser.AccountId = msg.Accid;
                            _playUser.UnlockLevelCache = _playUser.UnlockLevel;
                            NetworkMgr.GetInstance().IsGameServer = true;
                            SceneManager.GetInstance().EnterScene(SceneManager.Scene.RoomScene);
                        }
                        break;
                    }
            }
        }

        //Get Recharge RMB————> Vip -- Player, VIP使用小数;
        public float GetRechargeRmb()
        {
            // Stays 0 until a VipInfo carrying the amount arrives.
            return (float)_playVip.Rmb;
        }

        public Dictionary<RechargeType, bool> GetVipRechargeList()
        {
            // Bits 0 to 5 of VipGift each map to one recharge entry, true when the bit is clear;
            // shift binds tighter than the AND. Example: VipGift 5, binary 101, gives Vip1 false,
            // Vip2 true, Vip3 false and Vip4 to Vip6 true.
            uint num = _playUser.VipGift;
            Dictionary<RechargeType, bool> stateList = new Dictionary<RechargeType, bool>();
            stateList.Add(RechargeType.Vip1Recharge, (num >> 0 & 1) == 0);
            stateList.Add(RechargeType.Vip2Recharge, (num >> 1 & 1) == 0);
            stateList.Add(RechargeType.Vip3Recharge, (num >> 2 & 1) == 0);
            stateList.Add(RechargeType.Vip4Recharge, (num >> 3 & 1) == 0);
            stateList.Add(RechargeType.Vip5Recharge, (num >> 4 & 1) == 0);
            stateList.Add(RechargeType.Vip6Recharge, (num >> 5 & 1) == 0);
            return stateList;
        }

        public bool GetLimitSaleState()
        {
            uint num = _playUser.VipGift;
            // Bit 15 of the same value, read the same way: true while it is clear. Example:
            // VipGift 32768 sets only that bit and gives false.
            return ((num >> 15) & 1) == 0;
        }

        public float GetRemainNextLevelRmb()
        {
            // At level 6 or above there is no next level, so 0 is returned. Otherwise the next
            // level's RechargeRmb minus VIPExp: 50 and 20 give 30. If the next level has no row,
            // the empty VipConf makes this 0 minus VIPExp.
            if (_playUser.VIPLevel < 6)
            {
                VipConf config = GetVipConf((int)_playUser.VIPLevel + 1);
                return config.RechargeRmb - _playUser.VIPExp;
            }
            return 0;
        }

        //以下为返回Package内对象;
        public PlayerUser GetPlayUser()
        {
            // Returns the live object, so edits by callers change the same state AnsNetWork writes
            // to.
            return _playUser;
        }

        public RoleObject GetRoleObject()
        {
            return _roleObject;
        }

        public UserSetting GetUserSetting()
        {
            return _userSetting;
        }
    }

    /// <summary>
    /// 经验配置类;
    /// </summary>
    public class ExpConf
    {
        /// <summary>
        /// InitExpConfig creates these rows keyed by Level; GetExpConf returns an all-zero instance
        /// for a level it does not hold.
        /// </summary>
        public uint Level; //等级--序号;
        public uint ExpTotal;  //经验总值;
        public uint ExpCount;  //经验值;
        public uint RewardCount;   //升级奖励;
        public uint DailyBounsAdd;   //每日奖励额外奖励;
        public uint TimeBounsAdd;  //时间奖励额外奖励;
        public uint ActivityAdd;   //活跃度达成后附加值;

        public int MaxEnergy;   //最大体力；

        /// <summary>
        /// Read from columns 8, 9 and 10 of the experience table, in that order.
        /// </summary>
        public int BallonGoldCount;
		public int ShareGoldCount; //VIP1-6的额外分享奖励;
		public int ShareRainbowCount; //VIP1-6的额外分享奖励;
    }

    /// <summary>
    /// A default instance from GetHeadConf has a null AtlasName, so code loading an atlas by this
    /// name must handle that case.
    /// </summary>
    public class HeadConf
    {
        public int HeadIndex;   //头像序号;
        public string AtlasName; //头像Atlas名称;
    }


    /// <summary>
    /// GetDailyBounsConf returns an instance with both fields 0 for a missing index.
    /// </summary>
    public class DailyBounsConf
    {
        public int DailyBounsIndex;  //每日奖励天数;
        public int RewardCount;   //每日奖励;
    }


    /// <summary>
    /// RechargeGift is read from the table as an int and stored as a float; GetRemainNextLevelRmb
    /// subtracts the player's VIPExp from RechargeRmb.
    /// </summary>
    public class VipConf
    {
        public int VipLevel;   //VIP等级;
        public float RechargeRmb;    //充值要求;
        public float RechargeGift;   //充值礼包;
        public int DailyBounsGift;   //每日奖励翻倍;
        public int TimeGift;
        public int ExpGift;
        public int VipGift;
        public int UpgradeGift;
        public int AutoProduce;
        public string VipPrivileges;    //Vip 特权
    }

    /// <summary>
    /// 商店配置类
    /// </summary>
    public class ShopConf
    {
        /// <summary>
        /// Index doubles as the ShopConfs key; Price is the only float field.
        /// </summary>
        public int Index;
        public int Type;
        public int LimitLevel;
        public int ItemIndex;
        public int ItemCount;
        public float Price;
        public string GoogleIabId;
        public int Discount;
        public int RainbowCount;
    }

    /// <summary>
    /// DelayTime counts down in 0.2 steps in the coroutine; ParValue goes to ShowMoney when Type is
    /// 1 and to ShowRainbowCoin for any other value.
    /// </summary>
    public class ShowGoldObject
    {
        public int ParValue;
        public float DelayTime;
        public int Type;        //1 指定 钻石;2：彩钞;
    }

    /// <summary>
    /// Holds no instance fields; every property reads or writes PlayerPrefs under a fixed key, so
    /// values persist across sessions and all instances see the same data.
    /// </summary>
    public class UserSetting
    {
        private static string MUSIC_SWITCH = "MUSIC_SWITCH";
        private static string EFFECT_SWITCH = "EFFECT_SWITCH";
        private static string NOTIFY_SWITCH = "NOTIFY_SWITCH";
        private static string CUR_COIN_TYPE = "CUR_COIN_TYPE";
        private static string ACCOUNTID = "ACCOUNTID";

        public string AccountId
        {
            get
            {
                return PlayerPrefs.GetString(ACCOUNTID);
            }
            set
            {
                PlayerPrefs.SetString(ACCOUNTID, value);
            }
        }

        public int CurCoinType
        {
            get
            {
                // Reads as 0 when never saved.
                return PlayerPrefs.GetInt(CUR_COIN_TYPE, 0);
            }
            set
            {
                PlayerPrefs.SetInt(CUR_COIN_TYPE, value);
            }
        }

        /// <summary>
        /// 音乐开关;1开 0关;
        /// </summary>
        /// <value>The music switch.</value>
        public int MusicSwitch
        {
            get
            {
                // An unset key reads as 1, on.
                return PlayerPrefs.GetInt(MUSIC_SWITCH, 1);
            }
            set
            {
                // The new value is saved before the comparison, so listeners and the audio call
                // run only when the stored state actually changes; any value other than 1 turns
                // music off.
                int lastState = PlayerPrefs.GetInt(MUSIC_SWITCH, 1);
                PlayerPrefs.SetInt(MUSIC_SWITCH, value);

                if (lastState == value)
                {
                    return;
                }

                NotificationCenter.DefaultCenter().PostNotification(null, "OnMusicSwitchChange", value);
                AudioHelper.GetInstance().SetMusicState(value == 1 ? true : false);
            }
        }

        /// <summary>
        /// 音效开关;1开 0关;
        /// </summary>
        /// <value>The effect switch.</value>
        public int EffectSwitch
        {
            get { return PlayerPrefs.GetInt(EFFECT_SWITCH, 1); }
            set
            {
                // Same pattern as MusicSwitch: write first, then notify and update audio only on a
                // real change.
                int lastState = PlayerPrefs.GetInt(EFFECT_SWITCH, 1);
                PlayerPrefs.SetInt(EFFECT_SWITCH, value);

                if (lastState == value)
                {
                    return;
                }
                NotificationCenter.DefaultCenter().PostNotification(null, "OnEffectSwitchChange", value);
                AudioHelper.GetInstance().SetEffectState(value == 1 ? true : false);
            }
        }

        /// <summary>
        /// 通知开关1开 0关;
        /// </summary>
        /// <value>The notify switch.</value>
        public int NotifySwitch
        {
            get { return PlayerPrefs.GetInt(NOTIFY_SWITCH, 1); }
            set
            {
                // Unlike the audio switches, a change only posts a notification; no other
                // component is called here.
                int lastState = PlayerPrefs.GetInt(NOTIFY_SWITCH, 1);
                PlayerPrefs.SetInt(NOTIFY_SWITCH, value);

                if (lastState == value)
                {
                    return;
                }

                NotificationCenter.DefaultCenter().PostNotification(null, "OnNotifySwitchChange", value);
            }
        }
    }

    public class ClothesProperty
    {
        public uint Type
        { get; set; }

        public uint Value
        { get; set; }
    }

    /// <summary>
    /// Plain counters with no logic; this manager creates one and returns it through GetRoleObject
    /// without updating it.
    /// </summary>
    public class RoleObject
    {
        public int MostCoinCount;
        public int CollectCoinCount;
        public int GetClothCount;
        public int CostCoinCount;
        public int PutCoinCount;
        public int PowerCoinTimes;
        public int PushAllTimes;
        public int WallTimes;
        public int FreezeCollectionCount;
        public int AccelerateCollectionCount;
        public int SharkCollectionCount;
        public int CollectParValue50Times;
        public int CollectParValue100Times;
        public int CollectParValue300Times;
        public int CollectParValue500Times;
        public int HitCrowTimes;
        public int Free15SecTimes;
        public int Free20SecTimes;
        public int SuperDrawTimes;
    }

    /// <summary>
    /// Filled from VipInfo messages; all three start at 0.
    /// </summary>
    public class PlayerVip
    {
        public uint Lv
        { get; set; }

        public uint Exp
        { get; set; }

        public uint Rmb
        { get; set; }
    }

    /// <summary>
    /// Created and filled only by the RankData case of AnsNetWork; MySlot holds the message slot
    /// cast to int.
    /// </summary>
    public class RankingObject
    {
        public uint RankingType;
        public List<Rank> RankingList;
        public int MySlot;
        public uint Value;
    }

    /// <summary>
    /// The PoolData handler copies CurPool, Name, Coin and Time; PlayerId is not set there and
    /// stays 0.
    /// </summary>
    public class JackPotData
    {
        public uint CurPool
        { get; set; }

        public uint PlayerId
        { get; set; }

        public string Name
        { get; set; }

        public uint Coin
        { get; set; }

        public uint Time
        { get; set; }
    }
}
