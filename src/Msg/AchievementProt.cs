// Message classes the game uses that src/Msg lacked, in the style of the generated ones.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	/// <summary>
	/// Server to client (23), also inside AchievementData: progress of one achievement.
	/// </summary>
	public class Achievement
	{
		/// <summary>
		/// Field numbers as declared. Each reaches the wire as a key byte equal to number × 8 +
		/// wire type, so field 3 with varint type 0 becomes the byte 24 matched in ReadField.
		/// </summary>
		public const int AchIdFieldID = 1;
		public const int NumFieldID = 2;
		public const int StateFieldID = 3;

		/// <summary>
		/// ReadField sets these when a field is present in the input. Serialize ignores them and
		/// always writes all three fields.
		/// </summary>
		public bool hasAchId;
		public bool hasNum;
		public bool hasState;

		public uint AchId { get; set; }

		public uint Num { get; set; }

		public uint State { get; set; }

		/// <summary>
		/// Parses the whole rest of the stream as one Achievement; a length-prefixed copy needs
		/// DeserializeLengthDelimited instead.
		/// </summary>
		public static Achievement Deserialize(Stream stream)
		{
			Achievement instance = new Achievement();
			Deserialize(stream, instance);
			return instance;
		}

		/// <summary>
		/// Wraps the length-prefixed reader with a new instance, for an Achievement embedded in
		/// another message.
		/// </summary>
		public static Achievement DeserializeLengthDelimited(Stream stream)
		{
			Achievement instance = new Achievement();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		/// <summary>
		/// Goes through a MemoryStream, so the whole buffer must be exactly one message.
		/// </summary>
		public static Achievement Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new Achievement());
		}

		/// <summary>
		/// Fills the given instance, so fields absent from the buffer keep the values it already
		/// had.
		/// </summary>
		public static Achievement Deserialize(byte[] buffer, Achievement instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reads key bytes until the stream ends. There is no length here, so anything after the
		/// message in the stream would be read as more fields.
		/// </summary>
		public static Achievement Deserialize(Stream stream, Achievement instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static Achievement DeserializeLengthDelimited(Stream stream, Achievement instance)
		{
			// The varint length prefix is turned into an absolute end position: a length of 6 read
			// when Position is 10 gives a limit of 16. The stream must be able to report its
			// Position.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				// Running out of bytes before the limit means the prefix promised more data than
				// arrived.
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			// A field whose value ran past the limit leaves Position beyond it. The read is then
			// rejected instead of silently eating into the next message.
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		/// <summary>
		/// Keys of fields 1 to 15 fit in one byte, so the known fields are matched on that byte
		/// directly. A field that appears twice overwrites the earlier value.
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, Achievement instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.AchId = ProtocolParser.ReadUInt32(stream);
				instance.hasAchId = true;
				return;
			case 16:
				instance.Num = ProtocolParser.ReadUInt32(stream);
				instance.hasNum = true;
				return;
			case 24:
				instance.State = ProtocolParser.ReadUInt32(stream);
				instance.hasState = true;
				return;
			}
			// Any other key is decoded in full, which may read more bytes, and its value is
			// skipped according to its wire type, so unknown fields are passed over instead of
			// failing. Field number 0 is never valid in protobuf, so it signals corrupt or
			// misaligned input.
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// Writes each key byte, then the value as a varint. Zero values are still written, so a
		/// default Achievement serializes to six bytes: 8, 0, 16, 0, 24, 0.
		/// </summary>
		public static void Serialize(Stream stream, Achievement instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.AchId);
			stream.WriteByte(16);
			ProtocolParser.WriteUInt32(stream, instance.Num);
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.State);
		}

		/// <summary>
		/// ToArray copies only the bytes written, unlike GetBuffer, whose array may be longer.
		/// </summary>
		public static byte[] SerializeToBytes(Achievement instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (52).
	/// </summary>
	public class DelAchievement
	{
		/// <summary>
		/// The single field is number 1 with varint type, so its key byte is 8.
		/// </summary>
		public const int IdFieldID = 1;

		public bool hasId;

		public uint Id { get; set; }

		public static DelAchievement Deserialize(Stream stream)
		{
			DelAchievement instance = new DelAchievement();
			Deserialize(stream, instance);
			return instance;
		}

		public static DelAchievement DeserializeLengthDelimited(Stream stream)
		{
			DelAchievement instance = new DelAchievement();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static DelAchievement Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new DelAchievement());
		}

		public static DelAchievement Deserialize(byte[] buffer, DelAchievement instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Only key byte 8 is recognised; ReadField decodes and skips every other field until the
		/// stream ends.
		/// </summary>
		public static DelAchievement Deserialize(Stream stream, DelAchievement instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static DelAchievement DeserializeLengthDelimited(Stream stream, DelAchievement instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, DelAchievement instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.Id = ProtocolParser.ReadUInt32(stream);
				instance.hasId = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// Always writes the id, so even an Id of 0 gives the two bytes 8 and 0.
		/// </summary>
		public static void Serialize(Stream stream, DelAchievement instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(DelAchievement instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (88): an achievement was finished.
	/// </summary>
	public class AchTip
	{
		/// <summary>
		/// Same layout as DelAchievement: one varint field 1 with key byte 8.
		/// </summary>
		public const int IdFieldID = 1;

		public bool hasId;

		public uint Id { get; set; }

		public static AchTip Deserialize(Stream stream)
		{
			AchTip instance = new AchTip();
			Deserialize(stream, instance);
			return instance;
		}

		public static AchTip DeserializeLengthDelimited(Stream stream)
		{
			AchTip instance = new AchTip();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static AchTip Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new AchTip());
		}

		public static AchTip Deserialize(byte[] buffer, AchTip instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static AchTip Deserialize(Stream stream, AchTip instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		public static AchTip DeserializeLengthDelimited(Stream stream, AchTip instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		/// <summary>
		/// If field 1 occurs several times, the last Id wins, the usual protobuf rule for scalar
		/// fields.
		/// </summary>
		private static void ReadField(Stream stream, int keyByte, AchTip instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.Id = ProtocolParser.ReadUInt32(stream);
				instance.hasId = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// An AchTip with Id 300 serializes to 8, 172, 2, because a varint stores the low seven
		/// bits first: 44 plus the continuation bit gives 172, then 2.
		/// </summary>
		public static void Serialize(Stream stream, AchTip instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
		}

		public static byte[] SerializeToBytes(AchTip instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// One activity as the server configures it.
	/// </summary>
	public class CsvActivity
	{
		/// <summary>
		/// Ten fields. The strings Name, Desc and Icon use wire type 2 (length-delimited) and the
		/// rest are varints, so Desc, field 9, has key byte 9 × 8 + 2 = 74, and Icon has 82.
		/// </summary>
		public const int IdFieldID = 1;
		public const int NameFieldID = 2;
		public const int StartTimeFieldID = 3;
		public const int OverTimeFieldID = 4;
		public const int TargetFieldID = 5;
		public const int NumFieldID = 6;
		public const int ItemIdFieldID = 7;
		public const int ItemNumFieldID = 8;
		public const int DescFieldID = 9;
		public const int IconFieldID = 10;

		/// <summary>
		/// Filled only during parsing; an instance built in code has every flag false even when its
		/// properties are set.
		/// </summary>
		public bool hasId;
		public bool hasName;
		public bool hasStartTime;
		public bool hasOverTime;
		public bool hasTarget;
		public bool hasNum;
		public bool hasItemId;
		public bool hasItemNum;
		public bool hasDesc;
		public bool hasIcon;

		public uint Id { get; set; }

		public string Name { get; set; }

		public uint StartTime { get; set; }

		public uint OverTime { get; set; }

		public uint Target { get; set; }

		public uint Num { get; set; }

		public uint ItemId { get; set; }

		public uint ItemNum { get; set; }

		public string Desc { get; set; }

		public string Icon { get; set; }

		public static CsvActivity Deserialize(Stream stream)
		{
			CsvActivity instance = new CsvActivity();
			Deserialize(stream, instance);
			return instance;
		}

		public static CsvActivity DeserializeLengthDelimited(Stream stream)
		{
			CsvActivity instance = new CsvActivity();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static CsvActivity Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new CsvActivity());
		}

		public static CsvActivity Deserialize(byte[] buffer, CsvActivity instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		/// <summary>
		/// Reads to end of stream, so a buffer must hold exactly one CsvActivity.
		/// </summary>
		public static CsvActivity Deserialize(Stream stream, CsvActivity instance)
		{
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// Used when a CsvActivity sits inside CsvActivityData: the length prefix bounds it, so
		/// reading stops at the start of the next list entry.
		/// </summary>
		public static CsvActivity DeserializeLengthDelimited(Stream stream, CsvActivity instance)
		{
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, CsvActivity instance)
		{
			switch (keyByte)
			{
			case 8:
				instance.Id = ProtocolParser.ReadUInt32(stream);
				instance.hasId = true;
				return;
			// ReadString takes a length prefix and then that many UTF-8 bytes.
			case 18:
				instance.Name = ProtocolParser.ReadString(stream);
				instance.hasName = true;
				return;
			case 24:
				instance.StartTime = ProtocolParser.ReadUInt32(stream);
				instance.hasStartTime = true;
				return;
			case 32:
				instance.OverTime = ProtocolParser.ReadUInt32(stream);
				instance.hasOverTime = true;
				return;
			case 40:
				instance.Target = ProtocolParser.ReadUInt32(stream);
				instance.hasTarget = true;
				return;
			case 48:
				instance.Num = ProtocolParser.ReadUInt32(stream);
				instance.hasNum = true;
				return;
			case 56:
				instance.ItemId = ProtocolParser.ReadUInt32(stream);
				instance.hasItemId = true;
				return;
			case 64:
				instance.ItemNum = ProtocolParser.ReadUInt32(stream);
				instance.hasItemNum = true;
				return;
			case 74:
				instance.Desc = ProtocolParser.ReadString(stream);
				instance.hasDesc = true;
				return;
			case 82:
				instance.Icon = ProtocolParser.ReadString(stream);
				instance.hasIcon = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		/// <summary>
		/// Numeric fields are always written. A string is written only when it is not null, so a
		/// null Name is absent on the wire and reads back as null with hasName false. An empty
		/// string is written as key 18 followed by length 0.
		/// </summary>
		public static void Serialize(Stream stream, CsvActivity instance)
		{
			stream.WriteByte(8);
			ProtocolParser.WriteUInt32(stream, instance.Id);
			if (instance.Name != null)
			{
				stream.WriteByte(18);
				// WriteBytes puts the UTF-8 byte count in front, not the character count, so
				// multi-byte characters count by their bytes.
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance.Name));
			}
			stream.WriteByte(24);
			ProtocolParser.WriteUInt32(stream, instance.StartTime);
			stream.WriteByte(32);
			ProtocolParser.WriteUInt32(stream, instance.OverTime);
			stream.WriteByte(40);
			ProtocolParser.WriteUInt32(stream, instance.Target);
			stream.WriteByte(48);
			ProtocolParser.WriteUInt32(stream, instance.Num);
			stream.WriteByte(56);
			ProtocolParser.WriteUInt32(stream, instance.ItemId);
			stream.WriteByte(64);
			ProtocolParser.WriteUInt32(stream, instance.ItemNum);
			if (instance.Desc != null)
			{
				stream.WriteByte(74);
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance.Desc));
			}
			if (instance.Icon != null)
			{
				stream.WriteByte(82);
				ProtocolParser.WriteBytes(stream, Encoding.UTF8.GetBytes(instance.Icon));
			}
		}

		public static byte[] SerializeToBytes(CsvActivity instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}

	/// <summary>
	/// Server to client (57): the activities.
	/// </summary>
	public class CsvActivityData
	{
		public const int ActivitysFieldID = 1;

		public bool hasActivitys;

		/// <summary>
		/// Stays null until a Deserialize call creates it; Serialize treats null as an empty list.
		/// </summary>
		public List<CsvActivity> Activitys { get; set; }

		public static CsvActivityData Deserialize(Stream stream)
		{
			CsvActivityData instance = new CsvActivityData();
			Deserialize(stream, instance);
			return instance;
		}

		public static CsvActivityData DeserializeLengthDelimited(Stream stream)
		{
			CsvActivityData instance = new CsvActivityData();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static CsvActivityData Deserialize(byte[] buffer)
		{
			return Deserialize(buffer, new CsvActivityData());
		}

		public static CsvActivityData Deserialize(byte[] buffer, CsvActivityData instance)
		{
			using (MemoryStream ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static CsvActivityData Deserialize(Stream stream, CsvActivityData instance)
		{
			// The list is created only when absent, so parsing into an existing instance appends
			// to its entries instead of replacing them.
			if (instance.Activitys == null)
				instance.Activitys = new List<CsvActivity>();
			int keyByte;
			while ((keyByte = stream.ReadByte()) != -1)
				ReadField(stream, keyByte, instance);
			return instance;
		}

		/// <summary>
		/// Same append rule as Deserialize, but bounded by the length prefix.
		/// </summary>
		public static CsvActivityData DeserializeLengthDelimited(Stream stream, CsvActivityData instance)
		{
			if (instance.Activitys == null)
				instance.Activitys = new List<CsvActivity>();
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
					throw new EndOfStreamException();
				ReadField(stream, keyByte, instance);
			}
			if (stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		private static void ReadField(Stream stream, int keyByte, CsvActivityData instance)
		{
			switch (keyByte)
			{
			// Key 10 is field 1 with wire type 2. Each occurrence adds one more CsvActivity, read
			// in its length-prefixed form so it stops at its own end.
			case 10:
				instance.Activitys.Add(CsvActivity.DeserializeLengthDelimited(stream));
				instance.hasActivitys = true;
				return;
			}
			Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
			if (key.Field == 0)
				throw new IOException("Invalid field id: 0, something went wrong in the stream");
			ProtocolParser.SkipKey(stream, key);
		}

		public static void Serialize(Stream stream, CsvActivityData instance)
		{
			// A null or empty list writes nothing, giving a zero-byte message.
			if (instance.Activitys != null)
			{
				foreach (CsvActivity item in instance.Activitys)
				{
					stream.WriteByte(10);
					// Each entry is first written to its own buffer, because its length must come
					// before it. For an entry of 40 bytes the output is 10, 40, then those 40
					// bytes.
					using (MemoryStream ms = new MemoryStream())
					{
						global::Msg.CsvActivity.Serialize(ms, item);
						uint length = (uint)ms.Length;
						ProtocolParser.WriteUInt32(stream, length);
						// GetBuffer can be longer than the written data, so exactly length bytes
						// are copied.
						stream.Write(ms.GetBuffer(), 0, (int)length);
					}
				}
			}
		}

		public static byte[] SerializeToBytes(CsvActivityData instance)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
