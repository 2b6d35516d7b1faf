/*
 * Protobuf record of a request by PersonName to join guild GuildId, with its State (0 pending, 1
 * accepted, 2 refused) and creation time, under tags 1 to 5.
 */
using ProtoBuf;
using System;

namespace Components.Entities
{
    /// <summary>
    /// 入会申请
    /// </summary>
    [ProtoContract]
    public class GuildApplication
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public int GuildId { get; set; }

        [ProtoMember(3)]
        public string PersonName { get; set; }

        /// <summary>
        /// 0 申请中, 1 申请通过, 2 申请被拒绝
        /// </summary>
        [ProtoMember(4)]
        public int State { get; set; }

        [ProtoMember(5)]
        public DateTime CreateTime { get; set; }
    }
}
