/*
 * Holds one magic skill's definition as a protobuf-net contract: name and ID, effect values, spell
 * and power figures with default counterparts, a job value, three level-requirement and
 * training-point pairs, a delay and a description. The field numbers 1 to 19, not the property
 * names, identify values on the wire, so they must not be renumbered.
 */
using ProtoBuf;

namespace Components.Entities
{
    [ProtoContract]
    public class Magic
    {
        [ProtoMember(1)]
        public int MagicID { get; set; }

        [ProtoMember(2)]
        public string MagicName { get; set; }

        /// <summary>
        /// 魔法类型
        /// </summary>
        [ProtoMember(3)]
        public int EffectType { get; set; }

        [ProtoMember(4)]
        public int Effect { get; set; }

        [ProtoMember(5)]
        public int Spell { get; set; }

        [ProtoMember(6)]
        public int Power { get; set; }

        [ProtoMember(7)]
        public int MAXPower { get; set; }

        [ProtoMember(8)]
        public int DefSpell { get; set; }

        [ProtoMember(9)]
        public int DefPower { get; set; }

        [ProtoMember(10)]
        public int DefMaxPower { get; set; }

        /// <summary>
        /// 基础1 刺杀 2 半月
        /// </summary>
        [ProtoMember(11)]
        public int Job { get; set; }

        [ProtoMember(12)]
        public int NeedL1 { get; set; }

        /// <summary>
        /// GameData.UpdateHumMagicTrainPoint reads L1Train, L2Train and L3Train as the points
        /// needed to leave training level 0, 1 and 2.
        /// </summary>
        [ProtoMember(13)]
        public int L1Train { get; set; }

        [ProtoMember(14)]
        public int NeedL2 { get; set; }

        [ProtoMember(15)]
        public int L2Train { get; set; }

        [ProtoMember(16)]
        public int NeedL3 { get; set; }

        [ProtoMember(17)]
        public int L3Train { get; set; }

        [ProtoMember(18)]
        public int Delay { get; set; }

        [ProtoMember(19)]
        public string Descr { get; set; }
    }
}
