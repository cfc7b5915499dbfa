using System.IO;
using Example;
using Msg;
using GameServerStandIn;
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
            Host host = new Host(TextWriter.Null) { Speed = 0 };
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
            return Shown(path) ? EngineHost.FindObject(path).GetComponents<UILabel>()[0].text : null;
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
    }
}
