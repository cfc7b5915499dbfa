/*
 * Converts a four-field message, one string and three unsigned integers, to and from protocol
 * buffer wire format using the SilentOrbit ProtocolParser helpers. The byte-array and one-argument
 * overloads create an instance or wrap a buffer in a MemoryStream, then pass it to one of two
 * stream readers. One reader reads to end of stream; the other first reads a varint length and
 * stops after that many bytes. Readers set a has flag for each field they decode, but Serialize
 * ignores those flags.
 */
using System;
using System.IO;
using System.Text;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	public class CreatePlayer
	{
		public CreatePlayer()
		{
		}

		public uint Accid { get; set; }

		public const int AccidFieldID = 1;
		/// <summary>
		/// Only the readers set this flag, when field 1 appears. Serialize never reads it, so it
		/// stays false on objects built in code.
		/// </summary>
		public bool hasAccid;

		public string Name { get; set; }

		public const int NameFieldID = 2;
		public bool hasName;

		public uint Gender { get; set; }

		public const int GenderFieldID = 3;
		public bool hasGender;

		public uint Result { get; set; }

		public const int ResultFieldID = 4;
		public bool hasResult;

		public static CreatePlayer Deserialize(Stream stream)
		{
			CreatePlayer instance = new CreatePlayer();
			Deserialize(stream, instance);
			return instance;
		}
		
		public static CreatePlayer DeserializeLengthDelimited(Stream stream)
		{
			CreatePlayer instance = new CreatePlayer();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static CreatePlayer Deserialize(byte[] buffer)
		{
			CreatePlayer instance = new CreatePlayer();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Fields missing from the buffer keep their earlier values, and has flags are never reset
		/// to false.
		/// </summary>
		public static CreatePlayer Deserialize(byte[] buffer, CreatePlayer instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static CreatePlayer Deserialize(Stream stream, CreatePlayer instance)
		{
			// Everything from the current position to the end of the stream is taken as one
			// message. A message embedded in a larger stream needs the length-delimited reader
			// instead.
			while (true)
			{
				int t = stream.ReadByte();
				if (t == -1)
					break;
				switch(t)
				{
					// A tag byte is (field number << 3) | wire type. 8 is field 1 as a varint, 18
					// is field 2 length-delimited (2<<3|2), and 24 and 32 are fields 3 and 4 as
					// varints.
					case 8:
						instance.Accid = ProtocolParser.ReadUInt32(stream);
						instance.hasAccid = true;
						continue;
					case 18:
						instance.Name = ProtocolParser.ReadString(stream);
						instance.hasName = true;
						continue;
					case 24:
						instance.Gender = ProtocolParser.ReadUInt32(stream);
						instance.hasGender = true;
						continue;
					case 32:
						instance.Result = ProtocolParser.ReadUInt32(stream);
						instance.hasResult = true;
						continue;
				}
				
				// Any other byte starts a full key that may span more bytes. That field is skipped
				// rather than rejected, so unknown fields are tolerated.
				Key key = ProtocolParser.ReadKey((byte)t, stream);
				uint fieldId = key.Field;
				// Protocol buffers never use field number 0, so a zero here means the bytes are
				// not a valid key.
				if (fieldId == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				
				ProtocolParser.SkipKey(stream, key);
			}
			return instance;
		}
	
		public static CreatePlayer DeserializeLengthDelimited(Stream stream, CreatePlayer instance)
		{
			// The prefix counts the bytes after itself, so adding the position gives the end
			// offset. For example, if the prefix ends at position 10 and holds 5, the loop stops
			// at 15. The stream must support Position.
			long length = ProtocolParser.ReadUInt32(stream);
			length += stream.Position;
			while (stream.Position < length)
			{
				int t = stream.ReadByte();
				if (t == -1) 
					throw new EndOfStreamException(); 
				switch(t)
				{
					case 8:
						instance.Accid = ProtocolParser.ReadUInt32(stream);
						instance.hasAccid = true;
						continue;
					case 18:
						instance.Name = ProtocolParser.ReadString(stream);
						instance.hasName = true;
						continue;
					case 24:
						instance.Gender = ProtocolParser.ReadUInt32(stream);
						instance.hasGender = true;
						continue;
					case 32:
						instance.Result = ProtocolParser.ReadUInt32(stream);
						instance.hasResult = true;
						continue;
				}
				
				Key key = ProtocolParser.ReadKey((byte)t, stream);
				uint fieldId = key.Field;
				if (fieldId == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				
				ProtocolParser.SkipKey(stream, key);
			}
			// A field that starts inside the limit but ends beyond it leaves Position past length,
			// and this check throws.
			if (stream.Position != length)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}


		public static void Serialize(Stream stream, CreatePlayer instance)
		{
			// Accid, Gender and Result are written even when zero or when their has flag is false.
			// A reader therefore always sees them as present.
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Accid);
		
			if (instance.Name != null)
			{
				stream.WriteByte(18);
				// Name is written as UTF-8 bytes preceded by their count. A null Name is left out,
				// so a reader keeps hasName false.
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance.Name));
			}

			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.Gender);
		
			stream.WriteByte(32);
			ProtocolParser.WriteUInt32(stream, instance.Result);
		
		}

		public static byte[] SerializeToBytes(CreatePlayer instance)
		{
			// ToArray returns only the bytes written, not the stream's spare capacity.
			using(var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
	
}
