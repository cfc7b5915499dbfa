/*
 * Plays the instance stages through a Session: entering a stage from the lobby map, pulling the
 * lever, and then checking labels, the scene, objects in the scene and the server's copy of the
 * account. Enter and Pull wrap the host commands the tests repeat, and Collectibles counts the
 * Collection components under the collection manager object. Each Session gets an account setup
 * and, where an outcome must repeat, a server setup that fixes the clock or seeds the random
 * source. The expected gold, reel faces and item slots below are then traced from those fixed
 * inputs.
 */
using System.Linq;
using Assets.Script.Common;
using Assets.Script.Instance;
using Assets.Script.Manager;
using Msg;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InstanceTests
    {
        private const string Preview = "UI Root/MapPanel/InstancePreviewPanel";
        private const string Settlement = "UI Root/InstanceSettlement";
        private const string Top = "UI Root/InstancePanel";

        /// <summary>
        /// Clicks the stage's map button, then the preview's play button, and waits until the
        /// instance scene is loaded and its tries label has been filled.
        /// </summary>
        private static void Enter(Session s, int stage)
        {
            s.Do("click " + Session.Stages + stage, "click " + Preview + "/PlayBtn");
            Assert.True(s.Until(() => EngineHost.CurrentScene == "InstanceScene" && !string.IsNullOrEmpty(Session.Label(Top + "/CurTimesLabel"))));
        }

        private static int Collectibles()
        {
            // Counts every Collection component below the manager object, so it is zero once the
            // table is cleared.
            return EngineHost.FindObject("CollectionManagerObject").GetComponentsInChildren<Assets.Script.BaseClass.Collection>().Length;
        }

        // The lever is the LuckyDrawBar collider in front of the main camera.
        private static void Pull(Session s)
        {
            s.Do("tap 0 0");
        }

        [Fact]
        public void AStageShownAtThePlayersLevelOpensItsPreview()
        {
            // The fixed clock makes the refresh countdown predictable; level 10 shows stages 101
            // and 102 but not 103.
            using (Session s = new Session("instance-preview", a => a.Lv = 10, server => server.Clock = () => 1700000000))
            {
                Assert.True(Session.Shown(Session.Stages + "101"));
                Assert.Equal("2/2", Session.Label(Session.Stages + "102/Sprite/Label"));
                Assert.False(Session.Shown(Session.Stages + "103"));

                // Clicking a stage that is not shown opens nothing.
                s.Do("click " + Session.Stages + "103");
                Assert.False(Session.Shown(Preview));

                s.Do("click " + Session.Stages + "102");
                Assert.True(Session.Shown(Preview));
                Assert.Equal("Merchant ship", Session.Label(Preview + "/TitleLabel"));
                Assert.Equal("2/2", Session.Label(Preview + "/TimesLabel"));
                // Seconds until stage 102's tries refresh, taken from the server's FreshTime minus
                // the client's server time.
                int remain = (int)s.Read(a => a.Instances[102].FreshTime) - TimeManager.GetInstance().GetServerTime();
                Assert.InRange(remain, 6300, 6400);
                // 6360 s is 1 h 46 min, so the seconds field is what is left over; for example,
                // remain 6365 expects "01:46:05".
                Assert.Equal(string.Format("01:46:{0:D2}", remain - 6360), Session.Label(Preview + "/TimeLabel"));

                // The wait lets the preview finish closing before its shown state is read.
                s.Do("click " + Preview + "/CloseBtn", "wait 1");
                Assert.False(Session.Shown(Preview));
            }
        }

        [Fact]
        public void ACarouselPullPaysItsGoldAfterTheSettlementAndLeavingTellsTheServer()
        {
            // Seed 35 makes the server's first draw 110.
            using (Session s = new Session("instance-carousel", a => { a.Lv = 5; a.Coin = 300; }, server => server.Random = new System.Random(35)))
            {
                Enter(s, 101);
                Assert.Equal(101u, s.Read(a => a.CurMap));
                Assert.Equal("1/1", Session.Label(Top + "/CurTimesLabel"));
                // With level 5 this stage costs 250 rainbow coins, against the 300 the account
                // holds.
                Assert.Equal("250", Session.Label("Dynamic/CostMoney"));

                Pull(s);
                Assert.True(s.Until(() => Session.Shown(Settlement), 60));
                // The server pays at once, from 1000 to 1110, while the panel's coin label keeps
                // showing 1000 until the settlement is confirmed.
                Assert.Equal(1110, s.Read(a => a.Gold));
                Assert.Equal("110", Session.Label(Settlement + "/GoldCount"));
                Assert.True(Session.Shown(Settlement + "/CarouselPanel"));
                // One Coin object is spawned for each gold won, 110 in all.
                Assert.Equal(110, EngineHost.FindObject("CoinManagerObject").GetComponentsInChildren<Assets.Script.BaseClass.Coin>().Length);
                Assert.True(InstancePusher.Instance.PushAllState);
                // The reels stop on the digits 1, 1, 0.
                float[] faces = { 3, 3, 12 };
                string[] reels = { "RollerA", "RollerB", "RollerC" };
                // Each reel's texture offset is traced from its face: face 3 gives distance
                // (3-1)*0.125 = 0.25, which is not over 0.75, so x is 0.5 and y is -0.8125+0.25 =
                // -0.5625; face 12 gives distance 1.375, so x is 0 and y is -0.8125+1.375%0.75 =
                // -0.1875. Both are compared to two decimal places.
                for (int i = 0; i < 3; i++)
                {
                    Vector2 offset = EngineHost.FindObject("Dynamic/Roller/" + reels[i]).GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
                    float distance = (faces[i] - 1) * 0.125f;
                    Assert.Equal(distance > 0.75f ? 0 : 0.5f, offset.x, 2);
                    Assert.Equal(-0.8125f + distance % 0.75f, offset.y, 2);
                }
                // 300 rainbow coins less the cost of 250 leave 50.
                Assert.Equal("50", Session.Label(Top + "/RainbowLabel"));
                Assert.Equal("0/1", Session.Label(Top + "/CurTimesLabel"));
                Assert.Equal("1000", Session.Label(Top + "/CoinLabel"));

                s.Do("click " + Settlement + "/ConfirmBtn", "wait 1");
                Assert.False(Session.Shown(Settlement));
                Assert.Equal("1110", Session.Label(Top + "/CoinLabel"));

                s.Do("click " + Top + "/BackBtn");
                // Back in the lobby, the stage shows its used try, and the server's CurMap
                // returning to 0 shows that the client told it the player left.
                Assert.True(s.Until(() => EngineHost.CurrentScene == "RoomScene" && Session.Label(Session.Stages + "101/Sprite/Label") == "0/1"));
                Assert.True(s.Until(() => s.Read(a => a.CurMap) == 0, 5));
            }
        }

        [Fact]
        public void ShipAndCircusPullsPayCostumeAndPetMaterials()
        {
            // 1500 rainbow coins cover both pulls exactly: stage 102 costs 500, and the label is 0
            // after stage 103.
            using (Session s = new Session("instance-materials", a => { a.Lv = 15; a.Coin = 1500; }, server => server.Random = new System.Random(3)))
            {
                Enter(s, 102);
                Pull(s);
                // The materials come onto the table one by one, and go when the settlement shows.
                Item won = null;
                // Waits for the first item the server grants and for the table to hold as many
                // collectibles as that item's count.
                Assert.True(s.Until(() => (won = s.Read(a => a.Items.Values.FirstOrDefault())) != null && Collectibles() == won.Num, 60));
                Assert.True(s.Until(() => Session.Shown(Settlement), 60));
                Assert.Equal(0, Collectibles());
                Assert.InRange(won.Id, 6011u, 6064u);
                // The last digit of the item id picks the settlement slot; for example, id 6023
                // expects its label under item3.
                int slot = (int)(won.Id % 10);
                Assert.Equal("+" + won.Num, Session.Label(Settlement + "/MerchantShipPanel/item" + slot + "/Label"));
                Assert.Equal(ItemManager.GetInstance().GetItemEntry((int)won.Id).AtlasName, Session.Sprite(Settlement + "/MerchantShipPanel/item" + slot + "/Sprite"));
                Assert.Equal((int)won.Num, ItemManager.GetInstance().GetItemObject((int)won.Id).ItemCount);
                s.Do("click " + Settlement + "/ConfirmBtn", "click " + Top + "/BackBtn");
                Assert.True(s.Until(Session.InLobby));

                Enter(s, 103);
                Pull(s);
                Assert.True(s.Until(() => Session.Shown(Settlement + "/CircusPanel"), 60));
                // The pet is taken as the item with the highest key, since pet ids from 9011 lie
                // above the material ids.
                Item pet = s.Read(a => a.Items[a.Items.Keys.Max()]);
                Assert.InRange(pet.Id, 9011u, 9024u);
                Assert.Equal("+" + pet.Num, Session.Label(Settlement + "/CircusPanel/item" + pet.Id % 10 + "/Label"));
                Assert.Equal("0", Session.Label(Top + "/RainbowLabel"));
            }
        }

        [Fact]
        public void WithNoTriesLeftOrTooFewRainbowCoinsTheLeverIsRefused()
        {
            // No tries left on stage 101, and 499 coins, one short of stage 102's 500.
            using (Session s = new Session("instance-refused", a =>
            {
                a.Lv = 10;
                a.Coin = 499;
                // FreshTime at uint.MaxValue keeps the refresh from coming round during the test.
                a.Instances[101] = new Duplicate { Id = 101, Times = 0, FreshTime = uint.MaxValue };
            }))
            {
                Enter(s, 101);
                // With no tries the cost reads 0 and the roller effect stays hidden.
                Assert.Equal("0", Session.Label("Dynamic/CostMoney"));
                Assert.False(Session.Shown("Dynamic/RollerPs"));
                Pull(s);
                Assert.Equal("Times is over", Session.Label(Session.Hud + "/HudText"));
                s.Do("wait 1", "click " + Top + "/BackBtn");
                Assert.True(s.Until(Session.InLobby));

                Enter(s, 102);
                Assert.Equal("500", Session.Label("Dynamic/CostMoney"));
                Pull(s);
                Assert.Equal("Rainbow chip not enough", Session.Label(Session.Hud + "/HudText"));
                s.Do("wait 1");
                // A refused pull spends neither a try nor any coins.
                Assert.Equal(2u, s.Read(a => a.Instances[102].Times));
                Assert.Equal(499, s.Read(a => a.Coin));
            }
        }
    }
}
