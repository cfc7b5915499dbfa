// Message classes the game uses that src/Msg lacked, in the style of the generated ones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	/// <summary>
	/// Client to server (20).
	/// </summary>
	public class ModifyHead
	{
		/// <summary>
		/// Field number of Id; the key byte 8 matched in ReadField and written by Serialize is this
		/// number shifted left three bits with wire type 0, a varint.
		/// </summary>
		public const int IdFieldID = 1;

		/// <summary>
		/// Set by ReadField when field 1 arrives and never cleared here, so an instance refilled
		/// through Deserialize(stream, instance) keeps an earlier true; Serialize ignores it.
		/// </summary>
		public bool hasId;

		public uint Id { get; set; }

		/// <summary>
		/// Reads key bytes until the stream ends, so the stream must hold this one message and
		/// nothing after it.
		/// </summary>
		public static ModifyHead Deserialize(Stream stream)
		{
			ModifyHead instance = new ModifyHead();
			Deserialize(stream, instance);
			return instance;
		}

		/// <summary>
		/// Expects a varint byte count before the message and stops at that count, leaving the
		/// stream where a following framed message starts.
		/// </summary>
		public static ModifyHead DeserializeLengthDelimited(Stream stream)
		{
			ModifyHead instance = new ModifyHead();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static ModifyHead Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new ModifyHead());
		}

		/// <summary>
		/// Fills the given instance from the whole buffer; fields the buffer lacks keep whatever
		/// values the instance already held.
		/// </summary>
		public static ModifyHead Deserialize(byte[] buffer, ModifyHead instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static ModifyHead Deserialize(Stream stream, ModifyHead instance)
		{
			int keyByte;
			// ReadByte returning -1 is the only exit; an empty stream leaves Id at 0 and hasId
			// false.
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static ModifyHead DeserializeLengthDelimited(Stream stream, ModifyHead instance)
		{
			// The prefix is a byte count; adding Position turns it into an absolute end offset, so
			// the stream must report Position. Example: bytes 02 08 05 give count 2 read at
			// Position 1, limit 3; key 8 and varint 5 are read, Position reaches 3, and Id is 5.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				// The prefix promised more bytes than the stream holds.
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			// A value that runs past the framed end leaves Position beyond limit: with prefix 01
			// before 08 05 the limit is 2 but reading stops at 3, so this throws.
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, ModifyHead instance)
		{
			// Only the exact single-byte key for field 1 as a varint is decoded; field 1 sent
			// under any other wire type falls through and is skipped, leaving hasId false.
			switch (keyByte)
			{
			case 8:
				// A repeated field 1 overwrites the earlier value, so the last one wins.
				instance.Id = ProtocolParser.ReadUInt32(stream);
				instance.hasId = true;
				return;
			}
			// Any other key, which may be a multi-byte varint starting with this byte, is parsed
			// in full and its value skipped by wire type; unknown fields are dropped, not kept on
			// the instance.
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			// Field number 0 does not exist in protocol buffers, so a zero here means the reader
			// lost its place in the bytes rather than met an unknown field.
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, ModifyHead instance)
		{
			// Field 1 is written whatever hasId says: Id 300 gives 08 AC 02, and Id 0 gives 08 00,
			// which reads back with hasId true.
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(ModifyHead instance)
		{
			// ToArray returns just the bytes written, with no length prefix, so the result suits
			// Deserialize(byte[]) and not DeserializeLengthDelimited.
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (21).
	/// </summary>
	public class ModifyNickName
	{
		/// <summary>
		/// Same field number as the others, but Name travels as wire type 2, length-delimited, so
		/// its key byte is 10 rather than 8.
		/// </summary>
		public const int NameFieldID = 1;

		/// <summary>
		/// True only after a Name was read; bytes serialized from a null Name read back with this
		/// still false.
		/// </summary>
		public bool hasName;

		public string Name { get; set; }

		public static ModifyNickName Deserialize(Stream stream)
		{
			ModifyNickName instance = new ModifyNickName();
			Deserialize(stream, instance);
			return instance;
		}

		public static ModifyNickName DeserializeLengthDelimited(Stream stream)
		{
			ModifyNickName instance = new ModifyNickName();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static ModifyNickName Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new ModifyNickName());
		}

		public static ModifyNickName Deserialize(byte[] buffer, ModifyNickName instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static ModifyNickName Deserialize(Stream stream, ModifyNickName instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static ModifyNickName DeserializeLengthDelimited(Stream stream, ModifyNickName instance)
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

		private static void ReadField(Stream stream, int keyByte, ModifyNickName instance)
		{
			switch (keyByte)
			{
			// Key 10 is field 1 with a length prefix; ReadString reads that varint count and then
			// decodes the bytes as UTF-8.
			case 10:
				instance.Name = ProtocolParser.ReadString(stream);
				instance.hasName = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, ModifyNickName instance)
		{
			// A null Name writes nothing, so SerializeToBytes returns an empty array; an empty
			// string is still written, as 0A 00.
			if (instance.Name != null)
			{
				stream.WriteByte(10);
				// The prefix counts UTF-8 bytes, not characters: "Ab" becomes 0A 02 41 62.
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance.Name));
			}
		}

		public static byte[] SerializeToBytes(ModifyNickName instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (16).
	/// </summary>
	public class ReadEmail
	{
		public const int IdFieldID = 1;

		public bool hasId;

		/// <summary>
		/// Carried as a varint, so ids below 128 take one byte after the key and 300 takes two, AC
		/// 02.
		/// </summary>
		public uint Id { get; set; }

		public static ReadEmail Deserialize(Stream stream)
		{
			ReadEmail instance = new ReadEmail();
			Deserialize(stream, instance);
			return instance;
		}

		public static ReadEmail DeserializeLengthDelimited(Stream stream)
		{
			ReadEmail instance = new ReadEmail();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static ReadEmail Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new ReadEmail());
		}

		public static ReadEmail Deserialize(byte[] buffer, ReadEmail instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static ReadEmail Deserialize(Stream stream, ReadEmail instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static ReadEmail DeserializeLengthDelimited(Stream stream, ReadEmail instance)
		{
			// Same framing as ModifyHead: count, then absolute limit, then a check that no field
			// overran it.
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

		private static void ReadField(Stream stream, int keyByte, ReadEmail instance)
		{
			switch (keyByte)
			{
			// The only recognized key; any other field in a ReadEmail message is read past and
			// lost.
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

		public static void Serialize(Stream stream, ReadEmail instance)
		{
			// Written unconditionally, so a ReadEmail with no Id set still sends Id 0.
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(ReadEmail instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (17).
	/// </summary>
	public class GetEmailItem
	{
		public const int IdFieldID = 1;

		public bool hasId;

		/// <summary>
		/// Id 0 and a missing Id decode alike except for hasId, which only ReadField sets.
		/// </summary>
		public uint Id { get; set; }

		public static GetEmailItem Deserialize(Stream stream)
		{
			GetEmailItem instance = new GetEmailItem();
			Deserialize(stream, instance);
			return instance;
		}

		public static GetEmailItem DeserializeLengthDelimited(Stream stream)
		{
			GetEmailItem instance = new GetEmailItem();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static GetEmailItem Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new GetEmailItem());
		}

		public static GetEmailItem Deserialize(byte[] buffer, GetEmailItem instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static GetEmailItem Deserialize(Stream stream, GetEmailItem instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static GetEmailItem DeserializeLengthDelimited(Stream stream, GetEmailItem instance)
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

		private static void ReadField(Stream stream, int keyByte, GetEmailItem instance)
		{
			switch (keyByte)
			{
			// Same key byte as ReadEmail; the two messages differ only in type, so the bytes alone
			// cannot tell them apart.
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

		public static void Serialize(Stream stream, GetEmailItem instance)
		{
			stream.WriteByte(8);
			// The varint takes one to five bytes for a uint; the largest values take five.
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(GetEmailItem instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Client to server (91).
	/// </summary>
	public class ShareFaceBook
	{
		public const int TypeFieldID = 1;

		public bool hasType;

		/// <summary>
		/// Any uint round-trips unchanged; nothing here limits Type to particular values.
		/// </summary>
		public uint Type { get; set; }

		public static ShareFaceBook Deserialize(Stream stream)
		{
			ShareFaceBook instance = new ShareFaceBook();
			Deserialize(stream, instance);
			return instance;
		}

		public static ShareFaceBook DeserializeLengthDelimited(Stream stream)
		{
			ShareFaceBook instance = new ShareFaceBook();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static ShareFaceBook Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new ShareFaceBook());
		}

		public static ShareFaceBook Deserialize(byte[] buffer, ShareFaceBook instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static ShareFaceBook Deserialize(Stream stream, ShareFaceBook instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static ShareFaceBook DeserializeLengthDelimited(Stream stream, ShareFaceBook instance)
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

		private static void ReadField(Stream stream, int keyByte, ShareFaceBook instance)
		{
			switch (keyByte)
			{
			// A Type of 0 sent on the wire still sets hasType, which lets a reader tell it from a
			// message without field 1.
			case 8:
				instance.Type = ProtocolParser.ReadUInt32(stream);
				instance.hasType = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, ShareFaceBook instance)
		{
			// Always emitted, so a reader of these bytes always sees hasType true.
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Type);
		}

		public static byte[] SerializeToBytes(ShareFaceBook instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (90): a delivery result, only logged.
	/// </summary>
	public class DeliverGood
	{
		public const int ResultFieldID = 1;

		public bool hasResult;

		/// <summary>
		/// Filled by any of the Deserialize overloads; stays 0 when the field is absent.
		/// </summary>
		public uint Result { get; set; }

		public static DeliverGood Deserialize(Stream stream)
		{
			DeliverGood instance = new DeliverGood();
			Deserialize(stream, instance);
			return instance;
		}

		public static DeliverGood DeserializeLengthDelimited(Stream stream)
		{
			DeliverGood instance = new DeliverGood();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static DeliverGood Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new DeliverGood());
		}

		public static DeliverGood Deserialize(byte[] buffer, DeliverGood instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static DeliverGood Deserialize(Stream stream, DeliverGood instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static DeliverGood DeserializeLengthDelimited(Stream stream, DeliverGood instance)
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

		private static void ReadField(Stream stream, int keyByte, DeliverGood instance)
		{
			switch (keyByte)
			{
			// Decoded by the same rules as the other one-field messages: the last value wins and
			// other keys are skipped.
			case 8:
				instance.Result = ProtocolParser.ReadUInt32(stream);
				instance.hasResult = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, DeliverGood instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Result);
		}

		/// <summary>
		/// The array has no length prefix, matching what Deserialize(byte[]) expects.
		/// </summary>
		public static byte[] SerializeToBytes(DeliverGood instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
