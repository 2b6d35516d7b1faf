/*
 * Base combatant holding stats and status counters. Attack computes one hit by rolling attack
 * against the target's defence, then passes the result to the target's Defend. GetMagicMPow is
 * virtual so a player can pick its attack stat by job, and Defend is virtual so a player's buffs
 * can cut damage. The base versions roll MC and leave damage unchanged.
 */
using System;
using Components.Entities;
using Components.Enumerations;

namespace Components.Actors
{
    /// <summary>
    /// 战斗角色基类：属性、技能冷却与中毒/火墙状态，以及攻击伤害的计算
    /// </summary>
    public class ActorObject
    {
        public string name;
        public Ability Ability;
        public ActorTypeEnums ActorType;
        /// <summary>
        /// 当前施放的技能，非物理攻击时按它计算魔法伤害
        /// </summary>
        public HumMagic usingMagic;
        /// <summary>
        /// 召唤物在场
        /// </summary>
        public bool hasCallOn;
        /// <summary>
        /// 被麻痹，下一回合不能攻击
        /// </summary>
        public bool hasMabiDebuff;
        public bool hasPoisonDebuff;
        public int PoisonDebuffCD;
        public int poisonDebuffNum;
        public bool hasFireDebuff;
        public int FireDebuffCD;
        public int fireDebuffNum;
        /// <summary>
        /// 物防/魔防增益点数（召唤物的增益已直接加进 MaxAc/MaxMac）
        /// </summary>
        public int acBufferNum;
        public int macBufferNum;
        /// <summary>
        /// 施毒术冷却，施放时设为6
        /// </summary>
        public int PoisonCD;

        /// <summary>
        /// 冷却计数不为0即在冷却中
        /// </summary>
        public bool PoisonIsOnCD { get { return PoisonCD != 0; } }

        /// <summary>
        /// 攻击目标并返回伤害（不小于0）：物理攻击为 DC..MaxDc 减目标 AC..MaxAc，
        /// 技能攻击为技能威力减目标 MAC..MaxMac，并扣除技能耗蓝
        /// </summary>
        public int Attack(ActorObject target, AttackTypeEnums attackType)
        {
            // A magic attack needs both a non-Normal type and a current usingMagic; otherwise the
            // hit is physical.
            bool isMagic = attackType != AttackTypeEnums.Normal && usingMagic != null;
            int damage;
            if (isMagic)
            {
                // Example: magic power 19 against target MAC 2..4 rolling 3 gives 16; MP is then
                // charged the skill's Spell even when damage comes out 0.
                damage = GetMagicPower(GetMagicMPow(usingMagic), usingMagic) - Roll(target.Ability.MAC, target.Ability.MaxMac);
                DamageSpell(usingMagic.MagicInfo.Spell);
            }
            else
                damage = Roll(Ability.DC, Ability.MaxDc) - Roll(target.Ability.AC, target.Ability.MaxAc);
            // Clamped to 0 before Defend and again after it, since a subclass Defend can subtract
            // buff points.
            return Math.Max(0, target.Defend(Math.Max(0, damage), isMagic));
        }

        /// <summary>
        /// 施法者的魔法攻击力：MC..MaxMc 之间随机
        /// </summary>
        public virtual int GetMagicMPow(HumMagic magic)
        {
            return Roll(Ability.MC, Ability.MaxMc);
        }

        /// <summary>
        /// 技能威力：Power..MAXPower 之间随机，每级加四分之一，再加施法者的魔法攻击力
        /// </summary>
        public int GetMagicPower(int mPow, HumMagic magic)
        {
            // Multiplying before dividing keeps the level bonus: a roll of 6 at Level 2 gives
            // 6*6/4 = 9, plus mPow 10 makes 19; at Level 0 the roll is unchanged.
            return mPow + Roll(magic.MagicInfo.Power, magic.MagicInfo.MAXPower) * (4 + magic.Level) / 4;
        }

        /// <summary>
        /// 消耗魔法值，最少扣到0
        /// </summary>
        public void DamageSpell(long spell)
        {
            // The subtraction is done in long and clamped at 0, so the int cast gets a value from
            // 0 up to the old Mp.
            Ability.Mp = (int)Math.Max(0, Ability.Mp - spell);
        }

        /// <summary>
        /// 受击方的减伤，默认不减
        /// </summary>
        protected virtual int Defend(int damage, bool isMagic)
        {
            return damage;
        }

        /// <summary>
        /// min..max（含）之间的随机数，max 小于 min 时取 min
        /// </summary>
        protected static int Roll(int min, int max)
        {
            // Math.Max keeps the upper bound at least min, so Roll(5, 3) passes 5 and 6.
            return GameData.r.Next(min, Math.Max(min, max) + 1);
        }
    }
}
