/*
 * Encodes and decodes two unsigned integers, Servertime and StartTime, as protocol buffer fields 1
 * and 2. The stream readers decode keys 8 and 16, set the has flags and skip anything else. The
 * other overloads only wrap a buffer or create the instance.
 */
using System;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	public class MsgServerTime
	{
		public uint Servertime { get; set; }

		public uint StartTime { get; set; }

		public bool hasServertime;

		public bool hasStartTime;

		public const int ServertimeFieldID = 1;

		public const int StartTimeFieldID = 2;

		public static MsgServerTime Deserialize(Stream stream)
		{
			MsgServerTime instance = new MsgServerTime();
			Deserialize(stream, instance);
			return instance;
		}

		public static MsgServerTime DeserializeLengthDelimited(Stream stream)
		{
			MsgServerTime instance = new MsgServerTime();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static MsgServerTime Deserialize(byte[] buffer)
		{
			MsgServerTime instance = new MsgServerTime();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static MsgServerTime Deserialize(byte[] buffer, MsgServerTime instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reads until the stream ends, so the whole stream must hold exactly this one message.
		/// </summary>
		public static MsgServerTime Deserialize(Stream stream, MsgServerTime instance)
		{
			while (true)
			{
				int key = stream.ReadByte();
				if (key == -1)
					break;
				switch (key)
				{

				case 8:
					instance.Servertime = ProtocolParser.ReadUInt32(stream);
					instance.hasServertime = true;
					continue;
				// Key 16 is field 2 with wire type 0, a varint.
				case 16:
					instance.StartTime = ProtocolParser.ReadUInt32(stream);
					instance.hasStartTime = true;
					continue;
				}
				
				// Other keys are parsed in full and their values skipped; field 0 means the input
				// is corrupt.
				Key k = ProtocolParser.ReadKey((byte)key, stream);
				if (k.Field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, k);
			}
			return instance;
		}

		public static MsgServerTime DeserializeLengthDelimited(Stream stream, MsgServerTime instance)
		{
			// The limit is absolute. For example, prefix 4 read at position 20 leaves Position at
			// 21, so decoding stops at 25.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int key = stream.ReadByte();
				if (key == -1)
					throw new System.IO.EndOfStreamException();
				switch (key)
				{

				case 8:
					instance.Servertime = ProtocolParser.ReadUInt32(stream);
					instance.hasServertime = true;
					continue;
				case 16:
					instance.StartTime = ProtocolParser.ReadUInt32(stream);
					instance.hasStartTime = true;
					continue;
				}
				
				Key k = ProtocolParser.ReadKey((byte)key, stream);
				if (k.Field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, k);
			}
			// A Position past the limit means the last field overran the declared length.
			if(stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		public static void Serialize(Stream stream, MsgServerTime instance)
		{
			// Both fields are always written, so the smallest output is four bytes, 8, 0, 16, 0,
			// when both values are zero.
			stream.WriteByte((byte)8);
			ProtocolParser.WriteUInt32(stream, instance.Servertime);
			stream.WriteByte((byte)16);
			ProtocolParser.WriteUInt32(stream, instance.StartTime);
		}

		/// <summary>
		/// Wraps Serialize in a memory stream and returns its bytes, with no length prefix.
		/// </summary>
		public static byte[] SerializeToBytes(MsgServerTime instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
