/*
 * Converts a six-field login message, with two strings and four integers, to and from protocol
 * buffer bytes. The byte-array and single-argument Deserialize overloads delegate to the two
 * stream readers. Those readers decode keys 10 to 48, set the matching has flags and skip any
 * other field. Serialize writes the strings only when non-null and always writes the four numbers.
 */
using System;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	public class Login
	{
		public string Account { get; set; }

		public string Password { get; set; }

		/// <summary>
		/// Sent on the wire as a 64-bit varint, unlike the uint fields, so negative values survive
		/// a round trip.
		/// </summary>
		public int Result { get; set; }

		public uint Accid { get; set; }

		public uint Logintime { get; set; }

		public uint Pf { get; set; }

		public bool hasAccount;

		public bool hasPassword;

		public bool hasResult;

		public bool hasAccid;

		public bool hasLogintime;

		public bool hasPf;

		public const int AccountFieldID = 1;

		public const int PasswordFieldID = 2;

		public const int ResultFieldID = 3;

		public const int AccidFieldID = 4;

		public const int LogintimeFieldID = 5;

		public const int PfFieldID = 6;

		public static Login Deserialize(Stream stream)
		{
			Login instance = new Login();
			Deserialize(stream, instance);
			return instance;
		}

		public static Login DeserializeLengthDelimited(Stream stream)
		{
			Login instance = new Login();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static Login Deserialize(byte[] buffer)
		{
			Login instance = new Login();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reuses the given object, so fields absent from the buffer keep their earlier values.
		/// </summary>
		public static Login Deserialize(byte[] buffer, Login instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static Login Deserialize(Stream stream, Login instance)
		{
			while (true)
			{
				int key = stream.ReadByte();
				if (key == -1)
					break;
				switch (key)
				{

				case 10:
					instance.Account = ProtocolParser.ReadString(stream);
					instance.hasAccount = true;
					continue;
				case 18:
					instance.Password = ProtocolParser.ReadString(stream);
					instance.hasPassword = true;
					continue;
				case 24:
					// The value is read as 64 bits and then truncated, so the ten bytes encoding
					// 0xFFFFFFFFFFFFFFFF become -1.
					instance.Result = (int)ProtocolParser.ReadUInt64(stream);
					instance.hasResult = true;
					continue;
				case 32:
					instance.Accid = ProtocolParser.ReadUInt32(stream);
					instance.hasAccid = true;
					continue;
				case 40:
					instance.Logintime = ProtocolParser.ReadUInt32(stream);
					instance.hasLogintime = true;
					continue;
				case 48:
					instance.Pf = ProtocolParser.ReadUInt32(stream);
					instance.hasPf = true;
					continue;
				}
				
				// Unknown or multi-byte keys are parsed in full and their values skipped; field 0
				// is rejected.
				Key k = ProtocolParser.ReadKey((byte)key, stream);
				if (k.Field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, k);
			}
			return instance;
		}

		public static Login DeserializeLengthDelimited(Stream stream, Login instance)
		{
			// The varint byte count plus the position after it gives the end offset. The loop
			// stops there, and the check below rejects any overshoot.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int key = stream.ReadByte();
				// A stream that ends before the limit is a truncated message.
				if (key == -1)
					throw new System.IO.EndOfStreamException();
				switch (key)
				{

				case 10:
					instance.Account = ProtocolParser.ReadString(stream);
					instance.hasAccount = true;
					continue;
				case 18:
					instance.Password = ProtocolParser.ReadString(stream);
					instance.hasPassword = true;
					continue;
				case 24:
					instance.Result = (int)ProtocolParser.ReadUInt64(stream);
					instance.hasResult = true;
					continue;
				case 32:
					instance.Accid = ProtocolParser.ReadUInt32(stream);
					instance.hasAccid = true;
					continue;
				case 40:
					instance.Logintime = ProtocolParser.ReadUInt32(stream);
					instance.hasLogintime = true;
					continue;
				case 48:
					instance.Pf = ProtocolParser.ReadUInt32(stream);
					instance.hasPf = true;
					continue;
				}
				
				Key k = ProtocolParser.ReadKey((byte)key, stream);
				if (k.Field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, k);
			}
			if(stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		public static void Serialize(Stream stream, Login instance)
		{
			// Null strings are left out entirely, so the reader leaves hasAccount false. An empty
			// string is still sent.
			if(instance.Account != null)
			{
				stream.WriteByte((byte)10);
				ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Account));
			}
			if(instance.Password != null)
			{
				stream.WriteByte((byte)18);
				ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Password));
			}
			stream.WriteByte((byte)24);
			// Casting to ulong sign-extends negatives, so a Result of -1 becomes ten varint bytes,
			// while 5 takes one.
			ProtocolParser.WriteUInt64(stream, (ulong)instance.Result);
			// Zero values are still written, so Accid, Logintime and Pf always read back with
			// their has flags set.
			stream.WriteByte((byte)32);
			ProtocolParser.WriteUInt32(stream, instance.Accid);
			stream.WriteByte((byte)40);
			ProtocolParser.WriteUInt32(stream, instance.Logintime);
			stream.WriteByte((byte)48);
			ProtocolParser.WriteUInt32(stream, instance.Pf);
		}

		/// <summary>
		/// The output carries no length prefix.
		/// </summary>
		public static byte[] SerializeToBytes(Login instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
