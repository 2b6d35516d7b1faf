/*
 * Protobuf fight request naming the character and the monster to fight.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 打怪请求
    /// </summary>
    [ProtoContract]
    public class HumFightMonster
    {
        [ProtoMember(1)]
        public string HumName { get; set; }

        [ProtoMember(2)]
        public string MonsterName { get; set; }
    }
}
