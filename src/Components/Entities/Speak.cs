/*
 * Protobuf contract holding a HumIdx value, a type ID and the spoken text.
 */
using ProtoBuf;
namespace Components.Entities
{
    [ProtoContract]
    public class Speak
    {
        [ProtoMember(1)]
        public int HumIdx { get; set; }

        [ProtoMember(2)]
        public int TypeId { get; set; }

        [ProtoMember(3)]
        public string SpeakContent { get; set; }
    }
}
