using System.Collections.Generic;
using Assets.Script.Manager;
using Msg;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What the server sends on its own (tips, currency, data, its clock), pushed through the
    // server stand-in while the program runs.
    public class PushTests
    {
        /// <summary>
        /// Session.Function is a path prefix, and topBg is the lobby's header strip beneath it.
        /// </summary>
        private const string Top = Session.Function + "topBg/";

        private static void Tip(Session s, uint tip, params string[] values)
        {
            // The values fill the tip text's placeholders in order. A tip with none sends an empty
            // list.
            s.Push(MsgId.ID_MsgTip, MsgTip.SerializeToBytes(new MsgTip { Tip = tip, Value = new List<string>(values) }));
        }

        [Fact]
        public void AServerTipShowsItsTextWithItsValuesAndTheSameTextOnceWithinTwoSeconds()
        {
            using (Session s = new Session("push-tips"))
            {
                const string altar = "Congratulations!\nThe altar gave you 500 coins";
                // The clock and the tips come in one frame: the tips show at server second 1000.
                s.Push(MsgId.ID_MsgServerTime, MsgServerTime.SerializeToBytes(new MsgServerTime { Servertime = 1000 }));
                Tip(s, 1035, "500");
                Tip(s, 1035, "500");
                // Two identical tips sent together show once. The extra step confirms that the
                // second one was dropped, not just delayed.
                Assert.True(s.Until(() => Session.TipCount(altar) == 1, 0.5f));
                s.Host.Step();
                Assert.Equal(1, Session.TipCount(altar));
                // About 1.7 s after the first tip the same text is still blocked, and the earlier
                // one has gone. At 2.2 s it shows again.
                s.Wait(1.5f);
                Tip(s, 1035, "500");
                s.Wait(0.2f);
                Assert.Equal(0, Session.TipCount(altar));
                s.Wait(0.5f);
                Tip(s, 1035, "500");
                Assert.True(s.Until(() => Session.TipCount(altar) == 1, 0.5f));

                Tip(s, 1040, "7");
                Assert.True(s.Until(() => Session.TipCount("You got 7 energy") == 1, 0.5f));
                Tip(s, 1039, "1");
                // The achievement tip takes its value as the achievement's number, and its limit
                // is longer than the others'.
                Assert.True(s.Until(() => Session.TipCount("Achievement reached: Growing up I") == 1, 1));
                Tip(s, 1010);
                Assert.True(s.Until(() => Session.TipCount("Daily bonus is not ready yet") == 1, 1));
            }
        }

        [Fact]
        public void CurrencyPushesUpdateThePlayerAndTheHeader()
        {
            using (Session s = new Session("push-gold"))
            {
                s.Push(MsgId.ID_GoldChange, GoldChange.SerializeToBytes(new GoldChange { Gold = 250, Type = 0 }));
                // The header shows 1250 after a gain of 250, so the account starts this test with
                // 1000.
                Assert.True(s.Until(() => Session.Label(Session.Coins) == "1250", 3));
                s.Push(MsgId.ID_CoinChange, CoinChange.SerializeToBytes(new CoinChange { Coin = 30, Type = 0 }));
                Assert.True(s.Until(() => Session.Label(Top + "RainbowPanel/LabelCount") == "30", 3));
                // Daily bonus gold waits for the daily bonus settlement before it shows.
                s.Push(MsgId.ID_GoldChange, GoldChange.SerializeToBytes(new GoldChange { Gold = 100, Type = 1 }));
                s.Push(MsgId.ID_VipInfo, VipInfo.SerializeToBytes(new VipInfo { Lv = 2, Exp = 40, Rmb = 12 }));
                s.Push(MsgId.ID_PoolData, PoolData.SerializeToBytes(new PoolData { CurPool = 777, Name = "Ann", Coin = 50, Time = 9 }));
                Assert.True(s.Until(() => PlayerManager.GetInstance().GetPoolData().CurPool == 777, 3));
                Assert.Equal(1350u, PlayerManager.GetInstance().GetPlayUser().CurMoney);
                Assert.Equal("1250", Session.Label(Session.Coins));
                Assert.Equal(12f, PlayerManager.GetInstance().GetRechargeRmb());
                Assert.Equal("Ann", PlayerManager.GetInstance().GetPoolData().Name);
            }
        }

        [Fact]
        public void TheServerClockSetsTheCountdowns()
        {
            const uint now = 2000000000;
            using (Session s = new Session("push-time", setup: server => server.Clock = () => now))
            {
                const string countdown = Top + "timeReward/timeLabel";
                s.Push(MsgId.ID_MsgServerTime, MsgServerTime.SerializeToBytes(new MsgServerTime { Servertime = now + 125 }));
                // The countdown ends at now + 600: pushing now + 125 leaves 475 s, shown as
                // 0:07:55. Pushing now + 600 then turns the label to collect.
                Assert.True(s.Until(() => Session.Label(countdown) == "0:07:55", 2));
                s.Push(MsgId.ID_MsgServerTime, MsgServerTime.SerializeToBytes(new MsgServerTime { Servertime = now + 600 }));
                Assert.True(s.Until(() => Session.Label(countdown) == "collect", 2));

                // An activity that starts in 30 s of server time: its info is asked for then.
                CsvActivity activity = new CsvActivity { Id = 1, Num = 500, StartTime = now + 630, OverTime = now + 9000 };
                s.Push(MsgId.ID_CsvActivityData, CsvActivityData.SerializeToBytes(new CsvActivityData { Activitys = new List<CsvActivity> { activity } }));
                const string pace = Top + "activityBtn/paceLabel";
                // 29 s after the push the activity still shows the old target of 300. Within 2 s
                // more its start at now + 630 passes and the new target of 500 appears.
                s.Wait(29);
                Assert.Equal("0[610404]/300", Session.Label(pace));
                Assert.True(s.Until(() => Session.Label(pace) == "0[610404]/500", 2));

                // The bonus stage's refresh, at the server's next midnight (2000073600).
                s.Seed(a => a.Lv = 5);
                s.Start();
                // The clock as the login left it can be a second behind by now: the sockets run in
                // real time, the frames at the host's pace.
                s.Push(MsgId.ID_MsgServerTime, MsgServerTime.SerializeToBytes(new MsgServerTime { Servertime = now }));
                s.Do("click " + Session.Stages + "101");
                const string refresh = "UI Root/MapPanel/InstancePreviewPanel/TimeLabel";
                // From now to the next midnight, 2000073600, is 73600 s, which is 20:26:40. One
                // pushed hour later it reads 19:26:40.
                Assert.True(s.Until(() => Session.Label(refresh) == "20:26:40", 2));
                s.Push(MsgId.ID_MsgServerTime, MsgServerTime.SerializeToBytes(new MsgServerTime { Servertime = now + 3600 }));
                Assert.True(s.Until(() => Session.Label(refresh) == "19:26:40", 2));
            }
        }

        [Fact]
        public void InTheGameSceneTheJackpotTheLedNoticeAndScoredAndLevelUpGoldShow()
        {
            using (Session s = new Session("push-game"))
            {
                s.DailyBonus();
                s.Do("click " + Session.Stages + "1");
                Assert.True(s.Until(() => UIManager.GetInstance().CurPanel == UIManager.Panel.PlayPanel, 10));
                const string coins = "UI Root/GamePanel/topBg/CoinPanel/SpriteCountBg/LabelCount";
                string before = Session.Label(coins);
                // The game's tutorial step waits for the first one (not done here).
                Assert.False(Session.Shown(Session.Wizard + "2(Clone)"));

                Tip(s, 1023, "12345");
                Tip(s, 1022, "Ann", "hello");
                Assert.True(s.Until(() => Session.Label("UI Root3D/winningsPanel/winningsLabel") == "12345", 5));
                // The notice comes next on the LED, when the line that it scrolls has passed.
                Assert.True(s.Until(() => Session.Label("UI Root3D/winningsPanel/commonLed/ledstr") == "Ann: hello", 6));

                // Scored gold flies up as a tip from its slot and joins the shown coins after it.
                s.Push(MsgId.ID_GoldChange, GoldChange.SerializeToBytes(new GoldChange { Gold = 40, Type = 2, Slot = 1 }));
                Assert.True(s.Until(() => Session.Label("UI Root/TipsPanel/TipsNum(Clone)") == "+40", 3));
                // The coins label must not have changed while the +40 tip is flying. The gold
                // joins the label only after the tip.
                Assert.Equal(before, Session.Label(coins));
                Assert.True(s.Until(() => Session.Label(coins) == (int.Parse(before) + 40).ToString(), 5));

                s.Push(MsgId.ID_GoldChange, GoldChange.SerializeToBytes(new GoldChange { Gold = 500, Type = 4 }));
                Assert.True(s.Until(() => Session.Shown("UIMangerObj/LevelUpSettlement(Clone)"), 3));
                // Level-up gold shows with its settlement panel, and the coins label has taken
                // both the 40 and the 500 by the time the panel appears.
                Assert.Equal((int.Parse(before) + 540).ToString(), Session.Label(coins));
            }
        }

        [Fact]
        public void PushedMailAchievementsActivityItemsAndTaskReachTheirScreens()
        {
            using (Session s = new Session("push-data"))
            {
                s.DailyBonus();
                const string panel = Session.Function;
                // The red point is lit by mail the account already holds. Opening the list clears
                // it, so the pushed mail can be seen to light it again.
                Assert.True(Session.Shown(panel + "EmailRedPoint"));
                s.Do("click " + panel + "bottombg/EmailBtn");
                Assert.False(Session.Shown(panel + "EmailRedPoint"));
                Email mail = new Email { EmailId = 99, Fname = "System", Title = "Prize", Content = "For you", State = 1, Createtime = 1, Items = new List<EItem>() };
                s.Push(MsgId.ID_Email, Email.SerializeToBytes(mail));
                Assert.True(s.Until(() => Session.Shown(panel + "EmailRedPoint"), 3));
                Assert.Contains("label \"Prize\"", s.Host.Show("UIMangerObj/EmailPanel(Clone)"));

                Assert.False(Session.Shown(panel + "AchievementRedPoint"));
                // An achievement pushed with state 1 is claimable, and that alone lights its red
                // point.
                s.Push(MsgId.ID_Achievement, Achievement.SerializeToBytes(new Achievement { AchId = 1, Num = 5, State = 1 }));
                Assert.True(s.Until(() => Session.Shown(panel + "AchievementRedPoint"), 3));

                s.Push(MsgId.ID_Activity, Activity.SerializeToBytes(new Activity { Id = 1, Num = 120 }));
                Assert.True(s.Until(() => Session.Label(panel + "topBg/activityBtn/paceLabel") == "120[610404]/300", 3));

                // The rainbow coins and the cards that unlock the rabbit light the clothes button.
                Assert.False(Session.Shown(panel + "ClothesRedPoint"));
                s.Push(MsgId.ID_CoinChange, CoinChange.SerializeToBytes(new CoinChange { Coin = 10 }));
                ItemChange cards = new ItemChange { Items = new List<Item>() };
                // Cards 6011 to 6014 arrive with counts 1 to 4. Together with 10 rainbow coins
                // they light the clothes button.
                for (uint card = 6011; card <= 6014; card++)
                {
                    cards.Items.Add(new Item { Id = card, Num = card - 6010 });
                }
                s.Push(MsgId.ID_ItemChange, ItemChange.SerializeToBytes(cards));
                Assert.True(s.Until(() => Session.Shown(panel + "ClothesRedPoint"), 3));
                Assert.Equal(4, ItemManager.GetInstance().GetItemObject(6014).ItemCount);

                s.Do("click UIMangerObj/EmailPanel(Clone)/CloseBtn");
                s.Do("click " + Session.Stages + "1");
                Assert.True(s.Until(() => EngineHost.CurrentScene == "GameScene" && Session.Shown("UI Root/GamePanel/topBg/taskBtn/paceLabel"), 10));
                // The task label shows the pushed Num against task 2's target of 500, once the
                // game scene's task button is present.
                s.Push(MsgId.ID_Task, Task.SerializeToBytes(new Task { Id = 2, Num = 40 }));
                Assert.True(s.Until(() => Session.Label("UI Root/GamePanel/topBg/taskBtn/paceLabel") == "40[610404]/500", 3));
            }
        }
    }
}
