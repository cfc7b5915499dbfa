using System.Collections.Generic;
using System.Linq;
using Assets.Script.Manager;
using Example;
using GameServerStandIn;
using Msg;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What the server sends on its own (tips, currency, data, its clock), pushed through the
    // server stand-in while the program runs.
    public class PushTests
    {
        private const string Tips = "UIMangerObj/HUdPanel(Clone)/HudTips";
        private const string Top = "UI Root/FunctionPanel/topBg/";

        private static int TipCount(string text)
        {
            GameObject tips = EngineHost.FindObject(Tips);
            return tips.GetComponentsInChildren<UILabel>().Count(l => l.text == text);
        }

        private static void Tip(StandInServer server, string device, uint tip, params string[] values)
        {
            Run.Push(server, device, MsgId.ID_MsgTip, MsgTip.SerializeToBytes(new MsgTip { Tip = tip, Value = new List<string>(values) }));
        }

        [Fact]
        public void AServerTipShowsItsTextWithItsValuesAndTheSameTextOnceWithinTwoSeconds()
        {
            StandInServer server = Run.Server();
            try
            {
                Host host = Run.Lobby(server, "push-tips");
                const string altar = "Congratulations!\nThe altar gave you 500 coins";
                // The clock and the tips come in one frame: the tips show at server second 1000.
                Run.Push(server, "push-tips", MsgId.ID_MsgServerTime, MsgServerTime.SerializeToBytes(new MsgServerTime { Servertime = 1000 }));
                Tip(server, "push-tips", 1035, "500");
                Tip(server, "push-tips", 1035, "500");
                Assert.True(host.WaitFor(() => TipCount(altar) == 1, 0.5f));
                host.Step();
                Assert.Equal(1, TipCount(altar));
                host.Wait(1.5f);
                Tip(server, "push-tips", 1035, "500");
                host.Wait(0.2f);
                Assert.Equal(0, TipCount(altar));
                host.Wait(0.5f);
                Tip(server, "push-tips", 1035, "500");
                Assert.True(host.WaitFor(() => TipCount(altar) == 1, 0.5f));

                Tip(server, "push-tips", 1040, "7");
                Assert.True(host.WaitFor(() => TipCount("You got 7 energy") == 1, 0.5f));
                Tip(server, "push-tips", 1039, "1");
                Assert.True(host.WaitFor(() => TipCount("Achievement reached: Growing up I") == 1, 1));
                Tip(server, "push-tips", 1010);
                Assert.True(host.WaitFor(() => TipCount("Daily bonus is not ready yet") == 1, 1));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void CurrencyPushesUpdateThePlayerAndTheHeader()
        {
            StandInServer server = Run.Server();
            try
            {
                Host host = Run.Lobby(server, "push-gold");
                Run.Push(server, "push-gold", MsgId.ID_GoldChange, GoldChange.SerializeToBytes(new GoldChange { Gold = 250, Type = 0 }));
                Assert.True(host.WaitFor(() => Run.Label(Top + "CoinPanel/LabelCount") == "1250", 1));
                Run.Push(server, "push-gold", MsgId.ID_CoinChange, CoinChange.SerializeToBytes(new CoinChange { Coin = 30, Type = 0 }));
                Assert.True(host.WaitFor(() => Run.Label(Top + "RainbowPanel/LabelCount") == "30", 1));
                // Daily bonus gold waits for the daily bonus settlement before it shows.
                Run.Push(server, "push-gold", MsgId.ID_GoldChange, GoldChange.SerializeToBytes(new GoldChange { Gold = 100, Type = 1 }));
                Run.Push(server, "push-gold", MsgId.ID_VipInfo, VipInfo.SerializeToBytes(new VipInfo { Lv = 2, Exp = 40, Rmb = 12 }));
                Run.Push(server, "push-gold", MsgId.ID_PoolData, PoolData.SerializeToBytes(new PoolData { CurPool = 777, Name = "Ann", Coin = 50, Time = 9 }));
                Assert.True(host.WaitFor(() => PlayerManager.GetInstance().GetPoolData().CurPool == 777, 1));
                Assert.Equal(1350u, PlayerManager.GetInstance().GetPlayUser().CurMoney);
                Assert.Equal("1250", Run.Label(Top + "CoinPanel/LabelCount"));
                Assert.Equal(12f, PlayerManager.GetInstance().GetRechargeRmb());
                Assert.Equal("Ann", PlayerManager.GetInstance().GetPoolData().Name);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void TheServerClockSetsTheFreeGoldCountdown()
        {
            StandInServer server = Run.Server();
            const uint now = 2000000000;
            server.Clock = () => now;
            try
            {
                Host host = Run.Lobby(server, "push-time");
                const string countdown = Top + "timeReward/timeLabel";
                Assert.True(host.WaitFor(() => Run.Label(countdown) == "0:10:00" || Run.Label(countdown) == "0:09:59", 2));
                Run.Push(server, "push-time", MsgId.ID_MsgServerTime, MsgServerTime.SerializeToBytes(new MsgServerTime { Servertime = now + 125 }));
                Assert.True(host.WaitFor(() => Run.Label(countdown) == "0:07:55", 2));
                Run.Push(server, "push-time", MsgId.ID_MsgServerTime, MsgServerTime.SerializeToBytes(new MsgServerTime { Servertime = now + 600 }));
                Assert.True(host.WaitFor(() => Run.Label(countdown) == "collect", 2));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
