/*
 * Converts six small message classes to and from the protocol buffers wire format, using the
 * SilentOrbit ProtocolBuffers helpers for varints, strings and key handling. Every class has the
 * same shape. The public Deserialize and DeserializeLengthDelimited overloads all funnel into a
 * loop that reads one key byte at a time and passes it to a private ReadField. ReadField stores
 * any known field and sets its has flag, and otherwise decodes the full key and skips the value.
 * Serialize writes the fields back in ascending field-number order, and SerializeToBytes runs it
 * against a MemoryStream; no state is shared between classes or between calls.
 */
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace Msg
{
    /// <summary>
    /// Message with one string and four unsigned varint fields, numbered 1 to 5 in the order the
    /// properties are declared.
    /// </summary>
    public class Activity
    {
        /// <summary>
        /// These constants equal the field numbers encoded in the key bytes ReadField matches,
        /// where key = field &lt;&lt; 3 | wire type; _IdFieldID (1) and IdFieldID (3) are separate
        /// fields.
        /// </summary>
        public const int _IdFieldID = 1;
        public const int PlayerIdFieldID = 2;
        public const int IdFieldID = 3;
        public const int NumFieldID = 4;
        public const int StateFieldID = 5;

        /// <summary>
        /// Only ReadField sets these flags, when a field is present in the input; no Deserialize
        /// overload clears them, and Serialize never reads them.
        /// </summary>
        public bool has_Id;
        public bool hasPlayerId;
        public bool hasId;
        public bool hasNum;
        public bool hasState;

        public Activity() {}

        /// <summary>
        /// The only reference-typed field; Serialize omits it entirely when it is null.
        /// </summary>
        public string _Id { get; set; }

        public uint PlayerId { get; set; }

        public uint Id { get; set; }

        public uint Num { get; set; }

        public uint State { get; set; }

        /// <summary>
        /// Reads until the stream reports end, so the stream must hold exactly this one message; a
        /// message followed by other data needs the length-delimited form.
        /// </summary>
        public static Activity Deserialize(Stream stream)
        {
            Activity instance = new Activity();
            Deserialize(stream, instance);
            return instance;
        }

        public static Activity DeserializeLengthDelimited(Stream stream)
        {
            Activity instance = new Activity();
            DeserializeLengthDelimited(stream, instance);
            return instance;
        }

        public static Activity Deserialize(byte[] buffer)
        {
            return Deserialize(buffer, new Activity());
        }

        /// <summary>
        /// Passing an existing instance merges into it: fields absent from the buffer keep their
        /// earlier values and has flags, and a field that appears twice ends with the last value
        /// read.
        /// </summary>
        public static Activity Deserialize(byte[] buffer, Activity instance)
        {
            using (MemoryStream source = new MemoryStream(buffer))
            {
                Deserialize(source, instance);
            }
            return instance;
        }

        public static Activity Deserialize(Stream stream, Activity instance)
        {
            int keyByte;
            // ReadByte returns -1 only at end of stream, so an empty stream yields the instance
            // unchanged, e.g. all defaults and every has flag false for a new one.
            while ((keyByte = stream.ReadByte()) != -1)
            {
                ReadField(stream, keyByte, instance);
            }
            return instance;
        }

        public static Activity DeserializeLengthDelimited(Stream stream, Activity instance)
        {
            // The prefix is a varint byte count for the message body; reading Position here and
            // below requires a stream that supports it, such as a MemoryStream.
            long limit = ProtocolParser.ReadUInt32(stream);
            // Turns the count into an absolute end offset: a prefix of 5 read from position 0
            // leaves Position at 1, so limit is 6.
            limit += stream.Position;
            while (stream.Position < limit)
            {
                int keyByte = stream.ReadByte();
                // The stream ended before the declared length was consumed, so the message is
                // truncated.
                if (keyByte == -1)
                    throw new EndOfStreamException();
                ReadField(stream, keyByte, instance);
            }
            // A field whose value ran past the declared end leaves Position beyond limit, e.g. 7
            // against a limit of 6, which is rejected here.
            if (stream.Position != limit)
                throw new System.InvalidOperationException("Read past max limit");
            return instance;
        }

        /// <summary>
        /// Most keys fit in one byte, so the switch compares the raw byte against precomputed keys
        /// before doing any general key decoding.
        /// </summary>
        private static void ReadField(Stream stream, int keyByte, Activity instance)
        {
            switch (keyByte)
            {
                // 10 is field 1 with wire type 2 (1 << 3 | 2): a length-prefixed UTF-8 string.
                case 10:
                    instance._Id = ProtocolParser.ReadString(stream);
                    instance.has_Id = true;
                    return;
                // 16, 24, 32 and 40 are fields 2 to 5 with wire type 0, each an unsigned varint.
                case 16:
                    instance.PlayerId = ProtocolParser.ReadUInt32(stream);
                    instance.hasPlayerId = true;
                    return;
                case 24:
                    instance.Id = ProtocolParser.ReadUInt32(stream);
                    instance.hasId = true;
                    return;
                case 32:
                    instance.Num = ProtocolParser.ReadUInt32(stream);
                    instance.hasNum = true;
                    return;
                case 40:
                    instance.State = ProtocolParser.ReadUInt32(stream);
                    instance.hasState = true;
                    return;
            }
            // Reached for unknown fields and for keys longer than one byte (field numbers of 16
            // and up); ReadKey reads any remaining key bytes, and SkipKey discards the value
            // according to its wire type, so extra fields from other senders are ignored.
            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
            // Field number 0 is never valid in this format, so it means the reader has lost its
            // place in the data.
            if (key.Field == 0)
                throw new IOException("Invalid field id: 0, something went wrong in the stream");
            ProtocolParser.SkipKey(stream, key);
        }

        /// <summary>
        /// The four uint fields are always written, even when zero and whatever their has flags
        /// say, so an empty Activity still encodes to eight bytes.
        /// </summary>
        public static void Serialize(Stream stream, Activity instance)
        {
            // A null string is left out, while an empty string is written as key 10 followed by a
            // length of 0.
            if (instance._Id != null)
            {
                stream.WriteByte(10);
                // WriteBytes writes a varint length and then the bytes, so "ab" becomes 10, 2,
                // 0x61, 0x62.
                ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance._Id));
            }
            stream.WriteByte(16);
            // Varints use seven bits per byte, low group first, so 300 is written as 0xAC 0x02 and
            // any value below 128 as one byte.
            ProtocolParser.WriteUInt32(stream, instance.PlayerId);
            stream.WriteByte(24);
            ProtocolParser.WriteUInt32(stream, instance.Id);
            stream.WriteByte(32);
            ProtocolParser.WriteUInt32(stream, instance.Num);
            stream.WriteByte(40);
            ProtocolParser.WriteUInt32(stream, instance.State);
        }

        /// <summary>
        /// ToArray returns only the bytes written, not the stream's spare capacity.
        /// </summary>
        public static byte[] SerializeToBytes(Activity instance)
        {
            using (MemoryStream target = new MemoryStream())
            {
                Serialize(target, instance);
                return target.ToArray();
            }
        }
    }

    /// <summary>
    /// Same pattern as Activity with seven fields, but Money is a float sent as a fixed 32-bit
    /// value, so reading and writing also go through BinaryReader and BinaryWriter.
    /// </summary>
    public class BuyBill
    {
        public const int _IdFieldID = 1;
        public const int PlayerIdFieldID = 2;
        public const int SnFieldID = 3;
        public const int BuyidFieldID = 4;
        public const int TimeFieldID = 5;
        public const int MoneyFieldID = 6;
        public const int GoldFieldID = 7;

        public bool has_Id;
        public bool hasPlayerId;
        public bool hasSn;
        public bool hasBuyid;
        public bool hasTime;
        public bool hasMoney;
        public bool hasGold;

        public BuyBill() {}

        public string _Id { get; set; }

        public uint PlayerId { get; set; }

        public uint Sn { get; set; }

        public uint Buyid { get; set; }

        public uint Time { get; set; }

        /// <summary>
        /// The only non-varint, non-string field in this file; it occupies exactly four bytes on
        /// the wire.
        /// </summary>
        public float Money { get; set; }

        public uint Gold { get; set; }

        public static BuyBill Deserialize(Stream stream)
        {
            BuyBill instance = new BuyBill();
            Deserialize(stream, instance);
            return instance;
        }

        public static BuyBill DeserializeLengthDelimited(Stream stream)
        {
            BuyBill instance = new BuyBill();
            DeserializeLengthDelimited(stream, instance);
            return instance;
        }

        public static BuyBill Deserialize(byte[] buffer)
        {
            return Deserialize(buffer, new BuyBill());
        }

        public static BuyBill Deserialize(byte[] buffer, BuyBill instance)
        {
            using (MemoryStream source = new MemoryStream(buffer))
            {
                Deserialize(source, instance);
            }
            return instance;
        }

        public static BuyBill Deserialize(Stream stream, BuyBill instance)
        {
            // The reader wraps the caller's stream and is used only for Money. It is not disposed,
            // since disposing a BinaryReader by default also closes the underlying stream.
            BinaryReader reader = new BinaryReader(stream);
            int keyByte;
            while ((keyByte = stream.ReadByte()) != -1)
            {
                ReadField(stream, reader, keyByte, instance);
            }
            return instance;
        }

        public static BuyBill DeserializeLengthDelimited(Stream stream, BuyBill instance)
        {
            BinaryReader reader = new BinaryReader(stream);
            // Same prefix-and-limit scheme as Activity.DeserializeLengthDelimited; the reader is
            // shared with ReadField, so its reads advance the same Position the loop checks.
            long limit = ProtocolParser.ReadUInt32(stream);
            limit += stream.Position;
            while (stream.Position < limit)
            {
                int keyByte = stream.ReadByte();
                if (keyByte == -1)
                    throw new EndOfStreamException();
                ReadField(stream, reader, keyByte, instance);
            }
            if (stream.Position != limit)
                throw new System.InvalidOperationException("Read past max limit");
            return instance;
        }

        private static void ReadField(Stream stream, BinaryReader reader, int keyByte, BuyBill instance)
        {
            switch (keyByte)
            {
                case 10:
                    instance._Id = ProtocolParser.ReadString(stream);
                    instance.has_Id = true;
                    return;
                case 16:
                    instance.PlayerId = ProtocolParser.ReadUInt32(stream);
                    instance.hasPlayerId = true;
                    return;
                case 24:
                    instance.Sn = ProtocolParser.ReadUInt32(stream);
                    instance.hasSn = true;
                    return;
                case 32:
                    instance.Buyid = ProtocolParser.ReadUInt32(stream);
                    instance.hasBuyid = true;
                    return;
                case 40:
                    instance.Time = ProtocolParser.ReadUInt32(stream);
                    instance.hasTime = true;
                    return;
                // 53 is field 6 with wire type 5 (6 << 3 | 5), a fixed 32-bit value; ReadSingle
                // consumes four little-endian bytes.
                case 53:
                    instance.Money = reader.ReadSingle();
                    instance.hasMoney = true;
                    return;
                // 56 is field 7 with wire type 0 (7 << 3 | 0).
                case 56:
                    instance.Gold = ProtocolParser.ReadUInt32(stream);
                    instance.hasGold = true;
                    return;
            }
            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
            if (key.Field == 0)
                throw new IOException("Invalid field id: 0, something went wrong in the stream");
            ProtocolParser.SkipKey(stream, key);
        }

        public static void Serialize(Stream stream, BuyBill instance)
        {
            // Writes go straight to the same stream as the WriteByte calls, which keeps Money's
            // four bytes between key 53 and key 56.
            BinaryWriter writer = new BinaryWriter(stream);
            if (instance._Id != null)
            {
                stream.WriteByte(10);
                ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance._Id));
            }
            stream.WriteByte(16);
            ProtocolParser.WriteUInt32(stream, instance.PlayerId);
            stream.WriteByte(24);
            ProtocolParser.WriteUInt32(stream, instance.Sn);
            stream.WriteByte(32);
            ProtocolParser.WriteUInt32(stream, instance.Buyid);
            stream.WriteByte(40);
            ProtocolParser.WriteUInt32(stream, instance.Time);
            // Money follows its key as four little-endian IEEE 754 bytes, so 1.5f is written as 00
            // 00 C0 3F.
            stream.WriteByte(53);
            writer.Write(instance.Money);
            stream.WriteByte(56);
            ProtocolParser.WriteUInt32(stream, instance.Gold);
        }

        public static byte[] SerializeToBytes(BuyBill instance)
        {
            using (MemoryStream target = new MemoryStream())
            {
                Serialize(target, instance);
                return target.ToArray();
            }
        }
    }

    /// <summary>
    /// Message with a single unsigned varint field 1; Serialize always writes it, so an Id of 0
    /// encodes as the two bytes 08 00.
    /// </summary>
    public class FinishGuide
    {
        public const int IdFieldID = 1;

        public bool hasId;

        public FinishGuide() {}

        public uint Id { get; set; }

        public static FinishGuide Deserialize(Stream stream)
        {
            FinishGuide instance = new FinishGuide();
            Deserialize(stream, instance);
            return instance;
        }

        public static FinishGuide DeserializeLengthDelimited(Stream stream)
        {
            FinishGuide instance = new FinishGuide();
            DeserializeLengthDelimited(stream, instance);
            return instance;
        }

        public static FinishGuide Deserialize(byte[] buffer)
        {
            return Deserialize(buffer, new FinishGuide());
        }

        public static FinishGuide Deserialize(byte[] buffer, FinishGuide instance)
        {
            using (MemoryStream source = new MemoryStream(buffer))
            {
                Deserialize(source, instance);
            }
            return instance;
        }

        public static FinishGuide Deserialize(Stream stream, FinishGuide instance)
        {
            int keyByte;
            while ((keyByte = stream.ReadByte()) != -1)
            {
                ReadField(stream, keyByte, instance);
            }
            return instance;
        }

        public static FinishGuide DeserializeLengthDelimited(Stream stream, FinishGuide instance)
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
                throw new System.InvalidOperationException("Read past max limit");
            return instance;
        }

        private static void ReadField(Stream stream, int keyByte, FinishGuide instance)
        {
            // With only one known field, a single comparison replaces the switch; 8 is field 1
            // with wire type 0.
            if (keyByte == 8)
            {
                instance.Id = ProtocolParser.ReadUInt32(stream);
                instance.hasId = true;
                return;
            }
            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
            if (key.Field == 0)
                throw new IOException("Invalid field id: 0, something went wrong in the stream");
            ProtocolParser.SkipKey(stream, key);
        }

        public static void Serialize(Stream stream, FinishGuide instance)
        {
            // Key 8 first, then the varint, e.g. Id 200 gives 08 C8 01.
            stream.WriteByte(8);
            ProtocolParser.WriteUInt32(stream, instance.Id);
        }

        public static byte[] SerializeToBytes(FinishGuide instance)
        {
            using (MemoryStream target = new MemoryStream())
            {
                Serialize(target, instance);
                return target.ToArray();
            }
        }
    }

    /// <summary>
    /// Message with a single string field 1. A null Word serializes to zero bytes, and
    /// deserializing an empty buffer gives Word null and hasWord false, so the two round-trip.
    /// </summary>
    public class GetGiftWord
    {
        public const int WordFieldID = 1;

        public bool hasWord;

        public GetGiftWord() {}

        public string Word { get; set; }

        public static GetGiftWord Deserialize(Stream stream)
        {
            GetGiftWord instance = new GetGiftWord();
            Deserialize(stream, instance);
            return instance;
        }

        public static GetGiftWord DeserializeLengthDelimited(Stream stream)
        {
            GetGiftWord instance = new GetGiftWord();
            DeserializeLengthDelimited(stream, instance);
            return instance;
        }

        public static GetGiftWord Deserialize(byte[] buffer)
        {
            return Deserialize(buffer, new GetGiftWord());
        }

        public static GetGiftWord Deserialize(byte[] buffer, GetGiftWord instance)
        {
            using (MemoryStream source = new MemoryStream(buffer))
            {
                Deserialize(source, instance);
            }
            return instance;
        }

        public static GetGiftWord Deserialize(Stream stream, GetGiftWord instance)
        {
            int keyByte;
            while ((keyByte = stream.ReadByte()) != -1)
            {
                ReadField(stream, keyByte, instance);
            }
            return instance;
        }

        public static GetGiftWord DeserializeLengthDelimited(Stream stream, GetGiftWord instance)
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
                throw new System.InvalidOperationException("Read past max limit");
            return instance;
        }

        private static void ReadField(Stream stream, int keyByte, GetGiftWord instance)
        {
            // 10 is field 1 with wire type 2, a length-prefixed string.
            if (keyByte == 10)
            {
                instance.Word = ProtocolParser.ReadString(stream);
                instance.hasWord = true;
                return;
            }
            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
            if (key.Field == 0)
                throw new IOException("Invalid field id: 0, something went wrong in the stream");
            ProtocolParser.SkipKey(stream, key);
        }

        public static void Serialize(Stream stream, GetGiftWord instance)
        {
            // Unlike the uint fields, the string is written only when it is non-null.
            if (instance.Word != null)
            {
                stream.WriteByte(10);
                ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance.Word));
            }
        }

        public static byte[] SerializeToBytes(GetGiftWord instance)
        {
            using (MemoryStream target = new MemoryStream())
            {
                Serialize(target, instance);
                return target.ToArray();
            }
        }
    }

    /// <summary>
    /// Same layout as FinishGuide: one varint field 1, so both classes produce identical bytes for
    /// the same Id.
    /// </summary>
    public class CompoundItem
    {
        public const int IdFieldID = 1;

        public bool hasId;

        public CompoundItem() {}

        public uint Id { get; set; }

        public static CompoundItem Deserialize(Stream stream)
        {
            CompoundItem instance = new CompoundItem();
            Deserialize(stream, instance);
            return instance;
        }

        public static CompoundItem DeserializeLengthDelimited(Stream stream)
        {
            CompoundItem instance = new CompoundItem();
            DeserializeLengthDelimited(stream, instance);
            return instance;
        }

        public static CompoundItem Deserialize(byte[] buffer)
        {
            return Deserialize(buffer, new CompoundItem());
        }

        public static CompoundItem Deserialize(byte[] buffer, CompoundItem instance)
        {
            using (MemoryStream source = new MemoryStream(buffer))
            {
                Deserialize(source, instance);
            }
            return instance;
        }

        public static CompoundItem Deserialize(Stream stream, CompoundItem instance)
        {
            int keyByte;
            while ((keyByte = stream.ReadByte()) != -1)
            {
                ReadField(stream, keyByte, instance);
            }
            return instance;
        }

        public static CompoundItem DeserializeLengthDelimited(Stream stream, CompoundItem instance)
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
                throw new System.InvalidOperationException("Read past max limit");
            return instance;
        }

        private static void ReadField(Stream stream, int keyByte, CompoundItem instance)
        {
            // 8 is field 1 with wire type 0; any other key is decoded and skipped.
            if (keyByte == 8)
            {
                instance.Id = ProtocolParser.ReadUInt32(stream);
                instance.hasId = true;
                return;
            }
            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
            if (key.Field == 0)
                throw new IOException("Invalid field id: 0, something went wrong in the stream");
            ProtocolParser.SkipKey(stream, key);
        }

        public static void Serialize(Stream stream, CompoundItem instance)
        {
            // Id 5 encodes as 08 05.
            stream.WriteByte(8);
            ProtocolParser.WriteUInt32(stream, instance.Id);
        }

        public static byte[] SerializeToBytes(CompoundItem instance)
        {
            using (MemoryStream target = new MemoryStream())
            {
                Serialize(target, instance);
                return target.ToArray();
            }
        }
    }

    /// <summary>
    /// Message with two unsigned varint fields, 1 and 2, both always written by Serialize.
    /// </summary>
    public class SaleItem
    {
        public const int IdFieldID = 1;
        public const int NumFieldID = 2;

        public bool hasId;
        public bool hasNum;

        public SaleItem() {}

        public uint Id { get; set; }

        public uint Num { get; set; }

        public static SaleItem Deserialize(Stream stream)
        {
            SaleItem instance = new SaleItem();
            Deserialize(stream, instance);
            return instance;
        }

        public static SaleItem DeserializeLengthDelimited(Stream stream)
        {
            SaleItem instance = new SaleItem();
            DeserializeLengthDelimited(stream, instance);
            return instance;
        }

        public static SaleItem Deserialize(byte[] buffer)
        {
            return Deserialize(buffer, new SaleItem());
        }

        public static SaleItem Deserialize(byte[] buffer, SaleItem instance)
        {
            using (MemoryStream source = new MemoryStream(buffer))
            {
                Deserialize(source, instance);
            }
            return instance;
        }

        public static SaleItem Deserialize(Stream stream, SaleItem instance)
        {
            int keyByte;
            while ((keyByte = stream.ReadByte()) != -1)
            {
                ReadField(stream, keyByte, instance);
            }
            return instance;
        }

        public static SaleItem DeserializeLengthDelimited(Stream stream, SaleItem instance)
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
                throw new System.InvalidOperationException("Read past max limit");
            return instance;
        }

        private static void ReadField(Stream stream, int keyByte, SaleItem instance)
        {
            switch (keyByte)
            {
                // 8 is field 1 with wire type 0.
                case 8:
                    instance.Id = ProtocolParser.ReadUInt32(stream);
                    instance.hasId = true;
                    return;
                // 16 is field 2 with wire type 0.
                case 16:
                    instance.Num = ProtocolParser.ReadUInt32(stream);
                    instance.hasNum = true;
                    return;
            }
            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
            if (key.Field == 0)
                throw new IOException("Invalid field id: 0, something went wrong in the stream");
            ProtocolParser.SkipKey(stream, key);
        }

        /// <summary>
        /// Fields are written in number order, so Id 1 and Num 300 give 08 01 10 AC 02.
        /// </summary>
        public static void Serialize(Stream stream, SaleItem instance)
        {
            stream.WriteByte(8);
            ProtocolParser.WriteUInt32(stream, instance.Id);
            stream.WriteByte(16);
            ProtocolParser.WriteUInt32(stream, instance.Num);
        }

        /// <summary>
        /// Returns a fresh array holding just the encoded message, with no length prefix.
        /// </summary>
        public static byte[] SerializeToBytes(SaleItem instance)
        {
            using (MemoryStream target = new MemoryStream())
            {
                Serialize(target, instance);
                return target.ToArray();
            }
        }
    }
}
