/*
 * Maps a nine-field server record to and from protocol buffer bytes, using SilentOrbit's
 * ProtocolParser for varints and strings. Every Deserialize overload ends in a stream reader that
 * decodes keys and sets the matching has flag. The plain reader runs to end of stream, while the
 * length-delimited one stops after the byte count in its prefix. Serialize writes the properties
 * in field order 1 to 9 and ignores the has flags.
 */
using System;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	public class GameServer
	{
		public uint _Id { get; set; }

		public string Ip { get; set; }

		public uint Port { get; set; }

		public string Node { get; set; }

		public uint Type { get; set; }

		public uint Num { get; set; }

		public uint Flag { get; set; }

		public string Name { get; set; }

		public string Version { get; set; }

		/// <summary>
		/// Set to true by either deserializer when the matching field appears; nothing here resets
		/// them to false, and Serialize does not read them.
		/// </summary>
		public bool has_Id;

		public bool hasIp;

		public bool hasPort;

		public bool hasNode;

		public bool hasType;

		public bool hasNum;

		public bool hasFlag;

		public bool hasName;

		public bool hasVersion;

		/// <summary>
		/// Field numbers form the upper bits of each key byte (key = field * 8 + wire type), so
		/// Version (9) with wire type 2 gives key 74, and _Id (1) with wire type 0 gives 8.
		/// </summary>
		public const int _IdFieldID = 1;

		public const int IpFieldID = 2;

		public const int PortFieldID = 3;

		public const int NodeFieldID = 4;

		public const int TypeFieldID = 5;

		public const int NumFieldID = 6;

		public const int FlagFieldID = 7;

		public const int NameFieldID = 8;

		public const int VersionFieldID = 9;

		public static GameServer Deserialize(Stream stream)
		{
			GameServer instance = new GameServer();
			Deserialize(stream, instance);
			return instance;
		}

		public static GameServer DeserializeLengthDelimited(Stream stream)
		{
			GameServer instance = new GameServer();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static GameServer Deserialize(byte[] buffer)
		{
			GameServer instance = new GameServer();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Decodes into a caller-supplied object, so fields missing from the buffer keep their old
		/// values and has flags already set stay true.
		/// </summary>
		public static GameServer Deserialize(byte[] buffer, GameServer instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static GameServer Deserialize(Stream stream, GameServer instance)
		{
			while (true)
			{
				// All field numbers here are below 16, so every known key is a single byte. A
				// return of -1 marks end of stream and ends the message.
				int key = stream.ReadByte();
				if (key == -1)
					break;
				switch (key)
				{

				case 8:
					instance._Id = ProtocolParser.ReadUInt32(stream);
					instance.has_Id = true;
					continue;
				case 18:
					instance.Ip = ProtocolParser.ReadString(stream);
					instance.hasIp = true;
					continue;
				case 24:
					instance.Port = ProtocolParser.ReadUInt32(stream);
					instance.hasPort = true;
					continue;
				case 34:
					instance.Node = ProtocolParser.ReadString(stream);
					instance.hasNode = true;
					continue;
				case 40:
					instance.Type = ProtocolParser.ReadUInt32(stream);
					instance.hasType = true;
					continue;
				case 48:
					instance.Num = ProtocolParser.ReadUInt32(stream);
					instance.hasNum = true;
					continue;
				case 56:
					instance.Flag = ProtocolParser.ReadUInt32(stream);
					instance.hasFlag = true;
					continue;
				case 66:
					instance.Name = ProtocolParser.ReadString(stream);
					instance.hasName = true;
					continue;
				case 74:
					instance.Version = ProtocolParser.ReadString(stream);
					instance.hasVersion = true;
					continue;
				}
				
				// For any other key, the byte may be only the start of a multi-byte varint key, so
				// ReadKey completes it. SkipKey then consumes the value by its wire type, which
				// keeps later fields aligned. Field 0 never occurs in valid data.
				Key k = ProtocolParser.ReadKey((byte)key, stream);
				if (k.Field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, k);
			}
			return instance;
		}

		public static GameServer DeserializeLengthDelimited(Stream stream, GameServer instance)
		{
			// The prefix is a varint byte count, and adding the current position turns it into an
			// absolute end offset, so the stream must report Position. Example: prefix 12 read
			// from position 0 leaves Position at 1, giving a limit of 13.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int key = stream.ReadByte();
				// Running out of bytes inside the declared length means the message was cut short,
				// so this throws instead of breaking.
				if (key == -1)
					throw new System.IO.EndOfStreamException();
				switch (key)
				{

				case 8:
					instance._Id = ProtocolParser.ReadUInt32(stream);
					instance.has_Id = true;
					continue;
				case 18:
					instance.Ip = ProtocolParser.ReadString(stream);
					instance.hasIp = true;
					continue;
				case 24:
					instance.Port = ProtocolParser.ReadUInt32(stream);
					instance.hasPort = true;
					continue;
				case 34:
					instance.Node = ProtocolParser.ReadString(stream);
					instance.hasNode = true;
					continue;
				case 40:
					instance.Type = ProtocolParser.ReadUInt32(stream);
					instance.hasType = true;
					continue;
				case 48:
					instance.Num = ProtocolParser.ReadUInt32(stream);
					instance.hasNum = true;
					continue;
				case 56:
					instance.Flag = ProtocolParser.ReadUInt32(stream);
					instance.hasFlag = true;
					continue;
				case 66:
					instance.Name = ProtocolParser.ReadString(stream);
					instance.hasName = true;
					continue;
				case 74:
					instance.Version = ProtocolParser.ReadString(stream);
					instance.hasVersion = true;
					continue;
				}
				
				Key k = ProtocolParser.ReadKey((byte)key, stream);
				if (k.Field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, k);
			}
			// A field whose value ran across the limit leaves Position beyond it, and that case is
			// rejected here.
			if(stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		public static void Serialize(Stream stream, GameServer instance)
		{
			// Numeric fields are written even when zero, so a zero _Id still costs two bytes and
			// reads back with has_Id true.
			stream.WriteByte((byte)8);
			ProtocolParser.WriteUInt32(stream, instance._Id);
			// A null string is omitted, but an empty string is still written as key 18 followed by
			// length 0.
			if(instance.Ip != null)
			{
				stream.WriteByte((byte)18);
				ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Ip));
			}
			stream.WriteByte((byte)24);
			ProtocolParser.WriteUInt32(stream, instance.Port);
			if(instance.Node != null)
			{
				stream.WriteByte((byte)34);
				ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Node));
			}
			stream.WriteByte((byte)40);
			ProtocolParser.WriteUInt32(stream, instance.Type);
			stream.WriteByte((byte)48);
			ProtocolParser.WriteUInt32(stream, instance.Num);
			stream.WriteByte((byte)56);
			ProtocolParser.WriteUInt32(stream, instance.Flag);
			if(instance.Name != null)
			{
				stream.WriteByte((byte)66);
				ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Name));
			}
			if(instance.Version != null)
			{
				stream.WriteByte((byte)74);
				ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Version));
			}
		}

		/// <summary>
		/// No length prefix is written, so these bytes suit Deserialize rather than
		/// DeserializeLengthDelimited.
		/// </summary>
		public static byte[] SerializeToBytes(GameServer instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
