// Message classes the game uses that src/Msg lacked, in the style of the generated ones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	/// <summary>
	/// A coin on the board: id, par value, type and position (floats as fixed32).
	/// </summary>
	public class Coin
	{
		/// <summary>
		/// Id, Gold and Type are varints at keys 8, 16 and 24. X, Y and Z use wire type 5, four
		/// bytes each, which gives the keys 4 × 8 + 5 = 37, 45 and 53.
		/// </summary>
		public const int IdFieldID = 1;
		public const int GoldFieldID = 2;
		public const int TypeFieldID = 3;
		public const int XFieldID = 4;
		public const int YFieldID = 5;
		public const int ZFieldID = 6;

		/// <summary>
		/// These record which fields arrived: a coin with no X reads as X 0 with hasX false.
		/// </summary>
		public bool hasId;
		public bool hasGold;
		public bool hasType;
		public bool hasX;
		public bool hasY;
		public bool hasZ;

		public uint Id { get; set; }

		public uint Gold { get; set; }

		public uint Type { get; set; }

		public float X { get; set; }

		public float Y { get; set; }

		public float Z { get; set; }

		/// <summary>
		/// Parses the rest of the stream as one Coin. An embedded coin must go through
		/// DeserializeLengthDelimited instead, or it would take in the fields that follow it.
		/// </summary>
		public static Coin Deserialize(Stream stream)
		{
			Coin instance = new Coin();
			Deserialize(stream, instance);
			return instance;
		}

		/// <summary>
		/// Entry point used by AddCoins and ShotGold for their embedded coins.
		/// </summary>
		public static Coin DeserializeLengthDelimited(Stream stream)
		{
			Coin instance = new Coin();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static Coin Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new Coin());
		}

		/// <summary>
		/// Fills an existing coin. A buffer holding only key 8 and value 9 changes Id to 9 and
		/// leaves Gold, Type and the position as they were.
		/// </summary>
		public static Coin Deserialize(byte[] buffer, Coin instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static Coin Deserialize(Stream stream, Coin instance)
		{
			// Varint reads and float reads take turns on the same stream and advance one shared
			// position. The reader is not disposed, because disposing a BinaryReader also closes
			// the stream it wraps, and the caller still owns that stream.
			BinaryReader reader = new BinaryReader(stream);
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, reader, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// This path also makes its own reader, because AddCoins and ShotGold enter it with only
		/// the stream.
		/// </summary>
		public static Coin DeserializeLengthDelimited(Stream stream, Coin instance)
		{
			BinaryReader reader = new BinaryReader(stream);
			long limit = ProtocolParser.ReadUInt32(stream);
			// Turns the prefix into an absolute end: a 21-byte coin whose prefix ends at Position
			// 3 must stop exactly at 24.
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, reader, keyByte, instance);
			}
			// Reading past the limit means the last field crossed the boundary. This is reported
			// rather than leaving the outer message misaligned.
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, BinaryReader reader, int keyByte, Coin instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.Id = ProtocolParser.ReadUInt32(stream);
				instance.hasId = true;
				return;
			case 16:
				instance.Gold = ProtocolParser.ReadUInt32(stream);
				instance.hasGold = true;
				return;
			case 24:
				instance.Type = ProtocolParser.ReadUInt32(stream);
				instance.hasType = true;
				return;
			// Key 37 is field 4 with wire type 5. ReadSingle takes the next four bytes as a
			// little-endian IEEE float, the byte order fixed32 uses, so 1.5f arrives as 0, 0, 192,
			// 63.
			case 37:
				instance.X = reader.ReadSingle();
				instance.hasX = true;
				return;
			case 45:
				instance.Y = reader.ReadSingle();
				instance.hasY = true;
				return;
			case 53:
				instance.Z = reader.ReadSingle();
				instance.hasZ = true;
				return;
			}
			// Unknown keys are skipped. This includes a position field sent under another wire
			// type, such as field 4 as a varint with key 32.
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			// Key 0 can only come from corrupt or misaligned input, since field numbers start at
			// 1.
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// Writes all six fields every time. Each float takes 5 bytes, 15 in all, so a coin with
		/// Id, Gold and Type of 0 serializes to 6 + 15 = 21 bytes.
		/// </summary>
		public static void Serialize(Stream stream, Coin instance)
		{
			// The writer is not disposed, because disposing a BinaryWriter would close the stream
			// it wraps.
			BinaryWriter writer = new BinaryWriter(stream);
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Gold);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.Type);
			stream.WriteByte(37);
			// Writes four little-endian bytes, matching what ReadSingle expects when the coin is
			// read back.
			writer.Write(instance.X);
			stream.WriteByte(45);
			writer.Write(instance.Y);
			stream.WriteByte(53);
			writer.Write(instance.Z);
		}

		public static byte[] SerializeToBytes(Coin instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (43): coins to place; Type is the CoinOrigin.
	/// </summary>
	public class AddCoins
	{
		/// <summary>
		/// Type is field 1 at key 8. Each coin is a length-delimited field 2 at key 18, repeated
		/// once per coin.
		/// </summary>
		public const int TypeFieldID = 1;
		public const int CoinsFieldID = 2;

		public bool hasType;
		public bool hasCoins;

		public uint Type { get; set; }

		/// <summary>
		/// The Deserialize methods create an empty list when it is null. An instance built by hand
		/// may leave it null, and Serialize accepts that.
		/// </summary>
		public List<Coin> Coins { get; set; }

		public static AddCoins Deserialize(Stream stream)
		{
			AddCoins instance = new AddCoins();
			Deserialize(stream, instance);
			return instance;
		}

		public static AddCoins DeserializeLengthDelimited(Stream stream)
		{
			AddCoins instance = new AddCoins();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static AddCoins Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new AddCoins());
		}

		public static AddCoins Deserialize(byte[] buffer, AddCoins instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static AddCoins Deserialize(Stream stream, AddCoins instance)
		{
			// Reusing an instance appends the new coins to the old ones, since the list is created
			// only when missing.
			if (instance.Coins == null)
				instance.Coins = new List<Coin>();
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// Same append rule as Deserialize, bounded by the length prefix.
		/// </summary>
		public static AddCoins DeserializeLengthDelimited(Stream stream, AddCoins instance)
		{
			if (instance.Coins == null)
				instance.Coins = new List<Coin>();
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, AddCoins instance)
		{
			switch (keyByte)
			{
			// Type may come before or after the coins: protobuf fixes no field order, and each key
			// is handled as it arrives.
			case 8:
				instance.Type = ProtocolParser.ReadUInt32(stream);
				instance.hasType = true;
				return;
			case 18:
				// Each key 18 parses one Coin bounded by its own length prefix and adds it in
				// arrival order; duplicates are kept.
				instance.Coins.Add(Coin.DeserializeLengthDelimited(stream));
				instance.hasCoins = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, AddCoins instance)
		{
			// Type is written first, even when it is zero, before any coins.
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Type);
			if (instance.Coins != null)
			{
				foreach (Coin item in instance.Coins)
				{
					stream.WriteByte(18);
					// A coin's size is known only after it is written, so it goes to a scratch
					// stream first. A coin with all fields zero is 21 bytes, giving 18, 21, then
					// those 21 bytes.
					using (MemoryStream ms = new MemoryStream())
					{
						global::Msg.Coin.Serialize(ms, item);
						uint length = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, length);
						// Only the first length bytes of GetBuffer are valid; the rest of the
						// internal array is unused capacity.
						stream.Write(ms.GetBuffer(), 0, (int)length);
					}
				}
			}
		}

		public static byte[] SerializeToBytes(AddCoins instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (70): the client reads it and ignores it, so it has no fields.
	/// </summary>
	public class ModifyCoin
	{
		public static ModifyCoin Deserialize(Stream stream)
		{
			ModifyCoin instance = new ModifyCoin();
			Deserialize(stream, instance);
			return instance;
		}

		public static ModifyCoin DeserializeLengthDelimited(Stream stream)
		{
			ModifyCoin instance = new ModifyCoin();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static ModifyCoin Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new ModifyCoin());
		}

		public static ModifyCoin Deserialize(byte[] buffer, ModifyCoin instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Consumes the rest of the stream; the returned instance keeps nothing from it.
		/// </summary>
		public static ModifyCoin Deserialize(Stream stream, ModifyCoin instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static ModifyCoin DeserializeLengthDelimited(Stream stream, ModifyCoin instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, ModifyCoin instance)
		{
			// With no known fields, every key takes the skip path. A varint field costs its varint
			// bytes, and a length-delimited one costs its prefix plus that many bytes.
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, ModifyCoin instance)
		{
			// No fields: the message is its id alone.
		}

		/// <summary>
		/// Always returns an empty array.
		/// </summary>
		public static byte[] SerializeToBytes(ModifyCoin instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (65): rainbow coins gained or lost (Coin is signed).
	/// </summary>
	public class CoinChange
	{
		public const int CoinFieldID = 1;
		public const int TypeFieldID = 2;
		public const int SlotFieldID = 3;

		public bool hasCoin;
		public bool hasType;
		public bool hasSlot;

		/// <summary>
		/// Signed, unlike the other counts here. A negative value travels as a ten-byte varint.
		/// </summary>
		public int Coin { get; set; }

		public uint Type { get; set; }

		public uint Slot { get; set; }

		public static CoinChange Deserialize(Stream stream)
		{
			CoinChange instance = new CoinChange();
			Deserialize(stream, instance);
			return instance;
		}

		public static CoinChange DeserializeLengthDelimited(Stream stream)
		{
			CoinChange instance = new CoinChange();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static CoinChange Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new CoinChange());
		}

		public static CoinChange Deserialize(byte[] buffer, CoinChange instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reads the stream to its end; an empty body leaves Coin 0 with hasCoin false.
		/// </summary>
		public static CoinChange Deserialize(Stream stream, CoinChange instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static CoinChange DeserializeLengthDelimited(Stream stream, CoinChange instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, CoinChange instance)
		{
			switch (keyByte)
			{
			case 8:
				// A negative int32 is sent sign-extended to 64 bits, so it is read as a 64-bit
				// varint and cast back, keeping the low 32 bits. For example, -5 arrives as
				// 18446744073709551611 and becomes -5 again.
				instance.Coin = (int)ProtocolParser.ReadUInt64(stream);
				instance.hasCoin = true;
				return;
			case 16:
				instance.Type = ProtocolParser.ReadUInt32(stream);
				instance.hasType = true;
				return;
			case 24:
				// Type and Slot are plain unsigned varints, read as 32-bit values.
				instance.Slot = ProtocolParser.ReadUInt32(stream);
				instance.hasSlot = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, CoinChange instance)
		{
			stream.WriteByte(8);
			// Casting the int to ulong sign-extends it, so -5 is written as ten varint bytes,
			// while 7 is the single byte 7.
			ProtocolParser.WriteUInt64(stream, (ulong)instance.Coin);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Type);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.Slot);
		}

		public static byte[] SerializeToBytes(CoinChange instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (48): gold gained or lost (Gold is signed).
	/// </summary>
	public class GoldChange
	{
		/// <summary>
		/// Same shape and keys as CoinChange: a signed Gold in field 1, then Type and Slot.
		/// </summary>
		public const int GoldFieldID = 1;
		public const int TypeFieldID = 2;
		public const int SlotFieldID = 3;

		public bool hasGold;
		public bool hasType;
		public bool hasSlot;

		/// <summary>
		/// Signed, like CoinChange.Coin. The cast from the 64-bit read keeps only the low 32 bits.
		/// </summary>
		public int Gold { get; set; }

		public uint Type { get; set; }

		public uint Slot { get; set; }

		public static GoldChange Deserialize(Stream stream)
		{
			GoldChange instance = new GoldChange();
			Deserialize(stream, instance);
			return instance;
		}

		public static GoldChange DeserializeLengthDelimited(Stream stream)
		{
			GoldChange instance = new GoldChange();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static GoldChange Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new GoldChange());
		}

		public static GoldChange Deserialize(byte[] buffer, GoldChange instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static GoldChange Deserialize(Stream stream, GoldChange instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static GoldChange DeserializeLengthDelimited(Stream stream, GoldChange instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, GoldChange instance)
		{
			switch (keyByte)
			{
			case 8:
				// A 64-bit read is needed for negative values. A gain of 250 is the varint 250, 1,
				// and a loss of 1 is ten bytes that the cast turns back into -1.
				instance.Gold = (int)ProtocolParser.ReadUInt64(stream);
				instance.hasGold = true;
				return;
			case 16:
				instance.Type = ProtocolParser.ReadUInt32(stream);
				instance.hasType = true;
				return;
			case 24:
				instance.Slot = ProtocolParser.ReadUInt32(stream);
				instance.hasSlot = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, GoldChange instance)
		{
			stream.WriteByte(8);
			// Gold is written even when it is zero, as key 8 followed by the byte 0.
			ProtocolParser.WriteUInt64(stream, (ulong)instance.Gold);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Type);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.Slot);
		}

		public static byte[] SerializeToBytes(GoldChange instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (34): a dropped coin; Type is the drop mode.
	/// </summary>
	public class ShotGold
	{
		/// <summary>
		/// Type is a varint at key 8. Coin is an embedded message at key 18, field 2 with wire type
		/// 2.
		/// </summary>
		public const int TypeFieldID = 1;
		public const int CoinFieldID = 2;

		public bool hasType;
		/// <summary>
		/// hasCoin is set whether the coin was newly made or merged into an existing one.
		/// </summary>
		public bool hasCoin;

		public uint Type { get; set; }

		public global::Msg.Coin Coin { get; set; }

		public static ShotGold Deserialize(Stream stream)
		{
			ShotGold instance = new ShotGold();
			Deserialize(stream, instance);
			return instance;
		}

		public static ShotGold DeserializeLengthDelimited(Stream stream)
		{
			ShotGold instance = new ShotGold();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static ShotGold Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new ShotGold());
		}

		public static ShotGold Deserialize(byte[] buffer, ShotGold instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Parses a whole ShotGold. The embedded coin is bounded by its own prefix, so key bytes
		/// after it are read as ShotGold fields again.
		/// </summary>
		public static ShotGold Deserialize(Stream stream, ShotGold instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static ShotGold DeserializeLengthDelimited(Stream stream, ShotGold instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, ShotGold instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.Type = ProtocolParser.ReadUInt32(stream);
				instance.hasType = true;
				return;
			case 18:
				// If field 2 appears twice, the second copy is merged into the first Coin: the
				// fields it carries overwrite, and the fields it lacks stay.
				if (instance.Coin == null)
					instance.Coin = global::Msg.Coin.DeserializeLengthDelimited(stream);
				else
					global::Msg.Coin.DeserializeLengthDelimited(stream, instance.Coin);
				instance.hasCoin = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, ShotGold instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Type);
			// A null Coin is left out entirely, and the message then carries only Type.
			if (instance.Coin != null)
			{
				stream.WriteByte(18);
				// The coin is written to a scratch stream first so that its byte length can come
				// before it.
				using (MemoryStream ms = new MemoryStream())
				{
					global::Msg.Coin.Serialize(ms, instance.Coin);
					uint length = (uint)ms.Length;
					ProtocolParser.WriteUInt32(stream, length);
					// Copies exactly length bytes from the scratch buffer. With Type 0 and a
					// 21-byte coin the message is 8, 0, 18, 21, then the coin.
					stream.Write(ms.GetBuffer(), 0, (int)length);
				}
			}
		}

		public static byte[] SerializeToBytes(ShotGold instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// A coin or collectible that left the board.
	/// </summary>
	public class RGold
	{
		/// <summary>
		/// Three varint fields in the order Slot, Power and Id, at keys 8, 16 and 24.
		/// </summary>
		public const int SlotFieldID = 1;
		public const int PowerFieldID = 2;
		public const int IdFieldID = 3;

		public bool hasSlot;
		public bool hasPower;
		public bool hasId;

		public uint Slot { get; set; }

		public uint Power { get; set; }

		public uint Id { get; set; }

		public static RGold Deserialize(Stream stream)
		{
			RGold instance = new RGold();
			Deserialize(stream, instance);
			return instance;
		}

		public static RGold DeserializeLengthDelimited(Stream stream)
		{
			RGold instance = new RGold();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static RGold Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new RGold());
		}

		public static RGold Deserialize(byte[] buffer, RGold instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reads to end of stream; extra fields are skipped rather than rejected.
		/// </summary>
		public static RGold Deserialize(Stream stream, RGold instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static RGold DeserializeLengthDelimited(Stream stream, RGold instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, RGold instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.Slot = ProtocolParser.ReadUInt32(stream);
				instance.hasSlot = true;
				return;
			case 16:
				instance.Power = ProtocolParser.ReadUInt32(stream);
				instance.hasPower = true;
				return;
			case 24:
				instance.Id = ProtocolParser.ReadUInt32(stream);
				instance.hasId = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// All three fields are always written, so an RGold with Slot 2, Power 0 and Id 7 becomes
		/// 8, 2, 16, 0, 24, 7.
		/// </summary>
		public static void Serialize(Stream stream, RGold instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Slot);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Power);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(RGold instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (36): coins that left the board.
	/// </summary>
	public class ReduceGold
	{
		/// <summary>
		/// One repeated field of embedded RGold entries, at key 10.
		/// </summary>
		public const int CoinsFieldID = 1;

		public bool hasCoins;

		public List<RGold> Coins { get; set; }

		public static ReduceGold Deserialize(Stream stream)
		{
			ReduceGold instance = new ReduceGold();
			Deserialize(stream, instance);
			return instance;
		}

		public static ReduceGold DeserializeLengthDelimited(Stream stream)
		{
			ReduceGold instance = new ReduceGold();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static ReduceGold Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new ReduceGold());
		}

		public static ReduceGold Deserialize(byte[] buffer, ReduceGold instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Creates the list if needed, then appends every key-10 entry it finds.
		/// </summary>
		public static ReduceGold Deserialize(Stream stream, ReduceGold instance)
		{
			if (instance.Coins == null)
				instance.Coins = new List<RGold>();
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static ReduceGold DeserializeLengthDelimited(Stream stream, ReduceGold instance)
		{
			if (instance.Coins == null)
				instance.Coins = new List<RGold>();
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, ReduceGold instance)
		{
			switch (keyByte)
			{
			case 10:
				// Entries are appended in wire order. SendHandler fills this list with a single
				// entry, though the format allows any count.
				instance.Coins.Add(RGold.DeserializeLengthDelimited(stream));
				instance.hasCoins = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, ReduceGold instance)
		{
			// A null or empty list yields zero bytes, so the packet is then only its two-byte id.
			if (instance.Coins != null)
			{
				foreach (RGold item in instance.Coins)
				{
					stream.WriteByte(10);
					using (MemoryStream ms = new MemoryStream())
					{
						global::Msg.RGold.Serialize(ms, item);
						// For the six-byte RGold above, the entry is 10, 6, then its bytes, eight
						// bytes in all.
						uint length = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, length);
						stream.Write(ms.GetBuffer(), 0, (int)length);
					}
				}
			}
		}

		public static byte[] SerializeToBytes(ReduceGold instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (87): the jackpot.
	/// </summary>
	public class PoolData
	{
		/// <summary>
		/// CurPool, Coin and Time are varints at keys 8, 24 and 32; Name is a string at key 18.
		/// </summary>
		public const int CurPoolFieldID = 1;
		public const int NameFieldID = 2;
		public const int CoinFieldID = 3;
		public const int TimeFieldID = 4;

		public bool hasCurPool;
		public bool hasName;
		public bool hasCoin;
		public bool hasTime;

		public uint CurPool { get; set; }

		public string Name { get; set; }

		public uint Coin { get; set; }

		public uint Time { get; set; }

		public static PoolData Deserialize(Stream stream)
		{
			PoolData instance = new PoolData();
			Deserialize(stream, instance);
			return instance;
		}

		public static PoolData DeserializeLengthDelimited(Stream stream)
		{
			PoolData instance = new PoolData();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static PoolData Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new PoolData());
		}

		public static PoolData Deserialize(byte[] buffer, PoolData instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reads until the stream ends, so the body passed in must hold just this message.
		/// </summary>
		public static PoolData Deserialize(Stream stream, PoolData instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static PoolData DeserializeLengthDelimited(Stream stream, PoolData instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, PoolData instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.CurPool = ProtocolParser.ReadUInt32(stream);
				instance.hasCurPool = true;
				return;
			// Name arrives as a length prefix followed by UTF-8 bytes. A missing Name stays null
			// with hasName false.
			case 18:
				instance.Name = ProtocolParser.ReadString(stream);
				instance.hasName = true;
				return;
			case 24:
				instance.Coin = ProtocolParser.ReadUInt32(stream);
				instance.hasCoin = true;
				return;
			case 32:
				instance.Time = ProtocolParser.ReadUInt32(stream);
				instance.hasTime = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// Fields are written in order 1 to 4. A pool of 500 with no name becomes 8, 244, 3, 24, 0,
		/// 32, 0.
		/// </summary>
		public static void Serialize(Stream stream, PoolData instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.CurPool);
			// Name is the only field that can be left out: null omits it, while the numbers are
			// written even when they are zero.
			if (instance.Name != null)
			{
				stream.WriteByte(18);
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance.Name));
			}
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.Coin);
			stream.WriteByte(32);
			ProtocolParser.WriteUInt32(stream, instance.Time);
		}

		/// <summary>
		/// ToArray returns a copy sized to exactly the bytes written.
		/// </summary>
		public static byte[] SerializeToBytes(PoolData instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
