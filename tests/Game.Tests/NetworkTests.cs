/*
 * Runs the client's networking against TCP listeners the test owns: one plays the gateway and one
 * plays the game server. Every frame on the wire is a 2-byte big-endian length followed by a
 * packet. The packet is a 2-byte big-endian message id and then the protobuf body. The constructor
 * points the static NetworkMgr at the gateway listener and starts the connect. ConnectGame then
 * answers the gateway's handshake, which leads the client on to the game listener. All waiting
 * goes through StepUntil, which steps engine frames so the client's main-thread work keeps running
 * while the socket threads deliver.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Assets.Script.Common;
using Assets.Script.Network;
using Msg;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // NetworkMgr, SendHandler and PackageSocket against a gateway and a game server of the test's own.
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free loopback port. _game is not readonly because the
        /// reconnect test replaces it with a new listener on the same port.
        /// </summary>
        private readonly TcpListener _gate = Listen();
        private TcpListener _game = Listen();
        private Socket _gateConn;
        private Socket _gameConn;

        public NetworkTests()
        {
            // Engine state is static and shared between tests, so it is reset before the sockets
            // and handlers of this test are put in place.
            EngineHost.Reset();
            // The sockets are static and OnPreloadingResources adds to their events.
            NetworkMgr.GateSocket = new PackageSocket();
            NetworkMgr.GameSocket = new PackageSocket();
            NetworkMgr mgr = NetworkMgr.GetInstance();
            mgr.GateIp = "127.0.0.1";
            mgr.GatePort = Port(_gate);
            // Preloading runs before the connect, so its event handlers are already on the new
            // sockets when the gateway connection opens.
            mgr.OnPreloadingResources();
            mgr.ConnectGateWayServer();
        }

        public void Dispose()
        {
            // Engine state is reset before the sockets close, so the drop is not handled by a live
            // manager. The server sockets may still be null if a test failed before ConnectGame.
            EngineHost.Reset();
            _gateConn?.Close();
            _gameConn?.Close();
            _gate.Stop();
            _game.Stop();
        }

        [Fact]
        public void SendArrivesAsOneFrameWithItsIdAndBody()
        {
            ConnectGame();
            // One send call must produce exactly one frame whose id is ShotGold. The first
            // argument arrives as the message's Type, and the coin arrives nested.
            NetworkMgr.PSend.SEND_CG_REQ_SHOT_GOLD(2, new Msg.Coin { Gold = 5, Type = 1, X = 1.5f });
            (int id, byte[] body) = ReadFrame(_gameConn);
            Assert.Equal((int)MsgId.ID_ShotGold, id);
            ShotGold shot = ShotGold.Deserialize(body);
            Assert.Equal(2u, shot.Type);
            Assert.Equal(5u, shot.Coin.Gold);
            Assert.Equal(1.5f, shot.Coin.X);
        }

        [Fact]
        public void PacketReachesHandlersWithItsIdButHeartbeatsAndBadLengthsDoNot()
        {
            ConnectGame();
            List<(int, byte[])> got = new List<(int, byte[])>();
            // Handlers receive the body as a stream. It is copied to an array so it can be
            // compared after the stream has been reused.
            NetworkMgr.GetInstance().AddDelegatePacketProc((id, body) => got.Add((id, ((MemoryStream)body).ToArray())));
            // Three frames that must not reach handlers come first. The first is a heartbeat. The
            // second is a 1-byte packet, too short to hold the 2-byte id. The third is a
            // 51201-byte body, which makes a 51203-byte packet: the 16-bit length still carries it
            // (200, 3), but its size is over 50 KiB.
            Send(_gameConn, Packet(MsgId.ID_HeartBeat, new byte[0]));
            Send(_gameConn, new byte[1]);
            Send(_gameConn, Packet(MsgId.ID_GoldChange, new byte[50 * 1024 + 1]));
            byte[] gold = GoldChange.SerializeToBytes(new GoldChange { Gold = 7, Type = 3 });
            Send(_gameConn, Packet(MsgId.ID_GoldChange, gold));
            // Frames are handled in order, so once the valid GoldChange has arrived, the three
            // before it have already been dropped. They must also log no error.
            StepUntil(() => got.Count > 0);
            (int id, byte[] body) = Assert.Single(got);
            Assert.Equal((int)MsgId.ID_GoldChange, id);
            Assert.Equal(gold, body);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void RefusedReconnectLeavesTheGameOfflineAndRetryLogsInAgain()
        {
            NetworkMgr mgr = NetworkMgr.GetInstance();
            ConnectGame();
            // The drop is treated as a game-server loss only with IsGameServer set. Stopping the
            // listener before closing the connection makes the reconnect attempt fail to connect.
            mgr.IsGameServer = true;
            int port = Port(_game);
            _game.Stop();
            _gameConn.Close();
            StepUntil(() => mgr.IsGameOffline);
            // The reconnect notice's Retry, with the server back.
            _game = new TcpListener(IPAddress.Loopback, port);
            _game.Start();
            mgr.ConnectGameServer();
            _gameConn = Accept(_game);
            (int id, byte[] body) = ReadFrame(_gameConn);
            Assert.Equal((int)MsgId.ID_Login, id);
            // A retry that succeeds must log in again at once with the stored account, and the
            // offline flag must clear without any further step.
            Assert.Equal(mgr.Account, Login.Deserialize(body).Account);
            Assert.False(mgr.IsGameOffline);
        }

        [Fact]
        public void ServerTimeAdvancesWithTheFrames()
        {
            ConnectGame();
            TimeManager.GetInstance().OnPreloadingResources();
            Send(_gameConn, Packet(MsgId.ID_MsgServerTime, MsgServerTime.SerializeToBytes(new MsgServerTime { Servertime = 1700000000 })));
            // The wait ends on the first frame that has applied the pushed time. The start value
            // is read only after that, so the measurement begins from a time the client has
            // actually received.
            StepUntil(() => TimeManager.GetInstance().GetServerTime() >= 1700000000);
            int start = TimeManager.GetInstance().GetServerTime();
            EngineHost.StepSeconds(3.5f);
            // Server time is counted in whole seconds, so 3.5 s of stepped frames moves it by 3 or
            // 4 depending on where the fraction fell.
            Assert.InRange(TimeManager.GetInstance().GetServerTime() - start, 3, 4);
        }

        // The start as the gateway sees it: version, then the game server's address, then the game connection.
        private void ConnectGame()
        {
            // The gateway must be accepted before anything is read. The connect was started in the
            // constructor and completes while StepUntil steps frames.
            _gateConn = Accept(_gate);
            (int id, byte[] body) = ReadFrame(_gateConn);
            Assert.Equal((int)MsgId.ID_SrvVersion, id);
            Assert.Equal("1.0.7.16.08.03", SrvVersion.Deserialize(body).Version);
            Send(_gateConn, Packet(MsgId.ID_SrvVersion, SrvVersion.SerializeToBytes(new SrvVersion { Version = "1.0.7.16.08.03", ClientType = 2 })));
            (id, body) = ReadFrame(_gateConn);
            // The request for the game server's address is a bare id with an empty body.
            Assert.Equal(((int)MsgId.ID_GameServer, 0), (id, body.Length));
            Send(_gateConn, Packet(MsgId.ID_GameServer, GameServer.SerializeToBytes(new GameServer { Ip = "127.0.0.1", Port = (uint)Port(_game) })));
            _gameConn = Accept(_game);
            // Accepting the socket is not enough. The client must also have seen the connection
            // open and cleared its offline flag before the test sends game traffic.
            StepUntil(() => !NetworkMgr.GetInstance().IsGameOffline);
        }

        private static TcpListener Listen()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return listener;
        }

        private static int Port(TcpListener listener)
        {
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        // Steps frames until done holds, for at most 5 s.
        internal static void StepUntil(Func<bool> done)
        {
            // Wall-clock time is used rather than engine time, so the limit holds even if stepping
            // stalls or speeds up engine time.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                EngineHost.Step();
                // The short sleep gives the socket threads and the listener time to make progress
                // between frames.
                Thread.Sleep(2);
            }
        }

        private static Socket Accept(TcpListener listener)
        {
            // Accepting is asynchronous so that frames keep stepping while the client's connect
            // completes. A blocking accept could wait on a connect that needs a frame to run.
            Task<Socket> accept = listener.AcceptSocketAsync();
            StepUntil(() => accept.IsCompleted);
            // Socket reads made by the test give up after 5 s instead of hanging if the client
            // never sends.
            accept.Result.ReceiveTimeout = 5000;
            return accept.Result;
        }

        private static byte[] Packet(MsgId id, byte[] body)
        {
            byte[] packet = new byte[body.Length + 2];
            // The id is written high byte first, matching the byte order ReadFrame expects.
            packet[0] = (byte)((int)id >> 8);
            packet[1] = (byte)id;
            body.CopyTo(packet, 2);
            return packet;
        }

        private static void Send(Socket socket, byte[] packet)
        {
            // The length covers the id and the body. It is sent in a call of its own, so the
            // client must handle a frame split across reads.
            socket.Send(new[] { (byte)(packet.Length >> 8), (byte)packet.Length });
            socket.Send(packet);
        }

        private static (int, byte[]) ReadFrame(Socket socket)
        {
            // The wait steps frames until data arrives. After that the blocking reads fill in the
            // rest within the receive timeout.
            StepUntil(() => socket.Available > 0);
            byte[] head = Read(socket, 2);
            byte[] packet = Read(socket, head[0] << 8 | head[1]);
            // The first two bytes of the packet are the id, and the range slice copies everything
            // after them as the body.
            return (packet[0] << 8 | packet[1], packet[2..]);
        }

        private static byte[] Read(Socket socket, int count)
        {
            byte[] buf = new byte[count];
            for (int read = 0; read < count; )
            {
                // Receive may return fewer bytes than asked, so the loop keeps reading until count
                // is reached. A return of 0 means the peer closed, and the test fails.
                int n = socket.Receive(buf, read, count - read, SocketFlags.None);
                Assert.True(n > 0, "connection closed");
                read += n;
            }
            return buf;
        }
    }
}
