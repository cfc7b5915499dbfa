/*
 * Converts a player record between objects and the protocol-buffers wire format, with hand-written
 * key handling for each message field. All reading goes through one of two loops.
 * Deserialize(Stream, instance) reads bytes until the stream ends, while
 * DeserializeLengthDelimited first reads a varint byte count and stops exactly at that offset; the
 * other overloads only create an instance or wrap a byte array in a MemoryStream before calling
 * them. Each loop matches the one-byte keys of fields 1 to 15 directly, then decodes the full key
 * for everything else. Serialize writes the fields in ascending field order, and SerializeToBytes
 * returns that output without a length prefix.
 */
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;
using System;
using System.Text;

namespace Msg
{
	/// <summary>
	/// Holds one player's values as plain properties, plus a has flag per field that records what
	/// the last deserialize actually found.
	/// </summary>
	public class PlayerInfo
	{
		
		#region Reflection
		
		/// <summary>
		/// These are the wire-format field numbers; a one-byte key is FieldID &lt;&lt; 3 | wire
		/// type, so AccountFieldID 1 with length-delimited type 2 gives key 10, and GoldFieldID 3
		/// as a varint gives key 24. The reader and writer below hard-code those keys instead of
		/// using these constants.
		/// </summary>
		public const int AccountFieldID = 1;
		
		public const int NicknameFieldID = 2;
		
		public const int GoldFieldID = 3;
		
		public const int HeadFieldID = 4;
		
		public const int AccidFieldID = 5;
		
		public const int PlayerIdFieldID = 6;
		
		public const int ExpFieldID = 7;
		
		public const int LvFieldID = 8;
		
		public const int VipExpFieldID = 9;
		
		public const int VipLvFieldID = 10;
		
		public const int DressFieldID = 11;
		
		public const int PoolFieldID = 12;
		
		public const int UnlockGoldFieldID = 13;
		
		public const int UnlockRateFieldID = 14;
		
		public const int UnlockClothesFieldID = 15;
		
		/// <summary>
		/// From 16 on, FieldID &lt;&lt; 3 exceeds 127, so the key takes two varint bytes: 16
		/// &lt;&lt; 3 = 128 goes out as 128, 1, which is why fields 16 to 30 are matched only after
		/// the full key is decoded.
		/// </summary>
		public const int MapIdFieldID = 16;
		
		public const int IsNewFieldID = 17;
		
		public const int IsFirstLoginFieldID = 18;
		
		public const int SignFieldID = 19;
		
		public const int TimeGoldFieldID = 20;
		
		public const int GuideFieldID = 21;
		
		public const int FreeTimeFieldID = 22;
		
		public const int VipGiftFieldID = 23;
		
		public const int ReloginFieldID = 24;
		
		public const int CoinFieldID = 25;
		
		public const int EnergyFieldID = 26;
		
		public const int TaskNumFieldID = 27;
		
		public const int CurPetFieldID = 28;
		
		public const int BallNumFieldID = 29;
		
		public const int ShareFbFieldID = 30;
		#endregion
		
		
		
		
		/// <summary>
		/// Each flag is set true by the deserialize loops when its key is read; nothing here sets
		/// it back to false, and Serialize ignores the flags entirely.
		/// </summary>
		public bool hasAccount;
		
		public bool hasNickname;
		
		public bool hasGold;
		
		public bool hasHead;
		
		public bool hasAccid;
		
		public bool hasPlayerId;
		
		public bool hasExp;
		
		public bool hasLv;
		
		public bool hasVipExp;
		
		public bool hasVipLv;
		
		public bool hasDress;
		
		public bool hasPool;

		/// <summary>
		/// For the three list fields the flag turns true at the first element read and says nothing
		/// about how many elements followed.
		/// </summary>
		public bool hasUnlockGold;

		public bool hasUnlockRate;

		public bool hasUnlockClothes;

		public bool hasMapId;
		
		public bool hasIsNew;
		
		public bool hasIsFirstLogin;
		
		public bool hasSign;
		
		public bool hasTimeGold;
		
		public bool hasGuide;
		
		public bool hasFreeTime;
		
		public bool hasVipGift;
		
		public bool hasRelogin;
		
		public bool hasCoin;
		
		public bool hasEnergy;
		
		public bool hasTaskNum;
		
		public bool hasCurPet;
		
		public bool hasBallNum;
		
		public bool hasShareFb;

		/// <summary>
		/// The three lists start out null; every deserialize path replaces a null list with an
		/// empty one before reading, and Serialize skips a null list.
		/// </summary>
		public PlayerInfo()
		{
		}
		
		#region Deserialize
		
		/// <summary>
		/// Reads until the end of the stream, so the stream must hold exactly one message; any
		/// bytes after it would be parsed as more fields of the same player.
		/// </summary>
		public static PlayerInfo Deserialize(Stream stream)
		{
			PlayerInfo instance = new PlayerInfo();
			Deserialize(stream, instance);
			return instance;
		}
		
		/// <summary>
		/// Expects a varint byte count in front of the message and stops right after it, so several
		/// messages can follow one another in a stream.
		/// </summary>
		public static PlayerInfo DeserializeLengthDelimited(Stream stream)
		{
			PlayerInfo instance = new PlayerInfo();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}
		
		/// <summary>
		/// The buffer must be the bare message as SerializeToBytes returns it, with no length
		/// prefix.
		/// </summary>
		public static PlayerInfo Deserialize(byte[] buffer)
		{
			PlayerInfo instance = new PlayerInfo();
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Merges into an existing instance: scalars that are read overwrite old values, list
		/// elements are appended to what the lists already hold, and has flags that are already
		/// true stay true.
		/// </summary>
		public static PlayerInfo Deserialize(byte[] buffer, PlayerInfo instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				return Deserialize(ms, instance);
		}
		public static PlayerInfo Deserialize(Stream stream, PlayerInfo instance)
		{
			// The reader is used only for the two fixed 32-bit floats and is never disposed, so
			// the caller's stream stays open; BinaryReader reads little-endian, the byte order the
			// wire format uses for fixed32.
			BinaryReader br = new BinaryReader(stream);
			// The lists must exist before the loop, because each repeated key appends one element.
			if (instance.UnlockGold == null)
				instance.UnlockGold = new List<uint>();
			if (instance.UnlockRate == null)
				instance.UnlockRate = new List<uint>();
			if (instance.UnlockClothes == null)
				instance.UnlockClothes = new List<uint>();
			while (true)
			{
				// Reaching the end of the stream between fields is the normal exit from the loop.
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					break;
				// This switch compares raw key bytes. A byte that matches no case falls through to
				// full key decoding below; that includes a known field sent with another wire
				// type, such as 26 (field 3, length-delimited).
				switch (keyByte)
				{
					case 10:
						
						instance.Account = ProtocolParser.ReadString(stream);
						instance.hasAccount = true;
						continue;
					case 18:
						
						instance.Nickname = ProtocolParser.ReadString(stream);
						instance.hasNickname = true;
						continue;
					case 24:
						
						instance.Gold = ProtocolParser.ReadUInt32(stream);
						instance.hasGold = true;
						continue;
					case 32:
						
						instance.Head = ProtocolParser.ReadUInt32(stream);
						instance.hasHead = true;
						continue;
					case 40:
						
						instance.Accid = ProtocolParser.ReadUInt32(stream);
						instance.hasAccid = true;
						continue;
					case 48:
						
						instance.PlayerId = ProtocolParser.ReadUInt32(stream);
						instance.hasPlayerId = true;
						continue;
					case 61:
						
						// Key 61 is field 7 with wire type 5 (7 << 3 | 5), a fixed 4-byte value,
						// so it is read as a float and not as a varint.
						instance.Exp = br.ReadSingle();
						instance.hasExp = true;
						continue;
					case 64:
						
						instance.Lv = ProtocolParser.ReadUInt32(stream);
						instance.hasLv = true;
						continue;
					case 77:
						
						instance.VipExp = br.ReadSingle();
						instance.hasVipExp = true;
						continue;
					case 80:
						
						instance.VipLv = ProtocolParser.ReadUInt32(stream);
						instance.hasVipLv = true;
						continue;
					case 88:
						
						instance.Dress = ProtocolParser.ReadUInt32(stream);
						instance.hasDress = true;
						continue;
					case 96:
						
						// Key 96 is field 12, the only field read as a 64-bit varint.
						instance.Pool = ProtocolParser.ReadUInt64(stream);
						instance.hasPool = true;
						continue;
					case 104:
						
						// Every key 104 adds one element, so three such keys yield a three-element
						// list in stream order. Only the one-key-per-element form is read here;
						// key 106, the length-delimited form of field 13, decodes to field 13 with
						// another wire type and reaches SkipKey.
						instance.UnlockGold.Add(ProtocolParser.ReadUInt32(stream));
						instance.hasUnlockGold = true;
						continue;
					case 112:
						
						instance.UnlockRate.Add(ProtocolParser.ReadUInt32(stream));
						instance.hasUnlockRate = true;
						continue;
					case 120:
						
						instance.UnlockClothes.Add(ProtocolParser.ReadUInt32(stream));
						instance.hasUnlockClothes = true;
						continue;
				}
				// keyByte is the first varint byte of the key; ReadKey reads any further bytes and
				// splits the value into field number and wire type. For the bytes 128, 1 the value
				// is 128, which gives field 16 and wire type 0.
				var key = ProtocolParser.ReadKey((byte)keyByte, stream);
				switch (key.Field)
				{
					// No valid key carries field 0, so reaching this case means the reader is no
					// longer at the start of a field.
					case 0:
						throw new IOException("Invalid field id: 0, something went wrong in the stream");
					// Each two-byte-key field is accepted only as a varint; another wire type is skipped.
					case 16:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.MapId = ProtocolParser.ReadUInt32(stream);
						instance.hasMapId = true;
						continue;
					case 17:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.IsNew = ProtocolParser.ReadUInt32(stream);
						instance.hasIsNew = true;
						continue;
					case 18:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.IsFirstLogin = ProtocolParser.ReadUInt32(stream);
						instance.hasIsFirstLogin = true;
						continue;
					case 19:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.Sign = ProtocolParser.ReadUInt32(stream);
						instance.hasSign = true;
						continue;
					case 20:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.TimeGold = ProtocolParser.ReadUInt32(stream);
						instance.hasTimeGold = true;
						continue;
					case 21:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.Guide = ProtocolParser.ReadUInt32(stream);
						instance.hasGuide = true;
						continue;
					case 22:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.FreeTime = ProtocolParser.ReadUInt32(stream);
						instance.hasFreeTime = true;
						continue;
					case 23:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.VipGift = ProtocolParser.ReadUInt32(stream);
						instance.hasVipGift = true;
						continue;
					case 24:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.Relogin = ProtocolParser.ReadUInt32(stream);
						instance.hasRelogin = true;
						continue;
					case 25:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.Coin = ProtocolParser.ReadUInt32(stream);
						instance.hasCoin = true;
						continue;
					case 26:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.Energy = ProtocolParser.ReadUInt32(stream);
						instance.hasEnergy = true;
						continue;
					case 27:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.TaskNum = ProtocolParser.ReadUInt32(stream);
						instance.hasTaskNum = true;
						continue;
					case 28:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.CurPet = ProtocolParser.ReadUInt32(stream);
						instance.hasCurPet = true;
						continue;
					case 29:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.BallNum = ProtocolParser.ReadUInt32(stream);
						instance.hasBallNum = true;
						continue;
					case 30:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.ShareFb = ProtocolParser.ReadUInt32(stream);
						instance.hasShareFb = true;
						continue;
					// Unknown fields and mismatched wire types are skipped using the wire type
					// alone, so a message that carries fields not listed here still parses.
					default:
						ProtocolParser.SkipKey(stream, key);
						break;
				}
			}
			return instance;
		}
		
		/// <summary>
		/// Field handling is the same as in Deserialize, but the loop is bounded by a length
		/// prefix. It relies on stream.Position, so the stream must support it.
		/// </summary>
		public static PlayerInfo DeserializeLengthDelimited(Stream stream, PlayerInfo instance)
		{
			BinaryReader br = new BinaryReader(stream);
			if (instance.UnlockGold == null)
				instance.UnlockGold = new List<uint>();
			if (instance.UnlockRate == null)
				instance.UnlockRate = new List<uint>();
			if (instance.UnlockClothes == null)
				instance.UnlockClothes = new List<uint>();
			// limit becomes an absolute offset. For example, if the prefix is 5 and Position reads
			// 10 once the prefix has been consumed, fields are read until Position reaches 15.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (true)
			{
				// Landing exactly on limit ends the message. Ending past it means the last field's
				// data ran beyond the declared length, and that throws instead of returning.
				if (stream.Position >= limit)
				{
					if (stream.Position == limit)
						break;
					else
						throw new InvalidOperationException("Read past max limit");
				}
				int keyByte = stream.ReadByte();
				// Here the end of the stream is an error, because limit promised more bytes.
				if (keyByte == -1)
					throw new EndOfStreamException();
				switch (keyByte)
				{
					case 10:
						
						instance.Account = ProtocolParser.ReadString(stream);
						instance.hasAccount = true;
						continue;
					case 18:
						
						instance.Nickname = ProtocolParser.ReadString(stream);
						instance.hasNickname = true;
						continue;
					case 24:
						
						instance.Gold = ProtocolParser.ReadUInt32(stream);
						instance.hasGold = true;
						continue;
					case 32:
						
						instance.Head = ProtocolParser.ReadUInt32(stream);
						instance.hasHead = true;
						continue;
					case 40:
						
						instance.Accid = ProtocolParser.ReadUInt32(stream);
						instance.hasAccid = true;
						continue;
					case 48:
						
						instance.PlayerId = ProtocolParser.ReadUInt32(stream);
						instance.hasPlayerId = true;
						continue;
					case 61:
						
						instance.Exp = br.ReadSingle();
						instance.hasExp = true;
						continue;
					case 64:
						
						instance.Lv = ProtocolParser.ReadUInt32(stream);
						instance.hasLv = true;
						continue;
					case 77:
						
						instance.VipExp = br.ReadSingle();
						instance.hasVipExp = true;
						continue;
					case 80:
						
						instance.VipLv = ProtocolParser.ReadUInt32(stream);
						instance.hasVipLv = true;
						continue;
					case 88:
						
						instance.Dress = ProtocolParser.ReadUInt32(stream);
						instance.hasDress = true;
						continue;
					case 96:
						
						instance.Pool = ProtocolParser.ReadUInt64(stream);
						instance.hasPool = true;
						continue;
					case 104:
						
						instance.UnlockGold.Add(ProtocolParser.ReadUInt32(stream));
						instance.hasUnlockGold = true;
						continue;
					case 112:
						
						instance.UnlockRate.Add(ProtocolParser.ReadUInt32(stream));
						instance.hasUnlockRate = true;
						continue;
					case 120:
						
						instance.UnlockClothes.Add(ProtocolParser.ReadUInt32(stream));
						instance.hasUnlockClothes = true;
						continue;
				}
				var key = ProtocolParser.ReadKey((byte)keyByte, stream);
				switch (key.Field)
				{
					case 0:
						throw new IOException("Invalid field id: 0, something went wrong in the stream");
					case 16:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.MapId = ProtocolParser.ReadUInt32(stream);
						instance.hasMapId = true;
						continue;
					case 17:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.IsNew = ProtocolParser.ReadUInt32(stream);
						instance.hasIsNew = true;
						continue;
					case 18:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.IsFirstLogin = ProtocolParser.ReadUInt32(stream);
						instance.hasIsFirstLogin = true;
						continue;
					case 19:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.Sign = ProtocolParser.ReadUInt32(stream);
						instance.hasSign = true;
						continue;
					case 20:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.TimeGold = ProtocolParser.ReadUInt32(stream);
						instance.hasTimeGold = true;
						continue;
					case 21:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.Guide = ProtocolParser.ReadUInt32(stream);
						instance.hasGuide = true;
						continue;
					case 22:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.FreeTime = ProtocolParser.ReadUInt32(stream);
						instance.hasFreeTime = true;
						continue;
					case 23:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.VipGift = ProtocolParser.ReadUInt32(stream);
						instance.hasVipGift = true;
						continue;
					case 24:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.Relogin = ProtocolParser.ReadUInt32(stream);
						instance.hasRelogin = true;
						continue;
					case 25:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.Coin = ProtocolParser.ReadUInt32(stream);
						instance.hasCoin = true;
						continue;
					case 26:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.Energy = ProtocolParser.ReadUInt32(stream);
						instance.hasEnergy = true;
						continue;
					case 27:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.TaskNum = ProtocolParser.ReadUInt32(stream);
						instance.hasTaskNum = true;
						continue;
					case 28:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.CurPet = ProtocolParser.ReadUInt32(stream);
						instance.hasCurPet = true;
						continue;
					case 29:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.BallNum = ProtocolParser.ReadUInt32(stream);
						instance.hasBallNum = true;
						continue;
					case 30:
						if(key.WireType != Wire.Varint)
							goto default;
						instance.ShareFb = ProtocolParser.ReadUInt32(stream);
						instance.hasShareFb = true;
						continue;
					default:
						ProtocolParser.SkipKey(stream, key);
						break;
				}
			}
			return instance;
		}
		#endregion
		
		
		#region Serialize
		
		/// <summary>
		/// Fields are written in ascending field order. The two strings and the three lists are
		/// omitted when null, but every numeric field is written on every call, zero included,
		/// whatever its has flag says.
		/// </summary>
		public static void Serialize(Stream stream, PlayerInfo instance)
		{
			// The writer is used only for the two floats, which it writes as 4 little-endian bytes
			// after their fixed32 keys 61 and 77.
			BinaryWriter bw = new BinaryWriter(stream);
			if(instance.Account != null)
			{
				
				stream.WriteByte(10);
				// Strings are written as UTF-8 bytes through WriteBytes, the form that ReadString
				// reads back under key 10.
				ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Account));
			}
			if(instance.Nickname != null)
			{
				
				stream.WriteByte(18);
				ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Nickname));
			}
			
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.Gold);
			stream.WriteByte(32);
			ProtocolParser.WriteUInt32(stream, instance.Head);
			stream.WriteByte(40);
			ProtocolParser.WriteUInt32(stream, instance.Accid);
			stream.WriteByte(48);
			ProtocolParser.WriteUInt32(stream, instance.PlayerId);
			stream.WriteByte(61);
			bw.Write(instance.Exp);
			stream.WriteByte(64);
			ProtocolParser.WriteUInt32(stream, instance.Lv);
			stream.WriteByte(77);
			bw.Write(instance.VipExp);
			stream.WriteByte(80);
			ProtocolParser.WriteUInt32(stream, instance.VipLv);
			stream.WriteByte(88);
			ProtocolParser.WriteUInt32(stream, instance.Dress);
			stream.WriteByte(96);
			ProtocolParser.WriteUInt64(stream, instance.Pool);
			// Each element gets its own key byte before its varint, matching the repeated reads in
			// Deserialize. An empty list writes nothing, so after a round trip its has flag stays
			// false.
			if(instance.UnlockGold != null)
			{
				foreach (var i in instance.UnlockGold)
				{
				
				stream.WriteByte(104);
				ProtocolParser.WriteUInt32(stream, i);
				}
			}
			if(instance.UnlockRate != null)
			{
				foreach (var i in instance.UnlockRate)
				{
				
				stream.WriteByte(112);
				ProtocolParser.WriteUInt32(stream, i);
				}
			}
			if(instance.UnlockClothes != null)
			{
				foreach (var i in instance.UnlockClothes)
				{
				
				stream.WriteByte(120);
				ProtocolParser.WriteUInt32(stream, i);
				}
			}
			// Fields 16 to 30 need two-byte keys: 16 << 3 = 128 encodes as 128, 1. Each later
			// field adds 8 to the first byte, up to 30 << 3 = 240, written as 240, 1.
			stream.Write(new byte[]{128, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.MapId);
			stream.Write(new byte[]{136, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.IsNew);
			stream.Write(new byte[]{144, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.IsFirstLogin);
			stream.Write(new byte[]{152, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.Sign);
			stream.Write(new byte[]{160, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.TimeGold);
			stream.Write(new byte[]{168, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.Guide);
			stream.Write(new byte[]{176, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.FreeTime);
			stream.Write(new byte[]{184, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.VipGift);
			stream.Write(new byte[]{192, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.Relogin);
			stream.Write(new byte[]{200, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.Coin);
			stream.Write(new byte[]{208, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.Energy);
			stream.Write(new byte[]{216, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.TaskNum);
			stream.Write(new byte[]{224, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.CurPet);
			stream.Write(new byte[]{232, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.BallNum);
			stream.Write(new byte[]{240, 1}, 0, 2);
			ProtocolParser.WriteUInt32(stream, instance.ShareFb);
		}
		
		/// <summary>
		/// The MemoryStream grows as needed, and ToArray copies out only the bytes that were
		/// written.
		/// </summary>
		public static byte[] SerializeToBytes(PlayerInfo instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
		#endregion

		
		
		/// <summary>
		///Account 1.
		/// </summary>
		
		public string Account { get; set; }
		
		
		/// <summary>
		///Nickname 2.
		/// </summary>
		
		public string Nickname { get; set; }
		
		
		/// <summary>
		///Gold 3.
		/// </summary>
		
		public uint Gold { get; set; }
		
		
		/// <summary>
		///Head 4.
		/// </summary>
		
		public uint Head { get; set; }
		
		
		/// <summary>
		///Accid 5.
		/// </summary>
		
		public uint Accid { get; set; }
		
		
		/// <summary>
		///PlayerId 6.
		/// </summary>
		
		public uint PlayerId { get; set; }
		
		
		/// <summary>
		///Exp 7.
		/// </summary>
		
		public float Exp { get; set; }
		
		
		/// <summary>
		///Lv 8.
		/// </summary>
		
		public uint Lv { get; set; }
		
		
		/// <summary>
		///VipExp 9.
		/// </summary>
		
		public float VipExp { get; set; }
		
		
		/// <summary>
		///VipLv 10.
		/// </summary>
		
		public uint VipLv { get; set; }
		
		
		/// <summary>
		///Dress 11.
		/// </summary>
		
		public uint Dress { get; set; }
		
		
		/// <summary>
		///Pool 12.
		/// </summary>
		
		public ulong Pool { get; set; }
		
		
		/// <summary>
		///UnlockGold 13.
		/// </summary>
		
		public List<uint> UnlockGold { get; set; }
		
		
		/// <summary>
		///UnlockRate 14.
		/// </summary>
		
		public List<uint> UnlockRate { get; set; }
		
		
		/// <summary>
		///UnlockClothes 15.
		/// </summary>
		
		public List<uint> UnlockClothes { get; set; }
		
		
		/// <summary>
		///MapId 16.
		/// </summary>
		
		public uint MapId { get; set; }
		
		
		/// <summary>
		///IsNew 17.
		/// </summary>
		
		public uint IsNew { get; set; }
		
		
		/// <summary>
		///IsFirstLogin 18.
		/// </summary>
		
		public uint IsFirstLogin { get; set; }
		
		
		/// <summary>
		///Sign 19.
		/// </summary>
		
		public uint Sign { get; set; }
		
		
		/// <summary>
		///TimeGold 20.
		/// </summary>
		
		public uint TimeGold { get; set; }
		
		
		/// <summary>
		///Guide 21.
		/// </summary>
		
		public uint Guide { get; set; }
		
		
		/// <summary>
		///FreeTime 22.
		/// </summary>
		
		public uint FreeTime { get; set; }
		
		
		/// <summary>
		///VipGift 23.
		/// </summary>
		
		public uint VipGift { get; set; }
		
		
		/// <summary>
		///Relogin 24.
		/// </summary>
		
		public uint Relogin { get; set; }
		
		
		/// <summary>
		///Coin 25.
		/// </summary>
		
		public uint Coin { get; set; }
		
		
		/// <summary>
		///Energy 26.
		/// </summary>
		
		public uint Energy { get; set; }
		
		
		/// <summary>
		///TaskNum 27.
		/// </summary>
		
		public uint TaskNum { get; set; }
		
		
		/// <summary>
		///CurPet 28.
		/// </summary>
		
		public uint CurPet { get; set; }
		
		
		/// <summary>
		///BallNum 29.
		/// </summary>
		
		public uint BallNum { get; set; }
		
		
		/// <summary>
		///ShareFb 30.
		/// </summary>
		
		public uint ShareFb { get; set; }
	}
	
}
