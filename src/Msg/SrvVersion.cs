/*
 * Carries a Version string and an unsigned ClientType as protocol buffer fields 1 and 2. The
 * stream readers decode keys 10 and 16 into the properties and has flags and skip other fields.
 * The buffer overloads wrap a MemoryStream around the input.
 */
using System;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	public class SrvVersion
	{
		public string Version { get; set; }

		public uint ClientType { get; set; }

		public bool hasVersion;

		public bool hasClientType;

		public const int VersionFieldID = 1;

		public const int ClientTypeFieldID = 2;

		public static SrvVersion Deserialize(Stream stream)
		{
			SrvVersion instance = new SrvVersion();
			Deserialize(stream, instance);
			return instance;
		}

		public static SrvVersion DeserializeLengthDelimited(Stream stream)
		{
			SrvVersion instance = new SrvVersion();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static SrvVersion Deserialize(byte[] buffer)
		{
			SrvVersion instance = new SrvVersion();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static SrvVersion Deserialize(byte[] buffer, SrvVersion instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Stops only at end of stream. A repeated field overwrites the earlier value, so the last
		/// occurrence wins.
		/// </summary>
		public static SrvVersion Deserialize(Stream stream, SrvVersion instance)
		{
			while (true)
			{
				int key = stream.ReadByte();
				if (key == -1)
					break;
				switch (key)
				{

				// Key 10 is field 1 with wire type 2, a length-prefixed UTF-8 string.
				case 10:
					instance.Version = ProtocolParser.ReadString(stream);
					instance.hasVersion = true;
					continue;
				case 16:
					instance.ClientType = ProtocolParser.ReadUInt32(stream);
					instance.hasClientType = true;
					continue;
				}
				
				// Other keys may span several bytes, so ReadKey finishes decoding them before
				// SkipKey drops the value.
				Key k = ProtocolParser.ReadKey((byte)key, stream);
				if (k.Field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, k);
			}
			return instance;
		}

		public static SrvVersion DeserializeLengthDelimited(Stream stream, SrvVersion instance)
		{
			// The varint length is converted to an end offset, and reading stops when Position
			// reaches it.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int key = stream.ReadByte();
				if (key == -1)
					throw new System.IO.EndOfStreamException();
				switch (key)
				{

				case 10:
					instance.Version = ProtocolParser.ReadString(stream);
					instance.hasVersion = true;
					continue;
				case 16:
					instance.ClientType = ProtocolParser.ReadUInt32(stream);
					instance.hasClientType = true;
					continue;
				}
				
				Key k = ProtocolParser.ReadKey((byte)key, stream);
				if (k.Field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, k);
			}
			// A field that ends past the limit is rejected.
			if(stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		public static void Serialize(Stream stream, SrvVersion instance)
		{
			// A null Version is omitted, so a reader leaves hasVersion false. ClientType is always
			// written, so an empty object still encodes as the two bytes 16, 0.
			if(instance.Version != null)
			{
				stream.WriteByte((byte)10);
				ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Version));
			}
			stream.WriteByte((byte)16);
			ProtocolParser.WriteUInt32(stream, instance.ClientType);
		}

		public static byte[] SerializeToBytes(SrvVersion instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
