/*
 * Reads and writes a protocol buffers message holding a repeated list of Achievement entries under
 * field 1. The byte-array and single-argument overloads all end in one of two stream readers. The
 * first reads until the stream ends. The second first reads a varint byte count and stops exactly
 * at that boundary. Each entry goes through Achievement's own length-delimited reader and writer,
 * and any other key is discarded by SkipUnknown.
 */
namespace Msg
{
    public class AchievementData
    {
      public const int AchievementsFieldID = 1;

      /// <summary>
      /// Set once at least one entry has been read; Serialize looks only at whether the list is
      /// non-null, not at this flag.
      /// </summary>
      public bool hasAchievements;

      public AchievementData()
      {
      }

      public global::System.Collections.Generic.List<Achievement> Achievements
      {
        get;
        set;
      }

      public static AchievementData Deserialize(global::System.IO.Stream stream)
      {
        AchievementData instance = new AchievementData();
        Deserialize(stream, instance);
        return instance;
      }

      public static AchievementData DeserializeLengthDelimited(global::System.IO.Stream stream)
      {
        AchievementData instance = new AchievementData();
        DeserializeLengthDelimited(stream, instance);
        return instance;
      }

      public static AchievementData Deserialize(byte[] buffer)
      {
        AchievementData instance = new AchievementData();
        using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream(buffer))
        {
          Deserialize((global::System.IO.Stream)ms, instance);
        }
        return instance;
      }

      public static AchievementData Deserialize(byte[] buffer, AchievementData instance)
      {
        using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream(buffer))
        {
          Deserialize((global::System.IO.Stream)ms, instance);
        }
        return instance;
      }

      public static AchievementData Deserialize(global::System.IO.Stream stream, AchievementData instance)
      {
        // The list is created lazily, so a reused instance keeps its earlier entries and new ones
        // are appended after them.
        if (instance.Achievements == null)
        {
          instance.Achievements = new global::System.Collections.Generic.List<Achievement>();
        }
        while (true)
        {
          // A single key byte is compared directly: 10 is field 1 with wire type 2, that is (1 <<
          // 3) | 2, the length-delimited form. End of stream (-1) is the normal end of the
          // message.
          int keyByte = stream.ReadByte();
          if (keyByte == -1)
          {
            break;
          }
          if (keyByte == 10)
          {
            instance.Achievements.Add(Achievement.DeserializeLengthDelimited(stream));
            instance.hasAchievements = true;
            continue;
          }
          SkipUnknown((byte)keyByte, stream);
        }
        return instance;
      }

      public static AchievementData DeserializeLengthDelimited(global::System.IO.Stream stream, AchievementData instance)
      {
        if (instance.Achievements == null)
        {
          instance.Achievements = new global::System.Collections.Generic.List<Achievement>();
        }
        // Limit is an absolute position. For example, a prefix of 5 that leaves Position at 3
        // gives a limit of 8, and reading stops once Position reaches 8, so the stream must report
        // Position.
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
          if (keyByte == 10)
          {
            instance.Achievements.Add(Achievement.DeserializeLengthDelimited(stream));
            instance.hasAchievements = true;
            continue;
          }
          SkipUnknown((byte)keyByte, stream);
        }
        return instance;
      }

      private static void SkipUnknown(byte firstByte, global::System.IO.Stream stream)
      {
        // ReadKey continues from the already consumed first byte. Field 0 is never valid protobuf
        // data, so it signals a misaligned stream.
        global::SilentOrbit.ProtocolBuffers.Key key = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey(firstByte, stream);
        if (key.Field == 0u)
        {
          throw new global::System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        }
        global::SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
      }

      public static void Serialize(global::System.IO.Stream stream, AchievementData instance)
      {
        if (instance.Achievements != null)
        {
          foreach (Achievement item in instance.Achievements)
          {
            stream.WriteByte((byte)10);
            // Each entry is serialized into a scratch buffer first because its byte length has to
            // be written before its bytes.
            using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream())
            {
              Achievement.Serialize(ms, item);
              uint length = (uint)ms.Length;
              global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, length);
              // GetBuffer can return a backing array larger than what was written, so only length
              // bytes are copied.
              stream.Write(ms.GetBuffer(), 0, (int)length);
            }
          }
        }
      }

      public static byte[] SerializeToBytes(AchievementData instance)
      {
        using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream())
        {
          Serialize(ms, instance);
          return ms.ToArray();
        }
      }
    }
}
