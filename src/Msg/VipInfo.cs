/*
 * Converts a five-field record, a string identifier and four unsigned integers, to and from
 * protocol buffer wire format through the SilentOrbit ProtocolParser helpers. Convenience
 * overloads create an instance or wrap a byte array in a MemoryStream, then hand off to one of two
 * stream readers that share the same tag switch. One reader reads until end of stream; the other
 * reads only as many bytes as a leading varint length gives. Each decoded field sets its has flag.
 * Serialize ignores those flags and omits only a null string.
 */
using System;
using System.IO;
using System.Text;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	public class VipInfo
	{
		public VipInfo()
		{
		}

		public string _Id { get; set; }

		public const int _IdFieldID = 1;
		/// <summary>
		/// This flag is set only by the readers when field 1 is decoded. Serialize checks _Id for
		/// null instead, so the flag has no effect on output.
		/// </summary>
		public bool has_Id;

		public uint PlayerId { get; set; }

		public const int PlayerIdFieldID = 2;
		public bool hasPlayerId;

		public uint Lv { get; set; }

		public const int LvFieldID = 3;
		public bool hasLv;

		public uint Exp { get; set; }

		public const int ExpFieldID = 4;
		public bool hasExp;

		public uint Rmb { get; set; }

		public const int RmbFieldID = 5;
		public bool hasRmb;

		public static VipInfo Deserialize(Stream stream)
		{
			VipInfo instance = new VipInfo();
			Deserialize(stream, instance);
			return instance;
		}
		
		public static VipInfo DeserializeLengthDelimited(Stream stream)
		{
			VipInfo instance = new VipInfo();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static VipInfo Deserialize(byte[] buffer)
		{
			VipInfo instance = new VipInfo();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Decodes into an existing object, so values absent from the buffer survive from earlier
		/// use. A true has flag may therefore come from a previous read.
		/// </summary>
		public static VipInfo Deserialize(byte[] buffer, VipInfo instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static VipInfo Deserialize(Stream stream, VipInfo instance)
		{
			// ReadByte returning -1 is the only normal exit, so trailing bytes of any later data
			// would be parsed as more fields.
			while (true)
			{
				int t = stream.ReadByte();
				if (t == -1)
					break;
				switch(t)
				{
					// 10 is field 1 with wire type 2 (1<<3|2), a length-prefixed string. 16, 24,
					// 32 and 40 are fields 2 to 5 as varints.
					case 10:
						instance._Id = ProtocolParser.ReadString(stream);
						instance.has_Id = true;
						continue;
					case 16:
						instance.PlayerId = ProtocolParser.ReadUInt32(stream);
						instance.hasPlayerId = true;
						continue;
					case 24:
						instance.Lv = ProtocolParser.ReadUInt32(stream);
						instance.hasLv = true;
						continue;
					case 32:
						instance.Exp = ProtocolParser.ReadUInt32(stream);
						instance.hasExp = true;
						continue;
					case 40:
						instance.Rmb = ProtocolParser.ReadUInt32(stream);
						instance.hasRmb = true;
						continue;
				}
				
				// Bytes not matched above are decoded as a possibly multi-byte key, and that
				// field's payload is skipped. Unknown fields therefore do not stop the read.
				Key key = ProtocolParser.ReadKey((byte)t, stream);
				uint fieldId = key.Field;
				if (fieldId == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				
				ProtocolParser.SkipKey(stream, key);
			}
			return instance;
		}
	
		public static VipInfo DeserializeLengthDelimited(Stream stream, VipInfo instance)
		{
			// The end offset is the prefix value plus the position just after the prefix. For
			// example, a prefix of 20 ending at position 3 limits reading to positions below 23.
			long length = ProtocolParser.ReadUInt32(stream);
			length += stream.Position;
			while (stream.Position < length)
			{
				int t = stream.ReadByte();
				// Running out of bytes before the declared length is reached means the input was
				// cut short, so this throws instead of returning a partial object.
				if (t == -1) 
					throw new EndOfStreamException(); 
				switch(t)
				{
					case 10:
						instance._Id = ProtocolParser.ReadString(stream);
						instance.has_Id = true;
						continue;
					case 16:
						instance.PlayerId = ProtocolParser.ReadUInt32(stream);
						instance.hasPlayerId = true;
						continue;
					case 24:
						instance.Lv = ProtocolParser.ReadUInt32(stream);
						instance.hasLv = true;
						continue;
					case 32:
						instance.Exp = ProtocolParser.ReadUInt32(stream);
						instance.hasExp = true;
						continue;
					case 40:
						instance.Rmb = ProtocolParser.ReadUInt32(stream);
						instance.hasRmb = true;
						continue;
				}
				
				Key key = ProtocolParser.ReadKey((byte)t, stream);
				uint fieldId = key.Field;
				if (fieldId == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				
				ProtocolParser.SkipKey(stream, key);
			}
			// The loop exits once Position reaches length, so any inequality here means the last
			// field ran past the declared end.
			if (stream.Position != length)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}


		public static void Serialize(Stream stream, VipInfo instance)
		{
			// A null _Id is left out entirely. An empty string is still written, as a zero length.
			if (instance._Id != null)
			{
				stream.WriteByte(10);
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance._Id));
			}
			// The four integers are written even when zero, so a reader sets every has flag except
			// possibly has_Id.
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.PlayerId);
		
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.Lv);
		
			stream.WriteByte(32);
			ProtocolParser.WriteUInt32(stream, instance.Exp);
		
			stream.WriteByte(40);
			ProtocolParser.WriteUInt32(stream, instance.Rmb);
		
		}

		public static byte[] SerializeToBytes(VipInfo instance)
		{
			// Serialize writes into a growable MemoryStream, and ToArray copies just the bytes it
			// produced.
			using(var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
	
}
