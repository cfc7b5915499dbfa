/*
 * Converts a message carrying one unsigned id to and from the protocol buffers wire format, using
 * the ProtocolParser helpers. The stream and byte-array Deserialize overloads all end in
 * Deserialize(Stream, instance), which reads keys until the stream runs out.
 * DeserializeLengthDelimited first reads a varint byte count and stops exactly at that boundary,
 * so the message can sit inside a larger stream. Serialize writes the id every time, and
 * SerializeToBytes runs it over a MemoryStream.
 */
using System;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	public class DeleteEmail
	{
		public DeleteEmail()
		{
		}
		
		public uint Id { get; set; }
		/// <summary>
		/// Only the deserializers set this, and only once an id key was read; Serialize never looks
		/// at it.
		/// </summary>
		public bool hasId;
		
		public const int IdFieldID = 1;

		public static DeleteEmail Deserialize(Stream stream)
		{
			var instance = new DeleteEmail();
			Deserialize(stream, instance);
			return instance;
		}

		public static DeleteEmail DeserializeLengthDelimited(Stream stream)
		{
			var instance = new DeleteEmail();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}


		public static DeleteEmail Deserialize(byte[] buffer)
		{
			var instance = new DeleteEmail();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static DeleteEmail Deserialize(byte[] buffer, DeleteEmail instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static DeleteEmail Deserialize(Stream stream, DeleteEmail instance)
		{
			while (true)
			{
                int inputInt = stream.ReadByte();
				if(inputInt == -1)
					break;
				switch (inputInt)
				{
					default: {
						Key key = ProtocolParser.ReadKey((byte)inputInt, stream);
						switch (key.Field)
						{
							case 0:
								throw new IOException("Invalid field id: 0, something went wrong in the stream");
							default:
								ProtocolParser.SkipKey(stream, key);
								break;
						}
					}
					continue;
					// Key byte 8 is field 1 with wire type 0 (1 << 3 | 0), the only key this
					// message takes; any other key, including field 1 sent with another wire type,
					// is skipped.
					case 8: {
						instance.Id = ProtocolParser.ReadUInt32(stream);
						instance.hasId = true;
						continue;
					}
				}
				
			}
			
			return instance;
		}

		public static DeleteEmail DeserializeLengthDelimited(Stream stream, DeleteEmail instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			// The prefix counts bytes from the current position, so limit becomes an absolute
			// position: a prefix of 2 read with the stream left at position 1 gives limit 3.
			limit += stream.Position;
			while (true)
			{
				if (stream.Position >= limit)
				{
					if (stream.Position == limit)
						break;
					throw new InvalidOperationException("Read past max limit");
				}
                int inputInt = stream.ReadByte();
				if(inputInt == -1)
					throw new System.IO.EndOfStreamException();
				switch (inputInt)
				{
					default: {
						Key key = ProtocolParser.ReadKey((byte)inputInt, stream);
						switch (key.Field)
						{
							case 0:
								throw new IOException("Invalid field id: 0, something went wrong in the stream");
							default:
								ProtocolParser.SkipKey(stream, key);
								break;
						}
					}
					continue;
					case 8: {
						instance.Id = ProtocolParser.ReadUInt32(stream);
						instance.hasId = true;
						continue;
					}
				}
				
			}
			
			return instance;
		}
		
		public static void Serialize(Stream stream, DeleteEmail instance)
		{
			// With Id 5 the output is the two bytes 8, 5; Id 0 still yields 8, 0.
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}
		
		public static byte[] SerializeToBytes(DeleteEmail instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
		
	}
	
}
