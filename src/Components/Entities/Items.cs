using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 物品 (the item kind)
    /// </summary>
    [ProtoContract]
    public class Items
    {
        [ProtoMember(1)]
        public int ItemID { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int StdMode { get; set; }

        /// <summary>
        /// 0 战士, 1 法师, 2 道士
        /// </summary>
        [ProtoMember(4)]
        public int Shape { get; set; }

        /// <summary>
        /// Icon id; 585 and above have their own sprite sheet.
        /// </summary>
        [ProtoMember(5)]
        public int Source { get; set; }

        /// <summary>
        /// 8 = a StdMode 3 item priced in honour (nIncSpell).
        /// </summary>
        [ProtoMember(6)]
        public int AniCount { get; set; }

        [ProtoMember(7)]
        public int NeedLevel { get; set; }

        /// <summary>
        /// Gold price (items other than StdMode 3).
        /// </summary>
        [ProtoMember(8)]
        public int Price { get; set; }

        /// <summary>
        /// StdMode 3 price, in diamonds or (AniCount 8) honour.
        /// </summary>
        [ProtoMember(9)]
        public int Stock { get; set; }

        [ProtoMember(10)]
        public int AC { get; set; }

        [ProtoMember(11)]
        public int AC2 { get; set; }

        [ProtoMember(12)]
        public int Mac { get; set; }

        [ProtoMember(13)]
        public int Mac2 { get; set; }

        [ProtoMember(14)]
        public int DC { get; set; }

        [ProtoMember(15)]
        public int DC2 { get; set; }

        [ProtoMember(16)]
        public int MC { get; set; }

        [ProtoMember(17)]
        public int MC2 { get; set; }

        [ProtoMember(18)]
        public int SC { get; set; }

        [ProtoMember(19)]
        public int SC2 { get; set; }
    }
}
