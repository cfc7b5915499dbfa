/*
 * Reads and writes a message holding an unsigned Tip, a repeated list of strings in Value and an
 * unsigned Type, in protocol buffer form. Both stream readers make sure Value exists, then append
 * one string per key 18 record in the order they arrive. Serialize writes Tip, then each list
 * element, then Type.
 */
using System;
using System.IO;
using System.Collections.Generic;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
	public class MsgTip
	{
		public uint Tip { get; set; }

		/// <summary>
		/// A repeated field: on the wire, each element is its own key 18 record.
		/// </summary>
		public List<string> Value { get; set; }

		public uint Type { get; set; }

		public bool hasTip;

		public bool hasValue;

		public bool hasType;

		public const int TipFieldID = 1;

		public const int ValueFieldID = 2;

		public const int TypeFieldID = 3;

		public static MsgTip Deserialize(Stream stream)
		{
			MsgTip instance = new MsgTip();
			Deserialize(stream, instance);
			return instance;
		}

		public static MsgTip DeserializeLengthDelimited(Stream stream)
		{
			MsgTip instance = new MsgTip();
			DeserializeLengthDelimited(stream, instance);
			return instance;
		}

		public static MsgTip Deserialize(byte[] buffer)
		{
			MsgTip instance = new MsgTip();
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static MsgTip Deserialize(byte[] buffer, MsgTip instance)
		{
			using (var ms = new MemoryStream(buffer))
				Deserialize(ms, instance);
			return instance;
		}

		public static MsgTip Deserialize(Stream stream, MsgTip instance)
		{
			// The list is created here so the key 18 case can append to it. An existing list is
			// kept, so decoding into a reused instance adds to the old entries instead of
			// replacing them.
			if(instance.Value == null)
				instance.Value = new List<string>();
			while (true)
			{
				int key = stream.ReadByte();
				if (key == -1)
					break;
				switch (key)
				{

				case 8:
					instance.Tip = ProtocolParser.ReadUInt32(stream);
					instance.hasTip = true;
					continue;
				case 18:
					// Three key 18 records yield three list entries, and hasValue turns true on
					// the first.
					instance.Value.Add(ProtocolParser.ReadString(stream));
					instance.hasValue = true;
					continue;
				case 24:
					instance.Type = ProtocolParser.ReadUInt32(stream);
					instance.hasType = true;
					continue;
				}
				
				// Unknown keys are parsed in full and skipped; field 0 is rejected.
				Key k = ProtocolParser.ReadKey((byte)key, stream);
				if (k.Field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, k);
			}
			return instance;
		}

		public static MsgTip DeserializeLengthDelimited(Stream stream, MsgTip instance)
		{
			if(instance.Value == null)
				instance.Value = new List<string>();
			// The byte-count prefix is converted to an absolute end offset, so the stream must
			// support Position.
			long limit = ProtocolParser.ReadUInt32(stream);
			limit += stream.Position;
			while (stream.Position < limit)
			{
				int key = stream.ReadByte();
				if (key == -1)
					throw new System.IO.EndOfStreamException();
				switch (key)
				{

				case 8:
					instance.Tip = ProtocolParser.ReadUInt32(stream);
					instance.hasTip = true;
					continue;
				case 18:
					instance.Value.Add(ProtocolParser.ReadString(stream));
					instance.hasValue = true;
					continue;
				case 24:
					instance.Type = ProtocolParser.ReadUInt32(stream);
					instance.hasType = true;
					continue;
				}
				
				Key k = ProtocolParser.ReadKey((byte)key, stream);
				if (k.Field == 0)
					throw new IOException("Invalid field id: 0, something went wrong in the stream");
				ProtocolParser.SkipKey(stream, k);
			}
			// Rejects a final field that extended past the declared length.
			if(stream.Position != limit)
				throw new InvalidOperationException("Read past max limit");
			return instance;
		}

		public static void Serialize(Stream stream, MsgTip instance)
		{
			// Tip and Type are always written, even when zero.
			stream.WriteByte((byte)8);
			ProtocolParser.WriteUInt32(stream, instance.Tip);
			// A null or empty list writes nothing for field 2, so a reader leaves hasValue false
			// and ends up with an empty list.
			if(instance.Value != null)
				foreach(var element in instance.Value)
				{
					stream.WriteByte((byte)18);
					ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(element));
				}
			stream.WriteByte((byte)24);
			ProtocolParser.WriteUInt32(stream, instance.Type);
		}

		public static byte[] SerializeToBytes(MsgTip instance)
		{
			using (var ms = new MemoryStream())
			{
				Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
}
