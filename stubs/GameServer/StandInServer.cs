// Stand-in for the game's server: gateway and game server on 127.0.0.1, the client's framing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Msg;

namespace GameServerStandIn
{
    /// <summary>
    /// One client connection. A frame is a 2-byte big-endian length, then the payload: a 2-byte
    /// big-endian message id and the protobuf body.
    /// </summary>
    public class Connection
    {
        public readonly TcpClient Client;
        public readonly bool Gate;
        public Account Account;

        public Connection(TcpClient client, bool gate)
        {
            Client = client;
            Gate = gate;
        }

        public void Send(MsgId id, byte[] body)
        {
            int length = body.Length + 2;
            byte[] frame = new byte[length + 2];
            frame[0] = (byte)(length >> 8);
            frame[1] = (byte)length;
            frame[2] = (byte)((int)id >> 8);
            frame[3] = (byte)id;
            body.CopyTo(frame, 4);
            // No client: the operator's console for an account not online.
            Client?.GetStream().Write(frame, 0, frame.Length);
        }
    }

    /// <summary>
    /// The server stand-in: a gateway that answers the version and the game server's address, and
    /// a game server that keeps each account in memory and answers each request from that state.
    /// Requests are handled one at a time under Sync, which tests take to read the state.
    /// </summary>
    public partial class StandInServer
    {
        public readonly object Sync = new object();
        /// <summary>Accounts by the account name the client logs in with.</summary>
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly Tables Tables;
        public Random Random = new Random();
        public string Version = "1.0.7.16.08.03";
        public uint ClientType = 2;
        /// <summary>The jackpot shared by all accounts, and its last winner.</summary>
        public long Pool = 10000;
        public string PoolWinner = string.Empty;
        public long PoolWin;
        public uint PoolTime;
        /// <summary>Gift codes (CdkeyPanel): each gives, once per account, an item id and count (1 gold, 2 rainbow coins).</summary>
        public Dictionary<string, KeyValuePair<uint, uint>> GiftWords = new Dictionary<string, KeyValuePair<uint, uint>>();

        public int GatePort { get; private set; }
        public int GamePort { get; private set; }

        private TcpListener _gate;
        private TcpListener _game;
        private readonly List<Connection> _connections = new List<Connection>();
        private uint _startTime;
        private uint _nextAccountId = 10001;
        private uint _nextCoinId = 1;
        private uint _nextMailId = 1;
        private uint _nextOrderId = 1;

        /// <summary>configDir holds the client's tables; by default Config beside the program.</summary>
        public StandInServer(string configDir = null)
        {
            Tables = new Tables(configDir ?? Path.Combine(AppContext.BaseDirectory, "Config"));
            GiftWords.Add("WELCOME", new KeyValuePair<uint, uint>(1, 500));
        }

        /// <summary>The server time in seconds; tests may set it to follow the engine's clock.</summary>
        public Func<uint> Clock = () => (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private uint Now
        {
            get { return Clock(); }
        }

        /// <summary>Listens on 127.0.0.1 only; a port of 0 takes a free one (see GatePort, GamePort).</summary>
        public void Start(int gatePort = 5577, int gamePort = 0)
        {
            _startTime = Now;
            _gate = Listen(gatePort, true);
            _game = Listen(gamePort, false);
            GatePort = ((IPEndPoint)_gate.LocalEndpoint).Port;
            GamePort = ((IPEndPoint)_game.LocalEndpoint).Port;
        }

        public void Stop()
        {
            _gate.Stop();
            _game.Stop();
            lock (Sync)
            {
                foreach (Connection c in _connections)
                {
                    c.Client.Close();
                }
                _connections.Clear();
            }
        }

        public Account GetAccount(string name)
        {
            lock (Sync)
            {
                Account account;
                return Accounts.TryGetValue(name, out account) ? account : null;
            }
        }

        /// <summary>Sends a message that the server pushes on its own to the account's game connection.</summary>
        public void Push(string name, MsgId id, byte[] body)
        {
            lock (Sync)
            {
                Online(name).Send(id, body);
            }
        }

        private Connection Online(string name)
        {
            return _connections.Find(c => !c.Gate && c.Account != null && c.Account.Name == name);
        }

        /// <summary>
        /// The operator's console, one command a line (Program.Usage), through the same code as
        /// play, pushed to the player if online; false for a wrong line.
        /// </summary>
        public bool Command(string line)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            uint n = 0, count = 0;
            bool item = w.Length == 4 && uint.TryParse(w[2], out n) && Tables.Item.Find((int)n) >= 0 && uint.TryParse(w[3], out count);
            lock (Sync)
            {
                Account a = w.Length > 1 ? GetAccount(w[1]) : null;
                Connection c = a == null ? null : Online(a.Name) ?? new Connection(null, false) { Account = a };
                if (w[0] == "code" && item)
                {
                    GiftWords[w[1]] = new KeyValuePair<uint, uint>(n, count);
                }
                else if (c != null && w[0] == "give" && item)
                {
                    Grant(c, n, count);
                }
                else if (c != null && w.Length == 3 && w[0] == "exp" && uint.TryParse(w[2], out n))
                {
                    AddExp(c, n);
                }
                else if (c != null && w.Length == 3 && w[0] == "draw" && uint.TryParse(w[2], out n) && n >= 1 && n <= LastItem)
                {
                    a.NextDraw = n;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private TcpListener Listen(int port, bool gate)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread thread = new Thread(() => Accept(listener, gate));
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        private void Accept(TcpListener listener, bool gate)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Connection connection = new Connection(client, gate);
                lock (Sync)
                {
                    _connections.Add(connection);
                }
                Thread thread = new Thread(() => Serve(connection));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private void Serve(Connection c)
        {
            try
            {
                NetworkStream stream = c.Client.GetStream();
                byte[] head = new byte[2];
                while (true)
                {
                    stream.ReadExactly(head, 0, 2);
                    byte[] payload = new byte[head[0] << 8 | head[1]];
                    stream.ReadExactly(payload, 0, payload.Length);
                    if (payload.Length < 2)
                    {
                        continue;
                    }
                    MsgId id = (MsgId)(payload[0] << 8 | payload[1]);
                    lock (Sync)
                    {
                        Handle(c, id, new MemoryStream(payload, 2, payload.Length - 2));
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is ObjectDisposedException || e is InvalidOperationException))
                {
                    Console.Error.WriteLine("GameServer: " + e);
                }
            }
            lock (Sync)
            {
                _connections.Remove(c);
            }
            c.Client.Close();
        }

        private void Handle(Connection c, MsgId id, Stream body)
        {
            if (c.Gate)
            {
                HandleGate(c, id, body);
                return;
            }
            if (id == MsgId.ID_Login)
            {
                Login(c, Msg.Login.Deserialize(body));
                return;
            }
            if (c.Account == null)
            {
                return;
            }
            switch (id)
            {
                case MsgId.ID_PlayerInfo: PlayerData(c, PlayerInfo.Deserialize(body)); break;
                case MsgId.ID_RankData: Ranking(c, RankData.Deserialize(body).Type); break;
                case MsgId.ID_EnterMap: EnterMap(c, Msg.EnterMap.Deserialize(body).Id); break;
                case MsgId.ID_ExitMap: c.Account.CurMap = 0; break;
                case MsgId.ID_ShotGold: ShotGold(c, Msg.ShotGold.Deserialize(body)); break;
                case MsgId.ID_ReduceGold: ReduceGold(c, Msg.ReduceGold.Deserialize(body)); break;
                case MsgId.ID_GameRotateStart: RotateStart(c, GameRotateStart.Deserialize(body)); break;
                case MsgId.ID_GameRotateOver: RotateOver(c); break;
                case MsgId.ID_PoolRotate: PoolRotate(c); break;
                case MsgId.ID_PoolRotateOver: PoolRotateOver(c); break;
                case MsgId.ID_Rotate: DailyWheel(c); break;
                case MsgId.ID_GetFreeGold: FreeGold(c); break;
                case MsgId.ID_ClickBall: ClickBall(c); break;
                case MsgId.ID_UseItem: UseItem(c, Msg.UseItem.Deserialize(body)); break;
                case MsgId.ID_BuyItem: BuyItem(c, Msg.BuyItem.Deserialize(body).Id); break;
                case MsgId.ID_AddItem: AddItem(c, Msg.AddItem.Deserialize(body)); break;
                case MsgId.ID_SaleItem: SaleItem(c, Msg.SaleItem.Deserialize(body)); break;
                case MsgId.ID_CompoundItem: CompoundItem(c, Msg.CompoundItem.Deserialize(body).Id); break;
                case MsgId.ID_ClothesUp: ClothesUp(c, Msg.ClothesUp.Deserialize(body).Id); break;
                case MsgId.ID_UseSkill: UseSkill(c, Msg.UseSkill.Deserialize(body).Id); break;
                case MsgId.ID_CompoundPet: CompoundPet(c, Msg.CompoundPet.Deserialize(body).Id); break;
                case MsgId.ID_PetUp: PetUp(c, Msg.PetUp.Deserialize(body).Id); break;
                case MsgId.ID_ChangePet: ChangePet(c, Msg.ChangePet.Deserialize(body).Id); break;
                case MsgId.ID_GetPetGold: PetGold(c); break;
                case MsgId.ID_ModifyHead: ModifyHead(c, Msg.ModifyHead.Deserialize(body).Id); break;
                case MsgId.ID_ModifyNickName: ModifyNickName(c, Msg.ModifyNickName.Deserialize(body).Name); break;
                case MsgId.ID_ReadEmail: ReadEmail(c, Msg.ReadEmail.Deserialize(body).Id); break;
                case MsgId.ID_GetEmailItem: GetEmailItem(c, Msg.GetEmailItem.Deserialize(body).Id); break;
                case MsgId.ID_AchievementData: SendAchievements(c); break;
                case MsgId.ID_FinishAchievement: FinishAchievement(c, (int)Msg.FinishAchievement.Deserialize(body).Id); break;
                case MsgId.ID_FreshTask: FreshTask(c); break;
                case MsgId.ID_FinishTask: FinishTask(c); break;
                case MsgId.ID_FinishGuide: FinishGuide(c, Msg.FinishGuide.Deserialize(body).Id); break;
                case MsgId.ID_GetMapReward: MapReward(c, Msg.GetMapReward.Deserialize(body).Id); break;
                case MsgId.ID_Activity: SendActivity(c); break;
                case MsgId.ID_FinishActivity: FinishActivity(c); break;
                case MsgId.ID_GetGiftWord: GiftWord(c, Msg.GetGiftWord.Deserialize(body).Word); break;
                case MsgId.ID_ShareFaceBook: ShareFaceBook(c, Msg.ShareFaceBook.Deserialize(body).Type); break;
            }
        }

        /// <summary>The gateway: version, then the game server's address; its login is not answered.</summary>
        private void HandleGate(Connection c, MsgId id, Stream body)
        {
            if (id == MsgId.ID_SrvVersion)
            {
                c.Send(MsgId.ID_SrvVersion, SrvVersion.SerializeToBytes(new SrvVersion { Version = Version, ClientType = ClientType }));
            }
            else if (id == MsgId.ID_GameServer)
            {
                c.Send(MsgId.ID_GameServer, Msg.GameServer.SerializeToBytes(new Msg.GameServer { Ip = "127.0.0.1", Port = (uint)GamePort }));
            }
        }
    }
}
