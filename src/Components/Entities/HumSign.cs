/*
 * Protobuf sign-in request holding only the character index.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 签到
    /// </summary>
    [ProtoContract]
    public class HumSign
    {
        [ProtoMember(1)]
        public int HumIdx { get; set; }
    }
}
