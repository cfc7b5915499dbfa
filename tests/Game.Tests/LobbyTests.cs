using System;
using System.Collections.Generic;
using Assets.Script.Manager;
using Msg;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The lobby's jobs (issue 9) from the start, through the host's commands, with the server stand-in.
    public class LobbyTests
    {
        private const string F = Session.Function;
        private const string P = Session.Panels;
        private const string Profile = P + "ProfilePanel(Clone)/";
        private const string Setting = P + "SettingPanel(Clone)/";
        /// <summary>
        /// Grid entry 8 of the settings list holds the music and sound switches.
        /// </summary>
        private const string Switches = Setting + "SettingCotent/ScrollPanel/Scroll View/Grid/8/";
        private const string Notice = P + "NoticePanel(Clone)/panelbg/";

        [Fact]
        public void HeaderShowsTheServersValuesAndFollowsItsNotifications()
        {
            // Every header value is seeded on the server, so the labels prove the client shows
            // what the server sent rather than its own defaults.
            using (Session lobby = new Session("lobby", a =>
            {
                a.Gold = 1234;
                a.Coin = 56;
                a.Lv = 3;
                a.Exp = 150;
                a.VipLv = 2;
                a.Head = 2003;
                // One mail with State 1 makes the email red point show; opening the email panel is
                // expected to clear it.
                a.Mails.Add(new Email { EmailId = 1, Title = "Hello", State = 1, Items = new List<EItem>() });
            }, speed: 4))
            {
                Assert.Equal("1234", Session.Label(Session.Coins));
                Assert.Equal("56", Session.Label(F + "topBg/RainbowPanel/LabelCount"));
                Assert.Equal("3", Session.Label(F + "topBg/ExpProgress/levelLabel"));
                Assert.Equal("150/300", Session.Label(F + "topBg/ExpProgress/expLabel"));
                Assert.Equal("Vip2", Session.Sprite(F + "HeadPanel/VipIcon"));
                Assert.Equal("head_catwoman", Session.Sprite(F + "HeadPanel/SpriteHeadBg"));
                // The jackpot label may run ahead of the server's pool but never shows less.
                Assert.True(int.Parse(Session.Label(F + "JackpotLabel")) >= lobby.Server.Pool);
                Assert.True(Session.Shown(F + "EmailRedPoint"));

                lobby.Click(F + "bottombg/EmailBtn");
                Assert.False(Session.Shown(F + "EmailRedPoint"));
            }
        }

        [Fact]
        public void UnlockRewardOfAStageIsClaimedFromTheMap()
        {
            // MapId 2 unlocks stage 2, whose reward is unclaimed, so its reward mark shows.
            using (Session lobby = new Session("lobby", a => a.MapId = 2, speed: 4))
            {
                Assert.True(Session.Shown(Session.Stages + "2/reward"));
                lobby.Click(Session.Stages + "2");
                // The wait lets the unlock panel open before its gift slots are read.
                lobby.Wait(3);
                // UnlockConf.csv, stage 2: item 4003 x1, multiplier x2, 200 gold.
                const string gifts = P + "UnlockPanel(Clone)/unlockBg/";
                Assert.Equal("X1", Session.Label(gifts + "gift1/rewardRewardItem/Count"));
                Assert.Equal("item_shark", Session.Sprite(gifts + "gift1/rewardRewardItem/Icon"));
                Assert.Equal("X2", Session.Label(gifts + "gift2/rewardUnlockMultPower/doubleLabel"));
                Assert.Equal("200", Session.Label(gifts + "gift3/rewardRewardGold/coinCountLabel"));

                lobby.Click(gifts + "confirmBtn");
                lobby.Wait(3);
                Assert.False(Session.Shown(P + "UnlockPanel(Clone)"));
                // Reward 1 on the server marks stage 2's reward as claimed.
                Assert.Equal(1u, lobby.Account.Maps[2].Reward);
                Assert.False(Session.Shown(Session.Stages + "2/reward"));
                // 1000 starting gold plus the stage's 200 gives 1200.
                Assert.Equal("1200", Session.Label(Session.Coins));
            }
        }

        [Fact]
        public void AStageAboveTheUnlockedOneOpensNoRewardButATip()
        {
            // The default account has not unlocked stage 2, so clicking it gives a tip instead of
            // the unlock panel.
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                lobby.Click(Session.Stages + "2");
                Assert.Contains("Your level is too low \n to unlock this stage", lobby.Tips());
                Assert.False(Session.Shown(P + "UnlockPanel(Clone)"));
            }
        }

        [Fact]
        public void ManualOpensAndClosesBackToTheLobby()
        {
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                lobby.Click(F + "bottombg/ManualBtn");
                Assert.True(Session.Shown(P + "ManualPanel(Clone)"));
                lobby.Click(P + "ManualPanel(Clone)/CloseBtn");
                lobby.Wait(1);
                Assert.False(Session.Shown(P + "ManualPanel(Clone)"));

                // Opening the manual a second time checks that closing it did not leave the button
                // dead.
                lobby.Click(F + "bottombg/ManualBtn");
                Assert.True(Session.Shown(P + "ManualPanel(Clone)"));
            }
        }

        [Fact]
        public void ProfileShowsThePlayerAndWhatTheNextVipLevelNeeds()
        {
            // Level 2 with 50 exp shows "50/200"; VIP 1 with 2 paid sets up the next-VIP notice
            // below.
            using (Session lobby = new Session("lobby", a =>
            {
                a.Lv = 2;
                a.Exp = 50;
                a.VipLv = 1;
                a.VipExp = 2;
            }, speed: 4))
            {
                lobby.Click(F + "HeadPanel/SpriteHeadBg");
                Assert.Equal("Bunny", Session.Label(Profile + "NameLabel"));
                Assert.Equal("ID:1", Session.Label(Profile + "IdLabel"));
                Assert.Equal("2", Session.Label(Profile + "LevelLabel"));
                Assert.Equal("50/200", Session.Label(Profile + "ExpLabel"));
                Assert.Equal("1000", Session.Label(Profile + "CoinLabel"));
                Assert.Equal("Vip1", Session.Sprite(Profile + "VipSprite"));
                // VIPConf.csv: VIP 2 needs 20, 2 paid; VIP 1's privileges.
                Assert.Equal("2", Session.Label(Profile + "RechargeVipLevelLabel"));
                // The $18.00 is what VIP 2 needs, 20, less the 2 already paid.
                Assert.Equal("to purchase [ffff00ff]18.00$ [ffffffff]you can become", Session.Label(Profile + "RechargeNoticeLabel"));
                Assert.Equal("Daily bonus +10%\nTime bonus +10%\n", Session.Label(Profile + "PrivilegeVipDescLabel"));
                Assert.Contains("Daily Bonus [00ff00ff]+2%", Session.Label(Profile + "PrivilegeDescLabel"));

                lobby.Click(Profile + "CloseBtn");
                lobby.Wait(1);
                Assert.False(Session.Shown(P + "ProfilePanel(Clone)"));
            }
        }

        [Fact]
        public void NicknameChangedInTheProfileComesBackFromTheServer()
        {
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                lobby.Click(F + "HeadPanel/SpriteHeadBg");
                Assert.False(Session.Shown(Profile + "InputUserName"));
                lobby.Click(Profile + "ChangeNameBtn");
                Assert.True(Session.Shown(Profile + "InputUserName"));
                // Types into the name field; the edit only reaches the server when the confirm
                // button is clicked.
                lobby.Type(Profile + "NameLabel", "Carrot");
                lobby.Click(Profile + "ConfirmChangeNameBtn");
                lobby.Wait(1);
                Assert.False(Session.Shown(Profile + "InputUserName"));
                // The server's account holds the new name, and reopening the profile shows it from
                // there.
                Assert.Equal("Carrot", lobby.Account.Nickname);

                lobby.Click(Profile + "CloseBtn");
                lobby.Wait(1);
                lobby.Click(F + "HeadPanel/SpriteHeadBg");
                Assert.Equal("Carrot", Session.Label(Profile + "NameLabel"));
            }
        }

        // The client sends an empty name as it is; the server stand-in keeps the old one and
        // answers nothing, so the profile shows the old name when it opens again.
        [Fact]
        public void EmptyNicknameIsSentAndTheOldNameStays()
        {
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                lobby.Click(F + "HeadPanel/SpriteHeadBg");
                lobby.Click(Profile + "ChangeNameBtn");
                lobby.Type(Profile + "NameLabel", "");
                lobby.Click(Profile + "ConfirmChangeNameBtn");
                lobby.Wait(1);
                // The open panel keeps the empty text while the server's account still has the old
                // name.
                Assert.Equal("", Session.Label(Profile + "NameLabel"));
                Assert.Equal("Bunny", lobby.Account.Nickname);

                lobby.Click(Profile + "CloseBtn");
                lobby.Wait(1);
                lobby.Click(F + "HeadPanel/SpriteHeadBg");
                Assert.Equal("Bunny", Session.Label(Profile + "NameLabel"));
            }
        }

        [Fact]
        public void HeadOwnedChangesItAndOneLockedShowsATip()
        {
            const string grid = P + "HeadPanel(Clone)/headPanelbg/content/scrollView/Grid/";
            // The account owns head item 2002 but not 2003; its current head is 2001.
            using (Session lobby = new Session("lobby", a => a.Items.Add(2002, new Item { Id = 2002, Num = 1, Lv = 1 }), speed: 4))
            {
                lobby.Click(F + "HeadPanel/SpriteHeadBg");
                lobby.Click(Profile + "HeadButton");
                Assert.False(Session.Shown(grid + "2002/lockIcon"));
                Assert.True(Session.Shown(grid + "2003/lockIcon"));

                lobby.Click(grid + "2003");
                Assert.Contains("It's locked", lobby.Tips());
                // A locked head is refused on the client, so the server's head stays 2001.
                Assert.Equal(2001u, lobby.Account.Head);

                lobby.Click(grid + "2002");
                lobby.Wait(1);
                Assert.Equal(2002u, lobby.Account.Head);
                // The chosen head replaces both the profile button and the header picture, and the
                // picker closes.
                Assert.Equal("head_maid", Session.Sprite(Profile + "HeadButton"));
                Assert.Equal("head_maid", Session.Sprite(F + "HeadPanel/SpriteHeadBg"));
                Assert.False(Session.Shown(P + "HeadPanel(Clone)"));
            }
        }

        [Fact]
        public void SoundSwitchesTurnOffAndStayOffAfterARestart()
        {
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                lobby.Click(F + "bottombg/SettingBtn");
                lobby.Click(Switches + "MusicOn");
                lobby.Click(Switches + "SoundOn");
                Assert.False(Session.Shown(Switches + "MusicOn"));
                Assert.True(Session.Shown(Switches + "MusicOff"));
                Assert.True(Session.Shown(Switches + "SoundOff"));
                Assert.False(AudioHelper.GetInstance().GetMusicState());
                Assert.False(AudioHelper.GetInstance().GetEffectState());

                // Restarting the session shows whether the switch states were kept across the
                // restart.
                lobby.Start();
                lobby.Click(F + "bottombg/SettingBtn");
                lobby.Wait(1);
                Assert.True(Session.Shown(Switches + "MusicOff"));
                Assert.True(Session.Shown(Switches + "SoundOff"));

                // Turning music back on flips both the switch and the audio helper's state.
                lobby.Click(Switches + "MusicOff");
                Assert.True(Session.Shown(Switches + "MusicOn"));
                Assert.True(AudioHelper.GetInstance().GetMusicState());
            }
        }

        [Fact]
        public void RedeemCodeReachesTheServerAndReturnsToSettings()
        {
            const string cdkey = P + "CdkeyPanel(Clone)/panelbg/";
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                lobby.Click(F + "bottombg/SettingBtn");
                lobby.Click(Setting + "SettingCotent/ScrollPanel/Scroll View/Grid/10/Redeem");
                // The input starts with its placeholder text.
                Assert.Equal("pls input cdkey", Session.Label(cdkey + "cdkeyInputbg/cdkeyInput"));
                lobby.Type(cdkey + "cdkeyInputbg/cdkeyInput", "WELCOME");
                lobby.Click(cdkey + "confirmBtn");
                lobby.Wait(1);
                // The server records the code as used, and the panel closes back to the settings.
                Assert.Contains("WELCOME", lobby.Account.GiftWordsUsed);
                Assert.False(Session.Shown(P + "CdkeyPanel(Clone)"));
                Assert.True(Session.Shown(Setting + "CloseBtn"));
            }
        }

        [Fact]
        public void DailyWheelStopsOnTheServersSegmentAndItsGoldReachesTheHeader()
        {
            const string wheel = P + "DailyBounsPanel(Clone)/";
            const string bill = P + "DailyBounsSettlement(Clone)/dailyBouns/dailyBounsBg/";
            // No account setup here: the wheel opens on its own for the default account.
            using (Session lobby = new Session("lobby", speed: 4))
            {
                long gold = lobby.Account.Gold;
                Assert.True(Session.Shown(wheel + "DailyBouns"));
                // Thirteen slots so that index i matches segment i from 1 to 12; slot 0 stays
                // unused.
                string[] rewards = new string[13];
                for (int i = 1; i <= 12; i++)
                {
                    rewards[i] = Session.Label(wheel + "DailyBouns/" + i + "/Label");
                }
                // DailyBouns.csv's segments.
                Assert.Equal("1000", rewards[12]);

                lobby.Click(wheel + "DailyBounsBtn");
                // Waits until the settlement's gold label exists, which happens once the wheel has
                // stopped.
                Assert.True(lobby.Until(() => Session.Label(bill + "DailyBounsGold") != null, 20));
                long won = lobby.Account.Gold - gold;
                uint segment = PlayerManager.GetInstance().GetPlayUser().DailyBouns;
                float angle = EngineHost.FindObject(wheel + "DailyBouns").transform.eulerAngles.z;
                // Each of the 12 segments spans 30 degrees and the wheel stops at its centre; for
                // example, segment 3 gives 75 degrees.
                Assert.Equal(30 * segment - 15, angle, 0.01f);
                // That segment's reward, +1% for level 1 (ExpConf), +0 for VIP 0 (VIPConf).
                int reward = int.Parse(rewards[segment]);
                // The level bonus is 1 % of the reward rounded half up: 1000 gives floor(10 + 0.5)
                // = 10, and 250 gives floor(2.5 + 0.5) = 3.
                int level = (int)Math.Floor(reward / 100f + 0.5f);
                Assert.Equal(reward.ToString(), Session.Label(bill + "DailyBounsGold"));
                Assert.Equal(level.ToString(), Session.Label(bill + "reward1/total"));
                Assert.Equal("0", Session.Label(bill + "reward2/total"));
                Assert.Equal((reward + level).ToString(), Session.Label(bill + "settlement/totalGoldLabel"));
                Assert.Equal(reward + level, won);
                // The server has paid already, but the header keeps the old gold until the
                // settlement is confirmed.
                Assert.Equal(gold.ToString(), Session.Label(Session.Coins));

                lobby.Click(bill + "confirmBtn");
                lobby.Wait(3);
                Assert.False(Session.Shown(wheel));
                Assert.Equal(lobby.Account.Gold.ToString(), Session.Label(Session.Coins));
            }
        }

        [Fact]
        public void TimedGoldCountsDownGivesATipEarlyAndIsClaimedWhenDue()
        {
            const string box = F + "topBg/timeReward";
            const string bill = P + "TimeSettlement(Clone)/timeSettlement/";
            // FreeTime is the time the box becomes due; moving it 590 s earlier leaves under ten
            // seconds, as the label shows.
            using (Session lobby = new Session("lobby", a => a.FreeTime -= 590, speed: 4))
            {
                Assert.StartsWith("0:00:0", Session.Label(box + "/timeLabel"));
                lobby.Click(box);
                // Clicking before the box is due only gives a tip and opens no settlement.
                Assert.Contains("Less than to receive rewards", lobby.Tips());
                Assert.False(Session.Shown(P + "TimeSettlement(Clone)"));

                // Ten seconds is enough for the countdown to reach zero and show "collect".
                lobby.Wait(10);
                Assert.Equal("collect", Session.Label(box + "/timeLabel"));
                lobby.Click(box);
                // TimeBoxConf.csv: 100 gold, +1% for level 1, +0 for VIP 0.
                Assert.Equal("100", Session.Label(bill + "rewardCountLabel"));
                Assert.Equal("1", Session.Label(bill + "reward1/total"));
                // 100 gold plus the 1 % level bonus gives 101.
                Assert.Equal("101", Session.Label(bill + "settlement/totalGoldLabel"));
                uint due = lobby.Account.FreeTime;

                lobby.Click(bill + "confirmBtn");
                lobby.Wait(3);
                // 1000 starting gold plus 101 gives 1101, on the server and in the header.
                Assert.Equal(1101, lobby.Account.Gold);
                Assert.Equal("1101", Session.Label(Session.Coins));
                // The next one in TimeBoxConf's 600 s.
                Assert.True(lobby.Account.FreeTime >= due + 600);
                // The label may have ticked down a few seconds since the claim, so anything from
                // 10:00 to 09:50 is accepted.
                Assert.Matches("^0:(10:00|09:5[0-9])$", Session.Label(box + "/timeLabel"));
            }
        }

        [Fact]
        public void LeavingAsksFirstAndYesEndsTheProgram()
        {
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                // Escape asks before quitting; button2 closes the notice and the host keeps
                // running.
                lobby.Do("key Escape");
                Assert.Equal("Do you want to quit Bunny Dozer?", Session.Label(Notice + "contentBg/noticeLabel"));
                lobby.Click(Notice + "button2");
                lobby.Wait(1);
                Assert.False(Session.Shown(Notice));
                Assert.False(lobby.Host.Ended);

                // The close button opens the same notice, and its Yes button ends the host.
                lobby.Click(F + "CloseBtn");
                Assert.Equal("Yes", Session.Label(Notice + "button1/Label"));
                lobby.Click(Notice + "button1");
                Assert.True(lobby.Host.Ended);
            }
        }

        [Fact]
        public void LostGameServerShowsTheReconnectNoticeAndRetryLogsInAgainWhereThePlayerIs()
        {
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                // With the server stopped, the client is expected to show the reconnect notice
                // within ten seconds.
                lobby.Server.Stop();
                Assert.True(lobby.Until(() => Session.Shown(Notice + "button1"), 10));
                Assert.Equal("Retry", Session.Label(Notice + "button1/Label"));

                lobby.Server.Start(lobby.Server.GatePort, lobby.Server.GamePort);
                // The gold is changed while the client is offline, so the header showing 4321
                // proves that Retry loaded fresh data from a new login.
                lobby.Account.Gold = 4321;
                lobby.Click(Notice + "button1");
                Assert.True(lobby.Until(() => Session.Label(Session.Coins) == "4321", 10));
                lobby.Wait(1);
                Assert.False(Session.Shown(Notice));

                // At the table, the player stays there, at the stage with its coins.
                lobby.Do("click " + Session.Stages + "1");
                // The stage is entered and waited on until the server's map 1 holds coins, so
                // there is table state to keep across the next loss.
                Assert.True(lobby.Until(() => EngineHost.CurrentScene == "GameScene" && lobby.Read(a => a.GetMap(1).Coins.Count) > 0, 10));
                lobby.Server.Stop();
                Assert.True(lobby.Until(() => Session.Shown(Notice + "button1"), 10));
                lobby.Server.Start(lobby.Server.GatePort, lobby.Server.GamePort);
                lobby.Click(Notice + "button1");
                lobby.Wait(2);
                // After Retry the player stays at the table instead of being sent back to the
                // lobby.
                Assert.Equal("GameScene", EngineHost.CurrentScene);
                int coins = lobby.Read(a => a.GetMap(1).Coins.Count);
                // A tap drops one coin: gold goes from 4321 to 4320 and map 1 gains one coin,
                // showing the table still talks to the server.
                lobby.Do("tap 0 0");
                Assert.True(lobby.Until(() => Session.Label("UI Root/GamePanel/topBg/CoinPanel/SpriteCountBg/LabelCount") == "4320", 5));
                Assert.Equal(coins + 1, lobby.Read(a => a.GetMap(1).Coins.Count));
            }
        }
    }
}
