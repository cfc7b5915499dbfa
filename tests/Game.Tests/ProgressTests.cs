using System;
using System.Collections.Generic;
using System.IO;
using Assets.Script.Load;
using Assets.Script.Manager;
using Example;
using GameServerStandIn;
using Msg;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Achievements, rankings, mail, the level task, the timed activity and the share reward, run
    // from the start through the example's host with the server stand-in on free loopback ports.
    public class ProgressTests : IDisposable
    {
        private const string Device = "progress-test-device";
        private const string Lobby = "UI Root/FunctionPanel/";
        private const string Ui = "UIMangerObj/";
        private const string Coins = Lobby + "topBg/CoinPanel/LabelCount";

        private readonly StandInServer _server = new StandInServer(Path.Combine(Host.FindSrc(), "Assets", "Config"));
        private readonly StringWriter _output = new StringWriter();
        private readonly Host _host;

        public ProgressTests()
        {
            _server.Start(0, 0);
            string persistent = Path.Combine(Path.GetTempPath(), "game-progress-test");
            if (Directory.Exists(persistent))
            {
                Directory.Delete(persistent, true);
            }
            Host.Configure(Host.FindSrc(), persistent, Device);
            _host = new Host(_output);
        }

        public void Dispose()
        {
            _server.Stop();
        }

        // The program started (again), up to the lobby; paced at the start, where the loading
        // screen gives the connection a few seconds, unpaced after it.
        private void Start()
        {
            _host.Speed = 4;
            _host.Start("127.0.0.1", _server.GatePort);
            Assert.True(_host.WaitFor(() => EngineHost.CurrentScene == "RoomScene" && Shown(Coins), 20));
            _host.Speed = 0;
        }

        // A new user's start: the daily wheel opens in the lobby first; it is spun and closed.
        private void NewUser()
        {
            Start();
            Click(Ui + "DailyBounsPanel(Clone)/DailyBounsBtn");
            Assert.True(_host.WaitFor(() => UIManager.GetInstance().CurPanel == UIManager.Panel.DailyBounsSettlement, 60));
            Click(Ui + "DailyBounsSettlement(Clone)/dailyBouns/dailyBounsBg/confirmBtn");
            Assert.True(_host.WaitFor(() => UIManager.GetInstance().CurPanel == UIManager.Panel.Begin, 60));
        }

        // Stage 1 from the lobby's map, with its coins set out on the table.
        private void Play()
        {
            Click("UI Root/MapPanel/Scroll View/Sprite/checkPoint/1");
            Assert.True(Until(() => EngineHost.CurrentScene == "GameScene" && UIManager.GetInstance().CurPanel == UIManager.Panel.PlayPanel));
            _host.Wait(1);
        }

        private Account Player
        {
            get { return _server.GetAccount(Device); }
        }

        private T Server<T>(Func<Account, T> read)
        {
            lock (_server.Sync)
            {
                return read(Player);
            }
        }

        private void Seed(Action<Account> change)
        {
            lock (_server.Sync)
            {
                change(Player);
            }
        }

        private void Click(string path)
        {
            _host.Execute("click " + path);
            Assert.Equal("", _output.ToString());
        }

        // Game seconds at the host's real-time pace, for what must not happen.
        private void WaitPaced(float seconds)
        {
            _host.Speed = 4;
            _host.Wait(seconds);
            _host.Speed = 0;
        }

        private bool Until(Func<bool> condition)
        {
            return _host.WaitFor(condition, 60);
        }

        private static bool Shown(string path)
        {
            GameObject go = EngineHost.FindObject(path);
            return go != null && go.activeInHierarchy;
        }

        private static string Label(string path)
        {
            return Shown(path) ? EngineHost.FindObject(path).GetComponent<UILabel>().text : null;
        }

        private static string Sprite(string path)
        {
            return Shown(path) ? EngineHost.FindObject(path).GetComponent<UISprite>().spriteName : null;
        }

        private static bool Enabled(string path)
        {
            return EngineHost.FindObject(path).GetComponent<UIButton>().isEnabled;
        }

        private static bool Tip(string text)
        {
            GameObject hud = EngineHost.FindObject(Ui + "HUdPanel(Clone)/HudTips");
            foreach (UILabel label in hud.GetComponentsInChildren<UILabel>())
            {
                if (label.text == text)
                {
                    return true;
                }
            }
            return false;
        }

        [Fact]
        public void AchievementsListTheServersRowsAndAReachedOneIsClaimed()
        {
            NewUser();
            Seed(a => a.Lv = 5);
            const string grid = Ui + "AchievementPanel(Clone)/Scroll View/Grid/";

            Click(Lobby + "bottombg/AchievementBtn");
            Assert.True(Until(() => Label(grid + "1/achievementBg/achSlider/SliderLabel") == "5/5"));
            Assert.Equal("Growing up I", Label(grid + "1/achievementBg/achNameLabel"));
            Assert.Equal("0/1000", Label(grid + "4/achievementBg/achSlider/SliderLabel"));
            Assert.Equal("Big spender I", Label(grid + "4/achievementBg/achNameLabel"));
            Assert.False(Enabled(grid + "4/confirmBtn"));
            Assert.True(Enabled(grid + "1/confirmBtn"));

            long gold = Server(a => a.Gold);
            Click(grid + "1/confirmBtn");
            Assert.True(Until(() => Label(grid + "2/achievementBg/achNameLabel") == "Growing up II"));
            Assert.Equal("5/10", Label(grid + "2/achievementBg/achSlider/SliderLabel"));
            Assert.False(Shown(grid + "1"));
            Assert.Equal(gold + 100, Server(a => a.Gold));
            Assert.True(Until(() => Label(Coins) == (gold + 100).ToString()));
        }

        [Fact]
        public void AnAchievementReachedInPlayPopsUpWithItsNameTipAndRedPoint()
        {
            NewUser();
            Play();
            Seed(a => a.Stats[Stat.Win] = 9999);
            const string popup = "UI Root/AchievementTips/";
            Assert.False(Shown(popup + "AchievementAnimation"));

            // A coin falls off the table: one more coin won reaches "Millionaire I" (10000).
            _host.Execute("trigger exit collider/coinbound CoinManagerObject/ParValue1(Clone)");
            Assert.True(Until(() => Shown(popup + "AchievementAnimation") && Label(popup + "AchievementName") == "Millionaire I"));
            Assert.Equal("ach_win", Sprite(popup + "AchievementIcon"));
            Assert.True(Until(() => Tip("Achievement reached: Millionaire I")));
            Assert.True(Until(() => !Shown(popup + "AchievementAnimation")));

            _host.Execute("key Escape");
            Click(Ui + "NoticePanel(Clone)/panelbg/button1");
            Assert.True(Until(() => EngineHost.CurrentScene == "RoomScene" && Shown(Coins)));
            Assert.True(Shown(Lobby + "AchievementRedPoint"));
        }

        [Fact]
        public void EachRankingTabListsItsRowsWithThePlayersOwnMarked()
        {
            NewUser();
            lock (_server.Sync)
            {
                _server.Accounts.Add("rival", new Account { Id = 20001, Name = "rival", Nickname = "Rival", Lv = 7, Gold = 5000, Coin = 30 });
            }
            string me = Server(a => a.Nickname);
            long gold = Server(a => a.Gold);
            const string panel = Ui + "RankingPanel(Clone)/";
            const string rows = panel + "Scroll View/Grid/";
            const string mine = panel + "RankingBg/MyRankingInfo/";

            // Gold spent: both 0, the earlier account first.
            Click(Lobby + "bottombg/RankingBtn");
            Assert.True(Until(() => Label(rows + "1/nameLabel") == "Rival"));
            Assert.Equal(me, Label(rows + "0/nameLabel"));
            Assert.True(Shown(rows + "0/Sprite"));
            Assert.False(Shown(rows + "1/Sprite"));
            Assert.False(Shown(rows + "2"));
            Assert.Equal("1", Label(mine + "rankingLabel"));
            Assert.Equal("Coin", Sprite(mine + "GoldIcon"));

            var tabs = new List<Tuple<string, string, string, string>>
            {
                // tab, the rival's value, the player's value, the value's icon
                Tuple.Create("Ranking2", "7", "1", "starLevel"),
                Tuple.Create("Ranking3", "5000", gold.ToString(), "Coin"),
                Tuple.Create("Ranking4", "30", "0", "rainBrow"),
            };
            foreach (var tab in tabs)
            {
                Click(panel + tab.Item1);
                Assert.True(Until(() => Label(rows + "0/nameLabel") == "Rival" && Sprite(mine + "GoldIcon") == tab.Item4));
                Assert.Equal(tab.Item2, Label(rows + "0/coin/coinCountLabel"));
                Assert.Equal(me, Label(rows + "1/nameLabel"));
                Assert.Equal(tab.Item3, Label(rows + "1/coin/coinCountLabel"));
                Assert.True(Shown(rows + "1/Sprite"));
                Assert.False(Shown(rows + "0/Sprite"));
                Assert.Equal("2", Label(mine + "rankingLabel"));
                Assert.Equal(tab.Item3, Label(mine + "GoldIcon/goldCount"));
            }
        }

        [Fact]
        public void AMailOpensReadAndItsAttachmentsAreClaimed()
        {
            NewUser();
            const string row = Ui + "EmailPanel(Clone)/Grid/1/";
            const string content = Ui + "EmailContentPanel(Clone)/";

            Click(Lobby + "bottombg/EmailBtn");
            Assert.True(Until(() => Label(row + "emailTitle") == "Welcome"));
            Assert.Equal("sender:System", Label(row + "nameLabel"));
            Assert.Equal("email1", Sprite(row + "mailIcon"));

            Click(row + "emailBg");
            Assert.True(Until(() => Label(content + "EmailTitle") == "Welcome"));
            Assert.EndsWith("System", Label(content + "SenderNameGameObject/Label"));
            Assert.EndsWith(DateTime.Now.ToString("yyyy-MM-dd"), Label(content + "SenderTimeGameObject/Label"));
            Assert.Equal("[u]Welcome to the game! Here are some items to start with.", Label(content + "EmailContentLabel"));
            Assert.Equal("item_freeze", Sprite(content + "RewardItemGameObject/item1"));
            Assert.Equal("+3", Label(content + "RewardItemGameObject/item1/Label"));
            Assert.False(Shown(content + "RewardItemGameObject/item2"));
            Assert.Equal("claim", Label(content + "ConfirmBtn/Label"));
            Assert.True(Until(() => Sprite(row + "mailIcon") == "email2"));
            Assert.Equal(2u, Server(a => a.Mails[0].State));

            Click(content + "ConfirmBtn");
            Assert.True(Until(() => Server(a => a.Mails[0].State) == 3));
            Assert.Equal(3u, Server(a => a.Count(4001)));
            Assert.True(Until(() => ItemManager.GetInstance().GetItemObject(4001).ItemCount == 3 && !Shown(content)));
        }

        [Fact]
        public void AMailWithCoinsPaysThemAndOneWithoutAttachmentsOnlyCloses()
        {
            NewUser();
            Seed(a =>
            {
                a.Mails.Add(new Email { EmailId = 100, Fname = "System", Title = "Coins", Content = "Coins for you", State = 1, Createtime = _server.Clock(), Items = new List<EItem> { new EItem { Id = 1, Num = 500 } } });
                a.Mails.Add(new Email { EmailId = 101, Fname = "System", Title = "News", Content = "Nothing attached", State = 1, Createtime = _server.Clock() });
            });
            Start();
            long gold = Server(a => a.Gold);
            const string rows = Ui + "EmailPanel(Clone)/Grid/";
            const string content = Ui + "EmailContentPanel(Clone)/";

            Click(Lobby + "bottombg/EmailBtn");
            Assert.True(Until(() => Label(rows + "100/emailTitle") == "Coins"));
            Click(rows + "100/emailBg");
            Assert.True(Until(() => Sprite(content + "RewardItemGameObject/item1") == "Coin"));
            Assert.Equal("+500", Label(content + "RewardItemGameObject/item1/Label"));
            Assert.True(Until(() => EmailManager.GetInstance().GetEmailObject(100).State == 2));
            Click(content + "ConfirmBtn");
            Assert.True(Until(() => Label(Coins) == (gold + 500).ToString() && !Shown(content)));
            Assert.Equal(3u, Server(a => a.Mails.Find(m => m.EmailId == 100).State));

            Click(rows + "101/emailBg");
            Assert.True(Until(() => Label(content + "EmailTitle") == "News"));
            Assert.False(Shown(content + "RewardItemGameObject"));
            Assert.Equal("close", Label(content + "ConfirmBtn/Label"));
            Assert.True(Until(() => EmailManager.GetInstance().GetEmailObject(101).State == 2));
            Click(content + "ConfirmBtn");
            Assert.True(Until(() => !Shown(content)));
            WaitPaced(1);
            Assert.Equal(2u, Server(a => a.Mails.Find(m => m.EmailId == 101).State));
            Assert.Equal(gold + 500, Server(a => a.Gold));
        }

        [Fact]
        public void TheLevelTaskIsRenewedForCoinsAndCollectedWhenDone()
        {
            NewUser();
            Play();
            const string panel = "UI Root/GamePanel/TaskPanel/";

            Click("UI Root/GamePanel/topBg/taskBtn");
            Assert.True(Until(() => Label(panel + "TaskContentLabel") == "Drop 100 coins"));
            Assert.Equal("0/100", Label(panel + "TaskProgressLabel"));
            Assert.Equal("100", Label(panel + "RewardCount"));
            Assert.Equal("10", Label(panel + "RefreshLabel"));
            Assert.False(Enabled(panel + "CollectBtn"));
            Assert.True(Enabled(panel + "ResetBtn"));

            // Two renewals at TaskRefreshConf's 10 and 20 coins: "Drop 500 coins", then "Win 200 coins".
            long gold = Server(a => a.Gold);
            foreach (string next in new[] { "Drop 500 coins", "Win 200 coins" })
            {
                Click(panel + "ResetBtn");
                Click(panel + "RefreshConfirm");
                Assert.True(Until(() => Label(panel + "TaskContentLabel") == next));
            }
            Assert.Equal("0/200", Label(panel + "TaskProgressLabel"));
            Assert.Equal("30", Label(panel + "RefreshLabel"));
            Assert.Equal(gold - 30, Server(a => a.Gold));
            Assert.Equal(2u, Server(a => a.TaskNum));

            // 199 coins won so far; a coin falling off the table is the 200th.
            Seed(a => a.Stats[Stat.Win] = a.TaskStart + 199);
            _host.Execute("trigger exit collider/coinbound CoinManagerObject/ParValue1(Clone)");
            Assert.True(Until(() => Label(panel + "TaskProgressLabel") == "200/200"));
            Assert.True(Enabled(panel + "CollectBtn"));
            Click(panel + "CollectBtn");
            Assert.True(Until(() => Label(panel + "TaskContentLabel") == "Win 1000 coins"));
            Assert.Equal(gold - 30 + 1 + 100, Server(a => a.Gold));
        }

        [Fact]
        public void TheTaskCannotBeRenewedWithoutItsCost()
        {
            NewUser();
            Seed(a => a.Gold = 5);
            Start();
            Play();
            const string panel = "UI Root/GamePanel/TaskPanel/";

            Click("UI Root/GamePanel/topBg/taskBtn");
            Assert.True(Until(() => Label(panel + "TaskContentLabel") == "Drop 100 coins"));
            Assert.Equal("10", Label(panel + "RefreshLabel"));
            Assert.False(Enabled(panel + "ResetBtn"));
        }

        [Fact]
        public void TheActivityShowsItsProgressAndItsRewardIsClaimed()
        {
            NewUser();
            Seed(a =>
            {
                a.Stats[Stat.Drop] = 300;
                a.ActivityState = 1;
            });
            Start();
            const string panel = Ui + "ActivityPanel(Clone)/activityBg/";

            Assert.Equal("300/300", Label(Lobby + "topBg/activityBtn/paceLabel"));
            Assert.Equal("item_freeze", Sprite(Lobby + "topBg/activityBtn/activityIcon"));
            Assert.True(Shown(Lobby + "ActivityPs"));

            Click(Lobby + "topBg/activityBtn");
            Assert.True(Until(() => Label(panel + "title/titleLabel") == "Coin drop week"));
            Assert.Equal("Drop 300 coins this week.", Label(panel + "content/contentLabel"));
            Assert.Equal("[610404]300/300", Label(panel + "activityPace/paceLabel"));
            Assert.True(Enabled(panel + "winnerBtn"));

            Click(panel + "winnerBtn");
            Assert.True(Until(() => !Shown(panel + "winnerBtn")));
            Assert.Equal(2u, Server(a => a.ActivityState));
            Assert.Equal(3u, Server(a => a.Count(4001)));
        }

        [Fact]
        public void AnActivityUnderWayCannotBeClaimed()
        {
            NewUser();
            const string panel = Ui + "ActivityPanel(Clone)/activityBg/";

            Assert.Equal("0[610404]/300", Label(Lobby + "topBg/activityBtn/paceLabel"));
            Assert.False(Shown(Lobby + "ActivityPs"));
            Click(Lobby + "topBg/activityBtn");
            Assert.True(Until(() => Label(panel + "activityPace/paceLabel") == "0[610404]/300"));
            Assert.True(Shown(panel + "winnerBtn"));
            Assert.False(Enabled(panel + "winnerBtn"));

            Click(panel + "winnerBtn");
            WaitPaced(1);
            Assert.Equal(0u, Server(a => a.ActivityState));
            Assert.Equal(0u, Server(a => a.Count(4001)));
        }

        // The lobby's entry button stays hidden (FunctionPanel.OnFaceBookChange), so the panel is
        // opened as that button's click opens it.
        [Fact]
        public void TheShareRewardIsCollectedOnlyOnceShared()
        {
            NewUser();
            const string panel = Lobby + "FacebookPanel/";
            long gold = Server(a => a.Gold);

            EngineHost.FindObject(Lobby.TrimEnd('/')).GetComponent<FunctionPanel>().FacebookPanel.PlayOpenAnim();
            Assert.True(Until(() => Label(panel + "ProgressLabel") == "0/1"));
            Assert.False(Enabled(panel + "CollectBtn"));
            Click(panel + "CollectBtn");
            WaitPaced(1);
            Assert.Equal(0u, Server(a => a.ShareFb));
            Assert.False(Tip("This reward has already been received"));

            Seed(a => a.ShareFb = 1);
            Start();
            EngineHost.FindObject(Lobby.TrimEnd('/')).GetComponent<FunctionPanel>().FacebookPanel.PlayOpenAnim();
            Assert.True(Until(() => Label(panel + "ProgressLabel") == "1/1"));
            Assert.Equal("60", Label(panel + "GoldLabel"));
            Assert.Equal("1", Label(panel + "RainbowLabel"));
            Click(panel + "CollectBtn");
            Assert.True(Until(() => Label(Lobby + "topBg/RainbowPanel/LabelCount") == "1" && !Shown(panel)));
            Assert.Equal(2u, Server(a => a.ShareFb));
            Assert.Equal(gold + 60, Server(a => a.Gold));
        }
    }
}
