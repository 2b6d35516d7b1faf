/*
 * Player combatant, carrying character data, items, skills, a pet, potion progress, ring flags,
 * buffs and skill cooldowns on top of the base stats. It overrides the choice of attack stat by
 * job and the damage reduction by buffs, both of which ActorObject.Attack calls on a hit.
 */
using System;
using System.Collections.Generic;
using Components.Entities;
using Components.Enumerations;

namespace Components.Actors
{
    /// <summary>
    /// 玩家角色：技能、药瓶、戒指效果、增益与召唤物
    /// </summary>
    public class PlayerObject : ActorObject
    {
        public HumData HumData;
        public double dBodyLuck;
        public List<HumItems> ItemList;
        public List<HumMagic> MagicList;
        public MonsterObject Pet;
        public DateTime LastCallStart;

        /// <summary>
        /// 正在吃的药瓶及已恢复的回合数
        /// </summary>
        public HumItems EatHpBottleItem;
        public HumItems EatMpBottleItem;
        public int AddHpCount;
        public int AddMpCount;

        /// <summary>
        /// 戒指效果：麻痹、护身、复活
        /// </summary>
        public bool IsHasMabi;
        public bool IsHasHushen;
        public bool IsHasFuhuo;
        public bool IsHasSummon;
        public bool IsHasCallBeast;
        public bool IsHasCallMoonSprite;

        public bool hasMagicShieldOn;
        public bool usedMagicShield;
        public bool hasHushenBuff;
        public bool hasScBuffer;
        public bool hasMacBuffer;
        public bool hasAcBuffer;
        public int scBufferNum;

        /// <summary>
        /// 冷却计数：治愈术、麻痹设为6，魔法盾施放时减1；每个玩家回合后减1
        /// </summary>
        public int HellCD;
        public int MaBiCD;
        public int MagicShieldCD;

        public bool HellIsOnCD { get { return HellCD != 0; } }
        public bool MaBiIsOnCD { get { return MaBiCD != 0; } }
        public bool MagicShieldIsOnCD { get { return MagicShieldCD != 0; } }

        /// <summary>
        /// 技能在基础耗蓝 DefSpell 之外的耗蓝：每级加 Spell 的四分之一
        /// </summary>
        public int AttackDir_GetMagicSpell(HumMagic magic)
        {
            // Example: Spell 8 at Level 3 gives 24/4 = 6; at Level 0 it is 0.
            return magic.MagicInfo.Spell * magic.Level / 4;
        }

        /// <summary>
        /// 按职业取魔法攻击力：战士 DC，法师 MC，道士 SC（加道术增益）
        /// </summary>
        public override int GetMagicMPow(HumMagic magic)
        {
            // Any job other than warrior and Taoist, mage included, rolls MC.
            if (HumData.btJob == (byte)JobTypeEnums.Warrior)
                return Roll(Ability.DC, Ability.MaxDc);
            if (HumData.btJob == (byte)JobTypeEnums.Taos)
                return Roll(Ability.SC, Ability.MaxSc) + scBufferNum;
            return Roll(Ability.MC, Ability.MaxMc);
        }

        /// <summary>
        /// 物防/魔防增益直接抵消伤害；魔法盾减伤三成，护身戒指再减两成
        /// </summary>
        protected override int Defend(int damage, bool isMagic)
        {
            // Example: 20 magic damage with macBufferNum 5 leaves 15, the shield makes it 15*7/10
            // = 10, and Hushen 10*8/10 = 8; a buffer larger than the damage goes negative here,
            // and Attack clamps the result to 0.
            damage -= isMagic ? macBufferNum : acBufferNum;
            if (hasMagicShieldOn)
                damage = damage * 7 / 10;
            if (hasHushenBuff)
                damage = damage * 8 / 10;
            return damage;
        }
    }
}
