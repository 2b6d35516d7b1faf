/*
 * Protobuf record of one fight round: both sides' names, life and MP, the damage and skill name,
 * text messages, drops, experience and a level-up flag, under tags 1 to 13.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 战斗回合信息
    /// </summary>
    [ProtoContract]
    public class FightMessage
    {
        /// <summary>
        /// Round numbers the record; the Attacker and Defenser prefixes tell which side each life
        /// and MP value belongs to.
        /// </summary>
        [ProtoMember(1)]
        public int Round { get; set; }

        [ProtoMember(2)]
        public string AttackerName { get; set; }

        [ProtoMember(3)]
        public int AttackerLife { get; set; }

        [ProtoMember(4)]
        public int AttackerMp { get; set; }

        [ProtoMember(5)]
        public string DefenserName { get; set; }

        [ProtoMember(6)]
        public int DefenserLife { get; set; }

        [ProtoMember(7)]
        public int DefenserMp { get; set; }

        /// <summary>
        /// 伤害 (spelled AttackDemage as in the code)
        /// </summary>
        [ProtoMember(8)]
        public int AttackDemage { get; set; }

        [ProtoMember(9)]
        public string SkillName { get; set; }

        [ProtoMember(10)]
        public string Message { get; set; }

        [ProtoMember(11)]
        public string DropMessage { get; set; }

        [ProtoMember(12)]
        public int Exp { get; set; }

        [ProtoMember(13)]
        public bool IsLevelUp { get; set; }
    }
}
