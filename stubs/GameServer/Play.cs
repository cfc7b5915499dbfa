// Stand-in for the game's server: the stages and their coins, the lucky draws, the wheels, the
// time and balloon gold, stage rewards and the bonus stages.
using System;
using System.Collections.Generic;
using Msg;

namespace GameServerStandIn
{
    public partial class StandInServer
    {
        // CoinManager.CoinOrigin values this server sends.
        private const uint Put = 1, Init = 2, Shoot = 16, SuperDraw = 13, SecretGift = 5005;
        // LuckyDrawManager.RollerItem: the results a draw can give, and NotWinning.
        private const uint Wild = 3, SuperDrawTicket = 16, NotWinning = 33, LastItem = 24;
        private const uint EnergyBar = 20, LeverCost = 40;
        private static readonly uint[] RainbowValues = { 500, 300, 100, 50, 10, 5, 4, 3, 2, 1 };
        /// <summary>
        /// What each winning draw result pays when the draw ends: the coin origin, then the values
        /// of its coins (rainbow coins; 0 is the origin's collection item).
        /// </summary>
        private static readonly Dictionary<uint, uint[]> DrawPrizes = new Dictionary<uint, uint[]>
        {
            { 1, new uint[] { 6, 100 } }, { 4, new uint[] { 11, 300 } }, { 8, new uint[] { 12, 500 } }, { 14, new uint[] { 5, 50 } },
            { 7, new uint[] { 3, 50 } }, { 21, new uint[] { 4, 50, 10, 10, 10, 10 } }, { 12, new uint[] { 18, 10 } }, { 17, new uint[] { 19, 10, 10, 10 } },
            { 11, Coins(7, 1, 15) }, { 5, Coins(10, 1, 20) }, { 15, Coins(8, 10, 5) }, { 9, Coins(9, 10, 10) },
            { 22, new uint[] { 5001, 0 } }, { 2, new uint[] { 5002, 0 } }, { 6, new uint[] { 5003, 0 } }, { 10, new uint[] { 5004, 0 } },
            { 19, new uint[] { SecretGift, 0 } }, { 24, new uint[] { 4001, 0 } }, { 13, new uint[] { 4002, 0 } }, { 18, new uint[] { 4003, 0 } },
        };

        private static uint[] Coins(uint origin, uint value, int count)
        {
            uint[] prize = new uint[count + 1];
            prize[0] = origin;
            for (int i = 1; i <= count; i++)
            {
                prize[i] = value;
            }
            return prize;
        }

        private static bool IsStage(uint mapId)
        {
            return mapId >= 1 && mapId < 100;
        }

        private static bool IsInstance(uint mapId)
        {
            return mapId >= 101 && mapId <= 103;
        }

        /// <summary>A stage's state; Lock 1 means unlocked (MapManager.MapStatus), Flag 0 a normal table.</summary>
        private Map MapMessage(Account a, uint mapId, bool withCoins)
        {
            MapState state = a.GetMap(mapId);
            Map map = new Map { MapId = mapId, Lock = mapId <= a.MapId || !IsStage(mapId) ? 1u : 0u, RotateScore = state.RotateScore, Flag = 0, Reward = state.Reward };
            if (withCoins)
            {
                map.Coins = state.Coins;
                map.Slots = new List<Slot>();
                for (uint slot = 1; slot <= 4; slot++)
                {
                    map.Slots.Add(new Slot { Id = slot, Power = SlotPower(a, slot) });
                }
            }
            return map;
        }

        /// <summary>Platform n pays the n-th multiplier the player unlocked (UnlockConf type 3), else 1.</summary>
        private static uint SlotPower(Account a, uint slot)
        {
            return slot <= a.UnlockRate.Count ? a.UnlockRate[(int)slot - 1] : 1;
        }

        /// <summary>
        /// Entering a stage answers its Map (the coins on its table, set out from CoinLayout when
        /// empty) and then EnterMap; a bonus stage (101-103) needs the player level of InstanceConf.
        /// </summary>
        private void EnterMap(Connection c, uint id)
        {
            Account a = c.Account;
            if (IsInstance(id))
            {
                int row = Tables.Instance.Find((int)id);
                if (row < 0 || a.Lv < Tables.Instance.Int(row, 2))
                {
                    Tip(c, TipLevel);
                    return;
                }
                c.Send(MsgId.ID_Duplicate, Duplicate.SerializeToBytes(Instance(a, id)));
            }
            else if (!IsStage(id) || id > a.MapId || Tables.Map.Find((int)id) < 0)
            {
                Tip(c, TipLocked);
                return;
            }
            a.CurMap = id;
            MapState state = a.GetMap(id);
            if (IsStage(id) && state.Coins.Count == 0)
            {
                foreach (uint value in Tables.LayoutCoins(id))
                {
                    state.Coins.Add(new Coin { Id = _nextCoinId++, Gold = value, Type = Init });
                }
            }
            c.Send(MsgId.ID_Map, Map.SerializeToBytes(MapMessage(a, id, IsStage(id))));
            c.Send(MsgId.ID_EnterMap, Msg.EnterMap.SerializeToBytes(new Msg.EnterMap { Id = id }));
            Pet pet;
            if (a.Pets.TryGetValue(a.CurPet, out pet))
            {
                c.Send(MsgId.ID_Pet, Pet.SerializeToBytes(PetMessage(pet)));
            }
        }

        /// <summary>
        /// A dropped coin: its gold is taken, the coin is put on the table (AddCoins, Put or Shoot
        /// by the mode) and its par value goes to exp and the jackpot.
        /// </summary>
        private void ShotGold(Connection c, Msg.ShotGold request)
        {
            Account a = c.Account;
            uint value = request.Coin == null ? 0 : request.Coin.Gold;
            if (!IsStage(a.CurMap) || value == 0)
            {
                return;
            }
            if (a.Gold < value)
            {
                Tip(c, TipCoins);
                return;
            }
            Coin coin = new Coin { Id = _nextCoinId++, Gold = value, Type = request.Type == 2 ? Shoot : Put, X = request.Coin.X, Y = request.Coin.Y, Z = request.Coin.Z };
            a.GetMap(a.CurMap).Coins.Add(coin);
            c.Send(MsgId.ID_AddCoins, AddCoins.SerializeToBytes(new AddCoins { Type = coin.Type, Coins = new List<Coin> { coin } }));
            Gold(c, -value);
            Pool += value;
            SendJackpot(c);
            AddExp(c, value);
            AddStat(c, Stat.Drop, 1);
        }

        /// <summary>Exp to the next level is ExpConf's ExpCount; each level reached pays its RewardCount plus the VIP bonus and unlocks its stages.</summary>
        private void AddExp(Connection c, uint exp)
        {
            Account a = c.Account;
            a.Exp += exp;
            int need;
            while ((need = Tables.ExpValue(a.Lv, 2)) > 0 && a.Exp >= need)
            {
                a.Exp -= need;
                a.Lv++;
                int reward = Tables.ExpValue(a.Lv, 3);
                // The level first: the level-up panel that the reward opens shows it.
                SendLevel(c);
                Gold(c, reward + Bonus(reward, Tables.VipValue(a.VipLv, 6)), 4);
                for (int i = 0; i < Tables.Map.Rows.Count; i++)
                {
                    uint mapId = (uint)Tables.Map.Int(i, 0);
                    uint value = (uint)Tables.Map.Int(i, 13);
                    if (IsStage(mapId) && mapId > a.MapId && Tables.Map.Int(i, 3) <= a.Lv)
                    {
                        a.MapId = mapId;
                        if (value > 0 && !a.UnlockGold.Contains(value))
                        {
                            a.UnlockGold.Add(value);
                        }
                    }
                }
            }
            SendLevel(c);
        }

        /// <summary>
        /// Coins off the table: each known coin pays once, gold or rainbow coins by its kind
        /// (doubled while the Shaman's skill lasts), or its collection item; and each fills the
        /// energy and the lucky-draw bar by one.
        /// </summary>
        private void ReduceGold(Connection c, Msg.ReduceGold request)
        {
            Account a = c.Account;
            if (!IsStage(a.CurMap))
            {
                return;
            }
            MapState state = a.GetMap(a.CurMap);
            foreach (RGold taken in request.Coins)
            {
                Coin coin = state.Coins.Find(x => x.Id == taken.Id);
                if (coin == null)
                {
                    continue;
                }
                state.Coins.Remove(coin);
                if (coin.Gold == 0)
                {
                    Grant(c, coin.Type == SecretGift ? GiftCostume(a) : coin.Type, 1);
                    AddStat(c, Stat.Collect, 1);
                    continue;
                }
                // The client sends no platform: it is the one the coin was put over (x from -2 to
                // 2; a coin of the starting layout counts as the middle), paying its multiplier.
                uint slot = taken.Slot > 0 ? taken.Slot : (uint)Math.Min(4, Math.Max(1, (int)Math.Floor(coin.X + 3)));
                if (coin.Type == Put || coin.Type == Init || coin.Type == Shoot || coin.Type == 17)
                {
                    long won = coin.Gold * SlotPower(a, slot) * (Now < a.DoubleUntil ? 2 : 1);
                    Gold(c, won, 2, slot);
                    AddStat(c, Stat.Win, won);
                }
                else
                {
                    Rainbow(c, coin.Gold, 2, slot);
                    AddStat(c, Stat.Rainbow, coin.Gold);
                }
                if (a.Energy < MaxEnergy(a))
                {
                    a.Energy++;
                    Info(c, 26, a.Energy);
                }
                if (state.RotateScore < EnergyBar)
                {
                    state.RotateScore++;
                    c.Send(MsgId.ID_Map, Map.SerializeToBytes(MapMessage(a, a.CurMap, false)));
                }
            }
        }

        /// <summary>The secret gift is the first costume not owned; once all are, the gift item.</summary>
        private static uint GiftCostume(Account a)
        {
            for (uint id = FirstCostume; id <= LastCostume; id++)
            {
                if (a.Count(id) == 0)
                {
                    return id;
                }
            }
            return SecretGift;
        }

        /// <summary>Tells the player at the table the jackpot (tip 1023), after a notice (tip 1022) if any.</summary>
        private void SendJackpot(Connection c, string notice = null)
        {
            if (notice != null)
            {
                Tip(c, 1022, "Jackpot", notice);
            }
            Tip(c, 1023, Pool.ToString());
        }

        /// <summary>Puts reward coins on the table: rainbow coins of the given values, or collection items.</summary>
        private void DropCoins(Connection c, uint origin, List<uint> values)
        {
            List<Coin> coins = new List<Coin>();
            foreach (uint value in values)
            {
                coins.Add(new Coin { Id = _nextCoinId++, Gold = value, Type = origin, Y = 4.5f, Z = 10 });
            }
            if (IsStage(c.Account.CurMap))
            {
                c.Account.GetMap(c.Account.CurMap).Coins.AddRange(coins);
            }
            c.Send(MsgId.ID_AddCoins, AddCoins.SerializeToBytes(new AddCoins { Type = origin, Coins = coins }));
        }

        /// <summary>A total in as few rainbow coins as their values allow.</summary>
        private static List<uint> RainbowCoins(long total)
        {
            List<uint> coins = new List<uint>();
            foreach (uint value in RainbowValues)
            {
                for (; total >= value; total -= value)
                {
                    coins.Add(value);
                }
            }
            return coins;
        }

        /// <summary>
        /// The lucky draw: way 1 spends a full energy bar, 2 the lever's gold, 3 is the Maid's free
        /// draw, 4 the bonus stage's roller. The operator's result for the next draw is kept, and
        /// the tutorial's asked-for one while the guide is under way.
        /// </summary>
        private void RotateStart(Connection c, GameRotateStart request)
        {
            Account a = c.Account;
            if (request.Way == 4)
            {
                InstanceRotate(c);
                return;
            }
            if (!IsStage(a.CurMap))
            {
                return;
            }
            if (request.Way == 1)
            {
                MapState state = a.GetMap(a.CurMap);
                if (state.RotateScore < EnergyBar)
                {
                    Tip(c, TipNoDraw);
                    return;
                }
                state.RotateScore = 0;
                c.Send(MsgId.ID_Map, Map.SerializeToBytes(MapMessage(a, a.CurMap, false)));
            }
            else if (request.Way == 2)
            {
                if (a.Gold < LeverCost)
                {
                    Tip(c, TipCoins);
                    return;
                }
                Gold(c, -LeverCost);
            }
            uint result = a.NextDraw > 0 ? a.NextDraw : a.Guide < 10 ? request.Id : 0;
            a.NextDraw = 0;
            if (result == 0)
            {
                result = (uint)Random.Next(1, (int)LastItem + 1);
                if (result == Wild || Random.Next(2) == 0)
                {
                    result = NotWinning;
                }
            }
            a.Rotating = result;
            c.Send(MsgId.ID_GameRotateResult, GameRotateResult.SerializeToBytes(new GameRotateResult { Id = result }));
            AddStat(c, Stat.Lucky, 1);
        }

        /// <summary>The draw's end pays its result: coins, a collection item, or a super draw to spin.</summary>
        private void RotateOver(Connection c)
        {
            Account a = c.Account;
            uint result = a.Rotating;
            a.Rotating = 0;
            uint[] prize;
            if (result == SuperDrawTicket)
            {
                a.SuperDraws++;
            }
            else if (DrawPrizes.TryGetValue(result, out prize))
            {
                DropCoins(c, prize[0], new List<uint>(prize).GetRange(1, prize.Length - 1));
            }
        }

        /// <summary>The super draw: wheel slot 1-8, paying that percent of the jackpot (SuperDrawConf).</summary>
        private void PoolRotate(Connection c)
        {
            Account a = c.Account;
            if (a.SuperDraws <= 0)
            {
                Tip(c, TipNoDraw);
                return;
            }
            a.SuperDraws--;
            int slot = Random.Next(1, Math.Min(8, Math.Max(Tables.SuperDraw.Rows.Count, 1)) + 1);
            int row = Tables.SuperDraw.Find(slot);
            a.PoolPrize = row < 0 ? 0 : Pool * Tables.SuperDraw.Int(row, 1) / 100;
            c.Send(MsgId.ID_PoolRotate, Msg.PoolRotate.SerializeToBytes(new Msg.PoolRotate { Id = (uint)slot }));
        }

        private void PoolRotateOver(Connection c)
        {
            Account a = c.Account;
            if (a.PoolPrize <= 0)
            {
                return;
            }
            Pool -= a.PoolPrize;
            PoolWinner = a.Nickname;
            PoolWin = a.PoolPrize;
            PoolTime = Now;
            a.PoolPrize = 0;
            DropCoins(c, SuperDraw, RainbowCoins(PoolWin));
            SendPool(c);
            SendJackpot(c, PoolWinner + " won " + PoolWin + " coins of the jackpot");
        }

        /// <summary>The daily wheel, once a day: DailyBouns' reward of the segment plus the level and VIP bonuses.</summary>
        private void DailyWheel(Connection c)
        {
            Account a = c.Account;
            if (a.SignDay == Now / 86400 || Tables.DailyBouns.Rows.Count == 0)
            {
                Tip(c, TipDaily);
                return;
            }
            a.SignDay = Now / 86400;
            int row = Random.Next(Tables.DailyBouns.Rows.Count);
            int reward = Tables.DailyBouns.Int(row, 1);
            c.Send(MsgId.ID_Rotate, Msg.Rotate.SerializeToBytes(new Msg.Rotate { Id = (uint)Tables.DailyBouns.Int(row, 0) }));
            Gold(c, reward + Bonus(reward, Tables.ExpValue(a.Lv, 4)) + Bonus(reward, Tables.VipValue(a.VipLv, 3)), 1);
            Info(c, 19, 0);
        }

        private static int Bonus(int reward, int percent)
        {
            return (int)Math.Floor(reward * percent / 100.0 + 0.5);
        }

        /// <summary>The time box, when its time has come: TimeBoxConf's gold plus the level and VIP bonuses.</summary>
        private void FreeGold(Connection c)
        {
            Account a = c.Account;
            if (Now < a.FreeTime || Tables.TimeBox.Rows.Count == 0)
            {
                Tip(c, TipTimeBox);
                return;
            }
            int reward = Tables.TimeBox.Int(0, 2);
            Gold(c, reward + Bonus(reward, Tables.ExpValue(a.Lv, 5)) + Bonus(reward, Tables.VipValue(a.VipLv, 4)));
            a.FreeTime = Now + (uint)Tables.TimeBox.Int(0, 1);
            Info(c, 22, a.FreeTime);
        }

        /// <summary>A popped balloon pays ExpConf's BallonGoldCount, up to 50 balloons a day.</summary>
        private void ClickBall(Connection c)
        {
            Account a = c.Account;
            if (a.BallDay != Now / 86400)
            {
                a.BallDay = Now / 86400;
                a.BallNum = 0;
            }
            if (a.BallNum >= 50)
            {
                return;
            }
            a.BallNum++;
            Info(c, 29, a.BallNum);
            Gold(c, Tables.ExpValue(a.Lv, 8));
            AddStat(c, Stat.Balloon, 1);
        }

        /// <summary>
        /// An unlocked stage's reward, once (UnlockConf slots of index, type, count): type 1 unlocks
        /// a coin value, 2 gives an item, 3 unlocks a multiplier, 4 gives gold.
        /// </summary>
        private void MapReward(Connection c, uint id)
        {
            Account a = c.Account;
            int row = Tables.Unlock.Find((int)id);
            if (!IsStage(id) || id > a.MapId || row < 0)
            {
                return;
            }
            MapState state = a.GetMap(id);
            if (state.Reward == 1)
            {
                Tip(c, TipTaken);
                return;
            }
            state.Reward = 1;
            for (int col = 3; col <= 9; col += 3)
            {
                uint index = (uint)Tables.Unlock.Int(row, col);
                uint count = (uint)Tables.Unlock.Int(row, col + 2);
                switch (Tables.Unlock.Int(row, col + 1))
                {
                    case 1:
                        a.UnlockGold.Add(count);
                        SendLevel(c);
                        break;
                    case 2:
                        Grant(c, index, count);
                        break;
                    case 3:
                        a.UnlockRate.Add(count);
                        Info(c, 14, count);
                        break;
                    case 4:
                        Gold(c, count);
                        break;
                }
            }
            c.Send(MsgId.ID_Map, Map.SerializeToBytes(MapMessage(a, id, false)));
        }

        /// <summary>A bonus stage's tries, refilled each day to InstanceReward's MaxTimes for the player's level.</summary>
        private Duplicate Instance(Account a, uint id)
        {
            Duplicate instance;
            if (!a.Instances.TryGetValue(id, out instance))
            {
                instance = new Duplicate { Id = id };
                a.Instances.Add(id, instance);
            }
            if (Now >= instance.FreshTime)
            {
                int row = Tables.InstanceReward.FindLevel((int)id, (int)a.Lv);
                instance.Times = row < 0 ? 0 : (uint)Tables.InstanceReward.Int(row, 4);
                instance.FreshTime = (Now / 86400 + 1) * 86400;
            }
            return instance;
        }

        /// <summary>
        /// The bonus stage's roller, for rainbow coins (the price InstanceReward gives for the
        /// tries used): 101 pays a three-digit gold sum, 102 costume materials, 103 pet materials,
        /// the count a product of two reel faces (1-7 x 1-6).
        /// </summary>
        private void InstanceRotate(Connection c)
        {
            Account a = c.Account;
            uint id = a.CurMap;
            int row = Tables.InstanceReward.FindLevel((int)id, (int)a.Lv);
            if (!IsInstance(id) || row < 0)
            {
                return;
            }
            Duplicate instance = Instance(a, id);
            if (instance.Times == 0)
            {
                Tip(c, TipNoTries);
                return;
            }
            int baseCost = Tables.InstanceReward.Int(row, 2);
            int used = Tables.InstanceReward.Int(row, 4) - (int)instance.Times;
            int cost = baseCost + Bonus(baseCost * used, Tables.InstanceReward.Int(row, 3));
            if (a.Coin < cost)
            {
                Tip(c, TipRainbow);
                return;
            }
            Rainbow(c, -cost);
            instance.Times--;
            c.Send(MsgId.ID_Duplicate, Duplicate.SerializeToBytes(instance));
            EItem result;
            if (id == 101)
            {
                result = new EItem { Id = 1001, Num = (uint)Random.Next(100, 1000) };
            }
            else
            {
                uint family = id == 102 ? 6000 + (uint)Random.Next(1, 7) * 10 : 9000 + (uint)Random.Next(1, 3) * 10;
                result = new EItem { Id = family + (uint)Random.Next(1, 5), Num = (uint)(Random.Next(1, 8) * Random.Next(1, 7)) };
            }
            c.Send(MsgId.ID_DuplicateRotateResult, DuplicateRotateResult.SerializeToBytes(new DuplicateRotateResult { Items = new List<EItem> { result } }));
            if (id == 101)
            {
                Gold(c, result.Num, 17);
            }
            else
            {
                Grant(c, result.Id, result.Num);
            }
        }
    }
}
