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
        private const string F = Lobby.Function;
        private const string Shop = Lobby.Panels + "ShopPanel(Clone)/";
        private const string Packs = Shop + "shopcotent/rechargePanel/Scroll View/Grid/";
        private const string Vip = Shop + "shopcotent/vipPanel/";

        private const string Pay = "Android com.unity3d.player.UnityPlayer.currentActivity.pay: no device";
        private readonly List<string> _logs = new List<string>();

        public ShopTests()
        {
            Application.logMessageReceived += Log;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
        }

        private void Log(string text, string stackTrace, LogType type)
        {
            _logs.Add(text);
        }

        [Fact]
        public void ShopListsThePacksWithTheirPricesAndHidesTheVipPacks()
        {
            using (Lobby lobby = new Lobby(a => { }))
            {
                lobby.Click(F + "topBg/CoinPanel/LabelCount");
                // ShopConf.csv's packs 0 to 6.
                Assert.Equal("0.99$", Lobby.Label(Packs + "0/buyBtn/priceLabel"));
                Assert.Equal("100", Lobby.Label(Packs + "0/rechargeCount"));
                Assert.False(lobby.Shown(Packs + "0/discount"));
                Assert.Equal("9.99$", Lobby.Label(Packs + "3/buyBtn/priceLabel"));
                Assert.Equal("1300", Lobby.Label(Packs + "3/rechargeCount"));
                Assert.Equal("12", Lobby.Label(Packs + "3/rainbowCount"));
                Assert.Equal("30%off", Lobby.Label(Packs + "3/discount/Label"));
                Assert.Equal("99.99$", Lobby.Label(Packs + "6/buyBtn/priceLabel"));
                for (int pack = 7; pack <= 12; pack++)
                {
                    Assert.False(lobby.Shown(Packs + pack));
                }

                lobby.Click(Shop + "CloaseBtn");
                lobby.Wait(1);
                Assert.False(lobby.Shown(Shop));
            }
        }

        // Pack 7 + k is for VIP 1 + k: shown from that level on while VipGift's bit k is clear.
        [Fact]
        public void VipPacksShowUpToThePlayersLevelUnlessTheirGiftBitIsSet()
        {
            using (Lobby lobby = new Lobby(a =>
            {
                a.VipLv = 2;
                a.VipGift = 1;
            }))
            {
                lobby.Click(F + "bottombg/ShopBtn");
                Assert.False(lobby.Shown(Packs + "7"));
                Assert.Equal("4.99$", Lobby.Label(Packs + "8/buyBtn/priceLabel"));
                Assert.False(lobby.Shown(Packs + "9"));
                Assert.True(lobby.Shown(Packs + "0"));
            }
        }

        [Fact]
        public void BuyingAPackIsBilledAndStaysUnpaid()
        {
            using (Lobby lobby = new Lobby(a => { }))
            {
                lobby.Click(F + "bottombg/ShopBtn");
                lobby.Click(Packs + "3/buyBtn");
                Assert.True(lobby.Host.WaitFor(() => _logs.Contains(Pay), 5));
                Assert.Contains("iabId:coins_3", _logs);
                Assert.Single(lobby.Account.Orders);
                Assert.Equal(3u, lobby.Account.Orders[0].Buyid);

                lobby.Wait(2);
                Assert.Equal(1000, lobby.Account.Gold);
                Assert.Equal(0, lobby.Account.Coin);
                Assert.Equal("1000", Lobby.Label(Lobby.Coins));
            }
        }

        [Fact]
        public void VipTabWalksTheTiersFromThePlayersOwn()
        {
            using (Lobby lobby = new Lobby(a =>
            {
                a.VipLv = 3;
                a.VipExp = 30;
            }))
            {
                lobby.Click(F + "bottombg/ShopBtn");
                lobby.Click(Shop + "VipToggle");
                lobby.Wait(0.5f);
                UICenterOnChild center = EngineHost.FindObject(Vip + "Scroll View/Grid").GetComponent<UICenterOnChild>();
                Assert.Equal("3", center.centeredObject.name);
                // VIPConf.csv: VIP 4 needs 100, 30 paid.
                Assert.Equal("3", Lobby.Label(Shop + "shopcotent/sliderpanel/vip/vipLabel"));
                Assert.Equal("4", Lobby.Label(Shop + "shopcotent/sliderpanel/vipIcon/vipLevel"));
                Assert.Equal("to purchase [ffff00ff]70.00$ [ffffffff]you can become", Lobby.Label(Shop + "shopcotent/sliderpanel/NoticeLabel"));
                Assert.Contains("vipSlider slider 0.50", lobby.Show(Shop + "shopcotent/sliderpanel/vipSlider"));

                string walked = "";
                for (int i = 0; i < 4; i++)
                {
                    lobby.Click(Vip + "nextBtn");
                    walked += center.centeredObject.name;
                }
                Assert.Equal("4561", walked);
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
            using (Lobby lobby = new Lobby(a => { }))
            {
                lobby.Click(F + "topBg/LimitSale/LimitSaleBtn");
                lobby.Wait(1);
                Assert.True(lobby.Shown(sale + "/BuyBtn"));
                lobby.Click(sale + "/BuyBtn");
                Assert.True(lobby.Host.WaitFor(() => _logs.Contains(Pay), 5));
                Assert.Contains("iabId:limit_pack", _logs);
                Assert.Equal(13u, lobby.Account.Orders[0].Buyid);
                lobby.Wait(1);
                Assert.False(lobby.Shown(sale));
                Assert.Equal(1000, lobby.Account.Gold);
            }
        }

        [Fact]
        public void LimitedSaleButtonHidesOnceItsGiftBitIsSet()
        {
            using (Lobby lobby = new Lobby(a => a.VipGift = 1u << 15))
            {
                Assert.False(lobby.Shown(F + "topBg/LimitSale"));
                Assert.True(lobby.Shown(F + "topBg/CoinPanel"));
            }
        }
    }
}
