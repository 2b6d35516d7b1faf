/*
 * Protobuf pair linking a character index nIdx to its name.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 人物索引
    /// </summary>
    [ProtoContract]
    public class HumDataIndex
    {
        [ProtoMember(1)]
        public int nIdx { get; set; }

        [ProtoMember(2)]
        public string sChrName { get; set; }
    }
}
