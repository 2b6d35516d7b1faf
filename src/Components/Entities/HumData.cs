using ProtoBuf;
using System;

namespace Components.Entities
{
    /// <summary>
    /// 人物数据
    /// </summary>
    [ProtoContract]
    public class HumData
    {
        [ProtoMember(1)]
        public int nIdx { get; set; }

        [ProtoMember(2)]
        public string sChrName { get; set; }

        /// <summary>
        /// 职业：JobTypeEnums 的值 (0 战士, 1 法师, 2 道士)
        /// </summary>
        [ProtoMember(3)]
        public byte btJob { get; set; }

        /// <summary>
        /// 性别：bool despite the bt prefix
        /// </summary>
        [ProtoMember(4)]
        public bool btSex { get; set; }

        /// <summary>
        /// 人物属性 (spelled ablility as everywhere in the code)
        /// </summary>
        [ProtoMember(5)]
        public Ability ablility { get; set; }

        [ProtoMember(6)]
        public int nGold { get; set; }

        [ProtoMember(7)]
        public int nBindGold { get; set; }

        /// <summary>
        /// 元宝
        /// </summary>
        [ProtoMember(8)]
        public int nGameDiamond { get; set; }

        /// <summary>
        /// 荣誉值 (the shop price of items with AniCount 8)
        /// </summary>
        [ProtoMember(9)]
        public int nIncSpell { get; set; }

        [ProtoMember(10)]
        public int nPKPoint { get; set; }

        [ProtoMember(11)]
        public int nExpRate { get; set; }

        /// <summary>
        /// A date string, read with DateTime.TryParse.
        /// </summary>
        [ProtoMember(12)]
        public string nExpTime { get; set; }

        [ProtoMember(13)]
        public double dBodyLuck { get; set; }

        /// <summary>
        /// Fights left today.
        /// </summary>
        [ProtoMember(14)]
        public int TotalFightCount { get; set; }

        [ProtoMember(15)]
        public int TowerFightCount { get; set; }

        [ProtoMember(16)]
        public int AddSc { get; set; }

        [ProtoMember(17)]
        public int AddMAC { get; set; }

        [ProtoMember(18)]
        public int AddAC { get; set; }

        /// <summary>
        /// DCTime .. MPTime: when each timed bonus ends.
        /// </summary>
        [ProtoMember(19)]
        public DateTime DCTime { get; set; }

        [ProtoMember(20)]
        public DateTime MCTime { get; set; }

        [ProtoMember(21)]
        public DateTime SCTime { get; set; }

        [ProtoMember(22)]
        public DateTime ACTime { get; set; }

        [ProtoMember(23)]
        public DateTime MACTime { get; set; }

        [ProtoMember(24)]
        public DateTime HPTime { get; set; }

        [ProtoMember(25)]
        public DateTime MPTime { get; set; }
    }
}
