namespace Msg
{
    public class Task
    {
        public string _Id {get; set;}

        public uint PlayerId {get; set;}

        public uint Id {get; set;}

        public uint Num {get; set;}

        public uint State {get; set;}

        public const int _IdFieldID = 1;
        public const int PlayerIdFieldID = 2;
        public const int IdFieldID = 3;
        public const int NumFieldID = 4;
        public const int StateFieldID = 5;

        public bool has_Id=false;
        public bool hasPlayerId=false;
        public bool hasId=false;
        public bool hasNum=false;
        public bool hasState=false;


        public static Task Deserialize(global::System.IO.Stream stream)
        {
            Task instance = new Task();
            Deserialize(stream, instance);
            return instance;
        }

        public static Task DeserializeLengthDelimited(global::System.IO.Stream stream)
        {
            Task instance = new Task();
            DeserializeLengthDelimited(stream, instance);
            return instance;
        }

        public static Task Deserialize(byte[] buffer)
        {
            Task instance = new Task();
            using (var ms = new global::System.IO.MemoryStream(buffer))
                Deserialize(ms, instance);
            return instance;
        }

        public static Task Deserialize(byte[] buffer, Task instance)
        {         
            using (var ms = new global::System.IO.MemoryStream(buffer))
                Deserialize(ms, instance);
            return instance;
        }
    
        public static Task Deserialize(global::System.IO.Stream stream, global::Msg.Task instance)
        {
            while (true)
            {
                int keyByte = stream.ReadByte();
                if (keyByte == -1)
                    break;   
                switch (keyByte)
                    {
                        case 10:
                            instance._Id = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            instance.has_Id=true;
                            continue;
                        case 16:
                            instance.PlayerId = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                            instance.hasPlayerId=true;
                            continue;
                        case 24:
                            instance.Id = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                            instance.hasId=true;
                            continue;   
                        case 32:
                            instance.Num = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                            instance.hasNum=true;
                            continue;
                        case 40:
                            instance.State = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                            instance.hasState=true;
                            continue;
                        default:
                            global::SilentOrbit.ProtocolBuffers.Key key = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
                            uint fieldId = key.Field;
                            if(fieldId == 0)
                                throw new global::System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
                            global::SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
                            
                            continue;
                    }
            }
            return instance;
        }
        
        public static Task DeserializeLengthDelimited(global::System.IO.Stream stream, Task instance)
        {
            long length = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
            long endPosition = stream.Position + length;
            while (true)
            {
                if(stream.Position >= endPosition)
                {
                    if(stream.Position == endPosition)
                        break;
                    else
                        throw new global::System.InvalidOperationException("Read past max limit");
                }
                //Read the next field header
                int keyByte = stream.ReadByte();
                if (keyByte == -1)
                    throw new global::System.IO.EndOfStreamException();   
                switch (keyByte)
                    {
                        case 10:
                            instance._Id = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            instance.has_Id=true;
                            continue;
                        case 16:
                            instance.PlayerId = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                            instance.hasPlayerId=true;
                            continue;
                        case 24:
                            instance.Id = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                            instance.hasId=true;
                            continue;   
                        case 32:
                            instance.Num = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                            instance.hasNum=true;
                            continue;
                        case 40:
                            instance.State = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                            instance.hasState=true;
                            continue;
                        default:
                            global::SilentOrbit.ProtocolBuffers.Key key = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
                            uint fieldId = key.Field;
                            if(fieldId == 0)
                                throw new global::System.IO.IOException("Invalid field id: 0, something went wrong in the stream");
                            global::SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
                            continue;
                    }
            }
            return instance;
        }

        public static void Serialize(global::System.IO.Stream stream, Task instance)
        {
            if(instance._Id != null)
            {
                stream.WriteByte(10);
                global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBytes(stream, global::System.Text.Encoding.UTF8.GetBytes(instance._Id));
            }
            stream.WriteByte(16);
            global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.PlayerId);
            stream.WriteByte(24);
            global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Id);
            stream.WriteByte(32);
            global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.Num);
            stream.WriteByte(40);
            global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, instance.State);
            
        }
        
        public static byte[] SerializeToBytes(Task instance)
        {
            using (var ms = new global::System.IO.MemoryStream())
            {
                global::Msg.Task.Serialize(ms, instance);
                return ms.ToArray();
            }
        }
    }
}
