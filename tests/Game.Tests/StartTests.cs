using System.IO;
using System.Net;
using System.Net.Sockets;
using Example;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The start as the program joins it: the example's scene table and loop, the server stand-in
    // in-process on free loopback ports.
    public class StartTests
    {
        private const string Device = "start-test-device";

        private static Host StartHost(int gatePort)
        {
            string persistent = Path.Combine(Path.GetTempPath(), "game-start-test");
            if (Directory.Exists(persistent))
            {
                Directory.Delete(persistent, true);
            }
            Host.Configure(Host.FindSrc(), persistent, Device);
            Host host = new Host(TextWriter.Null) { Speed = 4 };
            host.Start("127.0.0.1", gatePort);
            return host;
        }

        private static string Label(string path)
        {
            GameObject go = EngineHost.FindObject(path);
            return go != null && go.activeInHierarchy ? go.GetComponents<UILabel>()[0].text : null;
        }

        [Fact]
        public void ReachesTheLobbyWithTheServersGold()
        {
            StandInServer server = new StandInServer(Path.Combine(Host.FindSrc(), "Assets", "Config"));
            server.Start(0, 0);
            try
            {
                Host host = StartHost(server.GatePort);
                const string coins = "UI Root/FunctionPanel/topBg/CoinPanel/LabelCount";

                Assert.True(host.WaitFor(() => EngineHost.CurrentScene == "RoomScene" && Label(coins) != null, 20));
                host.Step();

                Assert.Equal(server.GetAccount(Device).Gold.ToString(), Label(coins));
                Assert.Equal(server.GetAccount(Device).Lv.ToString(), Label("UI Root/FunctionPanel/topBg/ExpProgress/levelLabel"));
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void WithNothingListeningTheQuitPanelShowsAndItsConfirmEndsTheProgram()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Host host = StartHost(port);
            const string panel = "UI Root/LoadPanel/QuitGamePanel";

            Assert.True(host.WaitFor(() => EngineHost.FindObject(panel).activeInHierarchy, 10));
            Assert.True(Time.time > 4);

            host.Execute("click " + panel + "/ConfirmBtn");
            Assert.True(host.Ended);
        }
    }
}
