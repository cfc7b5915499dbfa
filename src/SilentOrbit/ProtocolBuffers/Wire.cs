/*
 * Protocol Buffers wire types with their standard numbers; 3 and 4 have no member.
 */
namespace SilentOrbit.ProtocolBuffers
{
	public enum Wire
	{
		Varint = 0,
		Fixed64 = 1, 
		LengthDelimited = 2,
		Fixed32 = 5,
	}

}
