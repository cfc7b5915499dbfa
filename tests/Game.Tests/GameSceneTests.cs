using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Script.BaseClass;
using Assets.Script.Manager;
using GameServerStandIn;
using SilentOrbit.ProtocolBuffers;
using Map = Msg.Map;
using MsgId = Msg.MsgId;
using Pet = Msg.Pet;
using Slot = Msg.Slot;
using UnityEngine;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
    // The game scene as the program joins it: the example's scene table and loop, the server
    // stand-in on free loopback ports, a player who has spun today's wheel and done the tutorial.
    // Coins leave the table by the host's trigger, as the physics engine would tell it.
    public class GameSceneTests : IDisposable
    {
        /// <summary>
        /// Scene paths of the gold and rainbow counters, the 3D LED line and the prize notice, read
        /// by most tests.
        /// </summary>
        private const string Gold = "UI Root/GamePanel/topBg/CoinPanel/SpriteCountBg/LabelCount";
        private const string Rainbow = "UI Root/GamePanel/topBg/CoinPanel/RainbowBg/LabelCount";
        private const string Led = "UI Root3D/winningsPanel/commonLed/ledstr";
        private const string Notice = "Effects/NoticeLabel";

        /// <summary>
        /// The server is handed this one dice object, so setting its fields between draws changes
        /// the next outcome.
        /// </summary>
        private readonly Dice _dice = new Dice();
        private readonly Session _s;
        private readonly Account _account;

        // The server's dice: a lucky draw gives Result, the super draw's wheel Slot; none is lost.
        private class Dice : System.Random
        {
            /// <summary>
            /// Result defaults to 7, the draw the tests read as a 50 rainbow coin prize.
            /// </summary>
            public int Result = 7;
            public int Slot = 3;

            public override int Next(int minValue, int maxValue)
            {
                // A range ending at 25 is taken as the lucky draw; any other two-bound call yields
                // Slot, whatever its bounds.
                return maxValue == 25 ? Result : Slot;
            }

            public override int Next(int maxValue)
            {
                // Single-bound calls always yield 1.
                return 1;
            }
        }

        public GameSceneTests()
        {
            // start: false lets each test change _account before Enter starts the game.
            _s = new Session("game-test-device", a => a.Nickname = "Tester", server => server.Random = _dice, start: false);
            _account = _s.Account;
        }

        public void Dispose()
        {
            _s.Dispose();
        }

        // Starts the game into the lobby and clicks the stage on MapPanel.
        private void Enter(int stage = 1)
        {
            // Start(true) runs up to the lobby, and the wait of 60 covers loading the scene and
            // laying out all 27 starting value coins.
            _s.Start(true);
            _s.Do("click " + Stages + stage);
            Assert.True(_s.Until(() => EngineHost.CurrentScene == "GameScene" && Coins("ParValue") == 27, 60));
        }

        // The coins on the table whose prefab name starts so, as the screen lists them.
        private int Coins(string prefab)
        {
            // Show lists the object tree one path per line. Counting the lines that start with a
            // prefab name counts coins by prefix, so "ParValue" takes every value and "Rainbow1("
            // takes Rainbow1 clones without Rainbow10 or Rainbow100.
            return _s.Host.Show("CoinManagerObject").Split('\n').Count(line => line.StartsWith("CoinManagerObject/" + prefab));
        }

        // The lever, then the reels until the prize's notice is up.
        private void Pull(int result)
        {
            // The tap at 5 0 is the lever. The draw has started once the server's Lucky count
            // rises by one, and the wait of 15 covers the reels' roll; the rest of the draw is
            // left for callers to check with DrawOver.
            _dice.Result = result;
            long draws = _s.Read(a => a.GetStat(Stat.Lucky));
            _s.Do("tap 5 0");
            Assert.True(_s.Until(() => _s.Read(a => a.GetStat(Stat.Lucky)) == draws + 1));
            Assert.True(_s.Until(() => LuckyDrawManager.GetInstance().GetLuckyDrawState() != LuckyDrawManager.LuckyDrawState.LuckyDrawRoll, 15));
        }

        // Owns the costume at level 1 and wears it.
        private void Wear(uint costume)
        {
            _account.GetItem(costume).Num = 1;
            _account.GetItem(costume).Lv = 1;
            _account.Dress = costume;
        }

        private bool DrawOver()
        {
            // A draw counts as over only when the client reports it finished and the server has no
            // rotation still pending.
            return LuckyDrawManager.GetInstance().CheckLuckyDrawStatus() && _s.Read(a => a.Rotating) == 0;
        }

        [Fact]
        public void EnteringAStageLaysOutItsTable()
        {
            Enter();

            Assert.Equal(1u, _s.Read(a => a.CurMap));
            Assert.Equal("You are at stage 1 now", Label(Led));
            Assert.Equal("1000", Label(Gold));
            Assert.False(Shown("Dynamic/Gun"));
            // With no costume worn the skill button stays hidden, and the ice platform only shows
            // during a freeze.
            Assert.False(Shown("UI Root/GamePanel/skillbg/SkillBtn"));
            Assert.False(Shown("Stationary/platformIce"));
            Assert.Equal(UIManager.Panel.PlayPanel, UIManager.GetInstance().CurPanel);
            // The timed gold is due (TimeGold 0), so its timer stays empty.
            Assert.Equal(0f, EngineHost.FindObject("UI Root/GamePanel/topBg/CoinPanel/SpriteCountBg/SpriteTimerColdDown").GetComponent<UISprite>().fillAmount);

            _s.Do("click UI Root/GamePanel/HeadPanel/SpriteHeadBg");
            Assert.True(_s.Until(() => Label(Panels + "ProfilePanel(Clone)/NameLabel") == "Tester"));
            // wait 1 lets the close finish before the current panel is checked.
            _s.Do("click " + Panels + "ProfilePanel(Clone)/CloseBtn", "wait 1");
            Assert.Equal(UIManager.Panel.PlayPanel, UIManager.GetInstance().CurPanel);
        }

        [Fact]
        public void ATapOnTheTableDropsACoin()
        {
            Enter();

            // A tap at 1.5 0 drops one coin of value 1: gold goes from 1000 to 999, the table from
            // 27 coins to 28, and the server records the coin at x 1.5.
            _s.Do("tap 1.5 0");

            Assert.True(_s.Until(() => Label(Gold) == "999" && Coins("ParValue1") == 28));
            Assert.Equal(999, _s.Read(a => a.Gold));
            Assert.Contains(_s.Read(a => a.GetMap(1).Coins), c => c.Type == 1 && c.Gold == 1 && c.X == 1.5f);
        }

        [Fact]
        public void CoinsOffTheTablePayGoldAndRainbowCoins()
        {
            Enter();

            // CoinOff reports one coin leaving the table. The server pays 1 at once while the
            // label still reads 1000 and catches up within 5, and the server's map keeps 26 of the
            // 27.
            _s.CoinOff();
            Assert.True(_s.Until(() => _s.Read(a => a.Gold) == 1001));
            Assert.Equal("1000", Label(Gold));
            Assert.True(_s.Until(() => Label(Gold) == "1001", 5));
            Assert.Equal(26, _s.Read(a => a.GetMap(1).Coins.Count));

            // Result 7 yields a Rainbow50 coin; taking it off pays 50 rainbow coins.
            Pull(7);
            Assert.True(_s.Until(() => Coins("Rainbow50") == 1, 5));
            _s.CoinOff("Rainbow50(Clone)");
            Assert.True(_s.Until(() => Label(Rainbow) == "50", 10));
            Assert.Equal(50, _s.Read(a => a.Coin));
        }

        [Fact]
        public void TheCoinMenuSwitchesToAnUnlockedValue()
        {
            // With value 2 unlocked, the switch's first item selects it, and a tap then costs 2:
            // 1000 becomes 998.
            _account.UnlockGold.Add(2);
            Enter();

            _s.Do("click UI Root/GamePanel/CoinSwitch/GoldTypeIcon", "wait 1", "click UI Root/GamePanel/CoinSwitch/switchBg3/switchItem1/GoldIcon", "wait 1");
            Assert.Contains("sprite parValue2", _s.Host.Show("UI Root/GamePanel/CoinSwitch/GoldTypeIcon"));

            _s.Do("tap 0 0");
            Assert.True(_s.Until(() => _s.Read(a => a.Gold) == 998 && Coins("ParValue2") == 1));
        }

        [Fact]
        public void AFullEnergyBarStartsADrawAndTheNextOne()
        {
            // From 19, one coin off fills the bar and starts a draw; after that, 20 more coins off
            // are needed for the second.
            _account.GetMap(1).RotateScore = 19;
            Enter();

            _s.CoinOff();
            Assert.True(_s.Until(() => _s.Read(a => a.GetStat(Stat.Lucky)) == 1));
            Assert.True(_s.Until(() => Label(Notice) == "You get 50 coins" && Coins("Rainbow50") == 1, 15));
            Assert.True(_s.Until(DrawOver, 5));

            for (int i = 0; i < 20; i++)
            {
                _s.CoinOff();
            }
            Assert.True(_s.Until(() => _s.Read(a => a.GetStat(Stat.Lucky)) == 2, 10));
        }

        [Fact]
        public void TheLeverTurnsTheReels()
        {
            Enter();

            // The lever costs 40, so 1000 becomes 960. The default Result 7 puts its 50-coin
            // notice on the screen and then on the LED.
            _s.Do("tap 5 0");
            Assert.True(_s.Until(() => LuckyDrawManager.GetInstance().GetLuckyDrawState() == LuckyDrawManager.LuckyDrawState.LuckyDrawRoll));
            Assert.True(_s.Until(() => Label(Notice) == "You get 50 coins" && Coins("Rainbow50") == 1, 15));
            Assert.Equal(960, _s.Read(a => a.Gold));
            Assert.True(_s.Until(() => Label(Led) == "You get 50 coins", 15));
            Assert.True(_s.Until(DrawOver, 5));

            // Result 1 yields a Rainbow100 coin.
            Pull(1);
            Assert.True(_s.Until(() => Coins("Rainbow100") == 1, 5));
        }

        [Fact]
        public void EachPrizeHasItsEffectAndEndsTheDraw()
        {
            Enter();
            GameObject pusher = EngineHost.FindObject("Dynamic/Pusher");

            // Pull only waits for the reels, so each prize is waited out with DrawOver before the
            // next. 20 pushes forward, 23 moves the wall and adds a buff, 7 and 1 give rainbow
            // coins of 50 and 100, 11 gives fifteen coins of 1 and a second buff, and 22 gives a
            // collection.
            Pull(20);
            Assert.Equal("Push Forward", Label(Notice));
            Assert.True(_s.Until(() => pusher.transform.localPosition.z > 2, 5));
            Assert.True(_s.Until(DrawOver, 15));

            Pull(23);
            Assert.True(_s.Until(() => EngineHost.FindObject("Dynamic/Wall").transform.localPosition.z > 5 && Label("UI Root/GamePanel/BuffPanel/BuffItem1") != null, 5));
            Assert.True(_s.Until(DrawOver, 5));

            Pull(7);
            Assert.True(_s.Until(() => Coins("Rainbow50") == 1 && DrawOver(), 5));

            Pull(11);
            Assert.True(_s.Until(() => Coins("Rainbow1(") == 15 && DrawOver(), 10));
            Assert.NotNull(Label("UI Root/GamePanel/BuffPanel/BuffItem2"));

            Pull(1);
            Assert.True(_s.Until(() => Coins("Rainbow100") == 1 && DrawOver(), 5));

            Pull(22);
            Assert.True(_s.Until(() => Shown("CollectionManagerObject/CarnationsCollection(Clone)") && DrawOver(), 5));
            // No engine error may be logged over the six prizes.
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TheSuperDrawStopsOnTheServersSegmentAndPays()
        {
            Enter();
            const string panel = "UIMangerObj/SuperDrawPanel(Clone)";

            // Result 16 opens the super draw over a pool of 10000.
            Pull(16);
            Assert.True(_s.Until(() => Shown(panel), 5));
            Assert.Equal("10000", Label(panel + "/PoolPrizeLabel"));

            _s.Do("click " + panel + "/SpinBtn");
            Assert.True(_s.Until(() => Coins("Rainbow300") == 1, 20));
            Assert.True(_s.Until(() => !Shown(panel), 1));
            // The rest angle is taken modulo 360 because the wheel turns past full circles; Slot 3
            // on 45-degree segments stops at its middle, 3 × 45 + 22.5 = 157.5, within 1.
            float angle = EngineHost.FindObject(panel + "/SpinGameObject").transform.localEulerAngles.z % 360;
            Assert.Equal(45 * 3 + 22.5f, angle, 1);
            Assert.Equal(UIManager.Panel.PlayPanel, UIManager.GetInstance().CurPanel);
            // The 300 paid comes out of the pool: 10000 − 300 = 9700.
            Assert.Equal(9700, _s.Server.Pool);
            // The jackpot label rolls down to the pool left, in steps.
            const string winnings = "UI Root3D/winningsPanel/winningsLabel";
            Assert.True(_s.Until(() => Label(winnings) != "10000", 5));
            // A value between 9701 and 9999 shows that the label passes through steps rather than
            // jumping.
            Assert.InRange(int.Parse(Label(winnings)), 9701, 9999);
            Assert.True(_s.Until(() => Label(winnings) == "9700", 5));
            Assert.True(_s.Until(() => Label(Led) == "Jackpot: Tester won 300 coins of the jackpot", 30));
            Assert.True(_s.Until(DrawOver, 5));
        }

        [Fact]
        public void TheCrowBoxTakesShotsAndGivesTheBasketBack()
        {
            Enter();
            const string box = "Dynamic/LuckyBox(Clone)";

            // Result 15 swaps the basket for the crow box and drops five Rainbow10 coins.
            Pull(15);
            Assert.True(_s.Until(() => Shown(box) && !Shown("Dynamic/basket"), 5));
            Assert.True(_s.Until(() => Coins("Rainbow10") == 5, 5));

            // Each shot taps to fire a bullet coin, finds that coin among the coins in use,
            // reports its collision with the crow by hand and steps a frame to handle it. A tap
            // that yields no bullet within 5 is skipped, and the cap of 30 ends the loop if the
            // box never goes.
            for (int shot = 0; shot < 30 && Shown(box); shot++)
            {
                _s.Do("tap 0 0");
                GameObject bullet = null;
                _s.Until(() => (bullet = CoinManager.GetInstance().GetUseCoinList().FirstOrDefault(go => go.GetComponent<Coin>().GetBullet())) != null, 5);
                if (bullet != null)
                {
                    EngineHost.CollisionEnter(EngineHost.FindObject(box + "/Crow"), bullet);
                    _s.Host.Step();
                }
            }

            Assert.False(Shown(box));
            Assert.True(Shown("Dynamic/basket"));
            // The server's map must then hold at least 10 coins of type 16.
            Assert.True(_s.Read(a => a.GetMap(1).Coins.Count(c => c.Type == 16)) >= 10);
            Assert.True(_s.Until(DrawOver, 5));
        }

        [Fact]
        public void ItemSkillsRunForTheirTimeAndEmptyOnesAreDisabled()
        {
            // As the counts below show, Freeze uses 4001, Accelerate 4002 and Shark 4003; 4002
            // starts at 2, so one is left after its use.
            _account.GetItem(4001).Num = 1;
            _account.GetItem(4002).Num = 2;
            _account.GetItem(4003).Num = 1;
            Enter();
            // The table collider's material is read once so its friction can be compared during
            // and after the freeze: 0.2 during it, 0.4 after.
            PhysicMaterial table = EngineHost.FindObject("collider/platformcollider/GameObject").GetComponent<BoxCollider>().material;

            _s.Do("click UI Root/GamePanel/SkillPanel/FreezeSkill");
            Assert.True(_s.Until(() => Label("UI Root/GamePanel/BuffPanel/BuffItem3") != null));
            Assert.Equal(0.2f, table.dynamicFriction, 3);
            Assert.True(Shown("Stationary/platformIce"));
            Assert.Equal("0", Label("UI Root/GamePanel/SkillPanel/FreezeSkill/UiLabelCount"));

            _s.Do("click UI Root/GamePanel/SkillPanel/AccelerateSkill");
            Assert.True(_s.Until(() => Label("UI Root/GamePanel/BuffPanel/BuffItem4") != null));
            _s.Do("click UI Root/GamePanel/SkillPanel/SharkSkill");
            Assert.True(_s.Until(() => _s.Read(a => a.Count(4003)) == 0 && Label("UI Root/GamePanel/SkillPanel/SharkSkill/UiLabelCount") == "0"));

            // wait 16 outlasts the freeze.
            _s.Do("wait 16");
            Assert.Null(Label("UI Root/GamePanel/BuffPanel/BuffItem3"));
            Assert.Equal(0.4f, table.dynamicFriction, 3);
            Assert.False(Shown("Stationary/platformIce"));

            // With no 4001 left, the freeze click does nothing: no buff appears and 4002 stays at
            // 1, so no other item was spent.
            _s.Do("click UI Root/GamePanel/SkillPanel/FreezeSkill", "wait 1");
            Assert.Null(Label("UI Root/GamePanel/BuffPanel/BuffItem3"));
            Assert.Equal(1u, _s.Read(a => a.Count(4002)));
        }

        [Fact]
        public void TheMaidsSkillSpendsEnergyOnADraw()
        {
            // Energy 12 is above the 10 the skill costs and shows in white; the draw it starts
            // leaves 2, shown in red.
            Wear(2002);
            _account.Energy = 12;
            Enter();
            Assert.Equal("[ffffff]12[ffffff]/10", Label("UI Root/GamePanel/skillbg/diamondsBg/Label"));

            _s.Do("click UI Root/GamePanel/skillbg/SkillBtn");
            Assert.True(_s.Until(() => _s.Read(a => a.GetStat(Stat.Lucky)) == 1));
            Assert.Equal(2u, _s.Read(a => a.Energy));
            Assert.True(_s.Until(() => Label(Notice) == "You get 50 coins", 15));
            Assert.True(_s.Until(() => Label("UI Root/GamePanel/skillbg/diamondsBg/Label") == "[ff0000]2[ffffff]/10", 5));
        }

        [Fact]
        public void TheCostumeMenuDressesAnOwnedCostume()
        {
            // The menu's first item offers the Rabbit, owned at level 1. Choosing it changes the
            // worn costume on the server, the avatar and the skill button's sprite.
            Wear(2002);
            _account.GetItem(2001).Num = 1;
            _account.GetItem(2001).Lv = 1;
            Enter();
            Assert.True(Shown("Avatar/AvatarList/Maid"));

            _s.Do("click UI Root/GamePanel/skillbg/DiamonsBtn", "wait 1");
            Assert.Contains("sprite RabbitIcon", _s.Host.Show("UI Root/GamePanel/skillbg/switchBg/switchItem1/clothesIcon"));
            _s.Do("click UI Root/GamePanel/skillbg/switchBg/switchItem1/clothesIcon");

            Assert.True(_s.Until(() => _s.Read(a => a.Dress) == 2001 && Shown("Avatar/AvatarList/Rabbit")));
            Assert.False(Shown("Avatar/AvatarList/Maid"));
            Assert.Contains("sprite 2001", _s.Host.Show("UI Root/GamePanel/skillbg/SkillBtn"));
        }

        [Fact]
        public void BalloonsAndThePetPayGold()
        {
            // The avatar shows the pet beside the worn costume.
            Wear(2001);
            _account.CurPet = 9001;
            _account.GetItem(9001).Num = 1;
            _account.Pets.Add(9001, new Pet { PetId = 9001, Lv = 1 });
            Enter();
            Assert.False(Shown("Dynamic/balloon/balloon1/balloon"));

            // A balloon appears within 30, and the tap at -5 1 pops it and pays 12: 1000 becomes
            // 1012.
            Assert.True(_s.Until(() => Shown("Dynamic/balloon/balloon1/balloon"), 30));
            _s.Do("tap -5 1", "wait 0.5");
            Assert.False(Shown("Dynamic/balloon/balloon1/balloon"));
            Assert.True(_s.Until(() => _s.Read(a => a.BallNum) == 1, 10));
            Assert.Equal(1012, _s.Read(a => a.Gold));
            Assert.True(_s.Until(() => Label(Gold) == "1012", 5));

            // The tap at -8 0 pays more gold by an amount the test does not fix, so the label is
            // matched to whatever the server holds.
            _s.Do("tap -8 0");
            Assert.True(_s.Until(() => _s.Read(a => a.Gold) > 1012, 10));
            Assert.True(_s.Until(() => Label(Gold) == _s.Read(a => a.Gold).ToString(), 5));
        }

        [Fact]
        public void APetGivenAtTheTableShowsAndAnotherReplacesIt()
        {
            Wear(2001);
            Enter();
            Assert.False(Shown("Avatar/SummonList/Panda"));

            foreach (uint pet in new uint[] { 9001, 9002 })
            {
                // Each pet arrives as a Pet message, then as a PlayerInfo holding only CurPet.
                // That message is written by hand as a protobuf varint key, the field number
                // shifted left by 3 with wire type 0, followed by the pet id.
                _s.Push(MsgId.ID_Pet, Pet.SerializeToBytes(new Pet { PetId = pet, Lv = 1 }));
                MemoryStream info = new MemoryStream();
                ProtocolParser.WriteUInt32(info, Msg.PlayerInfo.CurPetFieldID << 3);
                ProtocolParser.WriteUInt32(info, pet);
                _s.Push(MsgId.ID_PlayerInfo, info.ToArray());
                _s.Wait(1);
            }
            // 9002, the later pet, shows as the Cattle and replaces the Panda of 9001.
            Assert.True(Shown("Avatar/SummonList/Cattle"));
            Assert.False(Shown("Avatar/SummonList/Panda"));
        }

        [Fact]
        public void ALevelUpShowsItsRewardsUntilConfirmed()
        {
            // Exp 99 and one tap reach level 2, whose reward is 200: 1000 − 1 + 200 = 1199 gold.
            _account.Exp = 99;
            Enter();
            const string panel = "UIMangerObj/LevelUpSettlement(Clone)/LevelUp/levelUpBg";

            _s.Do("tap 0 0");

            Assert.True(_s.Until(() => Shown(panel)));
            Assert.Equal("2", Label(panel + "/Sprite/level"));
            Assert.Equal("200", Label(panel + "/reward1/total"));
            Assert.Equal("200", Label(panel + "/settlement/totalGoldLabel"));
            Assert.Equal(1199, _s.Read(a => a.Gold));
            _s.Do("click " + panel + "/confirmBtn");
            Assert.False(Shown(panel));
            Assert.Equal(UIManager.Panel.PlayPanel, UIManager.GetInstance().CurPanel);
            Assert.Equal("2", Label("UI Root/GamePanel/topBg/ExpProgress/levelLabel"));
        }

        [Fact]
        public void PoweredPlatformsAndTheLed()
        {
            // With rate 3 unlocked, slot 1 shows X3 on entry and its platform is swapped for the
            // powered one; slot 2 gets no label.
            _account.UnlockRate.Add(3);
            Enter();

            Assert.True(_s.Until(() => Label("UI Root3D/PowerPanel/powerLabel1") == "X3", 5));
            Assert.True(Shown("Stationary/power/postaimian1/taimianxx"));
            Assert.False(Shown("Stationary/platformNormal/taimian1"));
            Assert.Null(Label("UI Root3D/PowerPanel/powerLabel2"));

            // Back to 1 and up again twice in a row: the second refresh comes within the effect's
            // 0.4 s, and the platform still ends powered.
            foreach (uint power in new uint[] { 1, 3, 3 })
            {
                // The pushes set power 1, then 3 twice. After one frame the label is cleared, and
                // X3 returns within 2.
                Map map = new Map { MapId = 1, Lock = 1, Slots = new List<Slot> { new Slot { Id = 1, Power = power } } };
                _s.Push(MsgId.ID_Map, Map.SerializeToBytes(map));
            }
            _s.Host.Step();
            Assert.Null(Label("UI Root3D/PowerPanel/powerLabel1"));
            Assert.True(_s.Until(() => Label("UI Root3D/PowerPanel/powerLabel1") == "X3", 2));
            Assert.True(Shown("Stationary/power/postaimian1/taimianxx"));

            // The coin put at -1.8 0 is made to leave through the Bound trigger by hand, and the
            // server pays 3 for it: 1000 − 1 + 3 = 1002.
            _s.Do("tap -1.8 0");
            Assert.True(_s.Until(() => Coins("ParValue1") == 28));
            Coin put = CoinManager.GetInstance().GetUseCoinList().Select(go => go.GetComponent<Coin>()).Last();
            EngineHost.TriggerExit(EngineHost.FindObject(Bound), put.gameObject);
            Assert.True(_s.Until(() => _s.Read(a => a.Gold) == 1002));

            // The drop also raised the jackpot from 10000 to 10001, which the LED announces.
            Assert.True(_s.Until(() => Label(Led) == "Jackpot: 10001", 30));
        }

        [Fact]
        public void BackOrEscapeAsksBeforeTheLobby()
        {
            Enter();
            const string notice = "UIMangerObj/NoticePanel(Clone)/panelbg";

            // button2 declines and keeps play. Escape asks the same question, and button1 accepts,
            // leaving the stage so that the server's CurMap is 0.
            _s.Do("click UI Root/GamePanel/BackBtn");
            Assert.Equal("Back to lobby?", Label(notice + "/contentBg/noticeLabel"));
            _s.Do("click " + notice + "/button2");
            Assert.False(Shown(notice));
            Assert.Equal(UIManager.Panel.PlayPanel, UIManager.GetInstance().CurPanel);

            _s.Do("key Escape");
            Assert.Equal("Back to lobby?", Label(notice + "/contentBg/noticeLabel"));
            _s.Do("click " + notice + "/button1");
            Assert.True(_s.Until(() => EngineHost.CurrentScene == "RoomScene" && _s.Read(a => a.CurMap) == 0));
        }

        [Fact]
        public void TenSecondsWithoutADropRemindTheAvatar()
        {
            Wear(2002);
            Enter();
            Animator maid = EngineHost.FindObject("Avatar/AvatarList/Maid").GetComponent<Animator>();

            // With no coin dropped, the Maid plays PlaceGold within 25.
            Assert.True(_s.Until(() => maid.GetCurrentAnimatorStateInfo(0).IsName("PlaceGold"), 25));

            // A tap on the head, as the tap command gives it, with the frame that plays it read.
            EngineHost.SetMousePosition(-10, 1);
            EngineHost.MouseDown(0);
            _s.Host.Step();
            EngineHost.MouseUp(0);
            Assert.True(maid.GetCurrentAnimatorStateInfo(0).IsName("TouchingHead"));
        }

        [Fact]
        public void TheJackpotTipSetsTheJackpot()
        {
            Enter();

            // One tap adds 1 to the jackpot of 10000; the label follows within 1 and the LED
            // within 30.
            _s.Do("tap 0 0");

            Assert.True(_s.Until(() => PlayerManager.GetInstance().GetPlayUser().PrizePool == 10001));
            Assert.True(_s.Until(() => Label("UI Root3D/winningsPanel/winningsLabel") == "10001", 1));
            Assert.True(_s.Until(() => Label(Led) == "Jackpot: 10001", 30));
        }

        [Fact]
        public void RefusalsShowTheirTips()
        {
            // Gold 0, no energy set and the Rabbit not owned make each action refuse: the drop,
            // the lever, the skill, value 2 and the costume menu. The server counts no draw, drop
            // or skill, and the Maid stays worn.
            _account.Gold = 0;
            Wear(2002);
            Enter();

            _s.Do("tap 0 0");
            Assert.Contains("Your coins are insufficient", _s.Tips());
            _s.Do("tap 5 0");
            Assert.Contains("Coin not enough", _s.Tips());
            _s.Do("click UI Root/GamePanel/skillbg/SkillBtn");
            Assert.Contains("DIAMONDS ARE NOT ENOUGH", _s.Tips());
            _s.Do("click UI Root/GamePanel/CoinSwitch/GoldTypeIcon", "wait 1", "click UI Root/GamePanel/CoinSwitch/switchBg3/switchItem1/GoldIcon");
            Assert.Contains("It's locked", _s.Tips());
            _s.Do("wait 2", "click UI Root/GamePanel/skillbg/DiamonsBtn", "wait 1", "click UI Root/GamePanel/skillbg/switchBg/switchItem1/clothesIcon");
            Assert.Contains("It's locked", _s.Tips());
            _s.Do("wait 1");
            Assert.Equal(0L, _s.Read(a => a.GetStat(Stat.Lucky) + a.GetStat(Stat.Drop) + a.GetStat(Stat.Skill)));
            Assert.Equal(2002u, _s.Read(a => a.Dress));

            _s.Do("key Escape", "click UIMangerObj/NoticePanel(Clone)/panelbg/button1");
            Assert.True(_s.Until(InLobby));
            // Back in the lobby, stage 2 is refused at the account's level and the scene stays
            // RoomScene.
            _s.Do("wait 1", "click " + Stages + "2");
            Assert.Contains("Your level is too low \n to unlock this stage", _s.Tips());
            Assert.Equal("RoomScene", EngineHost.CurrentScene);
        }
    }
}
