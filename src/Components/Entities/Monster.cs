using ProtoBuf;
namespace Components.Entities
{
    /// <summary>
    /// 数据库对应    M_Monster
    /// </summary>
    [ProtoContract]
    public class Monster
    {
        /// <summary>
        /// Tags 1 to 23 must match the server's contract. GameData.GetMonster fills only Name, HP,
        /// AC, MAC, DC and DCMAX and leaves every other field at 0. DC and DCMAX bound physical
        /// attack, for example 20 to 24 for 骷髅精灵.
        /// </summary>
        [ProtoMember(1)]
        public int Idx { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [ProtoMember(2)]
        public string Name { get; set; }

        /// <summary>
        /// 种族
        /// </summary>
        [ProtoMember(3)]
        public int Race { get; set; }

        /// <summary>
        /// 种族图片
        /// </summary>
        [ProtoMember(4)]
        public int RaceImg { get; set; }

        /// <summary>
        /// 外形
        /// </summary>
        [ProtoMember(5)]
        public int Appr { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        [ProtoMember(6)]
        public int Lvl { get; set; }

        /// <summary>
        /// 不死
        /// </summary>
        [ProtoMember(7)]
        public int Undead { get; set; }

        /// <summary>
        /// 内丹
        /// </summary>
        [ProtoMember(8)]
        public int CoolEye { get; set; }

        /// <summary>
        /// 经验
        /// </summary>
        [ProtoMember(9)]
        public int Exp { get; set; }

        

        /// <summary>
        /// 生命值
        /// </summary>
        [ProtoMember(10)]
        public int HP { get; set; }

        /// <summary>
        /// 魔法值
        /// </summary>
        [ProtoMember(11)]
        public int MP { get; set; }

        /// <summary>
        /// 物防
        /// </summary>
        [ProtoMember(12)]
        public int AC { get; set; }

        /// <summary>
        /// 魔防
        /// </summary>
        [ProtoMember(13)]
        public int MAC { get; set; }

        /// <summary>
        /// 最小物攻
        /// </summary>
        [ProtoMember(14)]
        public int DC { get; set; }

        /// <summary>
        /// 最大物攻
        /// </summary>
        [ProtoMember(15)]
        public int DCMAX { get; set; }

        /// <summary>
        /// 魔攻
        /// </summary>
        [ProtoMember(16)]
        public int MC { get; set; }

        /// <summary>
        /// 道术
        /// </summary>
        [ProtoMember(17)]
        public int SC { get; set; }

        /// <summary>
        /// 灵敏
        /// </summary>
        [ProtoMember(18)]
        public int SPEED { get; set; }

        /// <summary>
        /// 准确
        /// </summary>
        [ProtoMember(19)]
        public int HIT { get; set; }
        /// <summary>
        /// WALK_SPD through ATTACK_SPD carry no description and are passed through unchanged. No
        /// helper here sets them, so built-in monsters have 0 for all four.
        /// </summary>
        [ProtoMember(20)]
        public int WALK_SPD { get; set; }
        [ProtoMember(21)]
        public int WALKSTEP { get; set; }
        [ProtoMember(22)]
        public int WALKWAIT { get; set; }
        [ProtoMember(23)]
        public int ATTACK_SPD { get; set; }

    }

   
}
