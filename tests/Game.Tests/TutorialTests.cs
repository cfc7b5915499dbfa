using Assets.Script.Manager;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void ANewUserFinishesTheFirstStepAndItDoesNotShowAgainAfterARestart()
        {
            using (Session s = new Session("tutorial-new"))
            {
                Assert.False(Session.Shown(Session.Wizard + "1(Clone)"));
                // The daily bonus comes first; the first step shows when it is taken.
                s.DailyBonus();
                Assert.True(s.Until(() => Session.Shown(Session.Wizard + "1(Clone)"), 5));

                s.Do("click " + Session.Wizard + "1(Clone)/wizardBtn");
                Assert.Equal(0u, s.Read(a => a.Guide));
                s.Wait(3.5f);
                s.Do("click " + Session.Wizard + "1(Clone)/wizardBtn");
                Assert.True(s.Until(() => EngineHost.CurrentScene == "GameScene" && Session.Shown(Session.Wizard + "2(Clone)"), 10));
                Assert.False(Session.Shown(Session.Wizard + "1(Clone)"));
                Assert.Equal(1u, s.Read(a => a.Guide));

                s.Start();
                s.Wait(4);
                Assert.Single(s.Server.Accounts);
                Assert.False(Session.Shown(Session.Wizard + "1(Clone)"));
            }
        }
    

        // Puts a coin on the table and drops one off it, once a second, until the condition holds.
        private static bool DropUntil(Session s, System.Func<bool> condition, int coins)
        {
            for (int i = 0; i < coins && !condition(); i++)
            {
                s.Do("tap 0 0");
                s.CoinOff();
                s.Until(condition, 1);
            }
            return condition();
        }

        // Taps the screen point, twice a second, until the condition holds.
        private static bool TapUntil(Session s, string point, System.Func<bool> condition)
        {
            for (int i = 0; i < 20 && !condition(); i++)
            {
                s.Do("tap " + point);
                s.Until(condition, 0.5f);
            }
            return condition();
        }

        [Fact]
        public void TheStepsFollowEachOtherThroughPlay()
        {
            const string device = "tutorial-game";
            using (Session s = new Session(device))
            {
                s.DailyBonus();
                Assert.True(s.Until(() => Session.Shown(Session.Wizard + "1(Clone)"), 5));
                s.Wait(3.5f);
                s.Do("click " + Session.Wizard + "1(Clone)/wizardBtn");
                Assert.True(s.Until(() => Session.Shown(Session.Wizard + "2(Clone)") && UIManager.GetInstance().CurPanel == UIManager.Panel.PlayPanel, 10));
                uint Guide() => s.Read(a => a.Guide);

                // 2: a coin put on the table, once the table takes them.
                Assert.True(TapUntil(s, "0 0", () => Guide() == 2));
                Assert.False(Session.Shown(Session.Wizard + "2(Clone)"));

                // 3: shows with the first coin off the table; a coin after its hint moves it on.
                Assert.True(DropUntil(s, () => Session.Shown(Session.Wizard + "3(Clone)"), 3));
                s.Wait(4.5f);
                s.CoinOff();
                // The typewriter writes the next hint.
                Assert.True(s.Until(() => Session.Label(Session.Wizard + "3(Clone)/talkBox/wizardLabel") == "Machine spins when the meter is full.", 3));
                Assert.True(s.Until(() => Guide() == 3 && !Session.Shown(Session.Wizard + "3(Clone)"), 6));

                // 4: shows when the draw of the full meter ends, whose secret gift is the Rabbit;
                // the lever finishes it.
                Assert.True(DropUntil(s, () => Session.Shown(Session.Wizard + "4(Clone)"), 40));
                const string gift = "CollectionManagerObject/SecretGiftCollection(Clone)";
                Assert.True(s.Until(() => Session.Shown(gift), 10));
                s.Do("trigger exit " + Session.Bound + " " + gift);
                Assert.True(s.Until(() => s.Read(a => a.GetItem(2001).Lv) == 1, 2));
                Assert.True(TapUntil(s, "5 0", () => Guide() == 4));
                Assert.False(Session.Shown(Session.Wizard + "4(Clone)"));

                // 5: shows when the lever's draw ends and closes itself.
                Assert.True(s.Until(() => Session.Shown(Session.Wizard + "5(Clone)"), 20));
                Assert.True(s.Until(() => Guide() == 5 && !Session.Shown(Session.Wizard + "5(Clone)"), 6));

                // 6: shows with the next coin; going back to the lobby finishes it and shows 7.
                Assert.True(DropUntil(s, () => Session.Shown(Session.Wizard + "6(Clone)"), 3));
                s.Do("click UI Root/GamePanel/BackBtn");
                // The lobby offers 7 from the step the client has been told of, not the server's.
                Assert.True(s.Until(() => Guide() == 6 && PlayerManager.GetInstance().GetPlayUser().Guides == 6, 2));
                s.Do("click UIMangerObj/NoticePanel(Clone)/panelbg/button1");
                Assert.True(s.Until(() => EngineHost.CurrentScene == "RoomScene" && Session.Shown(Session.Wizard + "7(Clone)"), 10));

                // 7: leads to the clothes scene, where 8 shows, moved on as the Rabbit is owned;
                // dressing finishes it.
                s.Wait(3.5f);
                s.Do("click " + Session.Wizard + "7(Clone)/ClothesBtn");
                Assert.True(s.Until(() => Guide() == 7 && EngineHost.CurrentScene == "ClothesScene" && Session.Shown(Session.Wizard + "8(Clone)"), 5));
                Assert.False(Session.Shown(Session.Wizard + "7(Clone)"));
                Assert.True(s.Until(() => s.Host.Show(Session.Wizard + "8(Clone)").Contains("\"You can use it now!\""), 3));
                s.Do("click UI Root/ClothesPanel/ClothesGridPanel/dressBtn");
                Assert.True(s.Until(() => Guide() == 8 && !Session.Shown(Session.Wizard + "8(Clone)"), 2));

                // 9 waits for level 2, reached at the table from near it (a draw on the way, such
                // as the super draw, would stop the table); a bonus stage's button on the map
                // (shown from its unlock level, 5 for the first) finishes it.
                s.Do("click UI Root/ClothesPanel/CloseBtn");
                Assert.True(s.Until(() => EngineHost.CurrentScene == "RoomScene" && Session.Shown("UI Root/FunctionPanel"), 5));
                s.Wait(2);
                Assert.False(Session.Shown(Session.Wizard + "9(Clone)"));
                s.Seed(a => a.Exp = 95);
                s.Do("click " + Session.Stages + "1");
                Assert.True(DropUntil(s, () => s.Read(a => a.Lv) == 2 && PlayerManager.GetInstance().GetPlayUser().CurLevel == 2, 10));
                s.Do("click UIMangerObj/LevelUpSettlement(Clone)/LevelUp/levelUpBg/confirmBtn", "click UI Root/GamePanel/BackBtn");
                s.Do("click UIMangerObj/NoticePanel(Clone)/panelbg/button1");
                Assert.True(s.Until(() => Session.Shown(Session.Wizard + "9(Clone)"), 10));
                s.Seed(a => a.Lv = 5);
                s.Start();
                Assert.True(s.Until(() => Session.Shown(Session.Wizard + "9(Clone)"), 2));
                s.Do("click " + Session.Stages + "101");
                Assert.True(s.Until(() => Guide() == 9 && !Session.Shown(Session.Wizard + "9(Clone)"), 2));
            }
        }
    }
}
