/*
 * Protobuf contract pairing a HumIdx value with a numeric type value.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class MakeFly
    {
        [ProtoMember(1)]
        public int HumIdx { get; set; }

        [ProtoMember(2)]
        public int Type { get; set; }
    }
}
