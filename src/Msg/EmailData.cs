/*
 * Wraps a repeated list of Email messages in the protocol buffers wire format. Each list entry is
 * stored under field 1 as its own length-prefixed Email. The deserializers hand each entry to
 * Email.DeserializeLengthDelimited, which stops at that entry's limit, so the outer loop resumes
 * at the next key. Serialize builds each entry in a scratch stream to learn its length before
 * writing it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	public class EmailData
	{
		public EmailData()
		{
		}
		
		/// <summary>
		/// The deserializers create this list when it is null and then only append, so reading into
		/// an existing instance keeps earlier emails.
		/// </summary>
		public List<Email> Emails { get; set; }
		public bool hasEmails;
		
		public const int EmailsFieldID = 1;

		public static EmailData Deserialize(Stream stream)
		{
			var instance = new EmailData();
			Deserialize(stream, instance);
			return instance;
		}

		public static EmailData DeserializeLengthDelimited(Stream stream)
		{
			var instance = new EmailData();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}


		public static EmailData Deserialize(byte[] buffer)
		{
			var instance = new EmailData();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static EmailData Deserialize(byte[] buffer, EmailData instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static EmailData Deserialize(Stream stream, EmailData instance)
		{
			if(instance.Emails == null)
				instance.Emails = new List<Email>();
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
					// Key 10 is field 1 with wire type 2. One Email is added per occurrence, so
					// three keys yield three entries in stream order.
					case 10: {
						instance.Emails.Add(Email.DeserializeLengthDelimited(stream));
						instance.hasEmails = true;
						continue;
					}
				}
				
			}
			
			return instance;
		}

		public static EmailData DeserializeLengthDelimited(Stream stream, EmailData instance)
		{
			if(instance.Emails == null)
				instance.Emails = new List<Email>();
			long limit = ProtocolParser.ReadUInt32(stream);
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
					case 10: {
						instance.Emails.Add(Email.DeserializeLengthDelimited(stream));
						instance.hasEmails = true;
						continue;
					}
				}
				
			}
			
			return instance;
		}
		
		/// <summary>
		/// A null or empty list writes nothing at all, and those zero bytes deserialize back into
		/// an empty list with hasEmails false.
		/// </summary>
		public static void Serialize(Stream stream, EmailData instance)
		{
			if(instance.Emails != null)
			{
				foreach(var element in instance.Emails)
				{
					stream.WriteByte(10);
					using (var ms = new MemoryStream())
					{
						Email.Serialize(ms, element);
						uint packedSize = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, packedSize);
						// Only packedSize bytes of the internal buffer are copied, because
						// GetBuffer can return spare capacity past the written data.
						stream.Write(ms.GetBuffer(), 0, (int)packedSize);
					}
				}
			}
			
		}
		
		public static byte[] SerializeToBytes(EmailData instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
		
	}
	
}
