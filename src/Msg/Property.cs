/*
 * Converts a pair of unsigned numbers between an object and the protocol-buffers wire format. Both
 * read loops match the one-byte keys 8 (field 1, varint) and 16 (field 2, varint) directly, and
 * skip any other field after rejecting field 0. Deserialize(Stream) stops at the end of the
 * stream, while DeserializeLengthDelimited stops at the offset given by a leading varint length.
 * Serialize always writes both fields.
 */
using System.IO;
using SilentOrbit.ProtocolBuffers;
using System;

namespace Msg
{
	public class Property
	{
		
		#region Reflection
		
		public const int TypeFieldID = 1;
		
		public const int ValueFieldID = 2;
		#endregion
		
		/// <summary>
		/// Set when the matching key is read. Serialize writes Type and Value whatever these flags
		/// hold, so serializing a new instance and reading it back makes both flags true.
		/// </summary>
		public bool hasType;
		
		public bool hasValue;

		//no string properties then default constructor not needed, but if you add any then remember to add default constructor!
		public Property()
		{
		}
		
		#region Deserialize
		
		public static Property Deserialize(Stream stream)
		{
			Property instance = new Property();
			Deserialize(stream, instance);
			return instance;
		}
		
		public static Property DeserializeLengthDelimited(Stream stream)
		{
			Property instance = new Property();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}
		
		public static Property Deserialize(byte[] buffer)
		{
			Property instance = new Property();
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static Property Deserialize(byte[] buffer, Property instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				return Deserialize(ms, instance);
		}
		public static Property Deserialize(Stream stream, Property instance)
		{
			while (true)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					break;
				switch (keyByte)
				{
					case 8:
						
						instance.Type = ProtocolParser.ReadUInt32(stream);
						instance.hasType = true;
						continue;
					case 16:
						
						instance.Value = ProtocolParser.ReadUInt32(stream);
						instance.hasValue = true;
						continue;
				}
				// Any key other than 8 or 16, including field 1 or 2 with another wire type, is
				// decoded and skipped here.
				var key = ProtocolParser.ReadKey((byte)keyByte, stream);
				uint field = key.Field;
				if (field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, key);
			}
			return instance;
		}
		
		public static Property DeserializeLengthDelimited(Stream stream, Property instance)
		{
			// limit is an absolute stream offset, so the stream must support Position; a field
			// whose data runs past limit causes a throw.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (true)
			{
				if (stream.Position >= limit)
				{
					if (stream.Position == limit)
						break;
					else
						throw new InvalidOperationException("Read past max limit");
				}
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				switch (keyByte)
				{
					case 8:
						
						instance.Type = ProtocolParser.ReadUInt32(stream);
						instance.hasType = true;
						continue;
					case 16:
						
						instance.Value = ProtocolParser.ReadUInt32(stream);
						instance.hasValue = true;
						continue;
				}
				var key = ProtocolParser.ReadKey((byte)keyByte, stream);
				uint field = key.Field;
				if (field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, key);
			}
			return instance;
		}
		#endregion
		
		
		#region Serialize
		
		/// <summary>
		/// Key 8 is 1 &lt;&lt; 3 | 0 and key 16 is 2 &lt;&lt; 3 | 0. Zero values are still written,
		/// at two bytes each.
		/// </summary>
		public static void Serialize(Stream stream, Property instance)
		{
			
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Type);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Value);
		}
		
		public static byte[] SerializeToBytes(Property instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
		#endregion

		
		
		/// <summary>
		///Type 1.
		/// </summary>
		
		public uint Type { get; set; }
		
		
		/// <summary>
		///Value 2.
		/// </summary>
		
		public uint Value { get; set; }
	}
	
}
