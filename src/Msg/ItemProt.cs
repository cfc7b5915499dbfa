/*
 * Defines protobuf messages for items: a single Item record, an ItemData list of Items, and the
 * DeleteItem, UseItem and BuyItem requests, each with its own reader and writer built on the
 * SilentOrbit ProtocolParser. Every class follows one pattern: the public entry points create a
 * fresh instance or wrap a byte array in a MemoryStream, then pass it to Deserialize(stream,
 * instance) or DeserializeLengthDelimited. Deserialize reads until end of stream, while
 * DeserializeLengthDelimited first reads a length prefix and stops exactly after that many bytes.
 * ItemData nests Items by calling Item.DeserializeLengthDelimited for each field-1 entry, and when
 * writing it buffers each Item to learn its length first. The has flags record which fields were
 * seen while reading, and the writers never consult them.
 */
namespace Msg
{
  using SilentOrbit.ProtocolBuffers;

  /// <summary>
  /// One item record carried as six fields. The key bytes in the readers follow the protobuf rule
  /// key = field number × 8 + wire type, so field 1 as a length-delimited string is 1×8+2 = 10, and
  /// field 2 as a varint is 2×8+0 = 16.
  /// </summary>
  public class Item
  {
    /// <summary>
    /// These are the field numbers used on the wire. The readers and writers hard-code the matching
    /// key bytes rather than reading these constants, so changing a constant here alone does not
    /// change the encoding.
    /// </summary>
    public const int _IdFieldID = 1;
    public const int PlayerIdFieldID = 2;
    public const int IdFieldID = 3;
    public const int NumFieldID = 4;
    public const int SkillIdFieldID = 5;
    public const int LvFieldID = 6;

    /// <summary>
    /// Set to true by the readers when the matching field is decoded. Nothing in this class resets
    /// them, so a reused instance keeps flags from earlier reads.
    /// </summary>
    public bool has_Id;
    public bool hasPlayerId;
    public bool hasId;
    public bool hasNum;
    public bool hasSkillId;
    public bool hasLv;

    public Item()
    {
    }

    /// <summary>
    /// Reads a whole message. The underlying loop runs until ReadByte reports end of stream, so the
    /// stream must hold this message and nothing after it.
    /// </summary>
    public static Item Deserialize(System.IO.Stream stream)
    {
      Item instance = new Item();
      Deserialize(stream, instance);
      return instance;
    }

    /// <summary>
    /// Reads one message that starts with its own varint length prefix and leaves the stream just
    /// past it, so several such messages can be read in sequence.
    /// </summary>
    public static Item DeserializeLengthDelimited(System.IO.Stream stream)
    {
      Item instance = new Item();
      DeserializeLengthDelimited(stream, instance);
      return instance;
    }

    public static Item Deserialize(byte[] buffer)
    {
      Item instance = new Item();
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer) )
        Deserialize(ms, instance);
      return instance;
    }

    /// <summary>
    /// Fills the given instance instead of a new one. Fields present in the buffer overwrite
    /// earlier values, and absent fields keep theirs.
    /// </summary>
    public static Item Deserialize(byte[] buffer, Item instance)
    {
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer) )
        Deserialize(ms, instance);
      return instance;
    }

    public static Item Deserialize(System.IO.Stream stream, Item instance)
    {
      // A clean end of stream is the normal way out of this loop, unlike in the length-delimited
      // reader.
      while ( true )
      {
        // Each known field has a one-byte key, so matching the raw byte handles the usual case
        // without decoding a full key.
        int keyByte = stream.ReadByte();
        if ( keyByte == -1 )
          break;

        switch ( keyByte )
        {
          case 10:
            // Key 10 is field 1 with wire type 2. ReadString consumes the length prefix and then
            // the UTF-8 bytes.
            instance._Id = ProtocolParser.ReadString(stream);
            instance.has_Id = true;
            continue;
          case 16:
            instance.PlayerId = ProtocolParser.ReadUInt32(stream);
            instance.hasPlayerId = true;
            continue;
          case 24:
            instance.Id = ProtocolParser.ReadUInt32(stream);
            instance.hasId = true;
            continue;
          case 32:
            instance.Num = ProtocolParser.ReadUInt32(stream);
            instance.hasNum = true;
            continue;
          case 40:
            instance.SkillId = ProtocolParser.ReadUInt32(stream);
            instance.hasSkillId = true;
            continue;
          case 48:
            instance.Lv = ProtocolParser.ReadUInt32(stream);
            instance.hasLv = true;
            continue;
        }

        // Any other byte begins a key for a field this class does not know, or a known field sent
        // with a different wire type. ReadKey finishes decoding the key, which takes more than one
        // byte for field numbers above 15. SkipKey then moves past its value, so extra fields do
        // not stop the read.
        Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
        // Field number 0 is never valid in protobuf. It points to a corrupt or misaligned stream
        // rather than an unknown field, so it throws instead of being skipped.
        if ( key.Field == 0 )
          throw new System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }

      return instance;
    }

    public static Item DeserializeLengthDelimited(System.IO.Stream stream, Item instance)
    {
      // The prefix counts only the bytes after itself, so the end bound is added to Position after
      // the prefix is read. For example, a prefix of 5 that ends at position 11 gives a limit of
      // 16. This needs a stream that reports Position.
      long limit = ProtocolParser.ReadUInt32(stream);
      limit += stream.Position;
      while ( true )
      {
        // Reaching the limit exactly is success. Being past it means a field's value ran over the
        // declared length, which is reported as an error rather than allowing reads into whatever
        // follows.
        if ( stream.Position >= limit )
        {
          if ( stream.Position == limit )
            break;
          throw new System.InvalidOperationException("Read past max limit");
        }

        int keyByte = stream.ReadByte();
        // Inside a declared length, running out of bytes before the limit means the data was cut
        // short, so end of stream throws here instead of ending the loop.
        if ( keyByte == -1 )
          throw new System.IO.EndOfStreamException();

        switch ( keyByte )
        {
          case 10:
            instance._Id = ProtocolParser.ReadString(stream);
            instance.has_Id = true;
            continue;
          case 16:
            instance.PlayerId = ProtocolParser.ReadUInt32(stream);
            instance.hasPlayerId = true;
            continue;
          case 24:
            instance.Id = ProtocolParser.ReadUInt32(stream);
            instance.hasId = true;
            continue;
          case 32:
            instance.Num = ProtocolParser.ReadUInt32(stream);
            instance.hasNum = true;
            continue;
          case 40:
            instance.SkillId = ProtocolParser.ReadUInt32(stream);
            instance.hasSkillId = true;
            continue;
          case 48:
            instance.Lv = ProtocolParser.ReadUInt32(stream);
            instance.hasLv = true;
            continue;
        }

        Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if ( key.Field == 0 )
          throw new System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }

      return instance;
    }

    /// <summary>
    /// Writes fields in field-number order. _Id is left out when null, but every uint field is
    /// written even when zero. As a result, reading the output back sets all five uint has flags.
    /// </summary>
    public static void Serialize(System.IO.Stream stream, Item instance)
    {
      if ( instance._Id != null )
      {
        stream.WriteByte(10);
        // The string goes out as UTF-8 bytes behind key 10, matching what ReadString expects on
        // the read side.
        ProtocolParser.WriteBytes(stream, System.Text.Encoding.UTF8.GetBytes(instance._Id));
      }
      stream.WriteByte(16);
      ProtocolParser.WriteUInt32(stream, instance.PlayerId);
      stream.WriteByte(24);
      ProtocolParser.WriteUInt32(stream, instance.Id);
      stream.WriteByte(32);
      ProtocolParser.WriteUInt32(stream, instance.Num);
      stream.WriteByte(40);
      ProtocolParser.WriteUInt32(stream, instance.SkillId);
      stream.WriteByte(48);
      ProtocolParser.WriteUInt32(stream, instance.Lv);
    }

    /// <summary>
    /// The output has no outer length prefix, so it must be read back with Deserialize, not with
    /// the length-delimited readers.
    /// </summary>
    public static byte[] SerializeToBytes(Item instance)
    {
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream() )
      {
        Serialize(ms, instance);
        return ms.ToArray();
      }
    }

    public string _Id { get; set; }

    public uint PlayerId { get; set; }

    public uint Id { get; set; }

    public uint Num { get; set; }

    public uint SkillId { get; set; }

    public uint Lv { get; set; }
  }

  /// <summary>
  /// A repeated list of Items under field 1. On the wire, each element is its own length-delimited
  /// Item with its own key byte 10.
  /// </summary>
  public class ItemData
  {
    public const int ItemsFieldID = 1;

    public bool hasItems;

    public ItemData()
    {
    }

    public static ItemData Deserialize(System.IO.Stream stream)
    {
      ItemData instance = new ItemData();
      Deserialize(stream, instance);
      return instance;
    }

    public static ItemData DeserializeLengthDelimited(System.IO.Stream stream)
    {
      ItemData instance = new ItemData();
      DeserializeLengthDelimited(stream, instance);
      return instance;
    }

    public static ItemData Deserialize(byte[] buffer)
    {
      ItemData instance = new ItemData();
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer) )
        Deserialize(ms, instance);
      return instance;
    }

    public static ItemData Deserialize(byte[] buffer, ItemData instance)
    {
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer) )
        Deserialize(ms, instance);
      return instance;
    }

    public static ItemData Deserialize(System.IO.Stream stream, ItemData instance)
    {
      // The list is created before reading, so the readers never return a null list, even for an
      // empty message. On a reused instance, new items are appended to the ones already held.
      if ( instance.Items == null )
        instance.Items = new System.Collections.Generic.List<Item>();

      while ( true )
      {
        int keyByte = stream.ReadByte();
        if ( keyByte == -1 )
          break;

        if ( keyByte == 10 )
        {
          // Item.DeserializeLengthDelimited reads the element's own length prefix and stops at its
          // end, so this loop resumes at the next key.
          instance.Items.Add(Item.DeserializeLengthDelimited(stream));
          instance.hasItems = true;
          continue;
        }

        Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if ( key.Field == 0 )
          throw new System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }

      return instance;
    }

    public static ItemData DeserializeLengthDelimited(System.IO.Stream stream, ItemData instance)
    {
      if ( instance.Items == null )
        instance.Items = new System.Collections.Generic.List<Item>();

      // This uses the same bound rule as Item's length-delimited reader. The nested Item readers
      // advance Position, so each element's bytes count against this outer limit.
      long limit = ProtocolParser.ReadUInt32(stream);
      limit += stream.Position;
      while ( true )
      {
        if ( stream.Position >= limit )
        {
          if ( stream.Position == limit )
            break;
          throw new System.InvalidOperationException("Read past max limit");
        }

        int keyByte = stream.ReadByte();
        if ( keyByte == -1 )
          throw new System.IO.EndOfStreamException();

        if ( keyByte == 10 )
        {
          instance.Items.Add(Item.DeserializeLengthDelimited(stream));
          instance.hasItems = true;
          continue;
        }

        Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if ( key.Field == 0 )
          throw new System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }

      return instance;
    }

    public static void Serialize(System.IO.Stream stream, ItemData instance)
    {
      // A null list and an empty list both write nothing, and both read back as an empty list.
      if ( instance.Items != null )
      {
        foreach ( Item item in instance.Items )
        {
          stream.WriteByte(10);
          // Each Item is serialized to a scratch stream first, because its length prefix has to be
          // written before its bytes.
          using ( System.IO.MemoryStream ms = new System.IO.MemoryStream() )
          {
            Item.Serialize(ms, item);
            uint length = (uint)ms.Length;
            ProtocolParser.WriteUInt32(stream, length);
            // GetBuffer returns the stream's internal array, which can be longer than the data
            // written, so only length bytes are copied.
            stream.Write(ms.GetBuffer(), 0, (int)length);
          }
        }
      }
    }

    public static byte[] SerializeToBytes(ItemData instance)
    {
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream() )
      {
        Serialize(ms, instance);
        return ms.ToArray();
      }
    }

    public System.Collections.Generic.List<Item> Items { get; set; }
  }

  /// <summary>
  /// A single-field request carrying an item Id. Key byte 8 is field 1 as a varint (1×8+0).
  /// </summary>
  public class DeleteItem
  {
    public const int IdFieldID = 1;

    public bool hasId;

    public DeleteItem()
    {
    }

    public static DeleteItem Deserialize(System.IO.Stream stream)
    {
      DeleteItem instance = new DeleteItem();
      Deserialize(stream, instance);
      return instance;
    }

    public static DeleteItem DeserializeLengthDelimited(System.IO.Stream stream)
    {
      DeleteItem instance = new DeleteItem();
      DeserializeLengthDelimited(stream, instance);
      return instance;
    }

    public static DeleteItem Deserialize(byte[] buffer)
    {
      DeleteItem instance = new DeleteItem();
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer) )
        Deserialize(ms, instance);
      return instance;
    }

    public static DeleteItem Deserialize(byte[] buffer, DeleteItem instance)
    {
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer) )
        Deserialize(ms, instance);
      return instance;
    }

    public static DeleteItem Deserialize(System.IO.Stream stream, DeleteItem instance)
    {
      while ( true )
      {
        int keyByte = stream.ReadByte();
        if ( keyByte == -1 )
          break;

        // Only key 8 is read directly. Every other key is decoded and skipped below.
        if ( keyByte == 8 )
        {
          instance.Id = ProtocolParser.ReadUInt32(stream);
          instance.hasId = true;
          continue;
        }

        Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if ( key.Field == 0 )
          throw new System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }

      return instance;
    }

    public static DeleteItem DeserializeLengthDelimited(System.IO.Stream stream, DeleteItem instance)
    {
      // A prefix of 0 ends the loop at once with no field set, leaving hasId false.
      long limit = ProtocolParser.ReadUInt32(stream);
      limit += stream.Position;
      while ( true )
      {
        if ( stream.Position >= limit )
        {
          if ( stream.Position == limit )
            break;
          throw new System.InvalidOperationException("Read past max limit");
        }

        int keyByte = stream.ReadByte();
        if ( keyByte == -1 )
          throw new System.IO.EndOfStreamException();

        if ( keyByte == 8 )
        {
          instance.Id = ProtocolParser.ReadUInt32(stream);
          instance.hasId = true;
          continue;
        }

        Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if ( key.Field == 0 )
          throw new System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }

      return instance;
    }

    public static void Serialize(System.IO.Stream stream, DeleteItem instance)
    {
      // Id is always written, so an Id of 0 still produces the two bytes 8, 0.
      stream.WriteByte(8);
      ProtocolParser.WriteUInt32(stream, instance.Id);
    }

    public static byte[] SerializeToBytes(DeleteItem instance)
    {
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream() )
      {
        Serialize(ms, instance);
        return ms.ToArray();
      }
    }

    public uint Id { get; set; }
  }

  /// <summary>
  /// Carries Id, Num and Result as varint fields 1 to 3, with key bytes 8, 16 and 24.
  /// </summary>
  public class UseItem
  {
    public const int IdFieldID = 1;
    public const int NumFieldID = 2;
    public const int ResultFieldID = 3;

    public bool hasId;
    public bool hasNum;
    public bool hasResult;

    public UseItem()
    {
    }

    public static UseItem Deserialize(System.IO.Stream stream)
    {
      UseItem instance = new UseItem();
      Deserialize(stream, instance);
      return instance;
    }

    public static UseItem DeserializeLengthDelimited(System.IO.Stream stream)
    {
      UseItem instance = new UseItem();
      DeserializeLengthDelimited(stream, instance);
      return instance;
    }

    public static UseItem Deserialize(byte[] buffer)
    {
      UseItem instance = new UseItem();
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer) )
        Deserialize(ms, instance);
      return instance;
    }

    public static UseItem Deserialize(byte[] buffer, UseItem instance)
    {
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer) )
        Deserialize(ms, instance);
      return instance;
    }

    public static UseItem Deserialize(System.IO.Stream stream, UseItem instance)
    {
      while ( true )
      {
        int keyByte = stream.ReadByte();
        if ( keyByte == -1 )
          break;

        // A field that appears more than once overwrites its earlier value, so the last occurrence
        // wins.
        switch ( keyByte )
        {
          case 8:
            instance.Id = ProtocolParser.ReadUInt32(stream);
            instance.hasId = true;
            continue;
          case 16:
            instance.Num = ProtocolParser.ReadUInt32(stream);
            instance.hasNum = true;
            continue;
          case 24:
            instance.Result = ProtocolParser.ReadUInt32(stream);
            instance.hasResult = true;
            continue;
        }

        Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if ( key.Field == 0 )
          throw new System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }

      return instance;
    }

    public static UseItem DeserializeLengthDelimited(System.IO.Stream stream, UseItem instance)
    {
      // This uses the same bound as the other length-delimited readers. Position must land exactly
      // on the limit after the last field.
      long limit = ProtocolParser.ReadUInt32(stream);
      limit += stream.Position;
      while ( true )
      {
        if ( stream.Position >= limit )
        {
          if ( stream.Position == limit )
            break;
          throw new System.InvalidOperationException("Read past max limit");
        }

        int keyByte = stream.ReadByte();
        if ( keyByte == -1 )
          throw new System.IO.EndOfStreamException();

        switch ( keyByte )
        {
          case 8:
            instance.Id = ProtocolParser.ReadUInt32(stream);
            instance.hasId = true;
            continue;
          case 16:
            instance.Num = ProtocolParser.ReadUInt32(stream);
            instance.hasNum = true;
            continue;
          case 24:
            instance.Result = ProtocolParser.ReadUInt32(stream);
            instance.hasResult = true;
            continue;
        }

        Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if ( key.Field == 0 )
          throw new System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }

      return instance;
    }

    /// <summary>
    /// All three fields are written unconditionally in field order. For example, Id 3, Num 1 and
    /// Result 0 produce the bytes 8, 3, 16, 1, 24, 0.
    /// </summary>
    public static void Serialize(System.IO.Stream stream, UseItem instance)
    {
      stream.WriteByte(8);
      ProtocolParser.WriteUInt32(stream, instance.Id);
      stream.WriteByte(16);
      ProtocolParser.WriteUInt32(stream, instance.Num);
      stream.WriteByte(24);
      ProtocolParser.WriteUInt32(stream, instance.Result);
    }

    public static byte[] SerializeToBytes(UseItem instance)
    {
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream() )
      {
        Serialize(ms, instance);
        return ms.ToArray();
      }
    }

    public uint Id { get; set; }

    public uint Num { get; set; }

    public uint Result { get; set; }
  }

  /// <summary>
  /// Carries one Id, encoded exactly like DeleteItem with key 8 and a varint. The bytes alone
  /// cannot tell the two messages apart, so the receiver must know which type to expect.
  /// </summary>
  public class BuyItem
  {
    public const int IdFieldID = 1;

    public bool hasId;

    public BuyItem()
    {
    }

    public static BuyItem Deserialize(System.IO.Stream stream)
    {
      BuyItem instance = new BuyItem();
      Deserialize(stream, instance);
      return instance;
    }

    public static BuyItem DeserializeLengthDelimited(System.IO.Stream stream)
    {
      BuyItem instance = new BuyItem();
      DeserializeLengthDelimited(stream, instance);
      return instance;
    }

    public static BuyItem Deserialize(byte[] buffer)
    {
      BuyItem instance = new BuyItem();
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer) )
        Deserialize(ms, instance);
      return instance;
    }

    public static BuyItem Deserialize(byte[] buffer, BuyItem instance)
    {
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream(buffer) )
        Deserialize(ms, instance);
      return instance;
    }

    public static BuyItem Deserialize(System.IO.Stream stream, BuyItem instance)
    {
      while ( true )
      {
        int keyByte = stream.ReadByte();
        if ( keyByte == -1 )
          break;

        if ( keyByte == 8 )
        {
          instance.Id = ProtocolParser.ReadUInt32(stream);
          instance.hasId = true;
          continue;
        }

        Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if ( key.Field == 0 )
          throw new System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }

      return instance;
    }

    public static BuyItem DeserializeLengthDelimited(System.IO.Stream stream, BuyItem instance)
    {
      // A prefix of 0 ends the loop immediately with no field set, while a prefix longer than the
      // remaining data ends in EndOfStreamException.
      long limit = ProtocolParser.ReadUInt32(stream);
      limit += stream.Position;
      while ( true )
      {
        if ( stream.Position >= limit )
        {
          if ( stream.Position == limit )
            break;
          throw new System.InvalidOperationException("Read past max limit");
        }

        int keyByte = stream.ReadByte();
        if ( keyByte == -1 )
          throw new System.IO.EndOfStreamException();

        if ( keyByte == 8 )
        {
          instance.Id = ProtocolParser.ReadUInt32(stream);
          instance.hasId = true;
          continue;
        }

        Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
        if ( key.Field == 0 )
          throw new System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
        ProtocolParser.SkipKey(stream, key);
      }

      return instance;
    }

    public static void Serialize(System.IO.Stream stream, BuyItem instance)
    {
      // The Id is written even when zero, so the output is never empty.
      stream.WriteByte(8);
      ProtocolParser.WriteUInt32(stream, instance.Id);
    }

    public static byte[] SerializeToBytes(BuyItem instance)
    {
      using ( System.IO.MemoryStream ms = new System.IO.MemoryStream() )
      {
        Serialize(ms, instance);
        return ms.ToArray();
      }
    }

    public uint Id { get; set; }
  }
}
