/*
 * Reads and writes a protocol buffers message whose only known field is a varint Id under field 1.
 * The byte-array and single-argument overloads create or wrap their input and delegate to one of
 * two stream readers. One reader runs to end of stream, and the other is bounded by a leading
 * varint length. Any key byte other than 8 is passed to SkipUnknown.
 */
namespace Msg
{
    public class FinishAchievement
    {
      public const int IdFieldID = 1;

      public bool hasId;

      public FinishAchievement()
      {
      }

      public uint Id
      {
        get;
        set;
      }

      public static FinishAchievement Deserialize(global::System.IO.Stream stream)
      {
        FinishAchievement instance = new FinishAchievement();
        Deserialize(stream, instance);
        return instance;
      }

      public static FinishAchievement DeserializeLengthDelimited(global::System.IO.Stream stream)
      {
        FinishAchievement instance = new FinishAchievement();
        DeserializeLengthDelimited(stream, instance);
        return instance;
      }

      public static FinishAchievement Deserialize(byte[] buffer)
      {
        FinishAchievement instance = new FinishAchievement();
        using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream(buffer))
        {
          Deserialize((global::System.IO.Stream)ms, instance);
        }
        return instance;
      }

      /// <summary>
      /// Id is overwritten on the passed instance only when field 1 appears; otherwise its previous
      /// Id and hasId are left as they were.
      /// </summary>
      public static FinishAchievement Deserialize(byte[] buffer, FinishAchievement instance)
      {
        using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream(buffer))
        {
          Deserialize((global::System.IO.Stream)ms, instance);
        }
        return instance;
      }

      public static FinishAchievement Deserialize(global::System.IO.Stream stream, FinishAchievement instance)
      {
        while (true)
        {
          // End of stream is the normal terminator here, so an empty stream yields an instance
          // with hasId false and Id 0.
          int keyByte = stream.ReadByte();
          if (keyByte == -1)
          {
            break;
          }
          if (keyByte == 8)
          {
            // Repeated occurrences overwrite each other, so the last Id in the stream wins.
            instance.Id = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
            instance.hasId = true;
            continue;
          }
          SkipUnknown((byte)keyByte, stream);
        }
        return instance;
      }

      public static FinishAchievement DeserializeLengthDelimited(global::System.IO.Stream stream, FinishAchievement instance)
      {
        // Example, reading from position 0: the bytes 2, 8, 7 give a length of 2 and a limit of 3.
        // Key 8 and Id 7 then consume positions 1 and 2, and the loop stops at 3.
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
            // Reaching end of stream before the limit means the declared body was truncated.
            throw new global::System.IO.EndOfStreamException();
          }
          if (keyByte == 8)
          {
            instance.Id = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
            instance.hasId = true;
            continue;
          }
          SkipUnknown((byte)keyByte, stream);
        }
        return instance;
      }

      private static void SkipUnknown(byte firstByte, global::System.IO.Stream stream)
      {
        // Field number 0 never appears in valid protobuf data, so it is treated as a corrupt
        // stream.
        global::SilentOrbit.ProtocolBuffers.Key key = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey(firstByte, stream);
        if (key.Field == 0u)
        {
          throw new global::System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        }
        global::SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
      }

      public static void Serialize(global::System.IO.Stream stream, FinishAchievement instance)
      {
        // Field 1 is always emitted, whatever hasId says.
        stream.WriteByte((byte)8);
        global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Id);
      }

      public static byte[] SerializeToBytes(FinishAchievement instance)
      {
        using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream())
        {
          Serialize(ms, instance);
          return ms.ToArray();
        }
      }
    }
}
