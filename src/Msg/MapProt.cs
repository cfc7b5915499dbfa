// Message classes the game uses that src/Msg lacked, in the style of the generated ones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	/// <summary>
	/// Server to client (28), also inside EnterMap: one stage with its coins and slot powers.
	/// </summary>
	public class Map
	{
		/// <summary>
		/// Field numbers from the protobuf schema. Each key byte used in ReadField and Serialize is
		/// the field number shifted left by three, ORed with the wire type: MapId (1) as a varint
		/// (type 0) gives 8, and Coins (4) as length-delimited (type 2) gives 34.
		/// </summary>
		public const int MapIdFieldID = 1;
		public const int LockFieldID = 2;
		public const int RotateScoreFieldID = 3;
		public const int CoinsFieldID = 4;
		public const int FlagFieldID = 5;
		public const int RewardFieldID = 6;
		public const int SlotsFieldID = 7;

		/// <summary>
		/// ReadField sets these to true when the matching field appears in the input, and nothing
		/// here resets them. Serialize ignores them and writes every scalar field, so a zero value
		/// is still sent.
		/// </summary>
		public bool hasMapId;
		public bool hasLock;
		public bool hasRotateScore;
		public bool hasCoins;
		public bool hasFlag;
		public bool hasReward;
		public bool hasSlots;

		public uint MapId { get; set; }

		public uint Lock { get; set; }

		public uint RotateScore { get; set; }

		/// <summary>
		/// Repeated field: each Coin arrives as its own key-34 entry, and decoding appends each one
		/// to this list rather than replacing it.
		/// </summary>
		public List<Coin> Coins { get; set; }

		public uint Flag { get; set; }

		public uint Reward { get; set; }

		public List<Slot> Slots { get; set; }

		/// <summary>
		/// Reads fields until the stream ends, so the stream must hold exactly one Map with no
		/// length prefix; an entry nested in a larger stream needs DeserializeLengthDelimited
		/// instead.
		/// </summary>
		public static Map Deserialize(Stream stream)
		{
			Map instance = new Map();
			Deserialize(stream, instance);
			return instance;
		}

		public static Map DeserializeLengthDelimited(Stream stream)
		{
			Map instance = new Map();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		/// <summary>
		/// Wraps the whole buffer in a MemoryStream and decodes all of it as one Map.
		/// </summary>
		public static Map Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new Map());
		}

		/// <summary>
		/// Decoding into an existing instance merges. Scalars present in the buffer overwrite,
		/// lists gain new entries after the old ones, and flags that are already true stay true.
		/// </summary>
		public static Map Deserialize(byte[] buffer, Map instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static Map Deserialize(Stream stream, Map instance)
		{
			// The lists are created before reading because ReadField adds to them directly; an
			// instance passed in with lists already filled keeps those entries, and new ones are
			// added after them.
			if (instance.Coins == null)
				instance.Coins = new List<Coin>();
			if (instance.Slots == null)
				instance.Slots = new List<Slot>();
			int keyByte;
			// ReadByte returns -1 only at end of stream, and that is the sole stop condition, so
			// the stream must end exactly where the message does.
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static Map DeserializeLengthDelimited(Stream stream, Map instance)
		{
			if (instance.Coins == null)
				instance.Coins = new List<Coin>();
			if (instance.Slots == null)
				instance.Slots = new List<Slot>();
			// The prefix is a varint counting the body's bytes. Adding the current Position turns
			// it into an absolute end offset, so the stream must support Position. For a 5-byte
			// body whose prefix ends at offset 12, reading stops once Position reaches 17.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				// Running out of data before the limit means the prefix claimed more bytes than
				// the stream holds.
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			// If the last field's value runs past the limit, Position ends above it. This is
			// treated as corrupt input rather than quietly taking bytes that belong to whatever
			// follows.
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, Map instance)
		{
			// Every known key fits in one byte because all field numbers are below 16. The raw
			// byte is therefore compared directly with precomputed keys, without decoding a varint
			// key.
			switch (keyByte)
			{
			case 8:
				instance.MapId = ProtocolParser.ReadUInt32(stream);
				instance.hasMapId = true;
				return;
			case 16:
				instance.Lock = ProtocolParser.ReadUInt32(stream);
				instance.hasLock = true;
				return;
			case 24:
				instance.RotateScore = ProtocolParser.ReadUInt32(stream);
				instance.hasRotateScore = true;
				return;
			case 34:
				// A nested Coin carries its own length prefix, so this call reads exactly that
				// many bytes and leaves the stream at the next key of this Map.
				instance.Coins.Add(Coin.DeserializeLengthDelimited(stream));
				instance.hasCoins = true;
				return;
			case 40:
				instance.Flag = ProtocolParser.ReadUInt32(stream);
				instance.hasFlag = true;
				return;
			case 48:
				instance.Reward = ProtocolParser.ReadUInt32(stream);
				instance.hasReward = true;
				return;
			case 58:
				instance.Slots.Add(Slot.DeserializeLengthDelimited(stream));
				instance.hasSlots = true;
				return;
			}
			// Any other byte starts either an unknown field or a known field with an unexpected
			// wire type. ReadKey decodes the full key, which may continue into further bytes, and
			// SkipKey discards its value, so such fields are passed over instead of failing.
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			// Field number 0 is reserved in protobuf, so a key carrying it means the bytes here
			// are not a valid message, and decoding stops with an exception.
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// Writes fields in field-number order with no has checks. A Map with MapId 5, every other
		/// scalar 0 and no lists encodes as 08 05 10 00 18 00 28 00 30 00, ten bytes.
		/// </summary>
		public static void Serialize(Stream stream, Map instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.MapId);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Lock);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.RotateScore);
			// A null or empty list writes nothing, which a reader sees the same as an absent
			// field.
			if (instance.Coins != null)
			{
				foreach (Coin item in instance.Coins)
				{
					stream.WriteByte(34);
					// Each Coin is first encoded into a scratch stream because its length has to
					// be written before its bytes.
					using (MemoryStream ms = new MemoryStream())
					{
						global::Msg.Coin.Serialize(ms, item);
						uint length = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, length);
						// GetBuffer returns the stream's internal array, which can be longer than
						// the data, so only length bytes are copied. A 3-byte Coin comes out as 22
						// 03 followed by those 3 bytes.
						stream.Write(ms.GetBuffer(), 0, (int)length);
					}
				}
			}
			stream.WriteByte(40);
			ProtocolParser.WriteUInt32(stream, instance.Flag);
			stream.WriteByte(48);
			ProtocolParser.WriteUInt32(stream, instance.Reward);
			if (instance.Slots != null)
			{
				foreach (Slot item in instance.Slots)
				{
					stream.WriteByte(58);
					using (MemoryStream ms = new MemoryStream())
					{
						global::Msg.Slot.Serialize(ms, item);
						uint length = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, length);
						stream.Write(ms.GetBuffer(), 0, (int)length);
					}
				}
			}
		}

		/// <summary>
		/// Returns an array sized exactly to the encoded data, taken from ToArray rather than
		/// GetBuffer. It holds only the message body, with no length prefix.
		/// </summary>
		public static byte[] SerializeToBytes(Map instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (27): all stages.
	/// </summary>
	public class MapData
	{
		/// <summary>
		/// Maps is field 1 with wire type 2, which gives the key byte 10 used below.
		/// </summary>
		public const int MapsFieldID = 1;

		public bool hasMaps;

		/// <summary>
		/// Decoding appends every key-10 entry in arrival order, so the list keeps the order the
		/// sender wrote.
		/// </summary>
		public List<Map> Maps { get; set; }

		public static MapData Deserialize(Stream stream)
		{
			MapData instance = new MapData();
			Deserialize(stream, instance);
			return instance;
		}

		public static MapData DeserializeLengthDelimited(Stream stream)
		{
			MapData instance = new MapData();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static MapData Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new MapData());
		}

		public static MapData Deserialize(byte[] buffer, MapData instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Decodes until the stream ends. Each Map inside is length-prefixed and read by
		/// Map.DeserializeLengthDelimited, which checks that it stays within its own bytes.
		/// </summary>
		public static MapData Deserialize(Stream stream, MapData instance)
		{
			if (instance.Maps == null)
				instance.Maps = new List<Map>();
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static MapData DeserializeLengthDelimited(Stream stream, MapData instance)
		{
			if (instance.Maps == null)
				instance.Maps = new List<Map>();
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

		private static void ReadField(Stream stream, int keyByte, MapData instance)
		{
			switch (keyByte)
			{
			case 10:
				// Each nested Map also creates its own Coins and Slots lists, so every decoded
				// entry has non-null lists even when none were sent.
				instance.Maps.Add(Map.DeserializeLengthDelimited(stream));
				instance.hasMaps = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, MapData instance)
		{
			// A null or empty Maps list writes zero bytes, so an empty MapData encodes to an empty
			// array.
			if (instance.Maps != null)
			{
				foreach (Map item in instance.Maps)
				{
					stream.WriteByte(10);
					using (MemoryStream ms = new MemoryStream())
					{
						// The whole Map is encoded into memory first. Map writes its scalars
						// unconditionally, so each entry takes at least 10 bytes plus its coins
						// and slots. A length of 128 or more needs two varint bytes; 130 is
						// written as 82 01.
						global::Msg.Map.Serialize(ms, item);
						uint length = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, length);
						stream.Write(ms.GetBuffer(), 0, (int)length);
					}
				}
			}
		}

		public static byte[] SerializeToBytes(MapData instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// A slot of the platform and its power.
	/// </summary>
	public class Slot
	{
		/// <summary>
		/// Id is read and written with key byte 8 and Power with 16, both as varints.
		/// </summary>
		public const int IdFieldID = 1;
		public const int PowerFieldID = 2;

		public bool hasId;
		public bool hasPower;

		public uint Id { get; set; }

		public uint Power { get; set; }

		public static Slot Deserialize(Stream stream)
		{
			Slot instance = new Slot();
			Deserialize(stream, instance);
			return instance;
		}

		public static Slot DeserializeLengthDelimited(Stream stream)
		{
			Slot instance = new Slot();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static Slot Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new Slot());
		}

		public static Slot Deserialize(byte[] buffer, Slot instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// A Slot has no lists to prepare, so this loop is the whole body, and it consumes the rest
		/// of the stream.
		/// </summary>
		public static Slot Deserialize(Stream stream, Slot instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static Slot DeserializeLengthDelimited(Stream stream, Slot instance)
		{
			// Map uses this for each key-58 entry; the prefix confines this Slot to its own bytes
			// inside the enclosing Map.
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

		private static void ReadField(Stream stream, int keyByte, Slot instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.Id = ProtocolParser.ReadUInt32(stream);
				instance.hasId = true;
				return;
			case 16:
				instance.Power = ProtocolParser.ReadUInt32(stream);
				instance.hasPower = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// Both fields are always written. Id 3 with Power 250 gives 08 03 10 FA 01, since 250
		/// needs a second varint byte.
		/// </summary>
		public static void Serialize(Stream stream, Slot instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Power);
		}

		public static byte[] SerializeToBytes(Slot instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (53): claim a stage reward.
	/// </summary>
	public class GetMapReward
	{
		/// <summary>
		/// The single field Id is carried under key byte 8.
		/// </summary>
		public const int IdFieldID = 1;

		public bool hasId;

		public uint Id { get; set; }

		public static GetMapReward Deserialize(Stream stream)
		{
			GetMapReward instance = new GetMapReward();
			Deserialize(stream, instance);
			return instance;
		}

		public static GetMapReward DeserializeLengthDelimited(Stream stream)
		{
			GetMapReward instance = new GetMapReward();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static GetMapReward Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new GetMapReward());
		}

		public static GetMapReward Deserialize(byte[] buffer, GetMapReward instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Any field besides Id is skipped, so a message holding only unknown fields decodes to Id
		/// 0 with hasId false.
		/// </summary>
		public static GetMapReward Deserialize(Stream stream, GetMapReward instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static GetMapReward DeserializeLengthDelimited(Stream stream, GetMapReward instance)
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

		private static void ReadField(Stream stream, int keyByte, GetMapReward instance)
		{
			switch (keyByte)
			{
			case 8:
				// If the key appears more than once, the last value wins, because the property is
				// simply overwritten.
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
		/// Only the Id is written, as 08 followed by its varint, so Id 12 becomes the two bytes 08
		/// 0C.
		/// </summary>
		public static void Serialize(Stream stream, GetMapReward instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(GetMapReward instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (78): one instance stage.
	/// </summary>
	public class Duplicate
	{
		/// <summary>
		/// Keys are 8, 16 and 24, all varints, as matched in ReadField.
		/// </summary>
		public const int IdFieldID = 1;
		public const int FreshTimeFieldID = 2;
		public const int TimesFieldID = 3;

		public bool hasId;
		public bool hasFreshTime;
		public bool hasTimes;

		public uint Id { get; set; }

		public uint FreshTime { get; set; }

		public uint Times { get; set; }

		public static Duplicate Deserialize(Stream stream)
		{
			Duplicate instance = new Duplicate();
			Deserialize(stream, instance);
			return instance;
		}

		public static Duplicate DeserializeLengthDelimited(Stream stream)
		{
			Duplicate instance = new Duplicate();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static Duplicate Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new Duplicate());
		}

		public static Duplicate Deserialize(byte[] buffer, Duplicate instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reads until end of stream; used for a standalone Duplicate, while DuplicateData reads
		/// nested ones through the length-delimited form.
		/// </summary>
		public static Duplicate Deserialize(Stream stream, Duplicate instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static Duplicate DeserializeLengthDelimited(Stream stream, Duplicate instance)
		{
			// Same bounded read as the other types; an entry that overruns its prefix throws
			// instead of consuming the next Duplicate in the list.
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

		/// <summary>
		/// Fields may arrive in any order, and each one is matched on its own, so FreshTime before
		/// Id decodes the same way.
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, Duplicate instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.Id = ProtocolParser.ReadUInt32(stream);
				instance.hasId = true;
				return;
			case 16:
				instance.FreshTime = ProtocolParser.ReadUInt32(stream);
				instance.hasFreshTime = true;
				return;
			case 24:
				instance.Times = ProtocolParser.ReadUInt32(stream);
				instance.hasTimes = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// All three fields are always written, so every Duplicate is at least six bytes: Id 1,
		/// FreshTime 0, Times 2 give 08 01 10 00 18 02.
		/// </summary>
		public static void Serialize(Stream stream, Duplicate instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.FreshTime);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.Times);
		}

		public static byte[] SerializeToBytes(Duplicate instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (79): all instance stages.
	/// </summary>
	public class DuplicateData
	{
		/// <summary>
		/// The list is field 1, length-delimited, giving key byte 10.
		/// </summary>
		public const int DuplicatesFieldID = 1;

		public bool hasDuplicates;

		public List<Duplicate> Duplicates { get; set; }

		public static DuplicateData Deserialize(Stream stream)
		{
			DuplicateData instance = new DuplicateData();
			Deserialize(stream, instance);
			return instance;
		}

		public static DuplicateData DeserializeLengthDelimited(Stream stream)
		{
			DuplicateData instance = new DuplicateData();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static DuplicateData Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new DuplicateData());
		}

		public static DuplicateData Deserialize(byte[] buffer, DuplicateData instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static DuplicateData Deserialize(Stream stream, DuplicateData instance)
		{
			// The list is created up front so that ReadField can add to it, and so that a message
			// with no entries still leaves an empty list rather than null.
			if (instance.Duplicates == null)
				instance.Duplicates = new List<Duplicate>();
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static DuplicateData DeserializeLengthDelimited(Stream stream, DuplicateData instance)
		{
			if (instance.Duplicates == null)
				instance.Duplicates = new List<Duplicate>();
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

		private static void ReadField(Stream stream, int keyByte, DuplicateData instance)
		{
			switch (keyByte)
			{
			case 10:
				// Each entry is a length-prefixed Duplicate appended in arrival order; duplicates
				// of the same Id are kept as separate entries.
				instance.Duplicates.Add(Duplicate.DeserializeLengthDelimited(stream));
				instance.hasDuplicates = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, DuplicateData instance)
		{
			// Each Duplicate is encoded to a scratch stream so its length can precede it; a
			// six-byte entry becomes 0A 06 and then those bytes.
			if (instance.Duplicates != null)
			{
				foreach (Duplicate item in instance.Duplicates)
				{
					stream.WriteByte(10);
					using (MemoryStream ms = new MemoryStream())
					{
						global::Msg.Duplicate.Serialize(ms, item);
						uint length = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, length);
						stream.Write(ms.GetBuffer(), 0, (int)length);
					}
				}
			}
		}

		public static byte[] SerializeToBytes(DuplicateData instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (80): the instance roller result.
	/// </summary>
	public class DuplicateRotateResult
	{
		/// <summary>
		/// Items is field 1, length-delimited, giving key byte 10.
		/// </summary>
		public const int ItemsFieldID = 1;

		public bool hasItems;

		public List<EItem> Items { get; set; }

		public static DuplicateRotateResult Deserialize(Stream stream)
		{
			DuplicateRotateResult instance = new DuplicateRotateResult();
			Deserialize(stream, instance);
			return instance;
		}

		public static DuplicateRotateResult DeserializeLengthDelimited(Stream stream)
		{
			DuplicateRotateResult instance = new DuplicateRotateResult();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static DuplicateRotateResult Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new DuplicateRotateResult());
		}

		public static DuplicateRotateResult Deserialize(byte[] buffer, DuplicateRotateResult instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static DuplicateRotateResult Deserialize(Stream stream, DuplicateRotateResult instance)
		{
			// Items is never null after decoding, even when the input is empty, so callers can
			// enumerate it without a check.
			if (instance.Items == null)
				instance.Items = new List<EItem>();
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static DuplicateRotateResult DeserializeLengthDelimited(Stream stream, DuplicateRotateResult instance)
		{
			if (instance.Items == null)
				instance.Items = new List<EItem>();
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

		private static void ReadField(Stream stream, int keyByte, DuplicateRotateResult instance)
		{
			switch (keyByte)
			{
			case 10:
				// Each item is a length-prefixed EItem, decoded within its own bytes and appended
				// in arrival order.
				instance.Items.Add(EItem.DeserializeLengthDelimited(stream));
				instance.hasItems = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, DuplicateRotateResult instance)
		{
			// A null Items list writes nothing, the same output as an empty list.
			if (instance.Items != null)
			{
				foreach (EItem item in instance.Items)
				{
					stream.WriteByte(10);
					using (MemoryStream ms = new MemoryStream())
					{
						// EItem writes both fields, so a small item encodes to four bytes and is
						// framed as 0A 04 plus those bytes.
						global::Msg.EItem.Serialize(ms, item);
						uint length = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, length);
						stream.Write(ms.GetBuffer(), 0, (int)length);
					}
				}
			}
		}

		public static byte[] SerializeToBytes(DuplicateRotateResult instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// An item id and count, in mail and roller results.
	/// </summary>
	public class EItem
	{
		/// <summary>
		/// Id uses key byte 8 and Num key byte 16, both varints.
		/// </summary>
		public const int IdFieldID = 1;
		public const int NumFieldID = 2;

		public bool hasId;
		public bool hasNum;

		public uint Id { get; set; }

		public uint Num { get; set; }

		public static EItem Deserialize(Stream stream)
		{
			EItem instance = new EItem();
			Deserialize(stream, instance);
			return instance;
		}

		public static EItem DeserializeLengthDelimited(Stream stream)
		{
			EItem instance = new EItem();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static EItem Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new EItem());
		}

		public static EItem Deserialize(byte[] buffer, EItem instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reads a bare EItem up to end of stream; lists of items use DeserializeLengthDelimited
		/// instead.
		/// </summary>
		public static EItem Deserialize(Stream stream, EItem instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static EItem DeserializeLengthDelimited(Stream stream, EItem instance)
		{
			// The prefix bounds this item, so reading stops at the next list entry of the
			// enclosing message.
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

		/// <summary>
		/// Unknown keys are skipped, so an item missing Num keeps Num 0 with hasNum false.
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, EItem instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.Id = ProtocolParser.ReadUInt32(stream);
				instance.hasId = true;
				return;
			case 16:
				instance.Num = ProtocolParser.ReadUInt32(stream);
				instance.hasNum = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// Id 7 with Num 3 encodes as 08 07 10 03; zero values are still written because no has
		/// flag is checked.
		/// </summary>
		public static void Serialize(Stream stream, EItem instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Num);
		}

		/// <summary>
		/// Returns only the item's own bytes, with no key or length prefix; those are added by the
		/// enclosing Serialize.
		/// </summary>
		public static byte[] SerializeToBytes(EItem instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
