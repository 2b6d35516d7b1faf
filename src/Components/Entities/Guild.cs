/*
 * Protobuf record of a guild: its id, name, master, level, member count, funds and the level
 * required to join, under tags 1 to 7, with Num and GuildRes held as plain ints.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 行会
    /// </summary>
    [ProtoContract]
    public class Guild
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public string GuildName { get; set; }

        [ProtoMember(3)]
        public string GuildMaster { get; set; }

        [ProtoMember(4)]
        public int Level { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        [ProtoMember(5)]
        public int Num { get; set; }

        /// <summary>
        /// 资金
        /// </summary>
        [ProtoMember(6)]
        public int GuildRes { get; set; }

        /// <summary>
        /// 入会等级
        /// </summary>
        [ProtoMember(7)]
        public int LimitLevel { get; set; }
    }
}
