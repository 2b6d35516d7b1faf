/*
 * Protobuf contract for one monster drop entry: the monster and the dropped item are both named by
 * string, with a count, a MinPoint and MaxPoint pair, and MIID as the key.
 */
using ProtoBuf;
namespace Components.Entities
{
    /// <summary>
    /// 数据库对应   M_MonsterItem
    /// </summary>
    [ProtoContract]
    public class MonsterItem
    {
        [ProtoMember(1)]
        public string MonsterName { get; set; }

        [ProtoMember(2)]
        public int MIID { get; set; }

        [ProtoMember(3)]
        public int MinPoint { get; set; }

        [ProtoMember(4)]
        public int MaxPoint { get; set; }

        [ProtoMember(5)]
        public string ItemName { get; set; }

        [ProtoMember(6)]
        public int Count { get; set; }
    }
}
