using Assets.Script.Manager;
using Example;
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
                Host host = s.Host;
                Assert.False(Session.Shown(Session.Wizard + "1(Clone)"));
                // The daily bonus comes first; the first step shows when it is taken.
                s.DailyBonus();
                Assert.True(host.WaitFor(() => Session.Shown(Session.Wizard + "1(Clone)"), 5));

                host.Execute("click " + Session.Wizard + "1(Clone)/wizardBtn");
                Assert.Equal(0u, s.Server.GetAccount("tutorial-new").Guide);
                host.Wait(3.5f);
                host.Execute("click " + Session.Wizard + "1(Clone)/wizardBtn");
                Assert.True(host.WaitFor(() => EngineHost.CurrentScene == "GameScene" && Session.Shown(Session.Wizard + "2(Clone)"), 10));
                Assert.False(Session.Shown(Session.Wizard + "1(Clone)"));
                Assert.Equal(1u, s.Server.GetAccount("tutorial-new").Guide);

                host = s.Start();
                host.Wait(4);
                Assert.Single(s.Server.Accounts);
                Assert.False(Session.Shown(Session.Wizard + "1(Clone)"));
            }
        }
    

        private const string Coin = "trigger exit \"CoinManagerObject/ParValue1(Clone)\" collider/coinbound";

        // Puts a coin on the table and drops one off it, once a second, until the condition holds.
        private static bool DropUntil(Host host, System.Func<bool> condition, int coins)
        {
            for (int i = 0; i < coins && !condition(); i++)
            {
                host.Execute("tap 0 0");
                host.Execute(Coin);
                host.WaitFor(condition, 1);
            }
            return condition();
        }

        // Taps the screen point, twice a second, until the condition holds.
        private static bool TapUntil(Host host, string point, System.Func<bool> condition)
        {
            for (int i = 0; i < 20 && !condition(); i++)
            {
                host.Execute("tap " + point);
                host.WaitFor(condition, 0.5f);
            }
            return condition();
        }

        [Fact]
        public void TheStepsInTheGameSceneFollowEachOtherAndTheLobbyShowsTheNext()
        {
            const string device = "tutorial-game";
            using (Session s = new Session(device))
            {
                Host host = s.Host;
                s.DailyBonus();
                Assert.True(host.WaitFor(() => Session.Shown(Session.Wizard + "1(Clone)"), 5));
                host.Wait(3.5f);
                host.Execute("click " + Session.Wizard + "1(Clone)/wizardBtn");
                Assert.True(host.WaitFor(() => Session.Shown(Session.Wizard + "2(Clone)") && UIManager.GetInstance().CurPanel == UIManager.Panel.PlayPanel, 10));
                uint Guide() => s.Server.GetAccount(device).Guide;

                // 2: a coin put on the table, once the table takes them.
                Assert.True(TapUntil(host, "0 0", () => Guide() == 2));
                Assert.False(Session.Shown(Session.Wizard + "2(Clone)"));

                // 3: shows with the first coin off the table; a coin after its hint moves it on.
                Assert.True(DropUntil(host, () => Session.Shown(Session.Wizard + "3(Clone)"), 3));
                host.Wait(4.5f);
                host.Execute(Coin);
                // The typewriter writes the next hint.
                Assert.True(host.WaitFor(() => Session.Label(Session.Wizard + "3(Clone)/talkBox/wizardLabel") == "Machine spins when the meter is full.", 3));
                Assert.True(host.WaitFor(() => Guide() == 3 && !Session.Shown(Session.Wizard + "3(Clone)"), 6));

                // 4: shows when the draw of the full meter ends; the lever finishes it.
                Assert.True(DropUntil(host, () => Session.Shown(Session.Wizard + "4(Clone)"), 40));
                Assert.True(TapUntil(host, "5 0", () => Guide() == 4));
                Assert.False(Session.Shown(Session.Wizard + "4(Clone)"));

                // 5: shows when the lever's draw ends and closes itself.
                Assert.True(host.WaitFor(() => Session.Shown(Session.Wizard + "5(Clone)"), 20));
                Assert.True(host.WaitFor(() => Guide() == 5 && !Session.Shown(Session.Wizard + "5(Clone)"), 6));

                // 6: shows with the next coin; going back to the lobby finishes it and shows 7.
                Assert.True(DropUntil(host, () => Session.Shown(Session.Wizard + "6(Clone)"), 3));
                host.Execute("click UI Root/GamePanel/BackBtn");
                Assert.True(host.WaitFor(() => Guide() == 6, 2));
                host.Execute("click UIMangerObj/NoticePanel(Clone)/panelbg/button1");
                Assert.True(host.WaitFor(() => EngineHost.CurrentScene == "RoomScene" && Session.Shown(Session.Wizard + "7(Clone)"), 10));
            }
        }
    

        [Fact]
        public void AfterStepSixTheClothesAndMapStepsFollow()
        {
            const string device = "tutorial-clothes";
            using (Session s = new Session(device))
            {
                lock (s.Server.Sync)
                {
                    s.Server.GetAccount(device).Guide = 6;
                    s.Server.GetAccount(device).GetItem(2001).Num = 1;
                    s.Server.GetAccount(device).GetItem(2001).Lv = 1;
                }
                Host host = s.Start();
                uint Guide() => s.Server.GetAccount(device).Guide;

                // 7: leads to the clothes scene, where 8 shows (moved on: the rabbit is owned);
                // dressing finishes it.
                Assert.True(host.WaitFor(() => Session.Shown(Session.Wizard + "7(Clone)"), 2));
                host.Wait(3.5f);
                host.Execute("click " + Session.Wizard + "7(Clone)/ClothesBtn");
                Assert.True(host.WaitFor(() => Guide() == 7 && EngineHost.CurrentScene == "ClothesScene" && Session.Shown(Session.Wizard + "8(Clone)"), 5));
                Assert.False(Session.Shown(Session.Wizard + "7(Clone)"));
                Assert.True(host.WaitFor(() => host.Show(Session.Wizard + "8(Clone)").Contains("\"You can use it now!\""), 3));
                host.Execute("click UI Root/ClothesPanel/ClothesGridPanel/dressBtn");
                Assert.True(host.WaitFor(() => Guide() == 8 && !Session.Shown(Session.Wizard + "8(Clone)"), 2));

                // 9 waits for level 2; a bonus stage's button on the map (shown from its unlock level,
                // 5 for the first) finishes it.
                host.Execute("click UI Root/ClothesPanel/CloseBtn");
                Assert.True(host.WaitFor(() => EngineHost.CurrentScene == "RoomScene" && Session.Shown("UI Root/FunctionPanel"), 5));
                host.Wait(2);
                Assert.False(Session.Shown(Session.Wizard + "9(Clone)"));
                lock (s.Server.Sync)
                {
                    s.Server.GetAccount(device).Lv = 5;
                }
                host = s.Start();
                Assert.True(host.WaitFor(() => Session.Shown(Session.Wizard + "9(Clone)"), 2));
                host.Execute("click UI Root/MapPanel/Scroll View/Sprite/checkPoint/101");
                Assert.True(host.WaitFor(() => Guide() == 9 && !Session.Shown(Session.Wizard + "9(Clone)"), 2));
            }
        }
    }
}
