using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 人物物品 (bag, worn, stored or on sale)
    /// </summary>
    [ProtoContract]
    public class HumItems
    {
        /// <summary>
        /// Row id, as a string (int.Parse gives Sale.HIId).
        /// </summary>
        [ProtoMember(1)]
        public string Idx { get; set; }

        /// <summary>
        /// Owner; -1 in a forge result means the weapon broke.
        /// </summary>
        [ProtoMember(2)]
        public int HumIdx { get; set; }

        [ProtoMember(3)]
        public int ItemIdx { get; set; }

        [ProtoMember(4)]
        public Items Items { get; set; }

        [ProtoMember(5)]
        public int Count { get; set; }

        /// <summary>
        /// 0 = bag, >0 = worn slot (8 = main hand), negative = elsewhere (-3 on sale).
        /// </summary>
        [ProtoMember(6)]
        public int StoreWhere { get; set; }

        [ProtoMember(7)]
        public bool IsNew { get; set; }

        [ProtoMember(8)]
        public int DC { get; set; }

        [ProtoMember(9)]
        public int AC { get; set; }

        [ProtoMember(10)]
        public int MAC { get; set; }

        [ProtoMember(11)]
        public int MC { get; set; }

        [ProtoMember(12)]
        public int SC { get; set; }

        [ProtoMember(13)]
        public int HP { get; set; }

        [ProtoMember(14)]
        public int MP { get; set; }

        [ProtoMember(15)]
        public int Luck { get; set; }

        /// <summary>
        /// 锻造次数
        /// </summary>
        [ProtoMember(16)]
        public int MakeCount { get; set; }

        [ProtoMember(17)]
        public string Maker { get; set; }
    }
}
