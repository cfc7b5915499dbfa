/*
 * Maps a protobuf message with eleven numbered fields onto the Rank class, holding each value in a
 * property paired with a public has-flag. Every Deserialize overload funnels into one of two
 * stream readers: the plain reader, which consumes until end of stream, or the length-delimited
 * reader, which first reads a varint byte count and stops there. Both readers dispatch on the
 * single key byte, store the value, raise the matching flag, and skip keys they do not recognise.
 * Serialize writes fields in field-number order, and SerializeToBytes wraps it in a memory buffer;
 * the readers set the has-flags but the writer never consults them.
 */
namespace Msg
{
	public class Rank
	{
		/// <summary>
		/// Field numbers of the wire format; each key byte in the readers and the writer equals
		/// FieldID * 8 plus the wire type, e.g. PlayerId 1 * 8 + 0 (varint) = 8 and Name 3 * 8 + 2
		/// (length-delimited) = 26.
		/// </summary>
		public const int PlayerIdFieldID = 1;
		public const int _IdFieldID = 2;
		public const int NameFieldID = 3;
		public const int HeadFieldID = 4;
		public const int LvFieldID = 5;
		public const int VipFieldID = 6;
		public const int GoldFieldID = 7;
		public const int ConsumeGoldFieldID = 8;
		public const int CoinFieldID = 9;
		public const int CurCoinFieldID = 10;
		public const int ExpFieldID = 11;
		public Rank() {}
		
		private uint _PlayerId;
		public uint PlayerId
		{
			get { return _PlayerId; }
			set { _PlayerId = value; }
		}
		/// <summary>
		/// Set true only by the readers when the field appears in the input; it stays false on a
		/// fresh instance, and Serialize ignores it, so a false flag does not stop the value from
		/// being written.
		/// </summary>
		public bool hasPlayerId;
		
		private string __Id;
		public string _Id
		{
			get { return __Id; }
			set { __Id = value; }
		}
		public bool has_Id;
		
		private string _Name;
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		public bool hasName;
		
		private uint _Head;
		public uint Head
		{
			get { return _Head; }
			set { _Head = value; }
		}
		public bool hasHead;
		
		private uint _Lv;
		public uint Lv
		{
			get { return _Lv; }
			set { _Lv = value; }
		}
		public bool hasLv;
		
		private uint _Vip;
		public uint Vip
		{
			get { return _Vip; }
			set { _Vip = value; }
		}
		public bool hasVip;
		
		private uint _Gold;
		public uint Gold
		{
			get { return _Gold; }
			set { _Gold = value; }
		}
		public bool hasGold;
		
		private uint _ConsumeGold;
		public uint ConsumeGold
		{
			get { return _ConsumeGold; }
			set { _ConsumeGold = value; }
		}
		public bool hasConsumeGold;
		
		private uint _Coin;
		public uint Coin
		{
			get { return _Coin; }
			set { _Coin = value; }
		}
		public bool hasCoin;
		
		private uint _CurCoin;
		public uint CurCoin
		{
			get { return _CurCoin; }
			set { _CurCoin = value; }
		}
		public bool hasCurCoin;
		
		private uint _Exp;
		public uint Exp
		{
			get { return _Exp; }
			set { _Exp = value; }
		}
		public bool hasExp;
		/// <summary>
		/// Deserialize the Rank instance from the stream
		/// </summary>
		/// <param name="stream">The stream containing the serialized protobuf data</param>
		/// <returns>The updated instance</returns>
		public static Msg.Rank Deserialize(global::System.IO.Stream stream)
		{
			// A fresh instance means any field absent from the stream stays at its default (0 or
			// null) with its flag false.
			Msg.Rank instance = new Msg.Rank();
			Msg.Rank.Deserialize(stream, instance);
			return instance;
		}
		/// <summary>
		/// Deserialize a length delimited Rank instance from the stream
		/// </summary>
		/// <param name="stream">The stream containing the serialized protobuf data</param>
		/// <returns>The updated instance</returns>
		public static Msg.Rank DeserializeLengthDelimited(global::System.IO.Stream stream)
		{
			// Reads exactly one length-prefixed message and leaves the stream just past it, which
			// is how RankData reads each entry of its Ranks list from a shared stream.
			Msg.Rank instance = new Msg.Rank();
			Msg.Rank.DeserializeLengthDelimited(stream, instance);
			return instance;
		}
		/// <summary>
		/// Deserialize the Rank instance from the byte array
		/// </summary>
		/// <param name="buffer">The buffer storing the serialized protobuf byte array</param>
		/// <returns>The updated instance</returns>
		public static Msg.Rank Deserialize(byte[] buffer)
		{
			Msg.Rank instance = new Msg.Rank();
			// The MemoryStream spans the whole buffer, so the plain reader treats every byte of it
			// as one message.
			using (global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream(buffer))
				Msg.Rank.Deserialize(stream, instance);
			return instance;
		}
		/// <summary>
		/// Deserialize the specified byte buffer into the supplied instance
		/// </summary>
		/// <param name="buffer">The buffer storing the serialized protobuf byte array</param>
		/// <param name="instance">the instance to Deserialize into.</param>
		/// <returns>The updated instance</returns>
		public static Msg.Rank Deserialize(byte[] buffer, Msg.Rank instance)
		{
			// Fields present in the buffer overwrite those already on instance; absent ones keep
			// their current values and flags.
			using (global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream(buffer))
				Msg.Rank.Deserialize(stream, instance);
			return instance;
		}
		/// <summary>
		/// Deserialize the Rank instance from the stream
		/// </summary>
		/// <param name="stream">The stream containing the serialized protobuf data</param>
		/// <param name="instance">the instance to Deserialize into.</param>
		/// <returns>The updated instance</returns>
		public static Msg.Rank Deserialize(global::System.IO.Stream stream, Msg.Rank instance)
		{
			while (true)
			{
				// End of stream is the only normal stop here, so the stream must hold exactly one
				// message; any bytes after it would be parsed as more fields of this one.
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					break;
				}
				// Matching on one byte works because field numbers 1 to 11 with wire types 0 or 2
				// all give keys below 128, which a varint encodes in a single byte.
				switch (keyByte)
				{
				case 8:
				{
					// If a field appears twice, the later value replaces the earlier one.
					instance.PlayerId = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasPlayerId = true;
					break;
				}
				case 18:
				{
					instance._Id = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
					
					instance.has_Id = true;
					break;
				}
				case 26:
				{
					instance.Name = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
					
					instance.hasName = true;
					break;
				}
				case 32:
				{
					instance.Head = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasHead = true;
					break;
				}
				case 40:
				{
					instance.Lv = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasLv = true;
					break;
				}
				case 48:
				{
					instance.Vip = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasVip = true;
					break;
				}
				case 56:
				{
					instance.Gold = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasGold = true;
					break;
				}
				case 64:
				{
					instance.ConsumeGold = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasConsumeGold = true;
					break;
				}
				case 72:
				{
					instance.Coin = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasCoin = true;
					break;
				}
				case 80:
				{
					instance.CurCoin = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasCurCoin = true;
					break;
				}
				case 88:
				{
					instance.Exp = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasExp = true;
					break;
				}
				default:
				{
					// Any other key byte may begin a multi-byte key, so ReadKey combines it with
					// further bytes from the stream to recover the field number and wire type.
					SilentOrbit.ProtocolBuffers.Key key = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
					uint field = key.Field;
					// Field number 0 is never valid in protobuf, so it signals a corrupt or
					// misaligned stream rather than an unrecognised field.
					if (field == 0)
						throw new global::System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
					// SkipKey advances past the unrecognised value according to its wire type, so
					// a message carrying extra fields still parses.
					SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
					continue;
				}
				}
			}

			
			return instance;
		}
		
		/// <summary>
		/// Deserializes a length-delimited Rank instance from the stream.
		/// </summary>
		/// <param name="stream">The stream to deserialize the object from.</param>
		/// <param name="instance">The instance to deserialize into.</param>
		public static Msg.Rank DeserializeLengthDelimited(global::System.IO.Stream stream, Msg.Rank instance)
		{
			// The varint prefix counts the bytes of the message body. The stream must support
			// Position, because the end is tracked as an absolute offset; for example, a prefix of
			// 12 read with Position then at 40 gives endPosition 52.
			long limit = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
			long endPosition = stream.Position + limit;
			while (stream.Position < endPosition)
			{
				int keyByte = stream.ReadByte();
				// Running out of data before endPosition means the prefix promised more bytes than
				// exist, which is an error here, unlike in the plain reader.
				if (keyByte == -1)
				{
					throw new global::System.IO.EndOfStreamException();
				}
				switch (keyByte)
				{
				case 8:
				{
					instance.PlayerId = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasPlayerId = true;
					break;
				}
				case 18:
				{
					instance._Id = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
					
					instance.has_Id = true;
					break;
				}
				case 26:
				{
					instance.Name = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
					
					instance.hasName = true;
					break;
				}
				case 32:
				{
					instance.Head = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasHead = true;
					break;
				}
				case 40:
				{
					instance.Lv = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasLv = true;
					break;
				}
				case 48:
				{
					instance.Vip = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasVip = true;
					break;
				}
				case 56:
				{
					instance.Gold = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasGold = true;
					break;
				}
				case 64:
				{
					instance.ConsumeGold = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasConsumeGold = true;
					break;
				}
				case 72:
				{
					instance.Coin = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasCoin = true;
					break;
				}
				case 80:
				{
					instance.CurCoin = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasCurCoin = true;
					break;
				}
				case 88:
				{
					instance.Exp = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasExp = true;
					break;
				}
				default:
				{
					SilentOrbit.ProtocolBuffers.Key key = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
					uint field = key.Field;
					if (field == 0)
						throw new global::System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
					SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
					continue;
				}
				}
			}
			
			// The loop exits once Position reaches or passes endPosition. If the last value
			// crossed the boundary (e.g. ending at 54 with endPosition 52), this check throws
			// rather than return a message that consumed bytes belonging to whatever follows.
			if (stream.Position != endPosition)
			{
				throw new global::System.InvalidOperationException("Read past max limit");
			}

			
			return instance;
		}
		
        /// <summary>
        /// Serialize the instance into the stream
        /// </summary>
        /// <param name="stream">The stream to serialize into</param>
        /// <param name="instance">The object to serialize</param>
		public static void Serialize(global::System.IO.Stream stream, Msg.Rank instance)
		{
				// Numeric fields are written unconditionally, even when zero or when their
				// has-flag is false, so reading the output back sets every numeric flag true.
				stream.WriteByte(8);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.PlayerId);
			// Strings are written only when non-null; a null _Id or Name produces no bytes and
			// reads back as null with its flag false.
			if (instance._Id != null)
			{
				stream.WriteByte(18);
				// The string is encoded as UTF-8, and WriteBytes emits it as a length-delimited
				// value, matching what ReadString expects under key 18.
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBytes(stream, global::System.Text.Encoding.UTF8.GetBytes(instance._Id));
			}
			if (instance.Name != null)
			{
				stream.WriteByte(26);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBytes(stream, global::System.Text.Encoding.UTF8.GetBytes(instance.Name));
			}
				// Key bytes stay in ascending field order, though the readers accept fields in any
				// order.
				stream.WriteByte(32);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Head);
				stream.WriteByte(40);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Lv);
				stream.WriteByte(48);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Vip);
				stream.WriteByte(56);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Gold);
				stream.WriteByte(64);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.ConsumeGold);
				stream.WriteByte(72);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Coin);
				stream.WriteByte(80);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.CurCoin);
				stream.WriteByte(88);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Exp);
		}
		
		/// <summary>
		/// Serializes the instance and returns the resulting byte array
		/// </summary>
		/// <returns>The serialized object in a newly constructed byte array</returns>
		/// <param name="instance">The object to serialize</param>
		public static byte[] SerializeToBytes(Msg.Rank instance)
		{
			// ToArray copies only the bytes written, not the stream's spare capacity, so the array
			// length equals the encoded message size.
			using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream())
			{
				Msg.Rank.Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
	
}
