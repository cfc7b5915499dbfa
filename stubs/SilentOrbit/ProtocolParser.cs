// Replacement for the SilentOrbit ProtocolBuffers runtime that the generated classes in src/Msg call:
// varints, length-delimited strings and bytes, keys, and skipping unknown fields.
using System;
using System.IO;
using System.Text;

namespace SilentOrbit.ProtocolBuffers
{
    public class Key
    {
        public uint Field { get; set; }

        public Wire WireType { get; set; }

        public Key(uint field, Wire wireType)
        {
            Field = field;
            WireType = wireType;
        }
    }

    public static class ProtocolParser
    {
        public static Key ReadKey(byte firstByte, Stream stream)
        {
            if (firstByte < 128)
                return new Key((uint)(firstByte >> 3), (Wire)(firstByte & 0x07));
            uint fieldId = ((uint)ReadUInt32(stream) << 4) | ((uint)(firstByte >> 3) & 0x0F);
            return new Key(fieldId, (Wire)(firstByte & 0x07));
        }

        public static void SkipKey(Stream stream, Key key)
        {
            switch (key.WireType)
            {
                case Wire.Fixed32:
                    Skip(stream, 4);
                    return;
                case Wire.Fixed64:
                    Skip(stream, 8);
                    return;
                case Wire.LengthDelimited:
                    Skip(stream, ReadUInt32(stream));
                    return;
                case Wire.Varint:
                    ReadUInt64(stream);
                    return;
                default:
                    throw new NotSupportedException("Unknown wire type: " + key.WireType);
            }
        }

        private static void Skip(Stream stream, long count)
        {
            if (stream.Position + count > stream.Length)
                throw new EndOfStreamException();
            stream.Seek(count, SeekOrigin.Current);
        }

        public static string ReadString(Stream stream)
        {
            return Encoding.UTF8.GetString(ReadBytes(stream));
        }

        private static byte[] ReadBytes(Stream stream)
        {
            int length = (int)ReadUInt32(stream);
            byte[] buffer = new byte[length];
            int read = 0;
            while (read < length)
            {
                int r = stream.Read(buffer, read, length - read);
                if (r == 0)
                    throw new EndOfStreamException();
                read += r;
            }
            return buffer;
        }

        public static void WriteBytes(Stream stream, byte[] val)
        {
            WriteUInt32(stream, (uint)val.Length);
            stream.Write(val, 0, val.Length);
        }

        public static uint ReadUInt32(Stream stream)
        {
            // Up to ten bytes are read and the value is cut to 32 bits, whereas SilentOrbit
            // rejects a varint longer than 32 bits.
            return (uint)ReadUInt64(stream);
        }

        public static void WriteUInt32(Stream stream, uint val)
        {
            WriteUInt64(stream, val);
        }

        public static ulong ReadUInt64(Stream stream)
        {
            ulong val = 0;
            for (int n = 0; n < 10; n++)
            {
                int b = stream.ReadByte();
                if (b < 0)
                    throw new EndOfStreamException();
                val |= (ulong)(b & 0x7F) << (7 * n);
                if ((b & 0x80) == 0)
                    return val;
            }
            // SilentOrbit throws its own ProtocolBufferException here, not InvalidDataException.
            throw new InvalidDataException("Got larger VarInt than 64 bit");
        }

        public static void WriteUInt64(Stream stream, ulong val)
        {
            while (val >= 0x80)
            {
                stream.WriteByte((byte)(val | 0x80));
                val >>= 7;
            }
            stream.WriteByte((byte)val);
        }
    }
}
