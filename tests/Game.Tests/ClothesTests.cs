using GameServerStandIn;
using Msg;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ClothesTests
    {
        /// <summary>
        /// Every path is a scene path under the clothes panel; the costume grid and the summon grid
        /// each hold numbered slot children and their own unlock and dress buttons.
        /// </summary>
        private const string Panel = "UI Root/ClothesPanel";
        private const string Grid = Panel + "/ClothesGridPanel";
        private const string Pets = Panel + "/SummonGridPanel";
        private const string Shop = Panel + "/ShopPanel";

        /// <summary>
        /// Sets the held count of consecutive item ids from first on, one count each: Materials(a,
        /// 6011, 3, 6, 9, 12) gives 6011 three, 6012 six, 6013 nine and 6014 twelve.
        /// </summary>
        private static void Materials(Account a, uint first, params uint[] counts)
        {
            for (int i = 0; i < counts.Length; i++)
            {
                a.GetItem(first + (uint)i).Num = counts[i];
            }
        }

        private static void OpenClothes(Session s)
        {
            s.Do("click UI Root/FunctionPanel/ClothesBtn");
            // The wait also needs a non-empty level label, not just the scene name, so the asserts
            // that follow never read the panel before its labels are set.
            Assert.True(s.Until(() => EngineHost.CurrentScene == "ClothesScene" && !string.IsNullOrEmpty(Session.Label(Panel + "/ClothesLevelLabel"))));
        }

        [Fact]
        public void BrowsingWrapsThroughCostumesAndPetsAndCloseReturnsToTheLobby()
        {
            // Rabbit shows first; with 7 rainbow coins against its cost of 10 and none of its
            // materials, its fourth slot reads 0 of 4 in orange and neither button is enabled.
            using (Session s = new Session("clothes-browse", a => { a.Coin = 7; Materials(a, 6061, 3); }))
            {
                OpenClothes(s);
                Assert.True(Session.Shown(Panel + "/AvatarGameObject/Rabbit"));
                Assert.Equal("lv1", Session.Label(Panel + "/ClothesLevelLabel"));
                Assert.Equal("Basket pause", Session.Label(Panel + "/ClothesSkillNameLabel"));
                Assert.Equal("10", Session.Label(Panel + "/ClothesCostMoneyLabel"));
                Assert.Equal("7", Session.Label(Panel + "/RainbowCountLabel"));
                Assert.Equal("[ff732e]0[-]/4", Session.Label(Grid + "/3/Label"));
                Assert.False(Session.Enabled(Grid + "/unlockBtn"));
                Assert.False(Session.Enabled(Grid + "/dressBtn"));

                // Previous from the first costume wraps round to the Shaman, whose first slot
                // reads the 3 held of item 6061 against the 1 needed.
                s.Do("click " + Panel + "/ClothesPreBtn");
                Assert.True(Session.Shown(Panel + "/AvatarGameObject/Shaman"));
                Assert.False(Session.Shown(Panel + "/AvatarGameObject/Rabbit"));
                Assert.Equal("Double", Session.Label(Panel + "/ClothesSkillNameLabel"));
                Assert.Equal("Doubles winnings for 5 seconds", Session.Label(Panel + "/ClothesSkillDescLabel"));
                Assert.Equal("mat_pumpkin1", Session.Sprite(Grid + "/0/Sprite"));
                Assert.Equal("[01d2ff]3/1", Session.Label(Grid + "/0/Label"));
                // Two Next clicks pass one costume and stop on the Maid.
                s.Do("click " + Panel + "/ClotheNextBtn", "click " + Panel + "/ClotheNextBtn");
                Assert.True(Session.Shown(Panel + "/AvatarGameObject/Maid"));
                Assert.Equal("Free spin", Session.Label(Panel + "/ClothesSkillNameLabel"));

                Assert.True(Session.Shown(Panel + "/SummonGameObject/Panda"));
                // The pet row wraps the same way: Previous from the Panda shows the Cattle, and
                // Next returns to the Panda.
                s.Do("click " + Panel + "/SummonPreBtn");
                Assert.True(Session.Shown(Panel + "/SummonGameObject/Cattle"));
                Assert.False(Session.Shown(Panel + "/SummonGameObject/Panda"));
                Assert.Equal("mat_hay1", Session.Sprite(Pets + "/0/Sprite"));
                Assert.Equal("20", Session.Label(Panel + "/SummonCostMoneyLabel"));
                s.Do("click " + Panel + "/SummonNextBtn");
                Assert.True(Session.Shown(Panel + "/SummonGameObject/Panda"));

                // Close must take the game back to the lobby scene, which Until polls for.
                s.Do("click " + Panel + "/CloseBtn");
                Assert.True(s.Until(Session.InLobby));
            }
        }

        [Fact]
        public void ACostumeIsUnlockedWornAndUpgradedWithTheMaterialsAndRainbowCoinsHeld()
        {
            // 30 rainbow coins pay the unlock's 10 and then the upgrade's 20, ending at 0; item
            // 6011 goes from 3 to 2 at the unlock, exactly the 2 that level 2 needs, and to 0
            // after it, short of the 3 for level 3.
            using (Session s = new Session("clothes-costume", a => { a.Coin = 30; Materials(a, 6011, 3, 6, 9, 12); }))
            {
                OpenClothes(s);
                Assert.Equal("unlock", Session.Label(Grid + "/unlockBtn/btnLabel"));
                Assert.True(Session.Shown(Panel + "/ClothesLock"));

                s.Do("click " + Grid + "/unlockBtn");
                // The button turns from unlock to upgrade once the server has answered; the
                // rainbow label is checked with it so the cost is known to be taken as well.
                Assert.True(s.Until(() => Session.Label(Grid + "/unlockBtn/btnLabel") == "upgrade" && Session.Label(Panel + "/RainbowCountLabel") == "20"));
                // Owning the costume shows on the server as one of item 2001.
                Assert.Equal(1u, s.Read(a => a.Count(2001)));
                Assert.False(Session.Shown(Panel + "/ClothesLock"));
                Assert.Equal("lv1", Session.Label(Panel + "/ClothesLevelLabel"));
                Assert.Equal("[01d2ff]2/2", Session.Label(Grid + "/0/Label"));
                Assert.Equal("20", Session.Label(Panel + "/ClothesCostMoneyLabel"));
                Assert.True(Session.Enabled(Grid + "/dressBtn"));

                s.Do("click " + Grid + "/dressBtn");
                // The dress button goes disabled once the shown costume is the one worn.
                Assert.True(s.Until(() => !Session.Enabled(Grid + "/dressBtn")));
                Assert.Equal(2001u, s.Read(a => a.Dress));

                s.Do("click " + Grid + "/unlockBtn");
                Assert.True(s.Until(() => Session.Label(Panel + "/ClothesLevelLabel") == "lv2" && Session.Label(Panel + "/RainbowCountLabel") == "0"));
                Assert.Equal(2u, s.Read(a => a.GetItem(2001).Lv));
                Assert.Equal("[ff732e]0[-]/3", Session.Label(Grid + "/0/Label"));
                Assert.Equal("Stops the basket for 6 seconds", Session.Label(Panel + "/ClothesSkillDescLabel"));
                // The button is disabled because the next level's materials are short, even though
                // level 2 is not the top.
                Assert.False(Session.Enabled(Grid + "/unlockBtn"));
            }
        }

        [Fact]
        public void APetIsUnlockedSetActiveAndUpgraded()
        {
            // 70 rainbow coins leave 50 after the unlock, exactly the upgrade cost then shown, so
            // the count ends at 0; item 9011 goes from 3 to 2 at the unlock, matching the 2 the
            // next level asks.
            using (Session s = new Session("clothes-pet", a => { a.Coin = 70; Materials(a, 9011, 3, 6, 9, 12); }))
            {
                OpenClothes(s);
                Assert.True(Session.Shown(Panel + "/SummonLock"));
                Assert.Equal("[01d2ff]3/1", Session.Label(Pets + "/0/Label"));

                s.Do("click " + Pets + "/unlockBtn");
                Assert.True(s.Until(() => Session.Label(Pets + "/unlockBtn/btnLabel") == "upgrade" && Session.Label(Pets + "/0/Label") == "[01d2ff]2/2"));
                // An unlocked pet shows as a key in the account's Pets map, not as an item count.
                Assert.True(s.Read(a => a.Pets.ContainsKey(9001)));
                Assert.False(Session.Shown(Panel + "/SummonLock"));
                Assert.Equal("Lv1", Session.Label(Panel + "/SummonLevelLabel"));
                Assert.Equal("50", Session.Label(Panel + "/SummonCostMoneyLabel"));
                // SummonConf.csv, Panda levels 1 and 2: online 2 and 4 a minute, offline 20 and 40.
                Assert.Equal("2", Session.Label(Panel + "/OnlineCountLabel1"));
                Assert.Equal("4", Session.Label(Panel + "/OnlineCountLabel2"));
                Assert.Equal("20", Session.Label(Panel + "/OfflineCountLabel1"));
                Assert.Equal("40", Session.Label(Panel + "/OfflineCountLabel2"));

                s.Do("click " + Pets + "/dressBtn");
                Assert.True(s.Until(() => !Session.Enabled(Pets + "/dressBtn")));
                // The dress button on the pet row sets CurPet, the active pet.
                Assert.Equal(9001u, s.Read(a => a.CurPet));

                s.Do("click " + Pets + "/unlockBtn");
                Assert.True(s.Until(() => Session.Label(Panel + "/SummonLevelLabel") == "Lv2"));
                Assert.Equal(2u, s.Read(a => a.Pets[9001].Lv));
                Assert.Equal("0", Session.Label(Panel + "/RainbowCountLabel"));
                Assert.False(Session.Enabled(Pets + "/unlockBtn"));
            }
        }

        [Fact]
        public void AMaterialIsSoldInACountNoLargerThanHeld()
        {
            // Five of 6011 are the whole stock, and no rainbow coins are set, so only the material
            // count and gold move.
            using (Session s = new Session("clothes-sell", a => Materials(a, 6011, 5)))
            {
                OpenClothes(s);
                s.Do("click " + Grid + "/0");
                Assert.True(Session.Shown(Shop));
                Assert.Equal("mat_tire1", Session.Sprite(Shop + "/SaleSprite"));

                // A count of 0 is not sold and the shop stays open.
                s.Do("click " + Shop + "/DecBtn", "click " + Shop + "/SellBtn", "wait 1");
                Assert.Equal("0", Session.Label(Shop + "/SaleCountLabel"));
                Assert.True(Session.Shown(Shop));

                // Each Add raises the count by 1, at 5 gold apiece: 2 sell for 10.
                s.Do("click " + Shop + "/AddBtn", "click " + Shop + "/AddBtn");
                Assert.Equal("2", Session.Label(Shop + "/SaleCountLabel"));
                Assert.Equal("10", Session.Label(Shop + "/SalePriceLabel"));
                // Max jumps to the 5 held, and the Add after it stays at 5, so the count never
                // passes the stock; 5 at 5 gold is 25.
                s.Do("click " + Shop + "/MaxBtn", "click " + Shop + "/AddBtn");
                Assert.Equal("5", Session.Label(Shop + "/SaleCountLabel"));
                Assert.Equal("25", Session.Label(Shop + "/SalePriceLabel"));
                // Dec back to 4 gives 4 × 5 = 20.
                s.Do("click " + Shop + "/DecBtn");
                Assert.Equal("20", Session.Label(Shop + "/SalePriceLabel"));

                // Selling 4 leaves 1 of 6011, which still meets the 1 the Rabbit's first slot
                // needs; the shop closes on success and the 20 shows in gold as 1020.
                s.Do("click " + Shop + "/SellBtn");
                Assert.True(s.Until(() => !Session.Shown(Shop) && Session.Label(Grid + "/0/Label") == "[01d2ff]1/1"));
                Assert.Equal(1u, s.Read(a => a.Count(6011)));
                Assert.Equal(1020, s.Read(a => a.Gold));
            }
        }

        [Fact]
        public void AtTheTopLevelTheSlotsShowMaxAndNothingMoreCanBeBought()
        {
            // The costume sits at level 7 and the pet at level 5, both in use, with 50 of every
            // material and 1000 coins, so no shortage can be what holds the buttons back.
            using (Session s = new Session("clothes-max", a =>
            {
                a.Coin = 1000;
                Materials(a, 6011, 50, 50, 50, 50);
                Materials(a, 9011, 50, 50, 50, 50);
                a.Items[2001] = new Item { Id = 2001, Num = 1, Lv = 7 };
                a.Dress = 2001;
                a.Pets[9001] = new Pet { PetId = 9001, Lv = 5 };
                a.CurPet = 9001;
            }))
            {
                OpenClothes(s);
                Assert.Equal("lv7", Session.Label(Panel + "/ClothesLevelLabel"));
                // At the top level the needed count reads MAX and the cost 0; unlock is disabled
                // by the level alone, and dress because the costume is worn already.
                Assert.Equal("[01d2ff]50/MAX", Session.Label(Grid + "/2/Label"));
                Assert.Equal("0", Session.Label(Panel + "/ClothesCostMoneyLabel"));
                Assert.False(Session.Enabled(Grid + "/unlockBtn"));
                Assert.False(Session.Enabled(Grid + "/dressBtn"));

                Assert.Equal("Lv5", Session.Label(Panel + "/SummonLevelLabel"));
                Assert.Equal("[01d2ff]50/MAX", Session.Label(Pets + "/2/Label"));
                Assert.Equal("0", Session.Label(Panel + "/SummonCostMoneyLabel"));
                Assert.False(Session.Enabled(Pets + "/unlockBtn"));
                Assert.False(Session.Enabled(Pets + "/dressBtn"));
            }
        }
    }
}
