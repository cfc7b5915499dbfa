// Message classes the game uses that src/Msg lacked, in the style of the generated ones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	/// <summary>
	/// Client to server (31): start a draw; Way is how, Id a forced result (0 = none).
	/// </summary>
	public class GameRotateStart
	{
		/// <summary>
		/// Field numbers of Way and Id; ReadField matches them as key bytes 8 and 16, each number
		/// shifted left three bits with wire type 0.
		/// </summary>
		public const int WayFieldID = 1;
		public const int IdFieldID = 2;

		/// <summary>
		/// Each flag is set only when its own field arrives, so a message carrying just Way leaves
		/// hasId false and Id at 0.
		/// </summary>
		public bool hasWay;
		public bool hasId;

		public uint Way { get; set; }

		public uint Id { get; set; }

		public static GameRotateStart Deserialize(Stream stream)
		{
			GameRotateStart instance = new GameRotateStart();
			Deserialize(stream, instance);
			return instance;
		}

		/// <summary>
		/// Framed variant: reads a varint byte count first and must end exactly on it.
		/// </summary>
		public static GameRotateStart DeserializeLengthDelimited(Stream stream)
		{
			GameRotateStart instance = new GameRotateStart();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static GameRotateStart Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new GameRotateStart());
		}

		/// <summary>
		/// Fills an existing instance; a field missing from the buffer keeps the instance's prior
		/// value and flag.
		/// </summary>
		public static GameRotateStart Deserialize(byte[] buffer, GameRotateStart instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static GameRotateStart Deserialize(Stream stream, GameRotateStart instance)
		{
			// Loops until ReadByte gives -1, so any bytes after this message in the stream would
			// be read as more fields of it.
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static GameRotateStart DeserializeLengthDelimited(Stream stream, GameRotateStart instance)
		{
			// Example: bytes 04 08 01 10 07 give count 4 at Position 1, limit 5; Way 1 and Id 7
			// are read and Position lands on 5.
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

		private static void ReadField(Stream stream, int keyByte, GameRotateStart instance)
		{
			// Fields may arrive in either order or repeat; each case stores one and returns, the
			// last occurrence wins, and any other key is skipped by ReadKey and SkipKey.
			switch (keyByte)
			{
			case 8:
				instance.Way = ProtocolParser.ReadUInt32(stream);
				instance.hasWay = true;
				return;
			// Key 16 is field 2 as a varint; field 2 under another wire type is not matched and is
			// skipped, leaving hasId false.
			case 16:
				instance.Id = ProtocolParser.ReadUInt32(stream);
				instance.hasId = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			// A zero field number means the key bytes were misread, so decoding stops with an
			// exception.
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, GameRotateStart instance)
		{
			// Both fields are written, Way first, whatever the flags say; Way 1 and Id 0 serialize
			// to 08 01 10 00, four bytes.
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Way);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(GameRotateStart instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (32): the draw result (0 = none).
	/// </summary>
	public class GameRotateResult
	{
		public const int IdFieldID = 1;

		/// <summary>
		/// False on a message without field 1; since Serialize always writes Id, bytes from
		/// SerializeToBytes always set it.
		/// </summary>
		public bool hasId;

		public uint Id { get; set; }

		public static GameRotateResult Deserialize(Stream stream)
		{
			GameRotateResult instance = new GameRotateResult();
			Deserialize(stream, instance);
			return instance;
		}

		public static GameRotateResult DeserializeLengthDelimited(Stream stream)
		{
			GameRotateResult instance = new GameRotateResult();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static GameRotateResult Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new GameRotateResult());
		}

		public static GameRotateResult Deserialize(byte[] buffer, GameRotateResult instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static GameRotateResult Deserialize(Stream stream, GameRotateResult instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static GameRotateResult DeserializeLengthDelimited(Stream stream, GameRotateResult instance)
		{
			// A count of 0 gives a limit equal to Position, so the loop never runs and Id stays 0
			// with hasId false.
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

		private static void ReadField(Stream stream, int keyByte, GameRotateResult instance)
		{
			switch (keyByte)
			{
			// Only field 1 as a varint is read; an explicit 0 on the wire still sets hasId.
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

		public static void Serialize(Stream stream, GameRotateResult instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		/// <summary>
		/// Unframed bytes: to be read by DeserializeLengthDelimited they need a varint count put
		/// before them.
		/// </summary>
		public static byte[] SerializeToBytes(GameRotateResult instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (22): the daily wheel result.
	/// </summary>
	public class Rotate
	{
		public const int IdFieldID = 1;

		public bool hasId;

		/// <summary>
		/// Carried as a varint: 5 serializes as 08 05, 200 as 08 C8 01.
		/// </summary>
		public uint Id { get; set; }

		public static Rotate Deserialize(Stream stream)
		{
			Rotate instance = new Rotate();
			Deserialize(stream, instance);
			return instance;
		}

		public static Rotate DeserializeLengthDelimited(Stream stream)
		{
			Rotate instance = new Rotate();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static Rotate Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new Rotate());
		}

		public static Rotate Deserialize(byte[] buffer, Rotate instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static Rotate Deserialize(Stream stream, Rotate instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static Rotate DeserializeLengthDelimited(Stream stream, Rotate instance)
		{
			// The limit is a long, so adding Position to a count up to uint.MaxValue cannot
			// overflow.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				// The count promised more bytes than the stream has.
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, Rotate instance)
		{
			switch (keyByte)
			{
			// Same single-key decoding as GameRotateResult; the two differ only in type, not in
			// bytes.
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

		public static void Serialize(Stream stream, Rotate instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(Rotate instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (37): the super draw result.
	/// </summary>
	public class PoolRotate
	{
		public const int IdFieldID = 1;

		public bool hasId;

		/// <summary>
		/// Same one-field layout as Rotate and GameRotateResult, so the bytes of any of the three
		/// decode as any other.
		/// </summary>
		public uint Id { get; set; }

		public static PoolRotate Deserialize(Stream stream)
		{
			PoolRotate instance = new PoolRotate();
			Deserialize(stream, instance);
			return instance;
		}

		public static PoolRotate DeserializeLengthDelimited(Stream stream)
		{
			PoolRotate instance = new PoolRotate();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static PoolRotate Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new PoolRotate());
		}

		public static PoolRotate Deserialize(byte[] buffer, PoolRotate instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static PoolRotate Deserialize(Stream stream, PoolRotate instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static PoolRotate DeserializeLengthDelimited(Stream stream, PoolRotate instance)
		{
			// Throws EndOfStreamException when the stream ends inside the frame, and
			// InvalidOperationException when a field crosses its end.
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

		private static void ReadField(Stream stream, int keyByte, PoolRotate instance)
		{
			switch (keyByte)
			{
			// A key for a field this class does not define, such as 16, is skipped together with
			// its value.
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

		public static void Serialize(Stream stream, PoolRotate instance)
		{
			// Writes at least two bytes even for Id 0, since the field is never omitted.
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(PoolRotate instance)
		{
			// The MemoryStream is disposed on leaving the block; ToArray runs first, so the
			// returned copy stays usable.
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
