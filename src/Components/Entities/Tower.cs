using ProtoBuf;

namespace Components.Entities
{
    /// <summary>
    /// 数据库表 T_Tower  对应
    /// </summary>
    [ProtoContract]
    public class Tower
    {
        
        [ProtoMember(1)]
        public int Id { get;set; }
        /// <summary>
        /// 怪物名称
        /// </summary>
        
        [ProtoMember(2)]
        public string MonsterName { get; set; }


        /// <summary>
        /// Gold and Diamond are separate amounts, as on Sale, and tags 3 and 4 must stay fixed.
        /// </summary>
        [ProtoMember(3)]
        public int Gold { get; set; }
        
        [ProtoMember(4)]
        public int Diamond { get; set; }
        /// <summary>
        /// 当前经验
        /// </summary>
        [ProtoMember(5)]
        public int Exp { get; set; }
        /// <summary>
        /// 当前装备
        /// </summary>
        [ProtoMember(6)]
        public string Equip { get;set; }
        /// <summary>
        /// 角色名称
        /// </summary>
        [ProtoMember(7)]
        public string HumName { get; set; }

    }
}
