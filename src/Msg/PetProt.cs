// Message classes the game uses that src/Msg lacked, in the style of the generated ones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	/// <summary>
	/// Server to client (81): one pet.
	/// </summary>
	public class Pet
	{
		/// <summary>
		/// Field numbers on the wire. Each key byte in ReadField and Serialize is the field number
		/// shifted left three bits, with wire type 0 (varint) in the low bits. So field 1 gives 8
		/// and field 6 gives 48.
		/// </summary>
		public const int PetIdFieldID = 1;
		public const int LvFieldID = 2;
		public const int LifeTimeFieldID = 3;
		public const int OnGoldFieldID = 4;
		public const int TotalGoldFieldID = 5;
		public const int ResetTimeFieldID = 6;

		/// <summary>
		/// Presence flags. ReadField sets each flag when it reads the matching key. Serialize
		/// ignores these flags and never sets them, and deserializing into an existing instance
		/// never clears them.
		/// </summary>
		public bool hasPetId;
		public bool hasLv;
		public bool hasLifeTime;
		public bool hasOnGold;
		public bool hasTotalGold;
		public bool hasResetTime;

		/// <summary>
		/// All six values are varint-encoded uint32. Values below 128 take one byte; a value such
		/// as 300 takes two, AC 02.
		/// </summary>
		public uint PetId { get; set; }

		public uint Lv { get; set; }

		public uint LifeTime { get; set; }

		public uint OnGold { get; set; }

		public uint TotalGold { get; set; }

		public uint ResetTime { get; set; }

		/// <summary>
		/// Reads until the stream ends, so the stream must hold exactly one Pet and nothing after
		/// it. Inside an enclosing message, use DeserializeLengthDelimited instead.
		/// </summary>
		public static Pet Deserialize(Stream stream)
		{
			Pet instance = new Pet();
			Deserialize(stream, instance);
			return instance;
		}

		public static Pet DeserializeLengthDelimited(Stream stream)
		{
			Pet instance = new Pet();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static Pet Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new Pet());
		}

		/// <summary>
		/// Fills the given instance instead of a new one. Fields missing from the buffer keep their
		/// earlier values and their earlier has flags.
		/// </summary>
		public static Pet Deserialize(byte[] buffer, Pet instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// A ReadByte result of -1 between fields is the normal end of the message. A stream that
		/// ends inside a field is left to ProtocolParser to detect.
		/// </summary>
		public static Pet Deserialize(Stream stream, Pet instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// Expects a varint byte count before the fields; this is how PetData embeds each Pet. The
		/// limit is the count plus the position just after the count. For example, a count of 12
		/// read at offset 3 leaves Position at 4, giving a limit of 16. Because Position is read,
		/// the stream must support it.
		/// </summary>
		public static Pet DeserializeLengthDelimited(Stream stream, Pet instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				// The stream ran out before the declared byte count was consumed.
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			// The loop checks the position only before each key. A final field whose bytes run
			// past the limit therefore ends the loop with Position above the limit and is caught
			// here.
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		/// <summary>
		/// Fast path that matches the known single-byte keys directly. Any other byte falls through
		/// to generic key decoding and is skipped. This includes a known field arriving with
		/// another wire type, for example 10 (field 1, length-delimited).
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, Pet instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.PetId = ProtocolParser.ReadUInt32(stream);
				instance.hasPetId = true;
				return;
			case 16:
				instance.Lv = ProtocolParser.ReadUInt32(stream);
				instance.hasLv = true;
				return;
			case 24:
				instance.LifeTime = ProtocolParser.ReadUInt32(stream);
				instance.hasLifeTime = true;
				return;
			case 32:
				instance.OnGold = ProtocolParser.ReadUInt32(stream);
				instance.hasOnGold = true;
				return;
			case 40:
				instance.TotalGold = ProtocolParser.ReadUInt32(stream);
				instance.hasTotalGold = true;
				return;
			case 48:
				instance.ResetTime = ProtocolParser.ReadUInt32(stream);
				instance.hasResetTime = true;
				return;
			}
			// ReadKey starts from the byte already consumed and reads any further key bytes. This
			// is how keys for field numbers above 15, which take more than one byte, are decoded.
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			// Field number 0 is not valid in the protobuf format. Seeing it means the reader is
			// out of step with the data, typically after a wrong length or a truncated field.
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			// Skips the unknown field according to its wire type, so a sender that adds fields
			// does not break this reader.
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// Writes all six fields in field order whether or not the has flags are set, so zero
		/// values are sent as well. For example, PetId 5 and Lv 300 begin the output with 08 05 10
		/// AC 02.
		/// </summary>
		public static void Serialize(Stream stream, Pet instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.PetId);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Lv);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.LifeTime);
			stream.WriteByte(32);
			ProtocolParser.WriteUInt32(stream, instance.OnGold);
			stream.WriteByte(40);
			ProtocolParser.WriteUInt32(stream, instance.TotalGold);
			stream.WriteByte(48);
			ProtocolParser.WriteUInt32(stream, instance.ResetTime);
		}

		/// <summary>
		/// ToArray copies only the bytes written, whereas GetBuffer could return extra unused
		/// capacity.
		/// </summary>
		public static byte[] SerializeToBytes(Pet instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (82): all pets.
	/// </summary>
	public class PetData
	{
		public const int PetsFieldID = 1;

		/// <summary>
		/// Becomes true once at least one Pet is read. A null or empty list serializes to zero
		/// bytes and reads back as an empty list with hasPets still false.
		/// </summary>
		public bool hasPets;

		public List<Pet> Pets { get; set; }

		public static PetData Deserialize(Stream stream)
		{
			PetData instance = new PetData();
			Deserialize(stream, instance);
			return instance;
		}

		public static PetData DeserializeLengthDelimited(Stream stream)
		{
			PetData instance = new PetData();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static PetData Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new PetData());
		}

		public static PetData Deserialize(byte[] buffer, PetData instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// The list is created before reading so ReadField can add to it. A list already on the
		/// instance is appended to, not cleared, so reusing an instance accumulates pets.
		/// </summary>
		public static PetData Deserialize(Stream stream, PetData instance)
		{
			if (instance.Pets == null)
				instance.Pets = new List<Pet>();
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// Each embedded Pet is read through its own length-limited call. That call stops at the
		/// Pet's end, so the loop here moves on to the next element key.
		/// </summary>
		public static PetData DeserializeLengthDelimited(Stream stream, PetData instance)
		{
			if (instance.Pets == null)
				instance.Pets = new List<Pet>();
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

		private static void ReadField(Stream stream, int keyByte, PetData instance)
		{
			switch (keyByte)
			{
			// Key 10 is field 1 with wire type 2 (length-delimited). A repeated field appears once
			// per element, and each occurrence adds one Pet in wire order.
			case 10:
				instance.Pets.Add(Pet.DeserializeLengthDelimited(stream));
				instance.hasPets = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, PetData instance)
		{
			// A null list writes nothing, which the reader cannot tell apart from an empty one.
			if (instance.Pets != null)
			{
				foreach (Pet item in instance.Pets)
				{
					// Each Pet is written to a scratch stream first, because its byte count must
					// come before its bytes. A Pet that takes 12 bytes goes out as 0A 0C followed
					// by those 12 bytes.
					stream.WriteByte(10);
					using (MemoryStream ms = new MemoryStream())
					{
						global::Msg.Pet.Serialize(ms, item);
						uint length = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, length);
						// GetBuffer avoids copying the scratch data, but its array can be longer
						// than what was written. So exactly length bytes are copied, matching the
						// prefix just written.
						stream.Write(ms.GetBuffer(), 0, (int)length);
					}
				}
			}
		}

		public static byte[] SerializeToBytes(PetData instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (83).
	/// </summary>
	public class CompoundPet
	{
		/// <summary>
		/// CompoundPet, PetUp, ChangePet, ClothesUp and UseSkill all share this shape: one varint
		/// field 1 with key byte 8. The message types differ only in class name.
		/// </summary>
		public const int IdFieldID = 1;

		public bool hasId;

		public uint Id { get; set; }

		public static CompoundPet Deserialize(Stream stream)
		{
			CompoundPet instance = new CompoundPet();
			Deserialize(stream, instance);
			return instance;
		}

		public static CompoundPet DeserializeLengthDelimited(Stream stream)
		{
			CompoundPet instance = new CompoundPet();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static CompoundPet Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new CompoundPet());
		}

		public static CompoundPet Deserialize(byte[] buffer, CompoundPet instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Unknown or repeated keys are allowed. If field 1 appears twice, the later value
		/// overwrites the earlier one.
		/// </summary>
		public static CompoundPet Deserialize(Stream stream, CompoundPet instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// Used when this message is embedded in another message after a varint byte count. A
		/// standalone buffer has no such prefix and goes through Deserialize instead.
		/// </summary>
		public static CompoundPet DeserializeLengthDelimited(Stream stream, CompoundPet instance)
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

		/// <summary>
		/// Only key 8 is recognised. Every other field is decoded by ProtocolParser and dropped,
		/// after the field-zero check.
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, CompoundPet instance)
		{
			switch (keyByte)
			{
			case 8:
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
		/// Id is always written, so an Id of 0 is sent as the two bytes 08 00 rather than being
		/// left out. An Id of 200 becomes 08 C8 01.
		/// </summary>
		public static void Serialize(Stream stream, CompoundPet instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(CompoundPet instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (84).
	/// </summary>
	public class PetUp
	{
		public const int IdFieldID = 1;

		public bool hasId;

		public uint Id { get; set; }

		public static PetUp Deserialize(Stream stream)
		{
			PetUp instance = new PetUp();
			Deserialize(stream, instance);
			return instance;
		}

		public static PetUp DeserializeLengthDelimited(Stream stream)
		{
			PetUp instance = new PetUp();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static PetUp Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new PetUp());
		}

		public static PetUp Deserialize(byte[] buffer, PetUp instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reads key/value pairs until ReadByte reports the end of the stream. An empty buffer
		/// therefore yields an instance with hasId false and Id 0.
		/// </summary>
		public static PetUp Deserialize(Stream stream, PetUp instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// The byte count is added to the position reached after reading it, so the fields that
		/// follow must fill exactly that many bytes or an exception is thrown.
		/// </summary>
		public static PetUp DeserializeLengthDelimited(Stream stream, PetUp instance)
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

		/// <summary>
		/// Key 8 means field 1, varint. Any other key goes through ReadKey and SkipKey, so extra
		/// fields from the sender are tolerated.
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, PetUp instance)
		{
			switch (keyByte)
			{
			case 8:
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
		/// No length prefix is written here. Callers that embed this message must prepend the byte
		/// count themselves, as PetData does for Pet.
		/// </summary>
		public static void Serialize(Stream stream, PetUp instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(PetUp instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (85).
	/// </summary>
	public class ChangePet
	{
		public const int IdFieldID = 1;

		public bool hasId;

		public uint Id { get; set; }

		public static ChangePet Deserialize(Stream stream)
		{
			ChangePet instance = new ChangePet();
			Deserialize(stream, instance);
			return instance;
		}

		public static ChangePet DeserializeLengthDelimited(Stream stream)
		{
			ChangePet instance = new ChangePet();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static ChangePet Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new ChangePet());
		}

		public static ChangePet Deserialize(byte[] buffer, ChangePet instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reads into the supplied instance, so a reused ChangePet keeps its old Id and hasId when
		/// the new data has no field 1.
		/// </summary>
		public static ChangePet Deserialize(Stream stream, ChangePet instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// Throws EndOfStreamException if the data ends early. Throws InvalidOperationException if
		/// the last field overruns the declared count.
		/// </summary>
		public static ChangePet DeserializeLengthDelimited(Stream stream, ChangePet instance)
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

		/// <summary>
		/// Same dispatch as the other single-Id messages. A field number of 0 after full key
		/// decoding is rejected as corrupt data.
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, ChangePet instance)
		{
			switch (keyByte)
			{
			case 8:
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
		/// Output is always key byte 8 followed by the varint Id: two bytes for Ids below 128, up
		/// to six bytes for the largest uint.
		/// </summary>
		public static void Serialize(Stream stream, ChangePet instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(ChangePet instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (68).
	/// </summary>
	public class ClothesUp
	{
		public const int IdFieldID = 1;

		public bool hasId;

		public uint Id { get; set; }

		public static ClothesUp Deserialize(Stream stream)
		{
			ClothesUp instance = new ClothesUp();
			Deserialize(stream, instance);
			return instance;
		}

		public static ClothesUp DeserializeLengthDelimited(Stream stream)
		{
			ClothesUp instance = new ClothesUp();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static ClothesUp Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new ClothesUp());
		}

		public static ClothesUp Deserialize(byte[] buffer, ClothesUp instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// The byte-array overloads wrap the buffer in a MemoryStream and arrive here. Reading
		/// stops at the buffer's end.
		/// </summary>
		public static ClothesUp Deserialize(Stream stream, ClothesUp instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// For example, a prefix of 2 followed by 08 07 sets Id to 7 and leaves Position exactly at
		/// the limit.
		/// </summary>
		public static ClothesUp DeserializeLengthDelimited(Stream stream, ClothesUp instance)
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

		/// <summary>
		/// Field 1 sent with a non-varint wire type does not match key 8. It is skipped, so Id
		/// stays unset.
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, ClothesUp instance)
		{
			switch (keyByte)
			{
			case 8:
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
		/// Writes the Id with no regard to hasId, so reading an empty message and serializing it
		/// again produces 08 00.
		/// </summary>
		public static void Serialize(Stream stream, ClothesUp instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(ClothesUp instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Both ways (69): the clothes skill used.
	/// </summary>
	public class UseSkill
	{
		public const int IdFieldID = 1;

		public bool hasId;

		public uint Id { get; set; }

		public static UseSkill Deserialize(Stream stream)
		{
			UseSkill instance = new UseSkill();
			Deserialize(stream, instance);
			return instance;
		}

		public static UseSkill DeserializeLengthDelimited(Stream stream)
		{
			UseSkill instance = new UseSkill();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static UseSkill Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new UseSkill());
		}

		public static UseSkill Deserialize(byte[] buffer, UseSkill instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// The doc comment marks this message as travelling both ways. The same Deserialize and
		/// Serialize pair is used for either direction.
		/// </summary>
		public static UseSkill Deserialize(Stream stream, UseSkill instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// The limit is a long, so adding the current position to the uint byte count cannot
		/// overflow.
		/// </summary>
		public static UseSkill DeserializeLengthDelimited(Stream stream, UseSkill instance)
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

		/// <summary>
		/// Key 8 sets Id and hasId. Other keys are skipped, after rejecting field number 0.
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, UseSkill instance)
		{
			switch (keyByte)
			{
			case 8:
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
		/// Two to six bytes are produced, depending on the size of Id.
		/// </summary>
		public static void Serialize(Stream stream, UseSkill instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(UseSkill instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (41): items whose count changed.
	/// </summary>
	public class ItemChange
	{
		public const int ItemsFieldID = 1;

		/// <summary>
		/// Same presence rule as PetData.hasPets: true only after at least one Item has been read.
		/// </summary>
		public bool hasItems;

		public List<Item> Items { get; set; }

		public static ItemChange Deserialize(Stream stream)
		{
			ItemChange instance = new ItemChange();
			Deserialize(stream, instance);
			return instance;
		}

		public static ItemChange DeserializeLengthDelimited(Stream stream)
		{
			ItemChange instance = new ItemChange();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static ItemChange Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new ItemChange());
		}

		public static ItemChange Deserialize(byte[] buffer, ItemChange instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Creates the list when it is null. Items read from the stream are appended after any
		/// already present on a reused instance.
		/// </summary>
		public static ItemChange Deserialize(Stream stream, ItemChange instance)
		{
			if (instance.Items == null)
				instance.Items = new List<Item>();
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// Each element's own length-limited read ends at that element's boundary, and this outer
		/// loop then checks against the whole message's limit.
		/// </summary>
		public static ItemChange DeserializeLengthDelimited(Stream stream, ItemChange instance)
		{
			if (instance.Items == null)
				instance.Items = new List<Item>();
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

		private static void ReadField(Stream stream, int keyByte, ItemChange instance)
		{
			switch (keyByte)
			{
			// Key 10 is field 1, length-delimited. Each occurrence holds one Item with its own
			// byte count, which Item.DeserializeLengthDelimited reads.
			case 10:
				instance.Items.Add(Item.DeserializeLengthDelimited(stream));
				instance.hasItems = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// Items are written in list order as separate field-1 entries, so the reader rebuilds the
		/// list in the same order.
		/// </summary>
		public static void Serialize(Stream stream, ItemChange instance)
		{
			if (instance.Items != null)
			{
				foreach (Item item in instance.Items)
				{
					stream.WriteByte(10);
					using (MemoryStream ms = new MemoryStream())
					{
						global::Msg.Item.Serialize(ms, item);
						// The scratch stream's length is the Item's encoded size. It is written as
						// the varint prefix before the Item's bytes, and the reader relies on it
						// to bound the element.
						uint length = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, length);
						stream.Write(ms.GetBuffer(), 0, (int)length);
					}
				}
			}
		}

		public static byte[] SerializeToBytes(ItemChange instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (42).
	/// </summary>
	public class AddItem
	{
		/// <summary>
		/// Two varint fields, Id and Num, with key bytes 8 and 16.
		/// </summary>
		public const int IdFieldID = 1;
		public const int NumFieldID = 2;

		public bool hasId;
		public bool hasNum;

		public uint Id { get; set; }

		public uint Num { get; set; }

		public static AddItem Deserialize(Stream stream)
		{
			AddItem instance = new AddItem();
			Deserialize(stream, instance);
			return instance;
		}

		public static AddItem DeserializeLengthDelimited(Stream stream)
		{
			AddItem instance = new AddItem();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static AddItem Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new AddItem());
		}

		public static AddItem Deserialize(byte[] buffer, AddItem instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Fields may arrive in any order, and an absent field leaves its has flag false and its
		/// value as it was.
		/// </summary>
		public static AddItem Deserialize(Stream stream, AddItem instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// For example, a prefix of 4 followed by 08 03 10 0A sets Id 3 and Num 10 and ends exactly
		/// at the limit.
		/// </summary>
		public static AddItem DeserializeLengthDelimited(Stream stream, AddItem instance)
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

		/// <summary>
		/// Keys 8 and 16 are fields 1 and 2 as varints. Any other key is decoded in full and
		/// skipped.
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, AddItem instance)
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
		/// Always writes both fields in field order, so Id 3 with Num 0 becomes 08 03 10 00.
		/// </summary>
		public static void Serialize(Stream stream, AddItem instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Num);
		}

		public static byte[] SerializeToBytes(AddItem instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
