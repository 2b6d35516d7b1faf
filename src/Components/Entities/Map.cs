/*
 * Protobuf contract for a map record: a numeric ID, a display name and a code string.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Map
    {
        [ProtoMember(1)]
        public int MapID { get; set; }

        [ProtoMember(2)]
        public string MapName { get; set; }

        [ProtoMember(3)]
        public string MapCode { get; set; }
    }
}
