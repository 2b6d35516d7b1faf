/*
 * Protobuf contract for one row of base values keyed by Idx, carrying Level, Job and Exp alongside
 * the Ac, Mac, Dc, Mc, Sc, HP and MP stats. Field numbers don't follow stat pairs: MaxDC, MaxMC,
 * MaxSc and MaxAc sit at 10, 11, 14 and 15, so a new field needs 16 or higher.
 */
using ProtoBuf;
namespace Components.Entities
{
    /// <summary>
    /// 数据库对应   M_Naked_Abil
    /// </summary>
    [ProtoContract]
    public class NakeAbil
    {
        [ProtoMember(1)]
        public int Idx { get; set; }

        [ProtoMember(2)]
        public int Ac { get; set; }

        [ProtoMember(3)]
        public int Mac { get; set; }

        [ProtoMember(4)]
        public int Mc { get; set; }

        [ProtoMember(5)]
        public int Sc { get; set; }

        [ProtoMember(6)]
        public int HP { get; set; }

        [ProtoMember(7)]
        public int Dc { get; set; }

        [ProtoMember(8)]
        public int MP { get; set; }

        [ProtoMember(9)]
        public int Level { get; set; }

        [ProtoMember(10)]
        public int MaxDC { get; set; }

        [ProtoMember(11)]
        public int MaxMC { get; set; }

        [ProtoMember(12)]
        public int Exp { get; set; }

        [ProtoMember(13)]
        public int Job { get; set; }

        [ProtoMember(14)]
        public int MaxSc { get; set; }

        [ProtoMember(15)]
        public int MaxAc { get; set; }
    }
}
