/*
 * Serialisable stat block under protobuf tags 1 to 17. Combat reads the paired min/max values
 * (AC/MaxAc, MAC/MaxMac, DC/MaxDc, MC/MaxMc, SC/MaxSc) as ranges for Roll, and DamageSpell lowers
 * Mp.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 人物属性
    /// </summary>
    [ProtoContract]
    public class Ability
    {
        /// <summary>
        /// Tag numbers identify fields in encoded data, so changing one breaks reading messages
        /// written with the old number.
        /// </summary>
        [ProtoMember(1)]
        public int Level { get; set; }

        [ProtoMember(2)]
        public int Exp { get; set; }

        [ProtoMember(3)]
        public int MaxExp { get; set; }

        [ProtoMember(4)]
        public int Hp { get; set; }

        [ProtoMember(5)]
        public int MaxHp { get; set; }

        [ProtoMember(6)]
        public int Mp { get; set; }

        [ProtoMember(7)]
        public int MaxMp { get; set; }

        [ProtoMember(8)]
        public int AC { get; set; }

        [ProtoMember(9)]
        public int MaxAc { get; set; }

        [ProtoMember(10)]
        public int MAC { get; set; }

        [ProtoMember(11)]
        public int MaxMac { get; set; }

        [ProtoMember(12)]
        public int DC { get; set; }

        [ProtoMember(13)]
        public int MaxDc { get; set; }

        [ProtoMember(14)]
        public int MC { get; set; }

        [ProtoMember(15)]
        public int MaxMc { get; set; }

        [ProtoMember(16)]
        public int SC { get; set; }

        [ProtoMember(17)]
        public int MaxSc { get; set; }
    }
}
