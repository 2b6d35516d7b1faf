/*
 * Protobuf request to switch skill MagicID of character HumIdx on or off, with IsInUse as in
 * HumMagic.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 技能开关请求
    /// </summary>
    [ProtoContract]
    public class HumMagicIndex
    {
        [ProtoMember(1)]
        public int HumIdx { get; set; }

        [ProtoMember(2)]
        public int MagicID { get; set; }

        /// <summary>
        /// 0/1
        /// </summary>
        [ProtoMember(3)]
        public int IsInUse { get; set; }
    }
}
