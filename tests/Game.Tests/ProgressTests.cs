using System;
using System.Collections.Generic;
using Assets.Script.Load;
using Assets.Script.Manager;
using GameServerStandIn;
using Msg;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
    // Achievements, rankings, mail, the level task, the timed activity and the share reward, run
    // from the start through the example's host with the server stand-in on free loopback ports.
    public class ProgressTests : IDisposable
    {
        private readonly Session _s = new Session("progress-test-device");

        public void Dispose()
        {
            _s.Dispose();
        }

        // Stage 1 from the lobby's map, with its coins set out on the table.
        private void Play()
        {
            // Clicking the first stage swaps scenes. The wait requires both the game scene and the
            // play panel, because the scene loads before its panel becomes current.
            _s.Click(Stages + "1");
            // Both conditions are needed, since the panel can still be the lobby's for some frames
            // after the scene switch.
            Assert.True(_s.Until(() => EngineHost.CurrentScene == "GameScene" && UIManager.GetInstance().CurPanel == UIManager.Panel.PlayPanel));
            // The extra second lets the stage set its coins out on the table before a test pushes
            // one off.
            _s.Wait(1);
        }

        [Fact]
        public void AchievementsListTheServersRowsAndAReachedOneIsClaimed()
        {
            _s.DailyBonus();
            // Level 5 completes the first row's target of 5, so that row can be claimed. Row 4
            // stays at 0/1000 and cannot be.
            _s.Seed(a => a.Lv = 5);
            const string grid = Panels + "AchievementPanel(Clone)/Scroll View/Grid/";

            _s.Click(Function + "bottombg/AchievementBtn");
            Assert.True(_s.Until(() => Label(grid + "1/achievementBg/achSlider/SliderLabel") == "5/5"));
            Assert.Equal("Growing up I", Label(grid + "1/achievementBg/achNameLabel"));
            Assert.Equal("0/1000", Label(grid + "4/achievementBg/achSlider/SliderLabel"));
            Assert.Equal("Big spender I", Label(grid + "4/achievementBg/achNameLabel"));
            Assert.False(Enabled(grid + "4/confirmBtn"));
            Assert.True(Enabled(grid + "1/confirmBtn"));

            long gold = _s.Read(a => a.Gold);
            _s.Click(grid + "1/confirmBtn");
            // After the claim, row 1 is hidden and row 2 shows the next tier, which reuses the
            // level of 5 against a target of 10.
            Assert.True(_s.Until(() => Label(grid + "2/achievementBg/achNameLabel") == "Growing up II"));
            Assert.Equal("5/10", Label(grid + "2/achievementBg/achSlider/SliderLabel"));
            Assert.False(Shown(grid + "1"));
            // The account gains 100 at once, while the header label is awaited separately because
            // it updates through its own message.
            Assert.Equal(gold + 100, _s.Read(a => a.Gold));
            Assert.True(_s.Until(() => Label(Coins) == (gold + 100).ToString()));
        }

        [Fact]
        public void AnAchievementReachedInPlayPopsUpWithItsNameTipAndRedPoint()
        {
            _s.DailyBonus();
            Play();
            // The win count is seeded during play, so the next coin won is counted from 9999.
            _s.Seed(a => a.Stats[Stat.Win] = 9999);
            const string popup = "UI Root/AchievementTips/";
            Assert.False(Shown(popup + "AchievementAnimation"));

            // A coin falls off the table: one more coin won reaches "Millionaire I" (10000).
            _s.CoinOff();
            // The popup and its name are checked together, because the animation can show a frame
            // before the name is filled in.
            Assert.True(_s.Until(() => Shown(popup + "AchievementAnimation") && Label(popup + "AchievementName") == "Millionaire I"));
            Assert.Equal("ach_win", Sprite(popup + "AchievementIcon"));
            Assert.True(_s.Until(() => TipCount("Achievement reached: Millionaire I") > 0));
            // The animation must close by itself before the test leaves the scene.
            Assert.True(_s.Until(() => !Shown(popup + "AchievementAnimation")));

            // Escape opens a notice, and its button1 is the one that returns to the lobby scene.
            _s.Do("key Escape");
            _s.Click(Panels + "NoticePanel(Clone)/panelbg/button1");
            Assert.True(_s.Until(() => EngineHost.CurrentScene == "RoomScene" && Shown(Coins)));
            // The red point stays lit in the lobby because the reached achievement has not been
            // claimed yet.
            Assert.True(Shown(Function + "AchievementRedPoint"));
        }

        [Fact]
        public void EachRankingTabListsItsRowsWithThePlayersOwnMarked()
        {
            _s.DailyBonus();
            lock (_s.Server.Sync)
            {
                _s.Server.Accounts.Add("rival", new Account { Id = 20001, Name = "rival", Nickname = "Rival", Lv = 7, Gold = 5000, Coin = 30 });
            }
            string me = _s.Read(a => a.Nickname);
            long gold = _s.Read(a => a.Gold);
            const string panel = Panels + "RankingPanel(Clone)/";
            const string rows = panel + "Scroll View/Grid/";
            const string mine = panel + "RankingBg/MyRankingInfo/";

            // Gold spent: both 0, the earlier account first.
            _s.Click(Function + "bottombg/RankingBtn");
            // On the first tab both players have spent 0, and the player's earlier account ranks
            // first. The wait is for row 1, because the rows fill in after the panel opens.
            Assert.True(_s.Until(() => Label(rows + "1/nameLabel") == "Rival"));
            Assert.Equal(me, Label(rows + "0/nameLabel"));
            // The Sprite under a row marks the player's own row. Row 2 must not exist with only
            // two accounts.
            Assert.True(Shown(rows + "0/Sprite"));
            Assert.False(Shown(rows + "1/Sprite"));
            Assert.False(Shown(rows + "2"));
            Assert.Equal("1", Label(mine + "rankingLabel"));
            Assert.Equal("Coin", Sprite(mine + "GoldIcon"));

            // On each of the other tabs the rival leads: level 7 against 1, 5000 gold against the
            // player's own, and 30 rainbow coins against 0. The player therefore sits second, with
            // a rank label of 2.
            var tabs = new List<Tuple<string, string, string, string>>
            {
                // tab, the rival's value, the player's value, the value's icon
                Tuple.Create("Ranking2", "7", "1", "starLevel"),
                Tuple.Create("Ranking3", "5000", gold.ToString(), "Coin"),
                Tuple.Create("Ranking4", "30", "0", "rainBrow"),
            };
            foreach (var tab in tabs)
            {
                _s.Click(panel + tab.Item1);
                // The icon check makes the wait last until this tab's data has replaced the
                // previous tab's rows.
                Assert.True(_s.Until(() => Label(rows + "0/nameLabel") == "Rival" && Sprite(mine + "GoldIcon") == tab.Item4));
                Assert.Equal(tab.Item2, Label(rows + "0/coin/coinCountLabel"));
                Assert.Equal(me, Label(rows + "1/nameLabel"));
                Assert.Equal(tab.Item3, Label(rows + "1/coin/coinCountLabel"));
                Assert.True(Shown(rows + "1/Sprite"));
                Assert.False(Shown(rows + "0/Sprite"));
                Assert.Equal("2", Label(mine + "rankingLabel"));
                // The player's own value appears again in the footer under the tab's icon.
                Assert.Equal(tab.Item3, Label(mine + "GoldIcon/goldCount"));
            }
        }

        [Fact]
        public void AMailOpensReadAndItsAttachmentsAreClaimed()
        {
            _s.DailyBonus();
            const string row = Panels + "EmailPanel(Clone)/Grid/1/";
            const string content = Panels + "EmailContentPanel(Clone)/";

            _s.Click(Function + "bottombg/EmailBtn");
            Assert.True(_s.Until(() => Label(row + "emailTitle") == "Welcome"));
            Assert.Equal("sender:System", Label(row + "nameLabel"));
            Assert.Equal("email1", Sprite(row + "mailIcon"));

            _s.Click(row + "emailBg");
            Assert.True(_s.Until(() => Label(content + "EmailTitle") == "Welcome"));
            Assert.EndsWith("System", Label(content + "SenderNameGameObject/Label"));
            // The sender time is checked only to the day, so the test passes whenever it runs.
            Assert.EndsWith(DateTime.Now.ToString("yyyy-MM-dd"), Label(content + "SenderTimeGameObject/Label"));
            Assert.Equal("[u]Welcome to the game! Here are some items to start with.", Label(content + "EmailContentLabel"));
            Assert.Equal("item_freeze", Sprite(content + "RewardItemGameObject/item1"));
            Assert.Equal("+3", Label(content + "RewardItemGameObject/item1/Label"));
            Assert.False(Shown(content + "RewardItemGameObject/item2"));
            Assert.Equal("claim", Label(content + "ConfirmBtn/Label"));
            Assert.True(_s.Until(() => Sprite(row + "mailIcon") == "email2"));
            Assert.Equal(2u, _s.Read(a => a.Mails[0].State));

            _s.Click(content + "ConfirmBtn");
            Assert.True(_s.Until(() => _s.Read(a => a.Mails[0].State) == 3));
            Assert.Equal(3u, _s.Read(a => a.Count(4001)));
            Assert.True(_s.Until(() => ItemManager.GetInstance().GetItemObject(4001).ItemCount == 3 && !Shown(content)));
        }

        [Fact]
        public void AMailWithCoinsPaysThemAndOneWithoutAttachmentsOnlyCloses()
        {
            _s.DailyBonus();
            _s.Seed(a =>
            {
                // Item id 1 in a mail's list is shown with the Coin sprite and paid into gold. The
                // second mail has no list at all.
                a.Mails.Add(new Email { EmailId = 100, Fname = "System", Title = "Coins", Content = "Coins for you", State = 1, Createtime = _s.Server.Clock(), Items = new List<EItem> { new EItem { Id = 1, Num = 500 } } });
                a.Mails.Add(new Email { EmailId = 101, Fname = "System", Title = "News", Content = "Nothing attached", State = 1, Createtime = _s.Server.Clock() });
            });
            // The new mails were added to the account directly, so the session starts again to
            // load them. The rows are named by EmailId.
            _s.Start();
            long gold = _s.Read(a => a.Gold);
            const string rows = Panels + "EmailPanel(Clone)/Grid/";
            const string content = Panels + "EmailContentPanel(Clone)/";

            _s.Click(Function + "bottombg/EmailBtn");
            Assert.True(_s.Until(() => Label(rows + "100/emailTitle") == "Coins"));
            _s.Click(rows + "100/emailBg");
            Assert.True(_s.Until(() => Sprite(content + "RewardItemGameObject/item1") == "Coin"));
            Assert.Equal("+500", Label(content + "RewardItemGameObject/item1/Label"));
            Assert.True(_s.Until(() => EmailManager.GetInstance().GetEmailObject(100).State == 2));
            _s.Click(content + "ConfirmBtn");
            Assert.True(_s.Until(() => Label(Coins) == (gold + 500).ToString() && !Shown(content)));
            // The coin mail ends claimed with state 3, and the header shows the 500 added.
            Assert.Equal(3u, _s.Read(a => a.Mails.Find(m => m.EmailId == 100).State));

            _s.Click(rows + "101/emailBg");
            Assert.True(_s.Until(() => Label(content + "EmailTitle") == "News"));
            // A mail without attachments hides the reward strip and labels its button close, so
            // pressing it only shuts the panel.
            Assert.False(Shown(content + "RewardItemGameObject"));
            Assert.Equal("close", Label(content + "ConfirmBtn/Label"));
            Assert.True(_s.Until(() => EmailManager.GetInstance().GetEmailObject(101).State == 2));
            _s.Click(content + "ConfirmBtn");
            Assert.True(_s.Until(() => !Shown(content)));
            // The paced wait gives a stray claim request time to reach the server. The state must
            // still be 2 and the gold unchanged.
            _s.WaitPaced(1);
            Assert.Equal(2u, _s.Read(a => a.Mails.Find(m => m.EmailId == 101).State));
            Assert.Equal(gold + 500, _s.Read(a => a.Gold));
        }

        [Fact]
        public void TheLevelTaskIsRenewedForCoinsAndCollectedWhenDone()
        {
            _s.DailyBonus();
            Play();
            const string panel = "UI Root/GamePanel/TaskPanel/";

            _s.Click("UI Root/GamePanel/topBg/taskBtn");
            // The first task is the one the panel opens on. Its progress starts at 0, so Collect
            // is off while renewing is allowed.
            Assert.True(_s.Until(() => Label(panel + "TaskContentLabel") == "Drop 100 coins"));
            Assert.False(Shown(panel + "RefreshPanel"));
            Assert.Equal("0/100", Label(panel + "TaskProgressLabel"));
            Assert.Equal("100", Label(panel + "RewardCount"));
            Assert.Equal("10", Label(panel + "RefreshLabel"));
            Assert.False(Enabled(panel + "CollectBtn"));
            Assert.True(Enabled(panel + "ResetBtn"));

            // Two renewals at TaskRefreshConf's 10 and 20 coins: "Drop 500 coins", then "Win 200 coins".
            long gold = _s.Read(a => a.Gold);
            foreach (string next in new[] { "Drop 500 coins", "Win 200 coins" })
            {
                _s.Click(panel + "ResetBtn");
                _s.Click(panel + "RefreshConfirm");
                Assert.True(_s.Until(() => Label(panel + "TaskContentLabel") == next));
            }
            Assert.Equal("0/200", Label(panel + "TaskProgressLabel"));
            // Renewal costs rise by 10 each time: 10 then 20 is 30 gold spent, and 30 is the price
            // shown for the next renewal.
            Assert.Equal("30", Label(panel + "RefreshLabel"));
            Assert.Equal(gold - 30, _s.Read(a => a.Gold));
            Assert.Equal(2u, _s.Read(a => a.TaskNum));

            // 199 coins won so far; a coin falling off the table is the 200th.
            _s.Seed(a => a.Stats[Stat.Win] = a.TaskStart + 199);
            _s.CoinOff();
            Assert.True(_s.Until(() => Label(panel + "TaskProgressLabel") == "200/200"));
            Assert.True(Enabled(panel + "CollectBtn"));
            _s.Click(panel + "CollectBtn");
            Assert.True(_s.Until(() => Label(panel + "TaskContentLabel") == "Win 1000 coins"));
            // The 1 beside the task's 100 reward comes with the coin that fell off, after the 30
            // spent on renewals.
            Assert.Equal(gold - 30 + 1 + 100, _s.Read(a => a.Gold));
        }

        [Fact]
        public void TheTaskCannotBeRenewedWithoutItsCost()
        {
            _s.DailyBonus();
            // 5 gold is below the first renewal price of 10, so the reset button must be disabled.
            _s.Seed(a => a.Gold = 5);
            _s.Start();
            Play();
            const string panel = "UI Root/GamePanel/TaskPanel/";

            _s.Click("UI Root/GamePanel/topBg/taskBtn");
            Assert.True(_s.Until(() => Label(panel + "TaskContentLabel") == "Drop 100 coins"));
            Assert.Equal("10", Label(panel + "RefreshLabel"));
            Assert.False(Enabled(panel + "ResetBtn"));
        }

        [Fact]
        public void TheActivityShowsItsProgressAndItsRewardIsClaimed()
        {
            _s.DailyBonus();
            _s.Seed(a =>
            {
                // Drop 300 meets the activity target of 300, and state 1 makes the reward
                // claimable.
                a.Stats[Stat.Drop] = 300;
                a.ActivityState = 1;
            });
            _s.Start();
            const string panel = Panels + "ActivityPanel(Clone)/activityBg/";

            // The lobby button shows the progress without the markup shown in the panel label, and
            // the particle effect marks it as ready to claim.
            Assert.Equal("300/300", Label(Function + "topBg/activityBtn/paceLabel"));
            Assert.Equal("item_freeze", Sprite(Function + "topBg/activityBtn/activityIcon"));
            Assert.True(Shown(Function + "ActivityPs"));

            _s.Click(Function + "topBg/activityBtn");
            Assert.True(_s.Until(() => Label(panel + "title/titleLabel") == "Coin drop week"));
            Assert.Equal("Drop 300 coins this week.", Label(panel + "content/contentLabel"));
            Assert.Equal("[610404]300/300", Label(panel + "activityPace/paceLabel"));
            Assert.True(Enabled(panel + "winnerBtn"));

            _s.Click(panel + "winnerBtn");
            Assert.True(_s.Until(() => !Shown(panel + "winnerBtn")));
            // Claiming sets state 2 and grants the activity's 3 freeze items, id 4001.
            Assert.Equal(2u, _s.Read(a => a.ActivityState));
            Assert.Equal(3u, _s.Read(a => a.Count(4001)));
        }

        [Fact]
        public void AnActivityUnderWayCannotBeClaimed()
        {
            _s.DailyBonus();
            const string panel = Panels + "ActivityPanel(Clone)/activityBg/";

            // With nothing dropped, the button shows 0 of 300 and no effect.
            Assert.Equal("0[610404]/300", Label(Function + "topBg/activityBtn/paceLabel"));
            Assert.False(Shown(Function + "ActivityPs"));
            _s.Click(Function + "topBg/activityBtn");
            Assert.True(_s.Until(() => Label(panel + "activityPace/paceLabel") == "0[610404]/300"));
            Assert.True(Shown(panel + "winnerBtn"));
            Assert.False(Enabled(panel + "winnerBtn"));

            _s.Click(panel + "winnerBtn");
            // The disabled button is clicked anyway, and the paced wait allows time for any
            // request. The state and items must not change.
            _s.WaitPaced(1);
            Assert.Equal(0u, _s.Read(a => a.ActivityState));
            Assert.Equal(0u, _s.Read(a => a.Count(4001)));
        }

        // The lobby's entry button stays hidden (FunctionPanel.OnFaceBookChange), so the panel is
        // opened as that button's click opens it.
        [Fact]
        public void TheShareRewardIsCollectedOnlyOnceShared()
        {
            _s.DailyBonus();
            const string panel = Function + "FacebookPanel/";
            long gold = _s.Read(a => a.Gold);

            // The panel is opened through its component, as the hidden entry button would do.
            EngineHost.FindObject(Function.TrimEnd('/')).GetComponent<FunctionPanel>().FacebookPanel.PlayOpenAnim();
            Assert.True(_s.Until(() => Label(panel + "ProgressLabel") == "0/1"));
            Assert.False(Enabled(panel + "CollectBtn"));
            _s.Click(panel + "CollectBtn");
            // With ShareFb 0, clicking the disabled button must neither change the server nor
            // raise the already-received tip.
            _s.WaitPaced(1);
            Assert.Equal(0u, _s.Read(a => a.ShareFb));
            Assert.False(TipCount("This reward has already been received") > 0);

            // ShareFb 1 means shared but not yet collected. The session starts again so the client
            // loads the new value.
            _s.Seed(a => a.ShareFb = 1);
            _s.Start();
            EngineHost.FindObject(Function.TrimEnd('/')).GetComponent<FunctionPanel>().FacebookPanel.PlayOpenAnim();
            Assert.True(_s.Until(() => Label(panel + "ProgressLabel") == "1/1"));
            Assert.Equal("60", Label(panel + "GoldLabel"));
            Assert.Equal("1", Label(panel + "RainbowLabel"));
            _s.Click(panel + "CollectBtn");
            Assert.True(_s.Until(() => Label(Function + "topBg/RainbowPanel/LabelCount") == "1" && !Shown(panel)));
            // Collecting moves ShareFb to 2, pays 60 gold and gives 1 rainbow coin.
            Assert.Equal(2u, _s.Read(a => a.ShareFb));
            Assert.Equal(gold + 60, _s.Read(a => a.Gold));

            // Opened again once collected, it offers nothing more.
            EngineHost.FindObject(Function.TrimEnd('/')).GetComponent<FunctionPanel>().FacebookPanel.PlayOpenAnim();
            Assert.False(Enabled(panel + "CollectBtn"));
        }
    }
}
