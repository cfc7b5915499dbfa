namespace Msg
{
	/// <summary>
	/// Leaderboard page message: a repeated list of Rank entries plus three unsigned values.
	/// </summary>
	public class RankData
	{
		public const int RanksFieldID = 1;
		public const int SlotFieldID = 2;
		public const int TypeFieldID = 3;
		public const int ValueFieldID = 4;
		public RankData() {}
		
		/// <summary>
		/// May be null on a fresh instance. Both Deserialize overloads create an empty list first,
		/// so after any deserialize it is never null, even when no entries arrive.
		/// </summary>
		private global::System.Collections.Generic.List<Msg.Rank> _Ranks;
		public global::System.Collections.Generic.List<Msg.Rank> Ranks
		{
			get { return _Ranks; }
			set { _Ranks = value; }
		}

		/// <summary>
		/// Becomes true once at least one entry has been read. An empty list on the wire leaves it
		/// false.
		/// </summary>
		public bool hasRanks;
		
		private uint _Slot;
		public uint Slot
		{
			get { return _Slot; }
			set { _Slot = value; }
		}
		public bool hasSlot;
		
		private uint _Type;
		public uint Type
		{
			get { return _Type; }
			set { _Type = value; }
		}
		public bool hasType;
		
		private uint _Value;
		public uint Value
		{
			get { return _Value; }
			set { _Value = value; }
		}
		public bool hasValue;
		/// <summary>
		/// Deserialize the RankData instance from the stream
		/// </summary>
		/// <param name="stream">The stream containing the serialized protobuf data</param>
		/// <returns>The updated instance</returns>
		public static Msg.RankData Deserialize(global::System.IO.Stream stream)
		{
			Msg.RankData instance = new Msg.RankData();
			Msg.RankData.Deserialize(stream, instance);
			return instance;
		}
		/// <summary>
		/// Deserialize a length delimited RankData instance from the stream
		/// </summary>
		/// <param name="stream">The stream containing the serialized protobuf data</param>
		/// <returns>The updated instance</returns>
		public static Msg.RankData DeserializeLengthDelimited(global::System.IO.Stream stream)
		{
			Msg.RankData instance = new Msg.RankData();
			Msg.RankData.DeserializeLengthDelimited(stream, instance);
			return instance;
		}
		/// <summary>
		/// Deserialize the RankData instance from the byte array
		/// </summary>
		/// <param name="buffer">The buffer storing the serialized protobuf byte array</param>
		/// <returns>The updated instance</returns>
		public static Msg.RankData Deserialize(byte[] buffer)
		{
			Msg.RankData instance = new Msg.RankData();
			using (global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream(buffer))
				Msg.RankData.Deserialize(stream, instance);
			return instance;
		}
		/// <summary>
		/// Deserialize the specified byte buffer into the supplied instance
		/// </summary>
		/// <param name="buffer">The buffer storing the serialized protobuf byte array</param>
		/// <param name="instance">the instance to Deserialize into.</param>
		/// <returns>The updated instance</returns>
		public static Msg.RankData Deserialize(byte[] buffer, Msg.RankData instance)
		{
			using (global::System.IO.MemoryStream stream = new global::System.IO.MemoryStream(buffer))
				Msg.RankData.Deserialize(stream, instance);
			return instance;
		}
		/// <summary>
		/// Deserialize the RankData instance from the stream
		/// </summary>
		/// <param name="stream">The stream containing the serialized protobuf data</param>
		/// <param name="instance">the instance to Deserialize into.</param>
		/// <returns>The updated instance</returns>
		public static Msg.RankData Deserialize(global::System.IO.Stream stream, Msg.RankData instance)
		{
			// When an existing instance is reused, decoded entries are appended to its current
			// list, not substituted for it.
			if(instance.Ranks == null)
				instance.Ranks = new System.Collections.Generic.List<Msg.Rank>();
			while (true)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					break;
				}
				switch (keyByte)
				{
				// Tag 10 is field 1 with wire type 2 (length-delimited). Each occurrence adds one
				// entry in stream order, so the ranking order is preserved.
				case 10:
				{
					// Each entry carries its own length prefix. That is why the nested reader
					// stops at the prefix boundary instead of consuming the rest of the stream.
					instance.Ranks.Add(Msg.Rank.DeserializeLengthDelimited(stream));
					
					instance.hasRanks = true;
					break;
				}
				case 16:
				{
					instance.Slot = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasSlot = true;
					break;
				}
				case 24:
				{
					instance.Type = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasType = true;
					break;
				}
				case 32:
				{
					instance.Value = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasValue = true;
					break;
				}
				default:
				{
					SilentOrbit.ProtocolBuffers.Key key = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
					uint field = key.Field;
					if (field == 0)
						throw new global::System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
					SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
					continue;
				}
				}
			}

			
			return instance;
		}
		
		/// <summary>
		/// Deserializes a length-delimited RankData instance from the stream.
		/// </summary>
		/// <param name="stream">The stream to deserialize the object from.</param>
		/// <param name="instance">The instance to deserialize into.</param>
		public static Msg.RankData DeserializeLengthDelimited(global::System.IO.Stream stream, Msg.RankData instance)
		{
			if(instance.Ranks == null)
				instance.Ranks = new System.Collections.Generic.List<Msg.Rank>();
			// Same boundary rule as in Rank: the prefix is a byte count measured from just after
			// the prefix itself.
			long limit = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
			long endPosition = stream.Position + limit;
			while (stream.Position < endPosition)
			{
				int keyByte = stream.ReadByte();
				if (keyByte == -1)
				{
					throw new global::System.IO.EndOfStreamException();
				}
				switch (keyByte)
				{
				case 10:
				{
					instance.Ranks.Add(Msg.Rank.DeserializeLengthDelimited(stream));
					
					instance.hasRanks = true;
					break;
				}
				case 16:
				{
					instance.Slot = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasSlot = true;
					break;
				}
				case 24:
				{
					instance.Type = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasType = true;
					break;
				}
				case 32:
				{
					instance.Value = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
					
					instance.hasValue = true;
					break;
				}
				default:
				{
					SilentOrbit.ProtocolBuffers.Key key = SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
					uint field = key.Field;
					if (field == 0)
						throw new global::System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
					SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
					continue;
				}
				}
			}
			
			// If a nested entry or field overruns the declared length, the mismatch is reported
			// here after the loop ends.
			if (stream.Position != endPosition)
			{
				throw new global::System.InvalidOperationException("Read past max limit");
			}

			
			return instance;
		}
		
        /// <summary>
        /// Serialize the instance into the stream
        /// </summary>
        /// <param name="stream">The stream to serialize into</param>
        /// <param name="instance">The object to serialize</param>
		public static void Serialize(global::System.IO.Stream stream, Msg.RankData instance)
		{
			// A null list writes no entries. A reader will then produce an empty list with
			// hasRanks false.
			if(instance.Ranks != null)
			{
				foreach(var ranksItem in instance.Ranks)
				{
					stream.WriteByte(10);
					// Each entry is encoded into a scratch stream first, because its byte length
					// must be written before its content.
					using(var msRanksItem = new global::System.IO.MemoryStream())
					{
						Msg.Rank.Serialize(msRanksItem, ranksItem);
						// Length of the encoded entry. For example, an entry of 23 bytes is
						// written as the tag 10, the varint 23, then those 23 bytes.
						uint msLen = (uint)msRanksItem.Length;
						SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, msLen);
						// GetBuffer may return an array longer than the written data, so only the
						// first msLen bytes are copied.
						stream.Write(msRanksItem.GetBuffer(), 0, (int)msLen);
					}
				}
			}
				// Slot, Type and Value are always written, even when zero or never set.
				stream.WriteByte(16);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Slot);
				stream.WriteByte(24);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Type);
				stream.WriteByte(32);
				SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Value);
		}
		
		/// <summary>
		/// Serializes the instance and returns the resulting byte array
		/// </summary>
		/// <returns>The serialized object in a newly constructed byte array</returns>
		/// <param name="instance">The object to serialize</param>
		public static byte[] SerializeToBytes(Msg.RankData instance)
		{
			using (global::System.IO.MemoryStream ms = new global::System.IO.MemoryStream())
			{
				Msg.RankData.Serialize(ms, instance);
				return ms.ToArray();
			}
		}
	}
	
}
