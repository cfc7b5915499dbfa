/*
 * Runs the whole program start against an in-process server on free loopback ports. One test
 * checks that the lobby's coin and level labels match the server's account. The other points the
 * program at a port where nothing listens and checks that the quit panel appears and that its
 * confirm ends the host.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The start as the program joins it: the example's scene table and loop, the server stand-in
    // in-process on free loopback ports.
    public class StartTests
    {
        [Fact]
        public void ReachesTheLobbyWithTheServersGold()
        {
            using (Session s = new Session("start-test-device", speed: 4))
            {
                Assert.Equal(s.Account.Gold.ToString(), Session.Label(Session.Coins));
                Assert.Equal(s.Account.Lv.ToString(), Session.Label("UI Root/FunctionPanel/topBg/ExpProgress/levelLabel"));
            }
        }

        [Fact]
        public void WithNothingListeningTheQuitPanelShowsAndItsConfirmEndsTheProgram()
        {
            // Binding port 0 lets the OS pick a free port, and stopping the listener leaves
            // nothing on it, so the program's connection fails.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Host host = Session.Launch("start-test-device", port, 4, true, TextWriter.Null);
            const string panel = "UI Root/LoadPanel/QuitGamePanel";

            Assert.True(host.WaitFor(() => Session.Shown(panel), 10));
            // The panel does not appear before four seconds of game time have passed.
            Assert.True(Time.time > 4);

            host.Execute("click " + panel + "/ConfirmBtn");
            // The host has ended as soon as the click is executed.
            Assert.True(host.Ended);
        }
    }
}
