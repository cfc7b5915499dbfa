using System.IO;
using Assets.Script.Manager;
using Example;
using GameServerStandIn;
using Msg;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A run of the program as the start tests join it, on the server stand-in in-process.
    internal static class Run
    {
        public const string Wizard = "WizardManagerObject/WizardPanel";

        public static StandInServer Server()
        {
            StandInServer server = new StandInServer(Path.Combine(Host.FindSrc(), "Assets", "Config"));
            server.Start(0, 0);
            return server;
        }

        // Starts the program for the device and steps until the lobby shows; keep the persistent
        // folder to run again as the same installation.
        public static Host Lobby(StandInServer server, string device, bool keep = false)
        {
            string persistent = Path.Combine(Path.GetTempPath(), "game-" + device);
            if (!keep && Directory.Exists(persistent))
            {
                Directory.Delete(persistent, true);
            }
            Host.Configure(Host.FindSrc(), persistent, device);
            // Paced, so that a server's answer comes within the game seconds that a step waits.
            Host host = new Host(TextWriter.Null) { Speed = 20 };
            host.Start("127.0.0.1", server.GatePort);
            Assert.True(host.WaitFor(() => EngineHost.CurrentScene == "RoomScene" && Label("UI Root/FunctionPanel/topBg/CoinPanel/LabelCount") != null, 20));
            host.Step();
            return host;
        }

        // A new user's daily bonus, the first screen in the lobby.
        public static void TakeDailyBonus(Host host)
        {
            host.Execute("click UIMangerObj/DailyBounsPanel(Clone)/DailyBounsBtn");
            Assert.True(host.WaitFor(() => Shown("UIMangerObj/DailyBounsSettlement(Clone)"), 15));
            host.Execute("click UIMangerObj/DailyBounsSettlement(Clone)/dailyBouns/dailyBounsBg/confirmBtn");
            Assert.True(host.WaitFor(() => !Shown("UIMangerObj/DailyBounsSettlement(Clone)"), 5));
        }

        // Sends what the server pushes and lets it arrive before the next frame: game time stands
        // while the loopback delivers.
        public static void Push(StandInServer server, string device, MsgId id, byte[] body)
        {
            server.Push(device, id, body);
            System.Threading.Thread.Sleep(100);
        }

        public static bool Shown(string path)
        {
            GameObject go = EngineHost.FindObject(path);
            return go != null && go.activeInHierarchy;
        }

        public static string Label(string path)
        {
            UILabel[] labels = Shown(path) ? EngineHost.FindObject(path).GetComponents<UILabel>() : new UILabel[0];
            return labels.Length > 0 ? labels[0].text : null;
        }
    }

    public class TutorialTests
    {
        [Fact]
        public void ANewUserFinishesTheFirstStepAndItDoesNotShowAgainAfterARestart()
        {
            StandInServer server = Run.Server();
            try
            {
                Host host = Run.Lobby(server, "tutorial-new");
                Assert.False(Run.Shown(Run.Wizard + "1(Clone)"));
                // The daily bonus comes first; the first step shows when it is taken.
                Run.TakeDailyBonus(host);
                Assert.True(host.WaitFor(() => Run.Shown(Run.Wizard + "1(Clone)"), 5));

                host.Execute("click " + Run.Wizard + "1(Clone)/wizardBtn");
                Assert.Equal(0u, server.GetAccount("tutorial-new").Guide);
                host.Wait(3.5f);
                host.Execute("click " + Run.Wizard + "1(Clone)/wizardBtn");
                Assert.True(host.WaitFor(() => EngineHost.CurrentScene == "GameScene" && Run.Shown(Run.Wizard + "2(Clone)"), 10));
                Assert.False(Run.Shown(Run.Wizard + "1(Clone)"));
                Assert.Equal(1u, server.GetAccount("tutorial-new").Guide);

                host = Run.Lobby(server, "tutorial-new", true);
                host.Wait(4);
                Assert.Single(server.Accounts);
                Assert.False(Run.Shown(Run.Wizard + "1(Clone)"));
            }
            finally
            {
                server.Stop();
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
            StandInServer server = Run.Server();
            try
            {
                const string device = "tutorial-game";
                Host host = Run.Lobby(server, device);
                Run.TakeDailyBonus(host);
                Assert.True(host.WaitFor(() => Run.Shown(Run.Wizard + "1(Clone)"), 5));
                host.Wait(3.5f);
                host.Execute("click " + Run.Wizard + "1(Clone)/wizardBtn");
                Assert.True(host.WaitFor(() => Run.Shown(Run.Wizard + "2(Clone)") && UIManager.GetInstance().CurPanel == UIManager.Panel.PlayPanel, 10));
                uint Guide() => server.GetAccount(device).Guide;

                // 2: a coin put on the table, once the table takes them.
                Assert.True(TapUntil(host, "0 0", () => Guide() == 2));
                Assert.False(Run.Shown(Run.Wizard + "2(Clone)"));

                // 3: shows with the first coin off the table; a coin after its hint moves it on.
                Assert.True(DropUntil(host, () => Run.Shown(Run.Wizard + "3(Clone)"), 3));
                host.Wait(4.5f);
                host.Execute(Coin);
                // The typewriter writes the next hint.
                Assert.True(host.WaitFor(() => Run.Label(Run.Wizard + "3(Clone)/talkBox/wizardLabel") == "Machine spins when the meter is full.", 3));
                Assert.True(host.WaitFor(() => Guide() == 3 && !Run.Shown(Run.Wizard + "3(Clone)"), 6));

                // 4: shows when the draw of the full meter ends; the lever finishes it.
                Assert.True(DropUntil(host, () => Run.Shown(Run.Wizard + "4(Clone)"), 40));
                Assert.True(TapUntil(host, "5 0", () => Guide() == 4));
                Assert.False(Run.Shown(Run.Wizard + "4(Clone)"));

                // 5: shows when the lever's draw ends and closes itself.
                Assert.True(host.WaitFor(() => Run.Shown(Run.Wizard + "5(Clone)"), 20));
                Assert.True(host.WaitFor(() => Guide() == 5 && !Run.Shown(Run.Wizard + "5(Clone)"), 6));

                // 6: shows with the next coin; going back to the lobby finishes it and shows 7.
                Assert.True(DropUntil(host, () => Run.Shown(Run.Wizard + "6(Clone)"), 3));
                host.Execute("click UI Root/GamePanel/BackBtn");
                Assert.True(host.WaitFor(() => Guide() == 6, 2));
                host.Execute("click UIMangerObj/NoticePanel(Clone)/panelbg/button1");
                Assert.True(host.WaitFor(() => EngineHost.CurrentScene == "RoomScene" && Run.Shown(Run.Wizard + "7(Clone)"), 10));
            }
            finally
            {
                server.Stop();
            }
        }
    

        [Fact]
        public void AfterStepSixTheClothesAndMapStepsFollow()
        {
            StandInServer server = Run.Server();
            try
            {
                const string device = "tutorial-clothes";
                Run.Lobby(server, device);
                lock (server.Sync)
                {
                    server.GetAccount(device).Guide = 6;
                    server.GetAccount(device).GetItem(2001).Num = 1;
                    server.GetAccount(device).GetItem(2001).Lv = 1;
                }
                Host host = Run.Lobby(server, device, true);
                uint Guide() => server.GetAccount(device).Guide;

                // 7: leads to the clothes scene, where 8 shows (moved on: the rabbit is owned);
                // dressing finishes it.
                Assert.True(host.WaitFor(() => Run.Shown(Run.Wizard + "7(Clone)"), 2));
                host.Wait(3.5f);
                host.Execute("click " + Run.Wizard + "7(Clone)/ClothesBtn");
                Assert.True(host.WaitFor(() => Guide() == 7 && EngineHost.CurrentScene == "ClothesScene" && Run.Shown(Run.Wizard + "8(Clone)"), 5));
                Assert.False(Run.Shown(Run.Wizard + "7(Clone)"));
                Assert.True(host.WaitFor(() => host.Show(Run.Wizard + "8(Clone)").Contains("\"You can use it now!\""), 3));
                host.Execute("click UI Root/ClothesPanel/ClothesGridPanel/dressBtn");
                Assert.True(host.WaitFor(() => Guide() == 8 && !Run.Shown(Run.Wizard + "8(Clone)"), 2));

                // 9 waits for level 2; a bonus stage's button on the map (shown from its unlock level,
                // 5 for the first) finishes it.
                host.Execute("click UI Root/ClothesPanel/CloseBtn");
                Assert.True(host.WaitFor(() => EngineHost.CurrentScene == "RoomScene" && Run.Shown("UI Root/FunctionPanel"), 5));
                host.Wait(2);
                Assert.False(Run.Shown(Run.Wizard + "9(Clone)"));
                lock (server.Sync)
                {
                    server.GetAccount(device).Lv = 5;
                }
                host = Run.Lobby(server, device, true);
                Assert.True(host.WaitFor(() => Run.Shown(Run.Wizard + "9(Clone)"), 2));
                host.Execute("click UI Root/MapPanel/Scroll View/Sprite/checkPoint/101");
                Assert.True(host.WaitFor(() => Guide() == 9 && !Run.Shown(Run.Wizard + "9(Clone)"), 2));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
