/*
 * Protobuf contract placing a monster, referenced by name, on a map referenced by MapCode, with
 * MIMID as its own key.
 */
using ProtoBuf;
namespace Components.Entities
{
    /// <summary>
    /// 数据库对应   M_MonsterInMap
    /// </summary>
    [ProtoContract]
    public class MonsterInMap
    {
        [ProtoMember(1)]
        public string MonsterName { get; set; }

        [ProtoMember(2)]
        public int MIMID { get; set; }

        [ProtoMember(3)]
        public string MapCode { get; set; }

    }
}
