/*
 * Drives the lobby through a Session to check the shop: which recharge packs the grid shows or
 * hides by VIP level and VipGift bits, how the VIP tab's arrows move the centred tier, and that
 * buying a pack or the limited sale creates one server order and reaches the pay bridge while gold
 * stays unchanged. Each test sets up the account in the Session constructor's lambda, clicks by
 * hierarchy path and reads labels and visibility back through Session's static helpers. The class
 * listens to the engine's log for its whole lifetime, so the purchase tests can wait for the
 * bridge's log line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The shop, VIP tiers and purchases (issue 10) from the lobby: a purchase is billed by the
    // server stand-in and handed to the Android bridge, which has no device, so it stays unpaid.
    public class ShopTests : IDisposable
    {
        private const string F = Session.Function;
        private const string Shop = Session.Panels + "ShopPanel(Clone)/";
        /// <summary>
        /// Path segments such as shopcotent and CloaseBtn are spelled as they are because they must
        /// match the object names exactly.
        /// </summary>
        private const string Packs = Shop + "shopcotent/rechargePanel/Scroll View/Grid/";
        private const string Vip = Shop + "shopcotent/vipPanel/";

        /// <summary>
        /// The exact message logged when the pay call finds no device, so seeing it in _logs means
        /// the purchase reached the bridge.
        /// </summary>
        private const string Pay = "Android com.unity3d.player.UnityPlayer.currentActivity.pay: no device";
        /// <summary>
        /// Holds every log message received since this instance was built and is filled only by
        /// Log.
        /// </summary>
        private readonly List<string> _logs = new List<string>();

        public ShopTests()
        {
            // xUnit builds a new instance for each test, so each test starts with an empty _logs.
            Application.logMessageReceived += Log;
        }

        public void Dispose()
        {
            // Unsubscribing keeps the static event from holding on to a finished test and stops
            // later messages from landing in its list.
            Application.logMessageReceived -= Log;
        }

        private void Log(string text, string stackTrace, LogType type)
        {
            _logs.Add(text);
        }

        [Fact]
        public void ShopListsThePacksWithTheirPricesAndHidesTheVipPacks()
        {
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                // Clicking the coin counter opens the same shop as ShopBtn.
                lobby.Click(Session.Coins);
                // ShopConf.csv's packs 0 to 6.
                Assert.Equal("0.99$", Session.Label(Packs + "0/buyBtn/priceLabel"));
                Assert.Equal("100", Session.Label(Packs + "0/rechargeCount"));
                // Pack 0 has no discount, so its badge stays hidden.
                Assert.False(Session.Shown(Packs + "0/discount"));
                Assert.Equal("9.99$", Session.Label(Packs + "3/buyBtn/priceLabel"));
                Assert.Equal("1300", Session.Label(Packs + "3/rechargeCount"));
                Assert.Equal("12", Session.Label(Packs + "3/rainbowCount"));
                Assert.Equal("30%off", Session.Label(Packs + "3/discount/Label"));
                Assert.Equal("99.99$", Session.Label(Packs + "6/buyBtn/priceLabel"));
                // Packs 7 to 12 are the VIP packs, and all of them stay hidden for a default
                // account.
                for (int pack = 7; pack <= 12; pack++)
                {
                    Assert.False(Session.Shown(Packs + pack));
                }

                lobby.Click(Shop + "CloaseBtn");
                // Waits a second so the closing panel has time to go before it is checked.
                lobby.Wait(1);
                Assert.False(Session.Shown(Shop));
            }
        }

        // Pack 7 + k is for VIP 1 + k: shown from that level on while VipGift's bit k is clear.
        [Fact]
        public void VipPacksShowUpToThePlayersLevelUnlessTheirGiftBitIsSet()
        {
            using (Session lobby = new Session("lobby", a =>
            {
                a.VipLv = 2;
                a.VipGift = 1;
            }, speed: 4))
            {
                lobby.Click(F + "bottombg/ShopBtn");
                // VIP 1 is reached but VipGift bit 0 is set, so pack 7 hides.
                Assert.False(Session.Shown(Packs + "7"));
                Assert.Equal("4.99$", Session.Label(Packs + "8/buyBtn/priceLabel"));
                // Pack 9 needs VIP 3, which is above level 2.
                Assert.False(Session.Shown(Packs + "9"));
                Assert.True(Session.Shown(Packs + "0"));
            }
        }

        [Fact]
        public void BuyingAPackIsBilledAndStaysUnpaid()
        {
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                lobby.Click(F + "bottombg/ShopBtn");
                lobby.Click(Packs + "3/buyBtn");
                // Polls the log for up to 5 seconds until the pay call shows up.
                Assert.True(lobby.Until(() => _logs.Contains(Pay), 5));
                Assert.Contains("iabId:coins_3", _logs);
                Assert.Single(lobby.Account.Orders);
                // The order's Buyid is the pack's index in the grid, here 3.
                Assert.Equal(3u, lobby.Account.Orders[0].Buyid);

                // With no payment ever arriving, gold, coin and the coin label all keep their
                // starting values.
                lobby.Wait(2);
                Assert.Equal(1000, lobby.Account.Gold);
                Assert.Equal(0, lobby.Account.Coin);
                Assert.Equal("1000", Session.Label(Session.Coins));
            }
        }

        [Fact]
        public void VipTabWalksTheTiersFromThePlayersOwn()
        {
            using (Session lobby = new Session("lobby", a =>
            {
                a.VipLv = 3;
                a.VipExp = 30;
            }, speed: 4))
            {
                lobby.Click(F + "bottombg/ShopBtn");
                // UICenterOnChild reports which tier child is centred, and its name is the tier
                // number.
                UICenterOnChild center = EngineHost.FindObject(Vip + "Scroll View/Grid").GetComponent<UICenterOnChild>();
                // nextBtn already works before the VIP tab is chosen and centres tier 2 here.
                lobby.Click(Vip + "nextBtn");
                Assert.Equal("2", center.centeredObject.name);
                // Choosing the tab recentres the grid on the player's own tier, 3.
                lobby.Click(Shop + "VipToggle");
                lobby.Wait(0.5f);
                Assert.Contains("Grid centred 3", lobby.Show(Vip + "Scroll View/Grid"));
                // VIPConf.csv: VIP 4 needs 100, 30 paid.
                Assert.Equal("3", Session.Label(Shop + "shopcotent/sliderpanel/vip/vipLabel"));
                Assert.Equal("4", Session.Label(Shop + "shopcotent/sliderpanel/vipIcon/vipLevel"));
                // 100 needed minus 30 paid leaves 70.00$.
                Assert.Equal("to purchase [ffff00ff]70.00$ [ffffffff]you can become", Session.Label(Shop + "shopcotent/sliderpanel/NoticeLabel"));
                Assert.Contains("vipSlider slider 0.50", lobby.Show(Shop + "shopcotent/sliderpanel/vipSlider"));

                string walked = "";
                // Four next clicks from tier 3 give 4, 5 and 6, then wrap to 1.
                for (int i = 0; i < 4; i++)
                {
                    lobby.Click(Vip + "nextBtn");
                    walked += center.centeredObject.name;
                }
                Assert.Equal("4561", walked);
                // lastBtn wraps backward from 1 to 6, then moves on to 5.
                lobby.Click(Vip + "lastBtn");
                Assert.Equal("6", center.centeredObject.name);
                lobby.Click(Vip + "lastBtn");
                Assert.Equal("5", center.centeredObject.name);
            }
        }

        [Fact]
        public void LimitedSaleIsBilledAndStaysUnpaid()
        {
            const string sale = F + "LimitSalePanel";
            using (Session lobby = new Session("lobby", a => { }, speed: 4))
            {
                // Opens the sale panel from the top bar and waits for it to show.
                lobby.Click(F + "topBg/LimitSale/LimitSaleBtn");
                lobby.Wait(1);
                Assert.True(Session.Shown(sale + "/BuyBtn"));
                lobby.Click(sale + "/BuyBtn");
                Assert.True(lobby.Until(() => _logs.Contains(Pay), 5));
                Assert.Contains("iabId:limit_pack", _logs);
                // The sale is ordered with Buyid 13, the one after grid packs 0 to 12.
                Assert.Equal(13u, lobby.Account.Orders[0].Buyid);
                lobby.Wait(1);
                // The panel closes after buying even though nothing is paid.
                Assert.False(Session.Shown(sale));
                Assert.Equal(1000, lobby.Account.Gold);
            }
        }

        [Fact]
        public void LimitedSaleButtonHidesOnceItsGiftBitIsSet()
        {
            // Bit 15 of VipGift is the limited sale's bit; CoinPanel still showing proves the top
            // bar itself is visible.
            using (Session lobby = new Session("lobby", a => a.VipGift = 1u << 15, speed: 4))
            {
                Assert.False(Session.Shown(F + "topBg/LimitSale"));
                Assert.True(Session.Shown(F + "topBg/CoinPanel"));
            }
        }
    }
}
