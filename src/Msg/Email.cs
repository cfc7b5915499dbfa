/*
 * Reads and writes an email record in the protocol buffers wire format: strings, unsigned numbers
 * and a repeated list of nested EItem messages. Each known field has a fixed one-byte key, which
 * the deserializers match directly in a switch. Any other key goes through ProtocolParser.ReadKey,
 * and that path also picks up Head, whose key takes two bytes. The deserializers fill a
 * caller-supplied or new instance and mark each field read with its has flag. Serialize writes the
 * fields in field-number order. It wraps each EItem in a length prefix, and EmailData uses this
 * same framing for its Email entries.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	public class Email
	{
		public Email()
		{
		}
		
		public string _Id { get; set; }
		/// <summary>
		/// The has flags are set only by the deserializers and are never read by Serialize.
		/// </summary>
		public bool has_Id;
		
		public uint EmailId { get; set; }
		public bool hasEmailId;
		
		public uint Fid { get; set; }
		public bool hasFid;
		
		public string Fname { get; set; }
		public bool hasFname;
		
		public uint Rid { get; set; }
		public bool hasRid;
		
		public string Rname { get; set; }
		public bool hasRname;
		
		public string Title { get; set; }
		public bool hasTitle;
		
		public string Content { get; set; }
		public bool hasContent;
		
		/// <summary>
		/// The deserializers append to this list and never clear it, so reading into a reused
		/// instance adds to the old items, while every scalar field is simply overwritten.
		/// </summary>
		public List<EItem> Items { get; set; }
		public bool hasItems;
		
		public uint State { get; set; }
		public bool hasState;
		
		public uint Delaytime { get; set; }
		public bool hasDelaytime;
		
		public uint Readtime { get; set; }
		public bool hasReadtime;
		
		public uint Createtime { get; set; }
		public bool hasCreatetime;
		
		public uint Lifetime { get; set; }
		public bool hasLifetime;
		
		public uint Type { get; set; }
		public bool hasType;
		
		public uint Head { get; set; }
		public bool hasHead;
		
		/// <summary>
		/// Each key byte on the wire is field &lt;&lt; 3 | wire type, for example Title 7 &lt;&lt;
		/// 3 | 2 = 58 and State 10 &lt;&lt; 3 | 0 = 80.
		/// </summary>
		public const int _IdFieldID = 1;
		public const int EmailIdFieldID = 2;
		public const int FidFieldID = 3;
		public const int FnameFieldID = 4;
		public const int RidFieldID = 5;
		public const int RnameFieldID = 6;
		public const int TitleFieldID = 7;
		public const int ContentFieldID = 8;
		public const int ItemsFieldID = 9;
		public const int StateFieldID = 10;
		public const int DelaytimeFieldID = 11;
		public const int ReadtimeFieldID = 12;
		public const int CreatetimeFieldID = 13;
		public const int LifetimeFieldID = 14;
		public const int TypeFieldID = 15;
		public const int HeadFieldID = 16;

		public static Email Deserialize(Stream stream)
		{
			var instance = new Email();
			Deserialize(stream, instance);
			return instance;
		}

		public static Email DeserializeLengthDelimited(Stream stream)
		{
			var instance = new Email();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}


		public static Email Deserialize(byte[] buffer)
		{
			var instance = new Email();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static Email Deserialize(byte[] buffer, Email instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Stops only when ReadByte returns -1, so the whole rest of the stream is taken as one
		/// Email.
		/// </summary>
		public static Email Deserialize(Stream stream, Email instance)
		{
			// The list is created before the loop so that case 74 can add to it without a null
			// check.
			if(instance.Items == null)
				instance.Items = new List<EItem>();
			while (true)
			{
                int inputInt = stream.ReadByte();
				if(inputInt == -1)
					break;
				switch (inputInt)
				{
					// Head's key, 16 << 3 | 0 = 128, is encoded as a varint in two bytes, 0x80
					// then 0x01. The first byte, 128, matches no single-byte case, so ReadKey
					// completes the key here and the inner switch picks out field 16.
					default: {
						Key key = ProtocolParser.ReadKey((byte)inputInt, stream);
						switch (key.Field)
						{
							case 0:
								throw new IOException("Invalid field id: 0, something went wrong in the stream");
							// Head arriving with a wire type other than varint is skipped by
							// that type, as an unknown field is.
							case 16:
								if(key.WireType != Wire.Varint)
									goto default;
								instance.Head = ProtocolParser.ReadUInt32(stream);
								instance.hasHead = true;
								break;
							default:
								ProtocolParser.SkipKey(stream, key);
								break;
						}
					}
					continue;
					// Key 10 is field 1 with wire type 2, a length-prefixed string.
					case 10: {
						instance._Id = ProtocolParser.ReadString(stream);
						instance.has_Id = true;
						continue;
					}
					case 16: {
						instance.EmailId = ProtocolParser.ReadUInt32(stream);
						instance.hasEmailId = true;
						continue;
					}
					case 24: {
						instance.Fid = ProtocolParser.ReadUInt32(stream);
						instance.hasFid = true;
						continue;
					}
					case 34: {
						instance.Fname = ProtocolParser.ReadString(stream);
						instance.hasFname = true;
						continue;
					}
					case 40: {
						instance.Rid = ProtocolParser.ReadUInt32(stream);
						instance.hasRid = true;
						continue;
					}
					case 50: {
						instance.Rname = ProtocolParser.ReadString(stream);
						instance.hasRname = true;
						continue;
					}
					case 58: {
						instance.Title = ProtocolParser.ReadString(stream);
						instance.hasTitle = true;
						continue;
					}
					case 66: {
						instance.Content = ProtocolParser.ReadString(stream);
						instance.hasContent = true;
						continue;
					}
					// Key 74 is field 9 with wire type 2. Each occurrence is one EItem with its
					// own length prefix, and that prefix bounds its read.
					case 74: {
						instance.Items.Add(EItem.DeserializeLengthDelimited(stream));
						instance.hasItems = true;
						continue;
					}
					case 80: {
						instance.State = ProtocolParser.ReadUInt32(stream);
						instance.hasState = true;
						continue;
					}
					case 88: {
						instance.Delaytime = ProtocolParser.ReadUInt32(stream);
						instance.hasDelaytime = true;
						continue;
					}
					case 96: {
						instance.Readtime = ProtocolParser.ReadUInt32(stream);
						instance.hasReadtime = true;
						continue;
					}
					case 104: {
						instance.Createtime = ProtocolParser.ReadUInt32(stream);
						instance.hasCreatetime = true;
						continue;
					}
					case 112: {
						instance.Lifetime = ProtocolParser.ReadUInt32(stream);
						instance.hasLifetime = true;
						continue;
					}
					case 120: {
						instance.Type = ProtocolParser.ReadUInt32(stream);
						instance.hasType = true;
						continue;
					}
				}
				
			}
			
			return instance;
		}

		/// <summary>
		/// Needs a stream whose Position can be read. The leading varint gives the byte count, and
		/// the loop ends when Position reaches exactly that end.
		/// </summary>
		public static Email DeserializeLengthDelimited(Stream stream, Email instance)
		{
			if(instance.Items == null)
				instance.Items = new List<EItem>();
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (true)
			{
				if (stream.Position >= limit)
				{
					if (stream.Position == limit)
						break;
					// Position beyond the limit means a field's data ran across the declared
					// length.
					throw new InvalidOperationException("Read past max limit");
				}
                int inputInt = stream.ReadByte();
				// Running out of bytes before the limit is an error here, while Deserialize treats
				// the end of the stream as the end of the message.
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
							case 16:
								if(key.WireType != Wire.Varint)
									goto default;
								instance.Head = ProtocolParser.ReadUInt32(stream);
								instance.hasHead = true;
								break;
							default:
								ProtocolParser.SkipKey(stream, key);
								break;
						}
					}
					continue;
					case 10: {
						instance._Id = ProtocolParser.ReadString(stream);
						instance.has_Id = true;
						continue;
					}
					case 16: {
						instance.EmailId = ProtocolParser.ReadUInt32(stream);
						instance.hasEmailId = true;
						continue;
					}
					case 24: {
						instance.Fid = ProtocolParser.ReadUInt32(stream);
						instance.hasFid = true;
						continue;
					}
					case 34: {
						instance.Fname = ProtocolParser.ReadString(stream);
						instance.hasFname = true;
						continue;
					}
					case 40: {
						instance.Rid = ProtocolParser.ReadUInt32(stream);
						instance.hasRid = true;
						continue;
					}
					case 50: {
						instance.Rname = ProtocolParser.ReadString(stream);
						instance.hasRname = true;
						continue;
					}
					case 58: {
						instance.Title = ProtocolParser.ReadString(stream);
						instance.hasTitle = true;
						continue;
					}
					case 66: {
						instance.Content = ProtocolParser.ReadString(stream);
						instance.hasContent = true;
						continue;
					}
					case 74: {
						instance.Items.Add(EItem.DeserializeLengthDelimited(stream));
						instance.hasItems = true;
						continue;
					}
					case 80: {
						instance.State = ProtocolParser.ReadUInt32(stream);
						instance.hasState = true;
						continue;
					}
					case 88: {
						instance.Delaytime = ProtocolParser.ReadUInt32(stream);
						instance.hasDelaytime = true;
						continue;
					}
					case 96: {
						instance.Readtime = ProtocolParser.ReadUInt32(stream);
						instance.hasReadtime = true;
						continue;
					}
					case 104: {
						instance.Createtime = ProtocolParser.ReadUInt32(stream);
						instance.hasCreatetime = true;
						continue;
					}
					case 112: {
						instance.Lifetime = ProtocolParser.ReadUInt32(stream);
						instance.hasLifetime = true;
						continue;
					}
					case 120: {
						instance.Type = ProtocolParser.ReadUInt32(stream);
						instance.hasType = true;
						continue;
					}
				}
				
			}
			
			return instance;
		}
		
		/// <summary>
		/// Strings and Items are written only when non-null. Every uint field is written even when
		/// it is zero, and no has flag is checked, so a round trip sets all those flags.
		/// </summary>
		public static void Serialize(Stream stream, Email instance)
		{
			if(instance._Id != null)
			{
				stream.WriteByte(10);
				// WriteBytes puts a varint length before the UTF-8 bytes; "ab" becomes 10, 2, 97,
				// 98.
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance._Id));
			}

			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.EmailId);

			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.Fid);

			if(instance.Fname != null)
			{
				stream.WriteByte(34);
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance.Fname));
			}

			stream.WriteByte(40);
			ProtocolParser.WriteUInt32(stream, instance.Rid);


			if(instance.Rname != null)
			{
				stream.WriteByte(50);
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance.Rname));
			}

			if(instance.Title != null)
			{
				stream.WriteByte(58);
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance.Title));
			}

			if(instance.Content != null)
			{
				stream.WriteByte(66);
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance.Content));
			}

			if(instance.Items != null)
			{
				foreach(var element in instance.Items)
				{
					stream.WriteByte(74);
					// Each EItem is serialized into a scratch stream first, because its byte
					// length has to be written before its contents.
					using (var ms = new MemoryStream())
					{
						EItem.Serialize(ms, element);
						uint packedSize = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, packedSize);
						// GetBuffer returns the stream's internal array, which can be longer than
						// the data, so only packedSize bytes are copied.
						stream.Write(ms.GetBuffer(), 0, (int)packedSize);
					}
				}
			}

			stream.WriteByte(80);
			ProtocolParser.WriteUInt32(stream, instance.State);

			stream.WriteByte(88);
			ProtocolParser.WriteUInt32(stream, instance.Delaytime);

			stream.WriteByte(96);
			ProtocolParser.WriteUInt32(stream, instance.Readtime);

			stream.WriteByte(104);
			ProtocolParser.WriteUInt32(stream, instance.Createtime);

			stream.WriteByte(112);
			ProtocolParser.WriteUInt32(stream, instance.Lifetime);

			stream.WriteByte(120);
			ProtocolParser.WriteUInt32(stream, instance.Type);

			// These two bytes are the varint form of Head's key 128: the low seven bits, 0, with
			// the continuation bit set give 0x80, then the remaining 1 gives 0x01.
			stream.WriteByte(128);
			stream.WriteByte(1);
			ProtocolParser.WriteUInt32(stream, instance.Head);
		}
		
		public static byte[] SerializeToBytes(Email instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
		
	}
	
}
