using ProtoBuf;
using System;

namespace Components.Entities
{
    /// <summary>
    /// 离线挂机
    /// </summary>
    [ProtoContract]
    public class AutoFight
    {
        [ProtoMember(1)]
        public string sChrName { get; set; }

        [ProtoMember(2)]
        public DateTime OffLineTime { get; set; }

        /// <summary>
        /// The map index (an int, unlike MonsterInMap.MapCode).
        /// </summary>
        [ProtoMember(3)]
        public int MapCode { get; set; }
    }
}
