/*
 * Protobuf record of one guild member: guild id, name, title (会长 for the master), amount donated
 * and when they joined, under tags 1 to 5.
 */
using ProtoBuf;
using System;

namespace Components.Entities
{
    /// <summary>
    /// 行会成员
    /// </summary>
    [ProtoContract]
    public class GuildPerson
    {
        [ProtoMember(1)]
        public int GuildId { get; set; }

        [ProtoMember(2)]
        public string PersonName { get; set; }

        /// <summary>
        /// "会长" = guild master
        /// </summary>
        [ProtoMember(3)]
        public string Title { get; set; }

        /// <summary>
        /// 捐献
        /// </summary>
        [ProtoMember(4)]
        public int SendRes { get; set; }

        [ProtoMember(5)]
        public DateTime CreateTime { get; set; }
    }
}
