/*
 * Connects to a gateway server and then a game server, each through a PackageSocket, and sends
 * game-server packets on to subscribers. The gateway handshake goes like this: on connect the
 * client sends its version, the version reply leads to a request for the game server's address,
 * and the address reply opens the game connection and requests login. Game-server packets go
 * through ProcPacket, which reads a two-byte big-endian message id, copies the body into a new
 * stream, and passes it to the PacketProcs delegate; heartbeats are dropped. AnsNetWork subscribes
 * to PacketProcs and handles tips, purchase bills and deliveries. OnPreloadingResources wires the
 * socket events and Update pumps both sockets. Both receive paths share the same scratch buffers.
 */
using Assets.Script.Manager;
using Assets.Script.View;
using Msg;
using System;
using System.IO;
using UnityEngine;
using System.Diagnostics;
using System.Net;

namespace Assets.Script.Network
{
    /// <summary>
    /// 请保持此类的纯净,只含基础服务器连接功能
    /// 如有相关游戏逻辑请放在PlayerService类中
    /// </summary>
    public class NetworkMgr : MonoBehaviour
    {
        #region 字段

        /// <summary>
        /// Msg Stream
        /// </summary>
        private byte[] _recvId = new byte[2];
        /// <summary>
        /// Largest accepted body is 51,200 bytes; both receive callbacks drop longer packets before
        /// copying.
        /// </summary>
        private byte[] _msgBody = new byte[1024 * 50];
        /// <summary>
        /// A shared scratch stream that is rewound rather than truncated, so reads depend on
        /// explicit positions and lengths, not on the stream's length.
        /// </summary>
        private Stream _recvMsg = new MemoryStream();

        /// <summary>
        /// 发送消息的类
        /// </summary>
        public static SendHandler PSend = new SendHandler();

        //登陆服务器socket
        public static PackageSocket GateSocket = new PackageSocket();

        //游戏服务器socket
        public static PackageSocket GameSocket = new PackageSocket();

        /// <summary>
        /// 服务器返回Id msgid-int
        /// </summary>
        public static byte[] Bsout = new byte[1024];

        /// <summary>
        /// 消息实体长度
        /// </summary>
        public static int BodyLen = 0;

        public int ServerId = 0;

        public uint AccId = 0;
        /// <summary>
        /// 游戏服
        /// </summary>
        private int _gamePort;
        private string _gameIp = string.Empty;
        /// <summary>
        /// Set true on connect failure, and false on connect success or when a disconnect triggers
        /// a reconnect.
        /// </summary>
        public bool IsGameOffline = true;
        public string GateIp = "203.0.113.1";
        public int GatePort = 5577;
        public string Account = "test1";
        public string PassWord = string.Empty;
        public string version = "1.0.7.16.08.03";
        public uint ClientType = 2;
        public bool IsGameServer = false;
        public int ReconnectTimes = 0;
   
        #endregion

        #region 和服务器交互
        /// <summary>
        /// 连接服务器
        /// </summary>
        public void ConnectGateWayServer()
        {
            GateSocket.Connect(GateIp, GatePort);
        }

        /// <summary>
        /// 连接游戏服
        /// </summary>
        public void ConnectGameServer()
        {
            GameSocket.Connect(_gameIp, _gamePort);
        }
        /// <summary>
        /// 连接回调
        /// </summary>
        /// <param name="connected"></param>
        public void GateWayConnectCallback(bool connected)
        {
            // A successful connect starts the handshake by sending the version; a failed connect
            // retries right away with the same address.
            if (connected)
            {
                PSend.SEND_CG_REQ_VERSION(version);
            }
            else
            {
                GateSocket.Connect(GateIp, GatePort);
            }
        }
      
        /// <summary>
        /// 接收网关消息，这里暂时只处理msgtip,
        /// </summary>
        /// <param name="data"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        public void GateWayRecviveCallback(byte[] data, int start, int length)
        {
            // A packet needs at least the two id bytes, and its body must fit _msgBody. For
            // example, length 10 gives an 8-byte body.
            if (length < 2 || length - 2 > _msgBody.Length)
            {
                return;
            }
            _recvMsg.Position = 0;
            _recvMsg.Write(data, start, length);
            _recvMsg.Position = 0;
            _recvMsg.Read(_recvId, 0, 2);
            int msgId = BitConverter.ToUInt16(_recvId, 0);
            // BitConverter reads the two bytes in host order; shifting left by 16 and swapping all
            // four bytes leaves the byte-swapped 16-bit value in the low half. On a little-endian
            // host, bytes 0x01,0x02 read as 0x0201, become 0x02010000, and swap to 0x0102, so the
            // first byte is the high byte.
            UInt16 bigID = (UInt16)IPAddress.NetworkToHostOrder(msgId << 16);
            _recvMsg.Position = 2;
            _recvMsg.Read(_msgBody, 0, length - 2);
            // A separate stream holding only the body lets Deserialize start at position 0 and
            // stop at the body's end.
            Stream body = new MemoryStream();
            body.Write(_msgBody, 0, length - 2);
            body.Position = 0;
            //提示
            if ((MsgId)bigID == MsgId.ID_MsgTip)
            {
                MsgTip t = new MsgTip();
                MsgTip.Deserialize(body, t);
                UIManager.GetInstance().ShowTips("Please get the newest version on Google Play." + "\\" + t.Tip, Color.white, 1f);
                PSend.SEND_CG_REQ_MSGID(MsgId.ID_Login, true);
            }
            //游戏服版本号
            if ((MsgId)bigID == MsgId.ID_SrvVersion)
            {
                SrvVersion s = new SrvVersion();
                SrvVersion.Deserialize(body, s);
                ClientType = s.ClientType;
                UnityEngine.Debug.Log("游戏最新版本:" + s.Version);
                UnityEngine.Debug.Log("游戏模式:" + s.ClientType);
                // After the version reply, the next step of the handshake is to ask for the game
                // server's address.
                PSend.SEND_CG_REQ_MSGID(MsgId.ID_GameServer, true);
            }
            //游戏服信息
            if ((MsgId)bigID == MsgId.ID_GameServer)
            {
                GameServer gameServer = new GameServer();
                GameServer.Deserialize(body, gameServer);
                _gameIp = gameServer.Ip;
                _gamePort = (int)gameServer.Port;
                UnityEngine.Debug.Log("gameIp:" + _gameIp);
                UnityEngine.Debug.Log("gamePort:" + _gamePort);
                // The login request is sent right after the game connection starts, without
                // waiting for GameServerConnectCallback.
                ConnectGameServer();
                PSend.SEND_CG_REQ_MSGID(MsgId.ID_Login, true);
            }
        }

        /// <summary>
        /// 网关断开回调
        /// </summary>
        /// <param name="socketError"></param>
        /// <param name="packageSocketError"></param>
        public void GateWayDisconnectCallback(System.Net.Sockets.SocketError socketError, PackageSocketError packageSocketError)
        {
            UnityEngine.Debug.Log("网关断开");
            GateSocket.Close();
        }

        /// <summary>
        /// 游戏服连接回调.这段代码很有问题,
        /// </summary>
        /// <param name="connected"></param>
        public void GameServerConnectCallback(bool connected)
        {
            // On success the login request is sent only when IsGameServer is set; the offline flag
            // and the retry count are cleared either way.
            if (connected)
            {
                if (IsGameServer)
                {
                    PSend.SEND_CG_REQ_LOGIN();
                }
                IsGameOffline = false;
                ReconnectTimes = 0;
            }
            else
            {
                UnityEngine.Debug.Log("游戏服登录失败");
                IsGameOffline = true;
                // After the increment the count is at least 1, so every failure shows the
                // reconnect notice and resets the count to zero.
                ReconnectTimes = ReconnectTimes + 1;
                if (ReconnectTimes > 0)
                {
                    UIManager.GetInstance().ShowNotice(UIManager.NoticeType.ReconnectNotice, null);
                    ReconnectTimes = 0;
                }
                else
                {
                    ConnectGameServer();
                }
            }
        }

        /// <summary>
        /// 游戏服接收消息处理
        /// </summary>
        /// <param name="data"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        public void GameServerRecviveCallback(byte[] data, int start, int length)
        {
            if (length < 2 || length - 2 > _msgBody.Length)
            {
                return;
            }
            _recvMsg.Position = 0;
            // ProcPacket reads the id and body from the stream, so the stream must be rewound to 0
            // first.
            _recvMsg.Write(data, start, length);
            _recvMsg.Position = 0;
            ProcPacket(_recvMsg, length - 2);
        }

        /// <summary>
        /// 游戏服断开，选择重连不更新数据
        /// </summary>
        /// <param name="socketError"></param>
        /// <param name="packageSocketError"></param>
        public void GameServerDisconnectCallback(System.Net.Sockets.SocketError socketError, PackageSocketError packageSocketError)
        {
            // Reconnects right away; GameServerConnectCallback then sets IsGameOffline from the
            // result of the new attempt.
            IsGameOffline = false;
            ConnectGameServer();
        }
       
        #endregion

        #region 消息处理 处理流程:消息入口ProcPacket(),派发前再分类;例如MsgTip类消息派发前重新分类,
  
        /// <summary>
        /// 处理接收到的数据包
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="size"></param>

        public void ProcPacket(Stream msg, int size)
        {
            // Here size is the body length, the packet length minus the two id bytes.
            if (size < 0 || size > _msgBody.Length)
            {
                return;
            }
            msg.Read(_recvId, 0, 2);
            int iid = BitConverter.ToUInt16(_recvId, 0);
            UInt16 ID = (UInt16)IPAddress.NetworkToHostOrder(iid << 16); 
            msg.Position = 2;
            msg.Read(_msgBody, 0, size);
            Stream body = new MemoryStream();
            body.Write(_msgBody, 0, size);
            body.Position = 0;
            MsgId recMsgId = (MsgId)ID;
            // Heartbeats end here. Invoking PacketProcs needs at least one subscriber, which
            // OnPreloadingResources adds through AnsNetWork.
            if (recMsgId!= MsgId.ID_HeartBeat)
            {
                PacketProcs(ID, body);
            }
        }
        #endregion

        #region  委托设计
        public static Msg.MsgId RecMsgId;
        public static Msg.MsgId MsgId;

        /// <summary>
        /// Every subscriber gets the same body stream object, so a subscriber that reads it moves
        /// the position for the ones after it.
        /// </summary>
        public delegate void PacketProc(int id, Stream body);
        public PacketProc PacketProcs;

        public void AddDelegatePacketProc(PacketProc pktproc)
        {
            PacketProcs += pktproc;
        }

        public void DelDelegatePacketProc(PacketProc pktproc)
        {
            PacketProcs -= pktproc;
        }
        #endregion

        #region Init客户端
        private static NetworkMgr _instance;
        public static NetworkMgr GetInstance()
        {
            if (_instance)
            {
                return _instance;
            }
            GameObject gameObject = new GameObject("NetworkMgrObj");
            _instance = gameObject.AddComponent<NetworkMgr>();
            DontDestroyOnLoad(gameObject);
            gameObject.hideFlags = HideFlags.HideAndDontSave;
            return _instance;
        }

        /// <summary>
        /// Call this once only; a second call adds every handler again, so each event and packet
        /// would be handled twice.
        /// </summary>
        public void OnPreloadingResources()
        {
            GateSocket.OnConnect += GateWayConnectCallback;
            GateSocket.OnRecvive += GateWayRecviveCallback;
            GateSocket.OnDisconnect += GateWayDisconnectCallback;
            GameSocket.OnConnect += GameServerConnectCallback;
            GameSocket.OnRecvive += GameServerRecviveCallback;
            GameSocket.OnDisconnect += GameServerDisconnectCallback;
            AddDelegatePacketProc(AnsNetWork);
        }
        /// <summary>
        /// Both sockets are pumped every frame, so a retry after a failed reconnect gets its answer.
        /// </summary>
        private void Update()
        {
            GateSocket.Update();

            GameSocket.Update();
        }
        private void OnApplicationQuit()
        {
            // Both sockets are reset on quit, the game socket first.
            GameSocket.Reset();
            GateSocket.Reset();
        }

        #endregion

        #region 应答接受消息
        public void AnsNetWork(int id, Stream body)
        {
            switch ((MsgId)id)
            {
                case MsgId.ID_MsgTip:
                    MsgTip t = new MsgTip();
                    MsgTip.Deserialize(body, t);
                    // The tip id picks a template from UIManager; the template's EnText is filled
                    // with the strings in t.Value by string.Format.
                    int tipId = (int)t.Tip;
                    TipsConf tipsConf = UIManager.GetInstance().GetTipsConf(tipId);
                    if (tipsConf == null)
                    {
                        break;
                    }
                    string str = tipsConf.EnText;
                    if (str == null)
                    {
                        break;
                    }
                    switch (tipId)
                    {
                        // Uses one value; only in GameScene is it sent to the LED display and
                        // parsed into PrizePool, where a value that is not a decimal integer makes
                        // ulong.Parse throw. For example, "5000" sets PrizePool to 5000.
                        case 1023:   //奖池 len=1
                            str = string.Format(tipsConf.EnText, t.Value[0]);
                            if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.GameScene)
                            {
                                LedManager.GetInstance().SetJackPotStr(str);
                                PlayerManager.GetInstance().GetPlayUser().PrizePool = ulong.Parse(t.Value[0]);
                            }
                            break;
                        case 1022:  //公告len=2
                            str = string.Format(tipsConf.EnText, t.Value[0], t.Value[1]);
                            if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.GameScene)
                            {
                                LedManager.GetInstance().ShowLedNotice(str, LedManager.LedType.System);

                            }
                            break;
                        // This tip id is received but ignored.
                        case 1024: //热点奖励 len=2
                            break;
                        case 1035: //1035==_1019 恭喜圣坛获得n fg number
                            str = string.Format(tipsConf.EnText, t.Value[0]);
                            // Each backslash in the template becomes a line break, so "A\B" shows
                            // as two lines.
                            UIManager.GetInstance().ShowTips(str.Replace('\\', '\n'), Color.white, 1f);
                            break;
                        case 1039://1039==_1024 恭喜您达成成就：{0}
                            // Value[0] is parsed as an achievement id; an id missing from
                            // ShowDictionary throws KeyNotFoundException.
                            AchievementConf aCfg = AchievementManager.GetInstance().ShowDictionary[int.Parse(t.Value[0])];
                            str = string.Format(tipsConf.EnText, aCfg.AchievementName);
                            UIManager.GetInstance().ShowTips(str.Replace('\\', '\n'), Color.white, 1f);
                            break;
                        case 1040: //get hp 
                            str = string.Format(tipsConf.EnText, t.Value[0]);
                            UIManager.GetInstance().ShowTips(str.Replace('\\', '\n'), Color.white, 1f);
                            break;
                        // Other tip ids show the template without formatting, so any {0}
                        // placeholders stay as literal text.
                        default:
                            UIManager.GetInstance().ShowTips(str.Replace('\\', '\n'), Color.white, 1f);
                            break;
                    }
                    break;
                case MsgId.ID_BuyBill:
                    BuyBill b = new BuyBill();
                    BuyBill.Deserialize(body, b);
                    // The server's bill gives the shop item id and order id, which are passed to
                    // the SDK to start payment.
                    int shopId = (int)b.Buyid;
                    string orderId = b._Id;
                    SDKManager.GetInstance().Pay(shopId, orderId);
                    break;
                case MsgId.ID_DeliverGood:
                    DeliverGood d = new DeliverGood();
                    DeliverGood.Deserialize(body, d);
                    // The delivery result is only logged here.
                    UnityEngine.Debug.Log("DeliverGood===result=" + d.Result);
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
