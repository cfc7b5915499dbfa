// Stand-in for the game's server: one account's state, kept in memory from its first login.
using System.Collections.Generic;
using Msg;

namespace GameServerStandIn
{
    /// <summary>What the account has done, counted for tasks, achievements and the activity.</summary>
    public enum Stat
    {
        Drop,       // coins dropped
        Win,        // gold won off the table
        Crow,       // crow hits (no request reports one)
        Lucky,      // lucky draws
        Skill,      // costume skills used
        Collect,    // collection items gathered
        Balloon,    // balloons popped
        Rainbow,    // rainbow coins won
    }

    /// <summary>A stage's state: its reward, its lucky-draw energy and the coins on its table.</summary>
    public class MapState
    {
        public uint Reward;
        public uint RotateScore;
        public List<Coin> Coins = new List<Coin>();
    }

    public class Account
    {
        public uint Id;
        public string Name;
        public string Nickname;
        public uint Head = 2001;
        public long Gold = 1000;
        public long Coin = 0;
        public uint Energy;
        public uint Lv = 1;
        public float Exp;
        public uint VipLv;
        public float VipExp;
        public uint VipGift;
        public uint Dress;
        public uint CurPet;
        public List<uint> UnlockGold = new List<uint> { 1 };
        public List<uint> UnlockRate = new List<uint>();
        /// <summary>The highest stage unlocked.</summary>
        public uint MapId = 1;
        /// <summary>The stage being played, 0 in the lobby.</summary>
        public uint CurMap;
        public uint Guide;
        /// <summary>The day (server time / 86400) of the last daily wheel, -1 for never.</summary>
        public long SignDay = -1;
        /// <summary>Server time from which the time box may be collected.</summary>
        public uint FreeTime;
        public uint TimeGold;
        /// <summary>Task refreshes bought.</summary>
        public uint TaskNum;
        /// <summary>Balloons popped on BallDay (server time / 86400).</summary>
        public uint BallNum;
        public long BallDay;
        /// <summary>0 not shared, 1 shared (collectable), 2 collected.</summary>
        public uint ShareFb;
        public long ConsumeGold;
        public bool LoggedInBefore;

        /// <summary>Items by id: Num is the count, Lv a costume's level.</summary>
        public Dictionary<uint, Item> Items = new Dictionary<uint, Item>();
        /// <summary>Pets owned by id; ResetTime is when its gold was last collected.</summary>
        public Dictionary<uint, Pet> Pets = new Dictionary<uint, Pet>();
        public Dictionary<uint, MapState> Maps = new Dictionary<uint, MapState>();
        /// <summary>Bonus stages: Times is the tries left, FreshTime when they refill.</summary>
        public Dictionary<uint, Duplicate> Instances = new Dictionary<uint, Duplicate>();
        public List<Email> Mails = new List<Email>();
        public Dictionary<Stat, long> Stats = new Dictionary<Stat, long>();

        /// <summary>The current achievement of each chain, keyed by the chain's root.</summary>
        public Dictionary<int, int> Achievements = new Dictionary<int, int>();
        /// <summary>Achievements claimed (the last of a chain stays shown as finished).</summary>
        public HashSet<int> AchievementsDone = new HashSet<int>();
        /// <summary>Achievements the client was told are complete.</summary>
        public HashSet<int> AchievementsTold = new HashSet<int>();
        public int TaskId;
        /// <summary>The task's counter when the task began.</summary>
        public long TaskStart;
        public uint ActivityState;
        public long ActivityStart;

        /// <summary>The result the operator set for the next lucky draw, 0 for none.</summary>
        public uint NextDraw;
        /// <summary>The lucky draw result waiting for the draw's end, 0 for none.</summary>
        public uint Rotating;
        /// <summary>Super draws won and not yet spun.</summary>
        public int SuperDraws;
        /// <summary>The super draw prize waiting for the wheel's end.</summary>
        public long PoolPrize;
        /// <summary>Server time until which gold won counts double (costume skill 2006).</summary>
        public uint DoubleUntil;
        /// <summary>Real-money orders issued; never paid here.</summary>
        public List<BuyBill> Orders = new List<BuyBill>();
        public HashSet<string> GiftWordsUsed = new HashSet<string>();

        public long GetStat(Stat stat)
        {
            long value;
            return Stats.TryGetValue(stat, out value) ? value : 0;
        }

        public uint Count(uint itemId)
        {
            Item item;
            return Items.TryGetValue(itemId, out item) ? item.Num : 0;
        }

        public Item GetItem(uint itemId)
        {
            Item item;
            if (!Items.TryGetValue(itemId, out item))
            {
                item = new Item { Id = itemId, PlayerId = Id };
                Items.Add(itemId, item);
            }
            return item;
        }

        public MapState GetMap(uint mapId)
        {
            MapState map;
            if (!Maps.TryGetValue(mapId, out map))
            {
                map = new MapState();
                Maps.Add(mapId, map);
            }
            return map;
        }
    }
}
