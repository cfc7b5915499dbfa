// Stand-in for the game's server: login, the player data and what is pushed with it, and the
// replies that change an account's items, costumes, pets, mail, achievements and tasks.
using System;
using System.Collections.Generic;
using System.IO;
using Msg;
using SilentOrbit.ProtocolBuffers;

namespace GameServerStandIn
{
    public partial class StandInServer
    {
        // Tip ids of Config/TipsConf.csv.
        private const uint TipCoins = 1001, TipRainbow = 1002, TipEnergy = 1003, TipItems = 1004,
            TipLevel = 1005, TipLocked = 1006, TipTaken = 1009, TipDaily = 1010, TipTimeBox = 1011,
            TipNoRefresh = 1016, TipTopLevel = 1019, TipNoTries = 1025, TipBadCode = 1028,
            TipCodeUsed = 1029, TipCodeOk = 1030, TipNoDraw = 1036, TipAchievement = 1039;
        // Reward ids of the tables (tasks, achievements, unlock rewards): 1 gold, 2 rainbow coins,
        // else an item.
        private const uint GoldId = 1, RainbowId = 2;
        // ClothesManager.Clothes: the costumes, Rabbit to Shaman.
        private const uint FirstCostume = 2001, LastCostume = 2006;
        // The counters that TaskConf's TargetIndex 1-8 count.
        private static readonly Stat[] TaskStats = { Stat.Drop, Stat.Win, Stat.Crow, Stat.Lucky, Stat.Skill, Stat.Collect, Stat.Balloon, Stat.Rainbow };
        // The server's one activity: drop ActivityTarget coins for ActivityItem x ActivityItemNum.
        private const uint ActivityId = 1, ActivityTarget = 300, ActivityItem = 4001, ActivityItemNum = 3;

        private void Login(Connection c, Msg.Login request)
        {
            if (string.IsNullOrEmpty(request.Account))
            {
                c.Send(MsgId.ID_Login, Msg.Login.SerializeToBytes(new Msg.Login { Result = 101 }));
                return;
            }
            Account a;
            if (!Accounts.TryGetValue(request.Account, out a))
            {
                a = NewAccount(request.Account);
                Accounts.Add(a.Name, a);
            }
            c.Account = a;
            c.Send(MsgId.ID_Login, Msg.Login.SerializeToBytes(new Msg.Login { Result = 200, Account = a.Name, Accid = a.Id, Logintime = Now }));
        }

        /// <summary>A new user: level 1, some gold, stage 1 unlocked, the tutorial not begun.</summary>
        private Account NewAccount(string name)
        {
            Account a = new Account { Id = _nextAccountId++, Name = name };
            a.Nickname = "Player" + a.Id;
            a.FreeTime = Now + (uint)(Tables.TimeBox.Rows.Count > 0 ? Tables.TimeBox.Int(0, 1) : 0);
            if (Tables.Task.Rows.Count > 0)
            {
                a.TaskId = Tables.Task.Int(0, 0);
            }
            for (int i = 0; i < Tables.Achievement.Rows.Count; i++)
            {
                if (Tables.Achievement.Int(i, 2) == 1)
                {
                    a.Achievements.Add(Tables.Achievement.Int(i, 0), Tables.Achievement.Int(i, 0));
                }
            }
            a.Mails.Add(NewMail(a, "Welcome", "Welcome to the game! Here are some items to start with.", 4001, 3));
            return a;
        }

        private Email NewMail(Account a, string title, string content, uint itemId, uint num)
        {
            Email mail = new Email { EmailId = _nextMailId++, Fname = "System", Rid = a.Id, Rname = a.Nickname, Title = title, Content = content, State = 1, Createtime = Now, Head = 2001 };
            mail.Items = new List<EItem> { new EItem { Id = itemId, Num = num } };
            return mail;
        }

        /// <summary>The player data request: what the client never asks for, then every field of the player.</summary>
        private void PlayerData(Connection c, PlayerInfo request)
        {
            Account a = c.Account;
            if (request.Accid != a.Id)
            {
                return;
            }
            PlayerInfo p = new PlayerInfo
            {
                Account = a.Name, Nickname = a.Nickname, Gold = (uint)a.Gold, Head = a.Head, Accid = a.Id, PlayerId = a.Id,
                Exp = a.Exp, Lv = a.Lv, VipExp = a.VipExp, VipLv = a.VipLv, Dress = a.Dress, Pool = (ulong)Pool,
                UnlockGold = new List<uint>(a.UnlockGold), UnlockRate = new List<uint>(a.UnlockRate), UnlockClothes = new List<uint>(),
                MapId = a.MapId, IsNew = a.LoggedInBefore ? 0u : 1u, IsFirstLogin = a.LoggedInBefore ? 0u : 1u,
                Sign = a.SignDay == Now / 86400 ? 0u : 1u, TimeGold = a.TimeGold, Guide = a.Guide, FreeTime = a.FreeTime,
                VipGift = a.VipGift, Relogin = request.Relogin, Coin = (uint)a.Coin, Energy = a.Energy, TaskNum = a.TaskNum,
                CurPet = a.CurPet, BallNum = a.BallNum, ShareFb = a.ShareFb,
            };
            foreach (Item item in a.Items.Values)
            {
                if (IsCostume(item.Id) && item.Num > 0)
                {
                    p.UnlockClothes.Add(item.Id);
                }
            }
            a.LoggedInBefore = true;

            c.Send(MsgId.ID_MsgServerTime, MsgServerTime.SerializeToBytes(new MsgServerTime { Servertime = Now, StartTime = _startTime }));
            c.Send(MsgId.ID_ItemData, ItemData.SerializeToBytes(new ItemData { Items = new List<Item>(a.Items.Values) }));
            MapData maps = new MapData { Maps = new List<Map>() };
            for (int i = 0; i < Tables.Map.Rows.Count; i++)
            {
                maps.Maps.Add(MapMessage(a, (uint)Tables.Map.Int(i, 0), false));
            }
            c.Send(MsgId.ID_MapData, MapData.SerializeToBytes(maps));
            c.Send(MsgId.ID_EmailData, EmailData.SerializeToBytes(new EmailData { Emails = a.Mails }));
            SendAchievements(c);
            SendTask(c);
            PetData pets = new PetData { Pets = new List<Pet>() };
            foreach (Pet pet in a.Pets.Values)
            {
                pets.Pets.Add(PetMessage(pet));
            }
            c.Send(MsgId.ID_PetData, PetData.SerializeToBytes(pets));
            c.Send(MsgId.ID_VipInfo, VipInfo.SerializeToBytes(new VipInfo { PlayerId = a.Id, Lv = a.VipLv, Exp = (uint)a.VipExp }));
            DuplicateData duplicates = new DuplicateData { Duplicates = new List<Duplicate>() };
            for (int i = 0; i < Tables.Instance.Rows.Count; i++)
            {
                duplicates.Duplicates.Add(Instance(a, (uint)Tables.Instance.Int(i, 0)));
            }
            c.Send(MsgId.ID_DuplicateData, DuplicateData.SerializeToBytes(duplicates));
            SendPool(c);
            CsvActivity activity = new CsvActivity
            {
                Id = ActivityId, Name = "Coin drop week", StartTime = _startTime, OverTime = _startTime + 7 * 86400,
                Target = ActivityTarget, Num = ActivityTarget, ItemId = ActivityItem, ItemNum = ActivityItemNum,
                Desc = "Drop " + ActivityTarget + " coins this week.", Icon = "item_freeze",
            };
            c.Send(MsgId.ID_CsvActivityData, CsvActivityData.SerializeToBytes(new CsvActivityData { Activitys = new List<CsvActivity> { activity } }));
            SendActivity(c);
            // Last: the client opens the lobby on its Accid, and the lobby reads the data pushed
            // above; a relogin's answer has no Accid, so that the player stays where they are.
            byte[] info = PlayerInfo.SerializeToBytes(p);
            c.Send(MsgId.ID_PlayerInfo, request.Relogin == 0 ? info : Without(info, PlayerInfo.AccidFieldID));
        }

        private static bool IsCostume(uint id)
        {
            return id >= FirstCostume && id <= LastCostume;
        }

        private void SendPool(Connection c)
        {
            c.Send(MsgId.ID_PoolData, PoolData.SerializeToBytes(new PoolData { CurPool = (uint)Pool, Name = PoolWinner, Coin = (uint)PoolWin, Time = PoolTime }));
        }

        private void Tip(Connection c, uint tip, params string[] values)
        {
            c.Send(MsgId.ID_MsgTip, MsgTip.SerializeToBytes(new MsgTip { Tip = tip, Value = new List<string>(values) }));
        }

        /// <summary>
        /// PlayerInfo with only the given fields (pairs of field number and value), never Accid,
        /// which would send the client back to the lobby.
        /// </summary>
        private void Info(Connection c, params uint[] fields)
        {
            MemoryStream s = new MemoryStream();
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                Write(s, fields[i], fields[i + 1]);
            }
            c.Send(MsgId.ID_PlayerInfo, s.ToArray());
        }

        /// <summary>A message's bytes less one field.</summary>
        private static byte[] Without(byte[] message, int field)
        {
            MemoryStream from = new MemoryStream(message), to = new MemoryStream();
            for (int first; (first = from.ReadByte()) >= 0; )
            {
                int start = (int)from.Position - 1;
                Key key = ProtocolParser.ReadKey((byte)first, from);
                ProtocolParser.SkipKey(from, key);
                if (key.Field != field)
                {
                    to.Write(message, start, (int)from.Position - start);
                }
            }
            return to.ToArray();
        }

        private static void Write(Stream s, uint field, uint value)
        {
            ProtocolParser.WriteUInt32(s, field << 3);
            ProtocolParser.WriteUInt32(s, value);
        }

        /// <summary>Level, exp (a fixed32 float), unlocked stage and coin values.</summary>
        private void SendLevel(Connection c)
        {
            Account a = c.Account;
            MemoryStream s = new MemoryStream();
            Write(s, 8, a.Lv);
            s.WriteByte(7 << 3 | 5);
            s.Write(BitConverter.GetBytes(a.Exp), 0, 4);
            Write(s, 16, a.MapId);
            foreach (uint value in a.UnlockGold)
            {
                Write(s, 13, value);
            }
            c.Send(MsgId.ID_PlayerInfo, s.ToArray());
        }

        private void Gold(Connection c, long delta, uint type = 0, uint slot = 0)
        {
            c.Account.Gold += delta;
            if (delta < 0)
            {
                c.Account.ConsumeGold -= delta;
            }
            c.Send(MsgId.ID_GoldChange, GoldChange.SerializeToBytes(new GoldChange { Gold = (int)delta, Type = type, Slot = slot }));
        }

        private void Rainbow(Connection c, long delta, uint type = 0, uint slot = 0)
        {
            c.Account.Coin += delta;
            c.Send(MsgId.ID_CoinChange, CoinChange.SerializeToBytes(new CoinChange { Coin = (int)delta, Type = type, Slot = slot }));
        }

        private void SendItems(Connection c, IEnumerable<uint> ids)
        {
            ItemChange change = new ItemChange { Items = new List<Item>() };
            foreach (uint id in ids)
            {
                change.Items.Add(c.Account.GetItem(id));
            }
            c.Send(MsgId.ID_ItemChange, ItemChange.SerializeToBytes(change));
        }

        /// <summary>Gives a reward: id 1 gold, 2 rainbow coins, else an item (a costume at level 1).</summary>
        private void Grant(Connection c, uint id, long count)
        {
            if (id == GoldId)
            {
                Gold(c, count);
                return;
            }
            if (id == RainbowId)
            {
                Rainbow(c, count);
                return;
            }
            Item item = c.Account.GetItem(id);
            item.Num += (uint)count;
            if (IsCostume(id) && item.Lv == 0)
            {
                item.Lv = 1;
            }
            SendItems(c, new[] { id });
            CheckAchievements(c);
        }

        /// <summary>Takes a cost's rainbow coins and materials; the materials' ids, or null when short.</summary>
        private List<uint> Pay(Connection c, Cost cost)
        {
            Account a = c.Account;
            if (a.Coin < cost.Coin)
            {
                Tip(c, TipRainbow);
                return null;
            }
            foreach (KeyValuePair<uint, int> material in cost.Items)
            {
                if (a.Count(material.Key) < material.Value)
                {
                    Tip(c, TipItems);
                    return null;
                }
            }
            List<uint> ids = new List<uint>();
            foreach (KeyValuePair<uint, int> material in cost.Items)
            {
                a.GetItem(material.Key).Num -= (uint)material.Value;
                ids.Add(material.Key);
            }
            if (cost.Coin > 0)
            {
                Rainbow(c, -cost.Coin);
            }
            return ids;
        }

        /// <summary>Counts what the account did and answers the task, activity and achievements it moves.</summary>
        private void AddStat(Connection c, Stat stat, long n)
        {
            Account a = c.Account;
            a.Stats[stat] = a.GetStat(stat) + n;
            int row = Tables.Task.Find(a.TaskId);
            if (row >= 0 && TaskStat(Tables.Task.Int(row, 5)) == stat)
            {
                SendTask(c);
            }
            if (stat == Stat.Drop && a.ActivityState == 0 && a.GetStat(Stat.Drop) - a.ActivityStart >= ActivityTarget)
            {
                a.ActivityState = 1;
                SendActivity(c);
            }
            CheckAchievements(c);
        }

        private static Stat? TaskStat(int target)
        {
            return target >= 1 && target <= TaskStats.Length ? TaskStats[target - 1] : (Stat?)null;
        }

        /// <summary>What Achievement's EventType counts: 1 level, 2 drops, 3 gold won, 4 crow hits, 5 draws, 6 costumes owned, 7 collections.</summary>
        private long AchievementValue(Account a, int eventType)
        {
            switch (eventType)
            {
                case 1: return a.Lv;
                case 2: return a.GetStat(Stat.Drop);
                case 3: return a.GetStat(Stat.Win);
                case 4: return a.GetStat(Stat.Crow);
                case 5: return a.GetStat(Stat.Lucky);
                case 7: return a.GetStat(Stat.Collect);
                case 6:
                    long owned = 0;
                    for (uint id = FirstCostume; id <= LastCostume; id++)
                    {
                        owned += a.Count(id) > 0 ? 1 : 0;
                    }
                    return owned;
            }
            return 0;
        }

        /// <summary>State 0 under way, 1 reached and claimable, 2 claimed (the end of its chain).</summary>
        private Achievement AchievementMessage(Account a, int id)
        {
            int row = Tables.Achievement.Find(id);
            long value = AchievementValue(a, Tables.Achievement.Int(row, 5));
            uint state = a.AchievementsDone.Contains(id) ? 2u : value >= Tables.Achievement.Int(row, 7) ? 1u : 0u;
            return new Achievement { AchId = (uint)id, Num = (uint)Math.Min(value, uint.MaxValue), State = state };
        }

        private void SendAchievements(Connection c)
        {
            AchievementData data = new AchievementData { Achievements = new List<Achievement>() };
            foreach (int id in c.Account.Achievements.Values)
            {
                data.Achievements.Add(AchievementMessage(c.Account, id));
            }
            c.Send(MsgId.ID_AchievementData, AchievementData.SerializeToBytes(data));
        }

        /// <summary>Tells the client of each achievement newly reached.</summary>
        private void CheckAchievements(Connection c)
        {
            Account a = c.Account;
            foreach (int id in a.Achievements.Values)
            {
                Achievement achievement = AchievementMessage(a, id);
                if (achievement.State == 1 && a.AchievementsTold.Add(id))
                {
                    c.Send(MsgId.ID_Achievement, Achievement.SerializeToBytes(achievement));
                    c.Send(MsgId.ID_AchTip, AchTip.SerializeToBytes(new AchTip { Id = (uint)id }));
                    Tip(c, TipAchievement, id.ToString());
                }
            }
        }

        private void FinishAchievement(Connection c, int id)
        {
            Account a = c.Account;
            int root = -1;
            foreach (KeyValuePair<int, int> chain in a.Achievements)
            {
                if (chain.Value == id)
                {
                    root = chain.Key;
                }
            }
            if (root < 0 || AchievementMessage(a, id).State != 1)
            {
                return;
            }
            int row = Tables.Achievement.Find(id);
            Grant(c, (uint)Tables.Achievement.Int(row, 8), Tables.Achievement.Int(row, 9));
            int next = Tables.Achievement.Int(row, 3);
            if (next != 0 && Tables.Achievement.Find(next) >= 0)
            {
                a.Achievements[root] = next;
                c.Send(MsgId.ID_DelAchievement, DelAchievement.SerializeToBytes(new DelAchievement { Id = (uint)id }));
                c.Send(MsgId.ID_Achievement, Achievement.SerializeToBytes(AchievementMessage(a, next)));
                CheckAchievements(c);
            }
            else
            {
                a.AchievementsDone.Add(id);
                c.Send(MsgId.ID_Achievement, Achievement.SerializeToBytes(AchievementMessage(a, id)));
            }
        }

        /// <summary>The current task: Num counts its target since the task began; State 1 when reached.</summary>
        private Msg.Task TaskMessage(Account a)
        {
            int row = Tables.Task.Find(a.TaskId);
            Stat? stat = TaskStat(Tables.Task.Int(row, 5));
            long num = stat.HasValue ? a.GetStat(stat.Value) - a.TaskStart : 0;
            return new Msg.Task { Id = (uint)a.TaskId, PlayerId = a.Id, Num = (uint)num, State = num >= Tables.Task.Int(row, 6) ? 1u : 0u };
        }

        private void SendTask(Connection c)
        {
            if (Tables.Task.Find(c.Account.TaskId) >= 0)
            {
                c.Send(MsgId.ID_Task, Msg.Task.SerializeToBytes(TaskMessage(c.Account)));
            }
        }

        /// <summary>Moves to the task after the current one in TaskConf, counting from now.</summary>
        private void NextTask(Account a)
        {
            int row = (Tables.Task.Find(a.TaskId) + 1) % Tables.Task.Rows.Count;
            a.TaskId = Tables.Task.Int(row, 0);
            Stat? stat = TaskStat(Tables.Task.Int(row, 5));
            a.TaskStart = stat.HasValue ? a.GetStat(stat.Value) : 0;
        }

        private void FinishTask(Connection c)
        {
            Account a = c.Account;
            int row = Tables.Task.Find(a.TaskId);
            if (row < 0 || TaskMessage(a).State != 1)
            {
                return;
            }
            Grant(c, (uint)Tables.Task.Int(row, 7), Tables.Task.Int(row, 8));
            NextTask(a);
            SendTask(c);
        }

        /// <summary>A new task for gold; the price grows with each refresh (TaskRefreshConf).</summary>
        private void FreshTask(Connection c)
        {
            Account a = c.Account;
            int row = Tables.TaskRefresh.Find((int)a.TaskNum + 1);
            if (row < 0 || Tables.Task.Find(a.TaskId) < 0)
            {
                Tip(c, TipNoRefresh);
                return;
            }
            int cost = Tables.TaskRefresh.Int(row, 1);
            if (a.Gold < cost)
            {
                Tip(c, TipCoins);
                return;
            }
            Gold(c, -cost);
            a.TaskNum++;
            Info(c, 27, a.TaskNum);
            NextTask(a);
            SendTask(c);
        }

        private void SendActivity(Connection c)
        {
            Account a = c.Account;
            long num = Math.Min(a.GetStat(Stat.Drop) - a.ActivityStart, ActivityTarget);
            c.Send(MsgId.ID_Activity, Activity.SerializeToBytes(new Activity { Id = ActivityId, PlayerId = a.Id, Num = (uint)num, State = a.ActivityState }));
        }

        private void FinishActivity(Connection c)
        {
            if (c.Account.ActivityState != 1)
            {
                return;
            }
            c.Account.ActivityState = 2;
            Grant(c, ActivityItem, ActivityItemNum);
            SendActivity(c);
        }

        /// <summary>Rankings of the accounts known: 1 gold spent, 2 level, 3 rainbow coins, 5 gold.</summary>
        private void Ranking(Connection c, uint type)
        {
            Func<Account, long> value;
            switch (type)
            {
                case 1: value = x => x.ConsumeGold; break;
                case 2: value = x => x.Lv; break;
                case 3: value = x => x.Coin; break;
                case 5: value = x => x.Gold; break;
                default: return;
            }
            List<Account> accounts = new List<Account>(Accounts.Values);
            accounts.Sort((x, y) => value(x) != value(y) ? value(y).CompareTo(value(x)) : x.Id.CompareTo(y.Id));
            RankData data = new RankData { Type = type, Slot = (uint)accounts.IndexOf(c.Account) + 1, Value = (uint)value(c.Account), Ranks = new List<Rank>() };
            for (int i = 0; i < accounts.Count && i < 50; i++)
            {
                Account x = accounts[i];
                data.Ranks.Add(new Rank { PlayerId = x.Id, Name = x.Nickname, Head = x.Head, Lv = x.Lv, Vip = x.VipLv, Gold = (uint)x.Gold, ConsumeGold = (uint)x.ConsumeGold, Coin = (uint)x.Coin, CurCoin = (uint)x.Coin, Exp = (uint)x.Exp });
            }
            c.Send(MsgId.ID_RankData, RankData.SerializeToBytes(data));
        }

        private void UseItem(Connection c, Msg.UseItem request)
        {
            Account a = c.Account;
            uint num = Math.Max(request.Num, 1);
            bool used = a.Count(request.Id) >= num;
            if (used && IsCostume(request.Id))
            {
                a.Dress = request.Id;
                Info(c, 11, a.Dress);
            }
            else if (used)
            {
                a.GetItem(request.Id).Num -= num;
                SendItems(c, new[] { request.Id });
                int row = Tables.Item.Find((int)request.Id);
                if (row >= 0 && Tables.Item.Int(row, 5) == 2)
                {
                    a.Energy = Math.Min(MaxEnergy(a), a.Energy + (uint)(Tables.Item.Int(row, 6) * num));
                    Info(c, 26, a.Energy);
                }
            }
            c.Send(MsgId.ID_UseItem, Msg.UseItem.SerializeToBytes(new Msg.UseItem { Id = request.Id, Num = num, Result = used ? 1u : 0u }));
        }

        private uint MaxEnergy(Account a)
        {
            int max = Tables.ExpValue(a.Lv, 6);
            return max > 0 ? (uint)max : 20;
        }

        /// <summary>
        /// A shop pack (ShopConf): one with a Google Play id is real money, answered with a bill
        /// and never paid here; any other is bought with gold.
        /// </summary>
        private void BuyItem(Connection c, uint id)
        {
            Account a = c.Account;
            int row = Tables.Shop.Find((int)id);
            if (row < 0)
            {
                return;
            }
            if (a.Lv < Tables.Shop.Int(row, 2))
            {
                Tip(c, TipLevel);
                return;
            }
            if (Tables.Shop.Str(row, 6) != "no")
            {
                BuyBill bill = new BuyBill { _Id = "SO" + _nextOrderId++, PlayerId = a.Id, Buyid = id, Time = Now, Money = Tables.Shop.Float(row, 5), Gold = (uint)Tables.Shop.Int(row, 4) };
                a.Orders.Add(bill);
                c.Send(MsgId.ID_BuyBill, BuyBill.SerializeToBytes(bill));
                return;
            }
            int price = (int)Tables.Shop.Float(row, 5);
            if (a.Gold < price)
            {
                Tip(c, TipCoins);
                return;
            }
            Gold(c, -price);
            Grant(c, (uint)Tables.Shop.Int(row, 3), Tables.Shop.Int(row, 4));
        }

        private void AddItem(Connection c, Msg.AddItem request)
        {
            Grant(c, request.Id, request.Num);
        }

        private void SaleItem(Connection c, Msg.SaleItem request)
        {
            Account a = c.Account;
            int row = Tables.Item.Find((int)request.Id);
            if (request.Num == 0 || row < 0 || a.Count(request.Id) < request.Num)
            {
                Tip(c, TipItems);
                return;
            }
            a.GetItem(request.Id).Num -= request.Num;
            SendItems(c, new[] { request.Id });
            Gold(c, (long)Tables.Item.Int(row, 7) * request.Num);
        }

        /// <summary>Makes a costume not owned yet, at level 1 (SkillConf, ClothesUpConf).</summary>
        private void CompoundItem(Connection c, uint id)
        {
            Cost cost = Tables.LevelCost(Tables.Skill, id, 1);
            if (c.Account.Count(id) > 0 || cost == null)
            {
                return;
            }
            List<uint> ids = Pay(c, cost);
            if (ids == null)
            {
                return;
            }
            Item item = c.Account.GetItem(id);
            item.Num = 1;
            item.Lv = 1;
            ids.Add(id);
            SendItems(c, ids);
            CheckAchievements(c);
        }

        private void ClothesUp(Connection c, uint id)
        {
            if (c.Account.Count(id) == 0)
            {
                return;
            }
            Item item = c.Account.GetItem(id);
            Cost cost = Tables.LevelCost(Tables.Skill, id, (int)item.Lv + 1);
            if (cost == null)
            {
                Tip(c, TipTopLevel);
                return;
            }
            List<uint> ids = Pay(c, cost);
            if (ids == null)
            {
                return;
            }
            item.Lv++;
            ids.Add(id);
            SendItems(c, ids);
        }

        /// <summary>
        /// The worn costume's skill, for its energy (SkillConf); the Catwoman's gift coins and the
        /// Shaman's double winnings are the server's part of it.
        /// </summary>
        private void UseSkill(Connection c, uint id)
        {
            Account a = c.Account;
            int row = Tables.Skill.FindLevel((int)id, (int)a.GetItem(id).Lv);
            if (id != a.Dress || a.Count(id) == 0 || row < 0)
            {
                return;
            }
            uint energy = (uint)Tables.Skill.Int(row, 4);
            if (a.Energy < energy)
            {
                Tip(c, TipEnergy);
                return;
            }
            a.Energy -= energy;
            Info(c, 26, a.Energy);
            c.Send(MsgId.ID_UseSkill, Msg.UseSkill.SerializeToBytes(new Msg.UseSkill { Id = id }));
            int property = Tables.Skill.Int(row, 5);
            if (id == 2003)
            {
                List<uint> coins = new List<uint>();
                for (int i = 0; i < property; i++)
                {
                    coins.Add(1);
                }
                DropCoins(c, 20, coins);
            }
            else if (id == 2006)
            {
                a.DoubleUntil = Now + (uint)property;
            }
            AddStat(c, Stat.Skill, 1);
        }

        /// <summary>A pet with the gold it has made since last collected (SummonConf per minute, up to a cap).</summary>
        private Pet PetMessage(Pet pet)
        {
            int row = Tables.Summon.FindLevel((int)pet.PetId, (int)pet.Lv);
            uint perMinute = row < 0 ? 0 : (uint)Tables.Summon.Int(row, 4);
            uint max = row < 0 ? 0 : (uint)Tables.Summon.Int(row, 5);
            pet.OnGold = perMinute;
            pet.TotalGold = Math.Min((Now - pet.ResetTime) / 60 * perMinute, max);
            return pet;
        }

        private void CompoundPet(Connection c, uint id)
        {
            Cost cost = Tables.LevelCost(Tables.Summon, id, 1);
            if (c.Account.Pets.ContainsKey(id) || cost == null)
            {
                return;
            }
            List<uint> ids = Pay(c, cost);
            if (ids == null)
            {
                return;
            }
            Pet pet = new Pet { PetId = id, Lv = 1, ResetTime = Now };
            c.Account.Pets.Add(id, pet);
            SendItems(c, ids);
            c.Send(MsgId.ID_Pet, Pet.SerializeToBytes(PetMessage(pet)));
        }

        private void PetUp(Connection c, uint id)
        {
            Pet pet;
            if (!c.Account.Pets.TryGetValue(id, out pet))
            {
                return;
            }
            Cost cost = Tables.LevelCost(Tables.Summon, id, (int)pet.Lv + 1);
            if (cost == null)
            {
                Tip(c, TipTopLevel);
                return;
            }
            List<uint> ids = Pay(c, cost);
            if (ids == null)
            {
                return;
            }
            pet.Lv++;
            SendItems(c, ids);
            c.Send(MsgId.ID_Pet, Pet.SerializeToBytes(PetMessage(pet)));
        }

        private void ChangePet(Connection c, uint id)
        {
            if (c.Account.Pets.ContainsKey(id))
            {
                c.Account.CurPet = id;
                Info(c, 28, id);
            }
        }

        private void PetGold(Connection c)
        {
            Pet pet;
            if (!c.Account.Pets.TryGetValue(c.Account.CurPet, out pet))
            {
                return;
            }
            uint gold = PetMessage(pet).TotalGold;
            if (gold == 0)
            {
                return;
            }
            pet.ResetTime = Now;
            Gold(c, gold);
            c.Send(MsgId.ID_Pet, Pet.SerializeToBytes(PetMessage(pet)));
        }

        private void ModifyHead(Connection c, uint head)
        {
            c.Account.Head = head;
            Info(c, 4, head);
        }

        private void ModifyNickName(Connection c, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            c.Account.Nickname = name;
            MemoryStream s = new MemoryStream();
            s.WriteByte(2 << 3 | 2);
            ProtocolParser.WriteBytes(s, System.Text.Encoding.UTF8.GetBytes(name));
            c.Send(MsgId.ID_PlayerInfo, s.ToArray());
        }

        /// <summary>Mail state: 1 unread, 2 read, 3 attachments taken.</summary>
        private void ReadEmail(Connection c, uint id)
        {
            Email mail = c.Account.Mails.Find(m => m.EmailId == id);
            if (mail == null)
            {
                return;
            }
            if (mail.State == 1)
            {
                mail.State = 2;
                mail.Readtime = Now;
            }
            c.Send(MsgId.ID_Email, Email.SerializeToBytes(mail));
        }

        private void GetEmailItem(Connection c, uint id)
        {
            Email mail = c.Account.Mails.Find(m => m.EmailId == id);
            if (mail == null || mail.State != 2 || mail.Items == null || mail.Items.Count == 0)
            {
                return;
            }
            mail.State = 3;
            foreach (EItem item in mail.Items)
            {
                Grant(c, item.Id, item.Num);
            }
            c.Send(MsgId.ID_Email, Email.SerializeToBytes(mail));
        }

        /// <summary>A gift code, once per account: its reward comes by mail.</summary>
        private void GiftWord(Connection c, string word)
        {
            KeyValuePair<uint, uint> reward;
            if (word == null || !GiftWords.TryGetValue(word, out reward))
            {
                Tip(c, TipBadCode);
                return;
            }
            if (!c.Account.GiftWordsUsed.Add(word))
            {
                Tip(c, TipCodeUsed);
                return;
            }
            Email mail = NewMail(c.Account, "Gift code", "Your gift for the code " + word + ".", reward.Key, reward.Value);
            c.Account.Mails.Add(mail);
            c.Send(MsgId.ID_Email, Email.SerializeToBytes(mail));
            Tip(c, TipCodeOk);
        }

        private void FinishGuide(Connection c, uint step)
        {
            if (step > c.Account.Guide)
            {
                c.Account.Guide = step;
                Info(c, 21, step);
            }
        }

        /// <summary>Sharing (type 1) makes the share reward collectable; collecting (type 2) pays it (ExpConf).</summary>
        private void ShareFaceBook(Connection c, uint type)
        {
            Account a = c.Account;
            if (type == 1 && a.ShareFb == 0)
            {
                a.ShareFb = 1;
                Info(c, 30, a.ShareFb);
            }
            else if (type == 2)
            {
                if (a.ShareFb != 1)
                {
                    Tip(c, TipTaken);
                    return;
                }
                a.ShareFb = 2;
                Gold(c, Tables.ExpValue(a.Lv, 9));
                Rainbow(c, Tables.ExpValue(a.Lv, 10));
                Info(c, 30, a.ShareFb);
            }
        }
    }
}
