using System.IO;
using System.Net.Sockets;
using GameServerStandIn;
using Msg;
using Xunit;

namespace Game.Tests
{
    public class GameServerTests
    {
        // A scripted client of the test's own: the client's framing (2-byte big-endian length,
        // then the 2-byte big-endian id and the protobuf body).
        private static void Send(TcpClient client, MsgId id, byte[] body)
        {
            byte[] frame = new byte[body.Length + 4];
            frame[0] = (byte)((body.Length + 2) >> 8);
            frame[1] = (byte)(body.Length + 2);
            frame[2] = (byte)((int)id >> 8);
            frame[3] = (byte)id;
            body.CopyTo(frame, 4);
            client.GetStream().Write(frame, 0, frame.Length);
        }

        private static byte[] Receive(TcpClient client, MsgId expected)
        {
            while (true)
            {
                byte[] head = new byte[2];
                client.GetStream().ReadExactly(head, 0, 2);
                byte[] payload = new byte[head[0] << 8 | head[1]];
                client.GetStream().ReadExactly(payload, 0, payload.Length);
                if ((MsgId)(payload[0] << 8 | payload[1]) == expected)
                {
                    return payload[2..];
                }
            }
        }

        [Fact]
        public void LogsInThroughTheGatewayAndGetsItsPlayerInfo()
        {
            StandInServer server = new StandInServer();
            server.Start(0, 0);
            try
            {
                using TcpClient gate = new TcpClient("127.0.0.1", server.GatePort);
                Send(gate, MsgId.ID_SrvVersion, SrvVersion.SerializeToBytes(new SrvVersion { Version = "1.0.7.16.08.03" }));
                Assert.Equal(server.Version, SrvVersion.Deserialize(Receive(gate, MsgId.ID_SrvVersion)).Version);
                Send(gate, MsgId.ID_GameServer, new byte[0]);
                GameServer address = GameServer.Deserialize(Receive(gate, MsgId.ID_GameServer));
                Assert.Equal("127.0.0.1", address.Ip);

                using TcpClient game = new TcpClient(address.Ip, (int)address.Port);
                Send(game, MsgId.ID_Login, Login.SerializeToBytes(new Login { Account = "tester", Password = string.Empty }));
                Login login = Login.Deserialize(Receive(game, MsgId.ID_Login));
                Assert.Equal(200, login.Result);
                Send(game, MsgId.ID_PlayerInfo, PlayerInfo.SerializeToBytes(new PlayerInfo { Accid = login.Accid }));
                PlayerInfo info = PlayerInfo.Deserialize(Receive(game, MsgId.ID_PlayerInfo));

                Account account = server.GetAccount("tester");
                Assert.Equal(account.Id, info.Accid);
                Assert.Equal("tester", info.Account);
                Assert.Equal(1u, info.Lv);
                Assert.Equal(0u, info.Guide);
                Assert.Equal(1u, info.MapId);
                Assert.Equal((uint)account.Gold, info.Gold);
                Assert.True(info.Gold > 0);
            }
            finally
            {
                server.Stop();
            }
        }

        [Fact]
        public void ARealMoneyPackIsBilledAndNeverPaid()
        {
            StandInServer server = new StandInServer();
            server.Start(0, 0);
            try
            {
                using TcpClient game = new TcpClient("127.0.0.1", server.GamePort);
                Send(game, MsgId.ID_Login, Login.SerializeToBytes(new Login { Account = "buyer", Password = string.Empty }));
                Receive(game, MsgId.ID_Login);
                long gold = server.GetAccount("buyer").Gold;

                Send(game, MsgId.ID_BuyItem, BuyItem.SerializeToBytes(new BuyItem { Id = 0 }));
                BuyBill bill = BuyBill.Deserialize(Receive(game, MsgId.ID_BuyBill));

                Assert.Equal(0u, bill.Buyid);
                Assert.False(string.IsNullOrEmpty(bill._Id));
                Account account = server.GetAccount("buyer");
                Assert.Equal(gold, account.Gold);
                Assert.Equal(0, account.Coin);
                Assert.Equal(bill._Id, Assert.Single(account.Orders)._Id);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
