/*
 * Protobuf character lookup; Player.Start sends one with only sChrName set.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 人物查询
    /// </summary>
    [ProtoContract]
    public class HumInfo
    {
        [ProtoMember(1)]
        public int nIndx { get; set; }

        [ProtoMember(2)]
        public string sChrName { get; set; }
    }
}
