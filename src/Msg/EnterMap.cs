/*
 * Reads and writes a protocol buffers message with a varint Id in field 1 and a nested Map in
 * field 2. Both stream readers loop over key bytes and hand each one to ReadField. ReadField
 * parses the two known fields and returns false so that SkipUnknown can discard anything else. The
 * has flags record which fields appeared while reading. Serialize writes Id unconditionally and
 * writes Map only when it is non-null.
 */
namespace Msg
{
    public class EnterMap
    {
      public const int IdFieldID = 1;

      public const int MapFieldID = 2;

      public bool hasId;

      public bool hasMap;

      public EnterMap()
      {
      }

      public uint Id
      {
        get;
        set;
      }

      public Map Map
      {
        get;
        set;
      }

      public static EnterMap Deserialize(global::System.IO.Stream stream)
      {
        EnterMap instance = new EnterMap();
        Deserialize(stream, instance);
        return instance;
      }

      public static EnterMap DeserializeLengthDelimited(global::System.IO.Stream stream)
      {
        EnterMap instance = new EnterMap();
        DeserializeLengthDelimited(stream, instance);
        return instance;
      }

      public static EnterMap Deserialize(byte[] buffer)
      {
        EnterMap instance = new EnterMap();
        using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream(buffer))
        {
          Deserialize((global::System.IO.Stream)ms, instance);
        }
        return instance;
      }

      public static EnterMap Deserialize(byte[] buffer, EnterMap instance)
      {
        using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream(buffer))
        {
          Deserialize((global::System.IO.Stream)ms, instance);
        }
        return instance;
      }

      public static EnterMap Deserialize(global::System.IO.Stream stream, EnterMap instance)
      {
        while (true)
        {
          int keyByte = stream.ReadByte();
          if (keyByte == -1)
          {
            break;
          }
          // ReadField returns false for any key it does not recognize, including the first byte of
          // a multi-byte key, and SkipUnknown then decodes the full key from that byte.
          if (!ReadField(keyByte, stream, instance))
          {
            SkipUnknown((byte)keyByte, stream);
          }
        }
        return instance;
      }

      public static EnterMap DeserializeLengthDelimited(global::System.IO.Stream stream, EnterMap instance)
      {
        // The body length prefix plus the position just after it gives the absolute position where
        // this message ends.
        long limit = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
        limit += stream.Position;
        while (true)
        {
          if (stream.Position >= limit)
          {
            if (stream.Position == limit)
            {
              break;
            }
            throw new global::System.InvalidOperationException("Read past max limit");
          }
          int keyByte = stream.ReadByte();
          if (keyByte == -1)
          {
            throw new global::System.IO.EndOfStreamException();
          }
          if (!ReadField(keyByte, stream, instance))
          {
            SkipUnknown((byte)keyByte, stream);
          }
        }
        return instance;
      }

      private static bool ReadField(int keyByte, global::System.IO.Stream stream, EnterMap instance)
      {
        switch (keyByte)
        {
          // Key 8 is field 1 with wire type 0 (varint); a repeated Id overwrites the earlier
          // value, so the last one wins.
          case 8:
            instance.Id = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
            instance.hasId = true;
            return true;
          // Key 18 is field 2 with wire type 2, that is (2 << 3) | 2.
          case 18:
            // An existing Map is handed to Map's reader to be filled in place rather than
            // replaced.
            if (instance.Map == null)
            {
              instance.Map = global::Msg.Map.DeserializeLengthDelimited(stream);
            }
            else
            {
              global::Msg.Map.DeserializeLengthDelimited(stream, instance.Map);
            }
            instance.hasMap = true;
            return true;
          default:
            return false;
        }
      }

      private static void SkipUnknown(byte firstByte, global::System.IO.Stream stream)
      {
        global::SilentOrbit.ProtocolBuffers.Key key = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey(firstByte, stream);
        if (key.Field == 0u)
        {
          throw new global::System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        }
        global::SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
      }

      public static void Serialize(global::System.IO.Stream stream, EnterMap instance)
      {
        // Id is written even when hasId is false, so an Id of 0 still produces the two bytes 8 and
        // 0.
        stream.WriteByte((byte)8);
        global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Id);
        if (instance.Map != null)
        {
          stream.WriteByte((byte)18);
          // The nested Map is serialized into a scratch buffer so its byte length can be written
          // as the varint prefix ahead of the body, which is the layout DeserializeLengthDelimited
          // expects.
          using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream())
          {
            global::Msg.Map.Serialize(ms, instance.Map);
            uint length = (uint)ms.Length;
            global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, length);
            stream.Write(ms.GetBuffer(), 0, (int)length);
          }
        }
      }

      public static byte[] SerializeToBytes(EnterMap instance)
      {
        using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream())
        {
          Serialize(ms, instance);
          // ToArray copies only the bytes actually written, unlike GetBuffer.
          return ms.ToArray();
        }
      }
    }
}
