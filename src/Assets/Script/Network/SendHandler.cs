/*
 * Builds and sends every client request. Each public method fills a protobuf message from its
 * arguments, serializes it to bytes, and hands it to the private Send pair, which puts the
 * two-byte message id in front. Most requests go to NetworkMgr.GameSocket. The version request,
 * and any empty-body request with toGate set, go to NetworkMgr.GateSocket. Nothing is returned or
 * awaited, and the login fields and client type are read from NetworkMgr at the moment of sending.
 */
using Msg;
using System;
using System.Collections.Generic;

namespace Assets.Script.Network
{
    /// <summary>
    /// Client requests: each sends [2-byte big-endian MsgId][protobuf body] as one packet, to the
    /// game server unless it says otherwise.
    /// </summary>
    public class SendHandler
    {
        /// <summary>
        /// Copies the body behind a two-byte header, high byte first. Only the low 16 bits of the
        /// id go out, so an id of 300 becomes the bytes 1 and 44. An empty body gives a two-byte
        /// packet.
        /// </summary>
        private static void Send(PackageSocket socket, MsgId id, byte[] body)
        {
            byte[] buf = new byte[body.Length + 2];
            buf[0] = (byte)((int)id >> 8);
            buf[1] = (byte)id;
            Buffer.BlockCopy(body, 0, buf, 2, body.Length);
            socket.Send(buf, 0, buf.Length);
        }

        private static void Send(MsgId id, byte[] body)
        {
            Send(NetworkMgr.GameSocket, id, body);
        }

        /// <summary>
        /// A request with no body; toGate sends it to the gateway.
        /// </summary>
        public void SEND_CG_REQ_MSGID(MsgId id, bool toGate = false)
        {
            // The body is a zero-length array, not null, because Send reads its Length and copies
            // from it.
            Send(toGate ? NetworkMgr.GateSocket : NetworkMgr.GameSocket, id, new byte[0]);
        }

        /// <summary>
        /// Sent to the gateway once it is connected.
        /// </summary>
        public void SEND_CG_REQ_VERSION(string version)
        {
            // ClientType is whatever NetworkMgr holds when this runs; the caller supplies only the
            // version string.
            SrvVersion msg = new SrvVersion { Version = version, ClientType = NetworkMgr.GetInstance().ClientType };
            Send(NetworkMgr.GateSocket, MsgId.ID_SrvVersion, SrvVersion.SerializeToBytes(msg));
        }

        public void SEND_CG_REQ_LOGIN()
        {
            NetworkMgr mgr = NetworkMgr.GetInstance();
            // Account and password are taken from NetworkMgr at this moment, so whatever it holds
            // then is what gets sent.
            Send(MsgId.ID_Login, Login.SerializeToBytes(new Login { Account = mgr.Account, Password = mgr.PassWord }));
        }

        public void SEND_CG_REQ_PLAYER_DATA(uint accid, uint relogin)
        {
            Send(MsgId.ID_PlayerInfo, PlayerInfo.SerializeToBytes(new PlayerInfo { Accid = accid, Relogin = relogin }));
        }

        public void SEND_CG_REQ_RANK_DATA(uint type)
        {
            Send(MsgId.ID_RankData, RankData.SerializeToBytes(new RankData { Type = type }));
        }

        public void SEND_CG_REQ_ENTER_MAP(uint mapId)
        {
            Send(MsgId.ID_EnterMap, EnterMap.SerializeToBytes(new EnterMap { Id = mapId }));
        }

        public void SEND_CG_REQ_SHOT_GOLD(uint mode, Coin coin)
        {
            // The coin goes inside ShotGold as an embedded message; a null coin leaves that field
            // out and only the mode is sent.
            Send(MsgId.ID_ShotGold, ShotGold.SerializeToBytes(new ShotGold { Type = mode, Coin = coin }));
        }

        public void SEND_CG_REQ_REDUCE_GOLD(RGold gold)
        {
            // ReduceGold carries a list, but this always sends exactly one RGold, so several coins
            // leaving the board mean several packets.
            Send(MsgId.ID_ReduceGold, ReduceGold.SerializeToBytes(new ReduceGold { Coins = new List<RGold> { gold } }));
        }

        /// <summary>
        /// way: 1 energy bar, 2 lever, 3 free-draw skill; id: the result forced in the tutorial, else 0.
        /// </summary>
        public void SEND_CG_REQ_ROTATE_START(uint way, uint id)
        {
            Send(MsgId.ID_GameRotateStart, GameRotateStart.SerializeToBytes(new GameRotateStart { Way = way, Id = id }));
        }

        public void SEND_CG_REQ_INSTANCE_ROTATE_START(uint way)
        {
            // Sends the same packet as SEND_CG_REQ_ROTATE_START with id 0, the value that forces
            // no result.
            SEND_CG_REQ_ROTATE_START(way, 0);
        }

        public void SEND_CG_REQ_LUCKY_DRAW_COMPLETE()
        {
            // Sends only the id ID_GameRotateOver, with an empty body, to the game socket.
            SEND_CG_REQ_MSGID(MsgId.ID_GameRotateOver);
        }

        public void SEND_CG_REQ_USE_ITEM(uint id, uint num)
        {
            Send(MsgId.ID_UseItem, UseItem.SerializeToBytes(new UseItem { Id = id, Num = num }));
        }

        public void SEND_CG_REQ_BUY_ITEM(uint id)
        {
            Send(MsgId.ID_BuyItem, BuyItem.SerializeToBytes(new BuyItem { Id = id }));
        }

        public void SEND_CG_REQ_ADD_ITEM(uint id, uint num)
        {
            Send(MsgId.ID_AddItem, AddItem.SerializeToBytes(new AddItem { Id = id, Num = num }));
        }

        public void SEND_CG_REQ_SALE_ITEM(uint id, uint num)
        {
            Send(MsgId.ID_SaleItem, SaleItem.SerializeToBytes(new SaleItem { Id = id, Num = num }));
        }

        public void SEND_CG_REQ_COMPOUND_ITEM(uint id)
        {
            Send(MsgId.ID_CompoundItem, CompoundItem.SerializeToBytes(new CompoundItem { Id = id }));
        }

        public void SEND_CG_REQ_CLOTHESUP(uint id)
        {
            Send(MsgId.ID_ClothesUp, ClothesUp.SerializeToBytes(new ClothesUp { Id = id }));
        }

        public void SEND_CG_REQ_USE_SKILL(uint id)
        {
            Send(MsgId.ID_UseSkill, UseSkill.SerializeToBytes(new UseSkill { Id = id }));
        }

        public void SEND_CG_REQ_COMPOUND_PET(uint id)
        {
            Send(MsgId.ID_CompoundPet, CompoundPet.SerializeToBytes(new CompoundPet { Id = id }));
        }

        public void SEND_CG_REQ_PET_UP(uint id)
        {
            Send(MsgId.ID_PetUp, PetUp.SerializeToBytes(new PetUp { Id = id }));
        }

        public void SEND_CG_REQ_CHANGE_PET(uint id)
        {
            Send(MsgId.ID_ChangePet, ChangePet.SerializeToBytes(new ChangePet { Id = id }));
        }

        public void SEND_CG_REQ_MODIFY_HEAD(uint head)
        {
            // The head value travels in the message's Id field.
            Send(MsgId.ID_ModifyHead, ModifyHead.SerializeToBytes(new ModifyHead { Id = head }));
        }

        public void SEND_CG_REQ_MODIFY_NICKNAME(string name)
        {
            Send(MsgId.ID_ModifyNickName, ModifyNickName.SerializeToBytes(new ModifyNickName { Name = name }));
        }

        public void SEND_CG_REQ_READ_EMAIL(uint emailId)
        {
            Send(MsgId.ID_ReadEmail, ReadEmail.SerializeToBytes(new ReadEmail { Id = emailId }));
        }

        public void SEND_CG_REQ_GET_EMAIL_ITEM(uint emailId)
        {
            Send(MsgId.ID_GetEmailItem, GetEmailItem.SerializeToBytes(new GetEmailItem { Id = emailId }));
        }

        public void SEND_CG_REQ_FINISH_ACHIEVEMENT(int id)
        {
            // The int id is reinterpreted as uint, so -1 would go out as 4294967295.
            Send(MsgId.ID_FinishAchievement, FinishAchievement.SerializeToBytes(new FinishAchievement { Id = (uint)id }));
        }

        public void SEND_CG_REQ_FINISH_GUIDE(uint step)
        {
            // The guide step is sent in FinishGuide's Id field.
            Send(MsgId.ID_FinishGuide, FinishGuide.SerializeToBytes(new FinishGuide { Id = step }));
        }

        public void SEND_CG_REQ_GET_MAP_REWARD(uint mapId)
        {
            Send(MsgId.ID_GetMapReward, GetMapReward.SerializeToBytes(new GetMapReward { Id = mapId }));
        }

        public void SEND_CG_REQ_GET_ACTIVITY_INFO()
        {
            // Activity info and its reward are both empty-body requests that differ only in the id
            // sent.
            SEND_CG_REQ_MSGID(MsgId.ID_Activity);
        }

        public void SEND_CG_REQ_GET_ACTIVITY_REWARD()
        {
            SEND_CG_REQ_MSGID(MsgId.ID_FinishActivity);
        }

        public void SEND_CG_REQ_GIFT_WORD(string word)
        {
            Send(MsgId.ID_GetGiftWord, GetGiftWord.SerializeToBytes(new GetGiftWord { Word = word }));
        }

        public void SEND_CG_REQ_SHARE_FB(uint type)
        {
            Send(MsgId.ID_ShareFaceBook, ShareFaceBook.SerializeToBytes(new ShareFaceBook { Type = type }));
        }
    }
}
