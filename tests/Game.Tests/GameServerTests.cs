/*
 * Drives the client's networking code against a StandInServer running in the same process. The
 * constructor resets the engine host, gives NetworkMgr fresh gateway and game sockets and starts
 * the server, and Dispose undoes all three, so no test inherits a connection. Each test first logs
 * in through LogIn, then sends one request and decodes the reply that WaitFor picks out of the
 * messages recorded so far. Every incoming message is kept as its id and body bytes, and waiting
 * means stepping the host until the wanted id has arrived.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Script.Network;
using GameServerStandIn;
using Msg;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The server stand-in as the client meets it: NetworkMgr and SendHandler through its gateway
    // and game ports.
    public class GameServerTests : IDisposable
    {
        private readonly StandInServer _server = new StandInServer();
        /// <summary>
        /// Filled in arrival order by the packet delegate that LogIn registers; WaitFor returns the
        /// first entry for an id, so a second message with the same id is never read.
        /// </summary>
        private readonly List<(int, byte[])> _received = new List<(int, byte[])>();

        public GameServerTests()
        {
            EngineHost.Reset();
            NetworkMgr.GateSocket = new PackageSocket();
            NetworkMgr.GameSocket = new PackageSocket();
            // The gateway port is not fixed here; LogIn reads it back from GatePort once the
            // server has started.
            _server.Start(0, 0);
        }

        public void Dispose()
        {
            EngineHost.Reset();
            _server.Stop();
        }

        [Fact]
        public void LogsInThroughTheGatewayAndGetsItsPlayerInfo()
        {
            Login login = LogIn("tester");
            Assert.Equal(200, login.Result);
            NetworkMgr.PSend.SEND_CG_REQ_PLAYER_DATA(login.Accid, 0);
            PlayerInfo info = PlayerInfo.Deserialize(WaitFor(MsgId.ID_PlayerInfo));

            Account account = _server.GetAccount("tester");
            Assert.Equal(account.Id, info.Accid);
            Assert.Equal("tester", info.Account);
            Assert.Equal(1u, info.Lv);
            Assert.Equal(0u, info.Guide);
            Assert.Equal(1u, info.MapId);
            Assert.True(info.Gold > 0);
            // The cast is needed because the account keeps gold as a long while PlayerInfo carries
            // it as a uint.
            Assert.Equal((uint)account.Gold, info.Gold);
            // The data the client never asks for came before it.
            Assert.Contains(_received, r => r.Item1 == (int)MsgId.ID_MapData);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ARealMoneyPackIsBilledAndNeverPaid()
        {
            LogIn("buyer");
            long gold = _server.GetAccount("buyer").Gold;

            NetworkMgr.PSend.SEND_CG_REQ_BUY_ITEM(0);
            BuyBill bill = BuyBill.Deserialize(WaitFor(MsgId.ID_BuyBill));

            Assert.Equal(0u, bill.Buyid);
            Assert.False(string.IsNullOrEmpty(bill._Id));
            Account account = _server.GetAccount("buyer");
            // The bill exists and is stored as the account's only order, yet neither gold nor coin
            // has moved: the pack is only billed.
            Assert.Equal(gold, account.Gold);
            Assert.Equal(0, account.Coin);
            Assert.Equal(bill._Id, Assert.Single(account.Orders)._Id);
            Assert.Empty(EngineHost.Errors);
        }

        // The client's start: gateway, version, game server address, game connection, login.
        private Login LogIn(string account)
        {
            NetworkMgr mgr = NetworkMgr.GetInstance();
            mgr.GateIp = "127.0.0.1";
            mgr.GatePort = _server.GatePort;
            mgr.Account = account;
            mgr.OnPreloadingResources();
            // Registered before connecting so that messages the server pushes on its own, such as
            // the map data, are recorded too.
            mgr.AddDelegatePacketProc((id, body) => _received.Add((id, ((MemoryStream)body).ToArray())));
            mgr.ConnectGateWayServer();
            // Login is sent only after the game connection is up, which this loop waits for by
            // stepping the host.
            NetworkTests.StepUntil(() => !mgr.IsGameOffline);
            NetworkMgr.PSend.SEND_CG_REQ_LOGIN();
            return Login.Deserialize(WaitFor(MsgId.ID_Login));
        }

        private byte[] WaitFor(MsgId id)
        {
            NetworkTests.StepUntil(() => _received.Exists(r => r.Item1 == (int)id));
            // Find returns the first message with this id.
            return _received.Find(r => r.Item1 == (int)id).Item2;
        }
    }
}
