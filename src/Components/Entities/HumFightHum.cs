/*
 * Protobuf arena challenge naming the challenging character and the opponent.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 竞技场挑战
    /// </summary>
    [ProtoContract]
    public class HumFightHum
    {
        [ProtoMember(1)]
        public string HumName { get; set; }

        [ProtoMember(2)]
        public string OtherHumName { get; set; }
    }
}
