/*
 * Protobuf record of a character's skill with its level, training state, in-use flag and Magic
 * data.
 */
using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 人物技能
    /// </summary>
    [ProtoContract]
    public class HumMagic
    {
        [ProtoMember(1)]
        public int HumIdx { get; set; }

        [ProtoMember(2)]
        public int MagicID { get; set; }

        /// <summary>
        /// Level scales combat: GetMagicPower multiplies the rolled power by (4 + Level)/4, and
        /// PlayerObject adds Spell * Level / 4 of extra MP cost.
        /// </summary>
        [ProtoMember(3)]
        public int Level { get; set; }

        /// <summary>
        /// 0/1/2 select MagicInfo.L1Train/L2Train/L3Train.
        /// </summary>
        [ProtoMember(4)]
        public int TrainLevel { get; set; }

        [ProtoMember(5)]
        public int TrainPoint { get; set; }

        /// <summary>
        /// 1 = in use
        /// </summary>
        [ProtoMember(6)]
        public int IsInUse { get; set; }

        [ProtoMember(7)]
        public Magic MagicInfo { get; set; }
    }
}
