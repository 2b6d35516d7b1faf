/*
 * Runs one automatic fight between the player's character and a monster and returns the whole
 * fight as an ordered list of FightMessage entries for display. HumFightWithMonster builds a
 * PlayerObject from the shared GameSettings player data and a MonsterObject from the monster
 * record. It then alternates half-turns: the player acts through HumUseMagic, which also covers
 * skill buffs, summons and the pet's follow-up hit, and then CheckHumBuffState ticks the player's
 * cooldowns and damage over time. On the monster's half-turn it attacks, its own debuffs tick, and
 * potions may be drunk. Hit points and mana travel between these methods as ref ints, and potion
 * results are written back to humData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Components;
using Components.Entities;
using Components.Actors;
using Components.Enumerations;

//地图逻辑脚本

public class GameLocationLogic
{
    /// <summary>
    /// Static and shared by every caller; HumFightWithMonster resets both flags to false at the
    /// start of each fight, before any early return.
    /// </summary>
    private static bool isAddAc = false;
    private static bool isAddMac = false;

    /// <summary>
    /// Returns false for any name; the argument is not read.
    /// </summary>
    public static bool IsUseFastTools(string HumName)
    {
        return false;
    }
    /// <summary>
    /// Returns an empty string whatever mimData holds; the argument is not read.
    /// </summary>
    public static string GetAutoFightResult(MonsterInMapData mimData)
    {
        string resultStr = string.Empty;
        return resultStr;
    }

    /// <summary>
    /// Simulates a whole fight and returns the message log. The first entry is an opening "VS"
    /// line, then one or more entries per half-turn, then a win or loss line. It reads and changes
    /// GameSettings.humData, refills its Mp, writes potion-adjusted Hp/Mp back during the fight,
    /// and sends UseItem and skill-training messages as side effects. isAutoFight is not read.
    /// </summary>
    public static List<FightMessage> HumFightWithMonster(bool isAutoFight, Monster monster)
    {
        #region -人与怪物战斗逻辑-
        // Cleared on every call, including the early-return paths below, so the statics never
        // carry a value from a previous fight into this one.
        isAddAc = false;
        isAddMac = false;
        List<FightMessage> fightList = new List<FightMessage>();

        HumData humData = GameSettings.humData;
        FightMessage fightMsgFail;
        // When no fights remain, this returns a one-entry list holding only a DropMessage. No
        // actors are built, and the training-point update at the end is skipped. TotalFightCount
        // is only checked here and is not decremented in this method.
        if (humData.TotalFightCount <= 0)
        {
            fightMsgFail = new FightMessage();
            fightMsgFail.AttackDemage = 0;
            fightMsgFail.AttackerLife = 0;
            fightMsgFail.AttackerName = string.Empty;
            fightMsgFail.DefenserLife = 0;
            fightMsgFail.DefenserName = string.Empty;
            fightMsgFail.SkillName = string.Empty;
            fightMsgFail.DropMessage = "你今日的总战斗次数用完，无法继续战斗！";
            fightList.Add(fightMsgFail);
            return fightList;
        }
        // A null monster gets the same one-entry failure list with a different DropMessage, so
        // callers always receive a non-empty list.
        if (monster == null)
        {
            fightMsgFail = new FightMessage();
            fightMsgFail.AttackDemage = 0;
            fightMsgFail.AttackerLife = 0;
            fightMsgFail.AttackerName = string.Empty;
            fightMsgFail.DefenserLife = 0;
            fightMsgFail.DefenserName = string.Empty;
            fightMsgFail.SkillName = string.Empty;
            fightMsgFail.DropMessage = "战斗信息异常！";
            fightList.Add(fightMsgFail);
            return fightList;
        }

        // Mana is refilled before every fight. HP is not written back here, but the local humHp
        // below starts at MaxHp anyway.
        humData.ablility.Mp = humData.ablility.MaxMp;
        #region -初始数据-
        // These four locals are the fight's working health and mana. All damage, healing and
        // potions change them through ref parameters, and the loop ends on them, not on the
        // actors' Ability values.
        int humHp = humData.ablility.MaxHp;
        int monsterHp = monster.HP;
        int humMp = humData.ablility.MaxMp;
        int monsterMp = monster.MP;
        #endregion

        if (humData != null && monster != null)
        {
            PlayerObject humActor = new PlayerObject();
            humActor.Ability = humData.ablility;
            humActor.ActorType = ActorTypeEnums.Player;
            humActor.HumData = humData;
            humActor.name = humData.sChrName;
            humActor.dBodyLuck = humActor.HumData.dBodyLuck;
            humActor.ItemList = GameSettings.humDressList;
            humActor.MagicList = GameData.GetHumMagicListInUse();

            // Builds the monster actor from the record. Current and max values are the same for
            // each stat except DC, whose max comes from DCMAX. isMonster and ActorType mark it as
            // the monster side for Attack.
            MonsterObject monsterActor = new MonsterObject();
            monsterActor.name = monster.Name;
            monsterActor.ActorType = ActorTypeEnums.Monster;
            monsterActor.MonsterData = monster;
            monsterActor.Ability.Hp = monster.HP;
            monsterActor.Ability.MaxHp = monster.HP;
            monsterActor.Ability.AC = monster.AC;
            monsterActor.Ability.MaxAc = monster.AC;
            monsterActor.Ability.DC = monster.DC;
            monsterActor.Ability.MaxDc = monster.DCMAX;
            monsterActor.Ability.MC = monster.MC;
            monsterActor.Ability.MaxMc = monster.MC;
            monsterActor.Ability.MAC = monster.MAC;
            monsterActor.Ability.MaxMac = monster.MAC;
            monsterActor.Ability.SC = monster.SC;
            monsterActor.Ability.MaxSc = monster.SC;
            monsterActor.Ability.Level = monster.Lvl;
            monsterActor.isMonster = true;

            // Opening entry. Its Round is never assigned, and SkillName/Message hold the encounter
            // text.
            FightMessage fightMsg = new FightMessage();
            fightMsg.AttackerLife = humHp;
            fightMsg.AttackerMp = humMp;
            fightMsg.AttackerName = humActor.name;
            fightMsg.DefenserLife = monsterHp;
            fightMsg.DefenserMp = monsterMp;
            fightMsg.DefenserName = monsterActor.name;
            fightMsg.AttackDemage = 0;
            fightMsg.SkillName = "<color=yellow>碰到了</color>";
            fightMsg.Message = fightMsg.AttackerName + "<color=red>VS</color>" + fightMsg.DefenserName;
            fightList.Add(fightMsg);

            // Even values of round are the player's half-turn and odd values the monster's. Both
            // branches increment round, but player messages get Round before the increment and
            // monster messages after it. Trace: round 0 gives player messages Round 0 and round
            // becomes 1; the monster then makes round 2 and tags its message Round 2. The next
            // player half-turn is also tagged 2.
            int round = 0;
            // Caps the loop at 50 half-turns, which is 25 exchanges. If the cap is hit with both
            // sides alive, the loop breaks, and neither the win nor the loss entry is added,
            // because both checks below need one side at 0.
            int passCount = 0;
            do
            {
                if (passCount == 50) { break; }
                passCount++;
                if (round % 2 == 0)
                {
                    // updateMagicLevel is passed as true. In HumUseMagic this persists skill
                    // training, and it also turns off the redirect of damage to the target's pet,
                    // which only applies in the player-versus-player shape.
                    List<FightMessage> fightMsgList = HumUseMagic(humActor, monsterActor, ref humHp, ref humMp, ref monsterHp, ref monsterMp, true);
                    foreach (FightMessage msg in fightMsgList)
                    {
                        msg.Round = round;
                        fightList.Add(msg);
                    }
                    // The player's own cooldowns and poison/fire ticks are applied right after the
                    // player acts. Potion use for the player happens later, on the monster's
                    // half-turn.
                    CheckHumBuffState(humActor, ref humHp, ref humMp, humData);
                    round++;
                }
                else
                {
                    FightMessage monsterFightMsg = new FightMessage();
                    // A paralysed monster loses only its attack. The flag is cleared so the skip
                    // lasts one turn, and the monster's own poison and fire ticks and the player's
                    // potion use below still run, with AttackDemage left at 0.
                    if (monsterActor.hasMabiDebuff)
                    {
                        monsterFightMsg.Message += "<color=green>" + monsterActor.name + "</color>受到<color=yellow>麻痹效果</color>被冻结攻击一回合,";
                        monsterActor.hasMabiDebuff = false;
                        monsterFightMsg.AttackerName = monster.Name;
                        monsterFightMsg.AttackerLife = monsterHp;
                        monsterFightMsg.AttackerMp = monsterMp;
                        monsterFightMsg.DefenserLife = humHp;
                        monsterFightMsg.DefenserName = "<color=green>" + humData.sChrName + "</color>";
                        monsterFightMsg.DefenserMp = humMp;
                        monsterFightMsg.AttackDemage = 0;
                        monsterFightMsg.SkillName = string.Empty;
                    }
                    else
                    {
                        #region -攻击buffer技能-
                        // The monster casts poison when it has any SC and PoisonIsOnCD is false.
                        // The life check reads humActor.Ability.Hp, not the local humHp. The
                        // poison uses a fixed level 3, so poisonNum = 5 + 3 + SC/10 with integer
                        // division; SC 25 gives 5 + 3 + 2 = 10 per tick.
                        if (monsterActor.Ability.SC > 0 && !monsterActor.PoisonIsOnCD && humActor.Ability.Hp > 0)
                        {
                            // Looks the skill up by name; magic must be found, since its MagicID
                            // is read straight away.
                            Magic magic = GameData.GetMagicByName("施毒术");
                            HumMagic humMagic = new HumMagic();
                            humMagic.Level = 3;
                            humMagic.MagicInfo = magic;
                            humMagic.MagicID = magic.MagicID;
                            monsterFightMsg.SkillName = humMagic.MagicInfo.MagicName;
                            monsterFightMsg.Message += "<color=green>" + monsterActor.name + "</color>对<color=red>" + humActor.name + "</color>使用了<color=yellow>" + monsterFightMsg.SkillName + "</color>,";
                            // Sets the monster's own cooldown, then installs a six-count poison on
                            // the player. CheckHumBuffState ticks it after each of the player's
                            // half-turns.
                            monsterActor.PoisonCD = 6;
                            int poisonNum = 5 + humMagic.Level + monsterActor.Ability.SC / 10;
                            humActor.hasPoisonDebuff = true;
                            humActor.PoisonDebuffCD = 6;
                            humActor.poisonDebuffNum = poisonNum;
                            monsterFightMsg.Message += "每回合耗血量<color=red>" + poisonNum + "</color>点。";

                            // The first dose lands immediately, on top of the ticks
                            // CheckHumBuffState applies later, and is clamped at 0.
                            humHp = humHp - poisonNum;
                            if (humHp < 0) { humHp = 0; }
                        }
                        #endregion
                        // A monster with any MC attacks as a lightning spell
                        // (AttackTypeEnums.Light); a monster with no MC uses a Normal physical
                        // attack. Either attack comes in the same half-turn as a poison cast.
                        if (monsterActor.Ability.MC > 0)
                        {
                            Magic magic = GameData.GetMagicByName("雷电术");
                            HumMagic humMagic = new HumMagic();
                            humMagic.Level = 1;
                            humMagic.MagicInfo = magic;
                            humMagic.MagicID = magic.MagicID;
                            monsterActor.usingMagic = humMagic;
                            // With a living summon, the damage is worked out against the pet,
                            // which takes it below; the physical attack does the same.
                            if (humActor.hasCallOn && humActor.Pet.Ability.Hp > 0)
                                monsterFightMsg.AttackDemage = monsterActor.Attack(humActor.Pet, AttackTypeEnums.Light);
                            else
                                monsterFightMsg.AttackDemage = monsterActor.Attack(humActor, AttackTypeEnums.Light);
                            monsterFightMsg.SkillName = "<color=yellow>" + magic.MagicName + "</color>";
                        }
                        else
                        {
                            // Same pet-or-player choice as the spell branch. The cast to
                            // ActorObject lets the conditional expression pick between a
                            // MonsterObject and a PlayerObject.
                            monsterFightMsg.AttackDemage = monsterActor.Attack(humActor.hasCallOn && humActor.Pet.Ability.Hp > 0 ? (ActorObject)humActor.Pet : humActor, AttackTypeEnums.Normal);
                            monsterFightMsg.SkillName = "<color=yellow>物理攻击</color>";
                        }

                        // The attacker fields are filled after the attack. monsterHp here already
                        // includes any poison the monster just cast, but not its own debuff ticks
                        // below.
                        monsterFightMsg.AttackerName = monster.Name;
                        monsterFightMsg.AttackerLife = monsterHp;
                        monsterFightMsg.AttackerMp = monsterMp;
                        // A living pet takes the whole hit. DefenserLife records the pet's Hp
                        // before the damage is subtracted, and the pet's Hp is clamped at 0, not
                        // below.
                        if (humActor.hasCallOn && humActor.Pet.Ability.Hp > 0)
                        {
                            monsterFightMsg.DefenserLife = humActor.Pet.Ability.Hp;
                            monsterFightMsg.DefenserName = "<color=green>" + humActor.Pet.name + "(召唤)</color>";
                            monsterFightMsg.DefenserMp = humActor.Pet.Ability.Mp;

                            humActor.Pet.Ability.Hp -= monsterFightMsg.AttackDemage;
                            if (humActor.Pet.Ability.Hp <= 0)
                                humActor.Pet.Ability.Hp = 0;
                        }
                        else
                        {
                            // Without a living pet the player takes the hit. DefenserLife is the
                            // value before damage; humHp may go negative here and is clamped a few
                            // lines below. humMp is re-read from humData, which holds the values
                            // written back at the end of the previous monster half-turn.
                            monsterFightMsg.DefenserLife = humHp;
                            monsterFightMsg.DefenserName = "<color=green>" + humData.sChrName + "</color>";
                            monsterFightMsg.DefenserMp = humMp;
                            humHp -= monsterFightMsg.AttackDemage;
                            humMp = humData.ablility.Mp;
                        }
                    }

                    // The monster's poison, set by the player's poison skill, ticks once per
                    // monster half-turn. The count starts at 6 and the flag clears only after it
                    // passes below 0, so it deals damage seven times (counts 6 down to 0) before
                    // the flag is cleared.
                    if (monsterActor.hasPoisonDebuff)
                    {
                        monsterHp -= monsterActor.poisonDebuffNum;
                        if (monsterHp < 0) { monsterHp = 0; }
                        monsterActor.PoisonDebuffCD--;
                        if (monsterActor.PoisonDebuffCD < 0)
                            monsterActor.hasPoisonDebuff = false;

                        monsterFightMsg.Message += "<color=red>" + monsterFightMsg.AttackerName + "</color>因<color=yellow>中毒</color>造成了<color=red>" + monsterActor.poisonDebuffNum + "</color>点伤害!";
                    }
                    // Fire damage ticks the same way as poison, seven times from a count of 6. The
                    // message names monsterFightMsg.AttackerName, which both branches above have
                    // set.
                    if (monsterActor.hasFireDebuff)
                    {
                        monsterHp -= monsterActor.fireDebuffNum;
                        if (monsterHp < 0) { monsterHp = 0; }
                        monsterActor.FireDebuffCD--;
                        if (monsterActor.FireDebuffCD < 0)
                            monsterActor.hasFireDebuff = false;

                        monsterFightMsg.Message += "<color=red>" + monsterFightMsg.AttackerName + "</color>因<color=yellow>火墙灼烧</color>造成了<color=red>" + monsterActor.fireDebuffNum + "</color>点伤害!";
                    }

                    // The monster's mana is restored to its record value every half-turn, so any
                    // spend by its attack never carries over.
                    monsterMp = monster.MP;

                    // Potions are only considered when the player still has HP and the package
                    // list is not empty. The HP threshold uses integer maths: MaxHp 100 gives
                    // 100*2/3 = 66, so a humHp of 65 triggers it and 66 does not.
                    if (humHp < 0) { humHp = 0; }
                    else if (GameSettings.humPackageList.Count > 0)
                    {
                        if (humHp < humData.ablility.MaxHp * 2 / 3)
                        {
                            // A bottle is found and consumed only when the HP counter is 0. The
                            // item count drops by one and a UseItem message is sent once, and the
                            // effect is then spread over later turns.
                            if (humActor.AddHpCount == 0)
                            {
                                humActor.EatHpBottleItem = GameData.IfHasHPBottle(GameSettings.humPackageList);
                                if (humActor.EatHpBottleItem != null)
                                {
                                    humActor.EatHpBottleItem.Count -= 1;
                                    Game.SendMessage(Operations.UseItem(humActor.EatHpBottleItem));
                                }
                            }
                            // While the counter is below 4, each qualifying turn adds a quarter of
                            // the bottle's AC to HP and a quarter of its Mac to MP. An item with
                            // AC 40 gives +10 HP on each of four turns. On the next qualifying
                            // turn the counter and item reset with no heal, so a new bottle can be
                            // taken the turn after.
                            if (humActor.AddHpCount < 4)
                            {
                                if (humActor.EatHpBottleItem != null)
                                {
                                    // Convert.ToInt32 rounds to the nearest even integer on .5, so
                                    // an AC of 10 gives 2.5, which becomes 2.
                                    humHp += Convert.ToInt32(humActor.EatHpBottleItem.Items.AC * 0.25);
                                    humMp += Convert.ToInt32(humActor.EatHpBottleItem.Items.Mac * 0.25);
                                    humActor.AddHpCount++;
                                }
                            }
                            else
                            {
                                humActor.AddHpCount = 0;
                                humActor.EatHpBottleItem = null;
                            }
                        }
                        // The mana bottle follows the same four-turn cycle with its own counter
                        // and item. The threshold is MaxMp*2/3 in integer maths, for example
                        // 50*2/3 = 33.
                        if (humMp < humData.ablility.MaxMp * 2 / 3)
                        {
                            if (humActor.AddMpCount == 0)
                            {
                                humActor.EatMpBottleItem = GameData.IfHasMPBottle(GameSettings.humPackageList);
                                if (humActor.EatMpBottleItem != null)
                                {
                                    humActor.EatMpBottleItem.Count -= 1;
                                    Game.SendMessage(Operations.UseItem(humActor.EatMpBottleItem));
                                }
                            }
                            if (humActor.AddMpCount < 4)
                            {
                                if (humActor.EatMpBottleItem != null)
                                {
                                    // Like the HP bottle, the mana bottle adds to both humHp and
                                    // humMp, from its AC and Mac.
                                    humHp += Convert.ToInt32(humActor.EatMpBottleItem.Items.AC * 0.25);
                                    humMp += Convert.ToInt32(humActor.EatMpBottleItem.Items.Mac * 0.25);
                                    humActor.AddMpCount++;
                                }
                            }
                            else
                            {
                                humActor.AddMpCount = 0;
                                humActor.EatMpBottleItem = null;
                            }
                        }
                        // Clamps after both potions, then writes the results into humData. This is
                        // where HP and mana changed during the fight reach the shared player data,
                        // and only on turns where this potion block runs.
                        if (humHp > humData.ablility.MaxHp) { humHp = humData.ablility.MaxHp; }
                        if (humMp > humData.ablility.MaxMp) { humMp = humData.ablility.MaxMp; }
                        humData.ablility.Hp = humHp;
                        humData.ablility.Mp = humMp;
                    }
                    // Incremented before tagging, so monster messages carry the next even round
                    // number. See the trace at the round counter.
                    round++;
                    monsterFightMsg.Round = round;
                    // Appended after any paralysis or poison text already in Message, so one entry
                    // can describe several events of the same half-turn.
                    monsterFightMsg.Message += "<color=red>" + monsterFightMsg.AttackerName + "</color>对" + monsterFightMsg.DefenserName + "使用了" + monsterFightMsg.SkillName + ",造成了<color=red>" + monsterFightMsg.AttackDemage + "</color>点伤害!";
                    fightList.Add(monsterFightMsg);
                }
            } while (humHp > 0 && monsterHp > 0);

            // Win only when the monster is at 0 and the player still has HP. If both reached 0 in
            // the same half-turn, for example from poison and fire ticks, neither this entry nor
            // the loss entry is added.
            if (monsterHp <= 0 && humHp > 0)
            {
                FightMessage humFightMessageWin = new FightMessage();
                humFightMessageWin.AttackDemage = 0;
                humFightMessageWin.AttackerLife = humHp;
                humFightMessageWin.AttackerName = humData.sChrName;
                humFightMessageWin.DefenserLife = 0;
                humFightMessageWin.DefenserName = monster.Name;
                humFightMessageWin.AttackerMp = humMp;
                humFightMessageWin.DefenserMp = monsterMp;
                humFightMessageWin.SkillName = "打败了";
                monsterHp = 0;
                humFightMessageWin.Message = humFightMessageWin.AttackerName + "<color=red>打败了</color>" + humFightMessageWin.DefenserName;
                fightList.Add(humFightMessageWin);
            }
            // Loss only when the player is at 0 and the monster still has HP. This is the mirror
            // case of the win check above.
            if (monsterHp > 0 && humHp <= 0)
            {
                FightMessage humFightMessageFalse = new FightMessage();
                humFightMessageFalse.AttackDemage = 0;
                humFightMessageFalse.AttackerLife = monsterHp;
                humFightMessageFalse.AttackerName = monster.Name;
                humFightMessageFalse.DefenserLife = 0;
                humFightMessageFalse.DefenserName = humData.sChrName;
                humFightMessageFalse.SkillName = "打败了";
                humFightMessageFalse.AttackerMp = monsterMp;
                humFightMessageFalse.DefenserMp = humMp;
                humFightMessageFalse.Message = humFightMessageFalse.AttackerName + "<color=red>打败了</color>" + humFightMessageFalse.DefenserName;
                fightList.Add(humFightMessageFalse);
            }
        }
        // Sent after every fight that got past the early checks, whatever its outcome, including
        // one stopped by the 50-step cap.
        Game.SendMessage(Operations.UpdateHumMagicTrainPoint(GameSettings.humSkillList));
        return fightList;
        #endregion
    }

    /// <summary>
    /// Ticks cooldowns and debuffs first and then tries potions, so a poison tick that lowers HP
    /// can push it under the potion threshold in the same call.
    /// </summary>
    private static void CheckBuffState(PlayerObject actor, ref int humHp, ref int humMp, HumData humData)
    {
        CheckHumBuffState(actor, ref humHp, ref humMp, humData);
        UseBloodAndMagicButtom(actor, ref humHp, ref humMp, humData);
    }

    /// <summary>
    /// Advances the player's per-turn timers and applies their damage over time to the ref humHp.
    /// humMp and humData are accepted but not used.
    /// </summary>
    private static void CheckHumBuffState(PlayerObject actor, ref int humHp, ref int humMp, HumData humData)
    {
        #region -技能CD计时--
        // While the shield is on cooldown the count drops by one. Once it passes below 0 it is set
        // to 1 and usedMagicShield is cleared.
        if (actor.MagicShieldIsOnCD)
        {
            actor.MagicShieldCD--;
            if (actor.MagicShieldCD < 0)
            {
                actor.MagicShieldCD = 1;
                actor.usedMagicShield = false;
            }
        }
        // HellCD and PoisonCD only count down here, with no floor or reset in this method.
        if (actor.HellIsOnCD)
            actor.HellCD--;
        if (actor.PoisonIsOnCD)
            actor.PoisonCD--;
        // Unlike the other counters, MaBiCD is set back to 6 whenever it drops below 0.
        if (actor.MaBiIsOnCD)
        {
            actor.MaBiCD--;
            if (actor.MaBiCD < 0) { actor.MaBiCD = 6; }
        }
        #region --中毒debuff--
        // The player's poison from the monster deals poisonDebuffNum per call. Starting from a
        // count of 6 it hits seven times, the last at count 0, before the flag is cleared.
        if (actor.hasPoisonDebuff)
        {
            humHp -= actor.poisonDebuffNum;
            if (humHp < 0)
                humHp = 0;
            actor.PoisonDebuffCD--;
            if (actor.PoisonDebuffCD < 0)
                actor.hasPoisonDebuff = false;
        }
        #endregion
        #region --火墙debuff--
        // Fire damage over time on the player, with the same seven-hit pattern as poison.
        if (actor.hasFireDebuff)
        {
            humHp -= actor.fireDebuffNum;
            if (humHp < 0)
                humHp = 0;
            actor.FireDebuffCD--;
            if (actor.FireDebuffCD < 0)
                actor.hasFireDebuff = false;
        }
        #endregion
        // Any paralysis still pending on the player is cleared at the end of the player's own
        // half-turn.
        if (actor.hasMabiDebuff)
            actor.hasMabiDebuff = false;
        if (humHp < 0) { humHp = 0; }
        #endregion
    }

    /// <summary>
    /// The same potion logic as the inline block in HumFightWithMonster, with the same two-thirds
    /// thresholds, four-turn cycles and clamps. It does not write the results back to humData; the
    /// caller gets them only through the ref parameters.
    /// </summary>
    private static void UseBloodAndMagicButtom(PlayerObject actor, ref int humHp, ref int humMp, HumData humData)
    {
        if (humHp < 0) { humHp = 0; }
        else if (GameSettings.humPackageList.Count > 0)
        {
            // For example, MaxHp 90 gives a threshold of 60, and the bottle is drunk when humHp is
            // 59 or lower.
            if (humHp < humData.ablility.MaxHp * 2 / 3)
            {
                if (actor.AddHpCount == 0)
                {
                    actor.EatHpBottleItem = GameData.IfHasHPBottle(GameSettings.humPackageList);
                    if (actor.EatHpBottleItem != null)
                    {
                        actor.EatHpBottleItem.Count -= 1;
                        Game.SendMessage(Operations.UseItem(actor.EatHpBottleItem));
                    }
                }
                // Four heals per bottle, then one reset turn with no heal. The counters live on
                // the actor, so the cycle carries across calls for the same PlayerObject.
                if (actor.AddHpCount < 4)
                {
                    if (actor.EatHpBottleItem != null)
                    {
                        humHp += Convert.ToInt32(actor.EatHpBottleItem.Items.AC * 0.25);
                        humMp += Convert.ToInt32(actor.EatHpBottleItem.Items.Mac * 0.25);
                        actor.AddHpCount++;
                    }
                }
                else
                {
                    actor.AddHpCount = 0;
                    actor.EatHpBottleItem = null;
                }
            }
            // The mana bottle has its own counter and item, separate from the HP bottle's.
            if (humMp < humData.ablility.MaxMp * 2 / 3)
            {
                if (actor.AddMpCount == 0)
                {
                    actor.EatMpBottleItem = GameData.IfHasMPBottle(GameSettings.humPackageList);
                    if (actor.EatMpBottleItem != null)
                    {
                        actor.EatMpBottleItem.Count -= 1;
                        Game.SendMessage(Operations.UseItem(actor.EatMpBottleItem));
                    }
                }
                if (actor.AddMpCount < 4)
                {
                    if (actor.EatMpBottleItem != null)
                    {
                        humHp += Convert.ToInt32(actor.EatMpBottleItem.Items.AC * 0.25);
                        humMp += Convert.ToInt32(actor.EatMpBottleItem.Items.Mac * 0.25);
                        actor.AddMpCount++;
                    }
                }
                else
                {
                    actor.AddMpCount = 0;
                    actor.EatMpBottleItem = null;
                }
            }
            // Clamps only inside the potion branch. When humHp is negative, only the reset to 0
            // above runs.
            if (humHp > humData.ablility.MaxHp) { humHp = humData.ablility.MaxHp; }
            if (humMp > humData.ablility.MaxMp) { humMp = humData.ablility.MaxMp; }
        }
    }

    /// <summary>
    /// Works out one player action against targetActor and returns its messages: one summary entry,
    /// plus one for the pet if it attacks. Health and mana for both sides move through the ref
    /// ints. updateMagicLevel set to true persists skill training and sends hits to the target
    /// itself; false lets a target PlayerObject's living pet absorb the player's hits.
    /// </summary>
    public static List<FightMessage> HumUseMagic(PlayerObject humActor, ActorObject targetActor, ref int humHp, ref int humMp, ref int targetHp, ref int targetMp, bool updateMagicLevel)
    {
        List<FightMessage> fightMessageList = new List<FightMessage>();

        // These flags record which skills the player knows for this call only. They are set in the
        // Taos branch and read again at the end to name the pet's attack.
        bool isCall = false;
        bool isCallMoonSprite = false;
        bool isHell = false;
        bool isSummonSkeleton = false;
        bool isMacBuff = false;
        bool isScBuff = false;
        bool isPoison = false;
        bool isAcBuff = false;

        // The shared player data, used below to set buff amounts and expiry times and to send
        // skill-use records.
        HumData humData = GameSettings.humData;
        #region -魔戒状态-
        FightMessage humFightMessage = new FightMessage();
        // The ring flags are set from the equipped items on every call. Nothing here clears them,
        // so a flag stays true on this actor once set.
        if (GameData.IfHaveMabi(GameSettings.humDressList))
            humActor.IsHasMabi = true;
        if (GameData.IfHaveHushen(GameSettings.humDressList))
        {
            humActor.IsHasHushen = true;
            humActor.hasHushenBuff = true;
        }
        if (GameData.IfHaveFuhuo(GameSettings.humDressList))
            humActor.IsHasFuhuo = true;
        #endregion
        // A paralysed player skips the whole skill and attack section. The pet can still attack at
        // the end, and the summary entry is still built with 0 damage.
        if (humActor.hasMabiDebuff)
        {
            humFightMessage.Message += "<color=green>" + humActor.name + "</color>受到<color=yellow>麻痹效果</color>被冻结攻击一回合,";
            humActor.hasMabiDebuff = false;
        }
        else
        {
            #region -机器人自动战斗技能-
            // With no learned magic the player makes a plain physical attack.
            if (humActor.MagicList == null || humActor.MagicList.Count == 0)
            {
                humFightMessage.AttackDemage = humActor.Attack(targetActor, AttackTypeEnums.Normal);
                humFightMessage.SkillName = "<color=yellow>物理攻击</color>";

                // targetPlayer is null unless the target is a PlayerObject. The pet condition
                // tests !updateMagicLevel first, so the null is not dereferenced in the monster
                // fight, where updateMagicLevel is true.
                PlayerObject targetPlayer = targetActor as PlayerObject;
                if (!updateMagicLevel && targetActor.hasCallOn && targetPlayer.Pet.Ability.Hp > 0)
                {
                    targetPlayer.Pet.Ability.Hp -= humFightMessage.AttackDemage;
                    if (targetPlayer.Pet.Ability.Hp <= 0)
                        targetPlayer.Pet.Ability.Hp = 0;
                    humFightMessage.Message = "<color=green>" + humActor.name + "</color>对<color=red>" + targetPlayer.Pet.name + "</color>使用了" + humFightMessage.SkillName + ",造成了<color=red>" + humFightMessage.AttackDemage + "</color>点伤害！";
                    // Next(-1, 3) == 0 is the ring's random trigger, and it also needs MaBiIsOnCD
                    // to be false. On firing, MaBiCD is set to 6 and the target is marked
                    // paralysed, so it loses its next action.
                    if (humActor.IsHasMabi && !humActor.MaBiIsOnCD && GameData.r.Next(-1, 3) == 0)
                    {
                        humActor.MaBiCD = 6;
                        targetActor.hasMabiDebuff = true;
                        humFightMessage.Message += "<color=green>" + humActor.name + "</color>的【麻痹戒指】效果发动,对<color=red>" + targetPlayer.Pet.name + "</color>使用了麻痹效果！";
                    }
                }
                else
                {
                    // Only the ref targetHp drops. The target actor's Ability.Hp is left unchanged
                    // by this line.
                    targetHp -= humFightMessage.AttackDemage;
                    humFightMessage.Message = "<color=green>" + humActor.name + "</color>对<color=red>" + targetActor.name + "</color>使用了" + humFightMessage.SkillName + ",造成了<color=red>" + humFightMessage.AttackDemage + "</color>点伤害！";
                    if (humActor.IsHasMabi && !humActor.MaBiIsOnCD && GameData.r.Next(-1, 3) == 0)
                    {
                        humActor.MaBiCD = 6;
                        targetActor.hasMabiDebuff = true;
                        humFightMessage.Message += "<color=green>" + humActor.name + "</color>的【麻痹戒指】效果发动,对<color=red>" + targetActor.name + "</color>使用了麻痹效果！";
                    }
                }
            }
            else
            {
                #region -Buffer技能-
                #region -战士-
                // This branch handles the magic shield, skill ID 31 or 66, and only applies to the
                // Wizard job value.
                if (humActor.HumData.btJob == (byte)JobTypeEnums.Wizard)
                {
                    bool isSkill = false;
                    HumMagic humMagic = null;
                    if (humActor.MagicList != null)
                    {
                        foreach (HumMagic magic in humActor.MagicList)
                        {
                            // The first matching skill in MagicList is used, and the search stops
                            // there.
                            if (magic.MagicID == 31 || magic.MagicID == 66)
                            {
                                isSkill = true;
                                humMagic = magic;
                                break;
                            }
                        }
                    }

                    #region -魔法盾-
                    if (humMagic != null)
                    {
                        // The shield is cast only when the player meets NeedL1 and the shield is
                        // not already on. Once hasMagicShieldOn is true, this check stops later
                        // casts for as long as the flag stays set.
                        if (isSkill && humMagic.MagicInfo.NeedL1 <= humActor.HumData.ablility.Level && !humActor.hasMagicShieldOn)
                        {
                            humActor.usingMagic = humMagic;
                            // The cost is the skill's DefSpell plus whatever
                            // AttackDir_GetMagicSpell adds for this skill. It is checked against
                            // the actor's Ability.Mp, not against the ref humMp.
                            long needSpell = humMagic.MagicInfo.DefSpell + humActor.AttackDir_GetMagicSpell(humMagic);

                            if (humActor.Ability.Mp >= needSpell)
                            {
                                // DamageSpell is called with the cost. Any change it makes to
                                // Ability.Mp reaches the caller because humMp is re-read from
                                // Ability.Mp near the end of this method.
                                humActor.DamageSpell(needSpell);
                                humActor.hasMagicShieldOn = true;
                                #region -本地持久化技能等级-
                                if (updateMagicLevel)
                                    GameData.UpdateHumMagicTrainPoint(humMagic);
                                #endregion
                                humFightMessage.SkillName = "<color=yellow>" + humMagic.MagicInfo.MagicName + "</color>";
                                humFightMessage.Message = "<color=green>" + humActor.name + "</color>使用了<color=yellow>" + humFightMessage.SkillName + "技能</color>！";
                                humActor.usedMagicShield = true;
                                // Starts the shield cooldown count. CheckHumBuffState keeps
                                // decrementing it while MagicShieldIsOnCD holds.
                                humActor.MagicShieldCD--;
                            }
                            else
                            {
                                // With too little mana the shield flags and the message text are
                                // reset. The player still goes on to the attack section below.
                                humActor.hasMagicShieldOn = false;
                                humActor.usedMagicShield = false;
                                humFightMessage.SkillName = string.Empty;
                                humFightMessage.Message = string.Empty;
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                #region -法師-
                // This branch handles summons, healing, poison and the three buffs, and only
                // applies to the Taos job value.
                if (humActor.HumData.btJob == (byte)JobTypeEnums.Taos)
                {
                    #region -技能判断-
                    HumMagic summonMagic = null;
                    HumMagic healMagic = null;
                    HumMagic acBuffMagic = null;
                    HumMagic poisonMagic = null;
                    HumMagic macBuffMagic = null;
                    HumMagic scBuffMagic = null;

                    if (humActor.MagicList != null && humActor.MagicList.Count > 0)
                    {
                        // The list is scanned in full, so when several summon skills are known,
                        // the last one in MagicList supplies summonMagic's level check and cost.
                        foreach (HumMagic magicTemp in humActor.MagicList)
                        {
                            // Skill IDs map to roles here: 17, 30 and 72 are summons; 2 and 29
                            // heal; 6 and 38 poison; 15, 14 and 4 are the AC, MAC and SC buffs.
                            if (magicTemp.MagicID == 17)
                            {
                                isSummonSkeleton = true;
                                humActor.IsHasSummon = true;
                                summonMagic = magicTemp;
                            }
                            if (magicTemp.MagicID == 30)
                            {
                                isCall = true;
                                humActor.IsHasCallBeast = true;
                                summonMagic = magicTemp;
                            }
                            if (magicTemp.MagicID == 72)
                            {
                                isCallMoonSprite = true;
                                humActor.IsHasCallMoonSprite = true;
                                summonMagic = magicTemp;
                            }
                            if (magicTemp.MagicID == 2 || magicTemp.MagicID == 29)
                            {
                                isHell = true;
                                healMagic = magicTemp;
                            }
                            if (magicTemp.MagicID == 6 || magicTemp.MagicID == 38)
                            {
                                isPoison = true;
                                poisonMagic = magicTemp;
                            }
                            if (magicTemp.MagicID == 15)
                            {
                                isAcBuff = true;
                                acBuffMagic = magicTemp;
                            }
                            if (magicTemp.MagicID == 14)
                            {
                                isMacBuff = true;
                                macBuffMagic = magicTemp;
                            }
                            if (magicTemp.MagicID == 4)
                            {
                                isScBuff = true;
                                scBuffMagic = magicTemp;
                            }
                        }
                        // Knowing skill 30 cancels the skeleton summon, but not the ID 72 summon.
                        // With both 30 and 72 known, both blocks below run, and the ID 72 block,
                        // which runs last, sets the pet's data.
                        if (isCall)
                        {
                            isSummonSkeleton = false;
                            humActor.IsHasSummon = false;
                        }
                        #region -使用技能概率逻辑-
                        //召唤
                        #region --召唤月灵,神兽,系统只会使用一种怪兽--
                        if (isCall || isSummonSkeleton || isCallMoonSprite)
                        {
                            // A pet is summoned only while none is active. hasCallOn stays true
                            // after a successful summon, so later turns skip this block.
                            if (summonMagic.MagicInfo.NeedL1 <= humActor.HumData.ablility.Level && !humActor.hasCallOn)
                            {
                                humActor.usingMagic = summonMagic;
                                humFightMessage.SkillName = summonMagic.MagicInfo.MagicName;
                                humFightMessage.Message = "<color=green>" + humActor.name + "</color>召唤了<color=yellow>" + humFightMessage.SkillName + "</color>！";
                                // The summon cost is built the same way as the shield cost:
                                // DefSpell plus AttackDir_GetMagicSpell.
                                long needSpell = summonMagic.MagicInfo.DefSpell + humActor.AttackDir_GetMagicSpell(summonMagic);

                                if (humActor.Ability.Mp >= needSpell)
                                {
                                    humActor.DamageSpell(needSpell);
                                    humActor.hasCallOn = true;
                                    // Records the summon time on the actor; this method does not
                                    // read it.
                                    humActor.LastCallStart = DateTime.Now;
                                    #region -本地持久化技能等级-
                                    if (updateMagicLevel)
                                        GameData.UpdateHumMagicTrainPoint(summonMagic);
                                    #endregion
                                    //召唤怪物
                                    Monster mon = new Monster();
                                    // Pet stats add MaxSc-based bonuses to the base monster. For
                                    // MaxSc 30 the skeleton gets +60 HP and +3 AC/DC/DCMAX/MAC,
                                    // while the other two summons get +6 each. Convert.ToInt32
                                    // rounds 2.5 to 2, so MaxSc 25 gives +2, or +4 for the doubled
                                    // summons.
                                    int hp = 0;
                                    int ac = 0; int dc = 0; int dcMax = 0; int mac = 0;
                                    #region --与道术挂钩的附加属性--
                                    if (isSummonSkeleton)
                                    {
                                        mon = GameData.GetMonster("骷髅精灵");
                                        hp = mon.HP + humActor.Ability.MaxSc * 2;
                                        ac = mon.AC + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 1;
                                        dc = mon.DC + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 1;
                                        dcMax = mon.DCMAX + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 1;
                                        mac = mon.MAC + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 1;
                                    }
                                    if (isCall)
                                    {
                                        mon = GameData.GetMonster("神兽");
                                        hp = mon.HP + humActor.Ability.MaxSc * 2;
                                        ac = mon.AC + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 2;
                                        dc = mon.DC + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 2;
                                        dcMax = mon.DCMAX + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 2;
                                        mac = mon.MAC + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 2;
                                    }
                                    if (isCallMoonSprite)
                                    {
                                        mon = GameData.GetMonster("月灵");
                                        hp = mon.HP + humActor.Ability.MaxSc * 2;
                                        ac = mon.AC + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 2;
                                        dc = mon.DC + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 2;
                                        dcMax = mon.DCMAX + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 2;
                                        mac = mon.MAC + Convert.ToInt32(humActor.Ability.MaxSc * 0.1) * 2;
                                    }
                                    #endregion
                                    // The pet is built as a HumMonster, so it is told apart from
                                    // the enemy monster. Its MaxHp is set from the boosted Hp, and
                                    // then it replaces any previous Pet.
                                    MonsterObject monObj = new MonsterObject();
                                    monObj.ActorType = ActorTypeEnums.HumMonster;
                                    monObj.MonsterData = mon;
                                    monObj.Ability.Hp = hp;
                                    monObj.Ability.Mp = mon.MP;
                                    monObj.Ability.AC = ac;
                                    monObj.Ability.MaxAc = ac;
                                    monObj.Ability.DC = dc;
                                    monObj.Ability.MaxDc = dcMax;
                                    monObj.Ability.MC = mon.MC;
                                    monObj.Ability.MaxMc = mon.MC;
                                    monObj.Ability.MAC = mac;
                                    monObj.Ability.MaxMac = mac;
                                    monObj.name = mon.Name;
                                    monObj.Ability.MaxHp = monObj.Ability.Hp;
                                    humActor.Pet = monObj;
                                }
                                else
                                {
                                    // With too little mana no pet is created, and hasCallOn stays
                                    // false, so the summon is tried again on the next turn.
                                    humActor.hasCallOn = false;
                                }
                            }
                        }
                        #endregion
                        //治愈术
                        if (isHell && healMagic.MagicInfo.NeedL1 <= humActor.HumData.ablility.Level && !humActor.HellIsOnCD)
                        {
                            humFightMessage.SkillName = healMagic.MagicInfo.MagicName;
                            long needSpell = healMagic.MagicInfo.Spell;
                            if (humActor.Ability.Mp >= needSpell)
                            {
                                // The heal amount comes from the actor's GetMagicPower, fed by
                                // GetMagicMPow for this skill.
                                int power = humActor.GetMagicPower(humActor.GetMagicMPow(healMagic), healMagic);
                                #region --召唤怪物--
                                // A wounded pet that is still alive is healed before the player.
                                // Only one of the two is healed, and only a heal that lands spends
                                // mana and starts the six-count cooldown.
                                if (humActor.Pet != null && humActor.Pet.Ability.Hp < humActor.Pet.Ability.MaxHp && humActor.Pet.Ability.Hp > 0)
                                {
                                    humActor.HellCD = 6;
                                    humActor.DamageSpell(needSpell);
                                    #region -本地持久化技能等级-
                                    if (updateMagicLevel)
                                        GameData.UpdateHumMagicTrainPoint(healMagic);
                                    #endregion
                                    humActor.Pet.Ability.Hp += power;
                                    if (humActor.Pet.Ability.Hp > humActor.Pet.Ability.MaxHp) { humActor.Pet.Ability.Hp = humActor.Pet.Ability.MaxHp; }
                                    humFightMessage.Message += "<color=green>" + humActor.name + "</color>对<color=green>" + humActor.Pet.name + "</color>使用了<color=yellow>" + humFightMessage.SkillName + "</color>,增加血量<color=green>" + power + "</color>点。";
                                }
                                #endregion
                                #region --治疗--
                                else if (humHp < humActor.Ability.MaxHp)
                                {
                                    humActor.HellCD = 6;
                                    humActor.DamageSpell(needSpell);
                                    #region -本地持久化技能等级-
                                    if (updateMagicLevel)
                                        GameData.UpdateHumMagicTrainPoint(healMagic);
                                    #endregion
                                    humHp += power;
                                    if (humHp > humActor.Ability.MaxHp) { humHp = humActor.Ability.MaxHp; }
                                    humFightMessage.Message += "<color=green>" + humActor.name + "</color>对自己使用了<color=yellow>" + humFightMessage.SkillName + "</color>,增加血量<color=green>" + power + "</color>点。";
                                }
                                #endregion
                            }
                        }
                        //施毒术
                        if (isPoison && poisonMagic.MagicInfo.NeedL1 <= humActor.HumData.ablility.Level && !humActor.PoisonIsOnCD && targetActor != null && targetActor.Ability.Hp > 0)
                        {
                            humFightMessage.SkillName = poisonMagic.MagicInfo.MagicName;
                            long needSpell = poisonMagic.MagicInfo.Spell;
                            if (humActor.Ability.Mp >= needSpell)
                            {
                                humFightMessage.Message += "<color=green>" + humActor.name + "</color>对<color=red>" + targetActor.name + "</color>使用了<color=yellow>" + humFightMessage.SkillName + "</color>,";
                                humActor.PoisonCD = 6;
                                humActor.DamageSpell(needSpell);
                                #region -本地持久化技能等级-
                                if (updateMagicLevel)
                                    GameData.UpdateHumMagicTrainPoint(poisonMagic);
                                #endregion
                                int poisonNum = 5 + poisonMagic.Level + humActor.Ability.MaxSc / 10;
                                targetActor.hasPoisonDebuff = true;
                                targetActor.PoisonDebuffCD = 6;
                                targetActor.poisonDebuffNum = poisonNum;
                                humFightMessage.Message += "每回合耗血量<color=red>" + poisonNum + "</color>点。";
                            }
                        }
                        //机强术
                        if (isScBuff && scBuffMagic.MagicInfo.NeedL1 <= humActor.HumData.ablility.Level && !humActor.hasScBuffer && humData.SCTime < DateTime.Now)
                        {
                            humFightMessage.SkillName = scBuffMagic.MagicInfo.MagicName;
                            humFightMessage.Message += "<color=green>" + humActor.name + "</color>使用了<color=yellow>" + humFightMessage.SkillName + "</color>,";
                            long needSpell = scBuffMagic.MagicInfo.Spell;
                            if (humActor.Ability.Mp >= needSpell)
                            {
                                humActor.hasScBuffer = true;
                                humActor.DamageSpell(needSpell);
                                #region -本地持久化技能等级-
                                if (updateMagicLevel)
                                    GameData.UpdateHumMagicTrainPoint(scBuffMagic);
                                #endregion
                                // The bonus is 1 + skill level, so level 3 gives +4 SC. It is
                                // stored on both the actor and humData.
                                int plus = 1 + scBuffMagic.Level;
                                humActor.scBufferNum = plus;
                                humFightMessage.Message += "增加道术<color=green>" + plus + "</color>点。";
                                humData.AddSc = plus;
                                // The expiry becomes ten minutes past the later of its current
                                // value and now.
                                if (humData.SCTime > DateTime.Now)
                                    humData.SCTime = humData.SCTime.AddMinutes(10);
                                else
                                    humData.SCTime = DateTime.Now.AddMinutes(10);

                                // Sends the player index and skill ID to GameData.UseSCSkill so
                                // the buff is recorded outside this fight.
                                HumMagicIndex hmi = new HumMagicIndex();
                                hmi.HumIdx = humData.nIdx;
                                hmi.MagicID = scBuffMagic.MagicID;
                                GameData.UseSCSkill(hmi);
                            }
                        }
                        // The MAC buff follows the same pattern as the SC buff, with its own flag
                        // and MACTime.
                        if (isMacBuff && macBuffMagic.MagicInfo.NeedL1 <= humActor.HumData.ablility.Level && !humActor.hasMacBuffer && humData.MACTime < DateTime.Now)
                        {
                            humFightMessage.SkillName = macBuffMagic.MagicInfo.MagicName;
                            humFightMessage.Message += "<color=green>" + humActor.name + "</color>使用了<color=yellow>" + humFightMessage.SkillName + "</color>,";
                            long needSpell = macBuffMagic.MagicInfo.Spell;
                            if (humActor.Ability.Mp >= needSpell)
                            {
                                humActor.hasMacBuffer = true;
                                humActor.DamageSpell(needSpell);
                                #region -本地持久化技能等级-
                                if (updateMagicLevel)
                                    GameData.UpdateHumMagicTrainPoint(macBuffMagic);
                                #endregion
                                // The bonus is 8 + skill level, so level 2 gives +10. An existing
                                // pet also gets the bonus added straight to its MaxMac.
                                int plus = 8 + macBuffMagic.Level;
                                humActor.macBufferNum = plus;
                                if (humActor.Pet != null)
                                {
                                    humActor.Pet.macBufferNum = plus;
                                    humActor.Pet.Ability.MaxMac += plus;
                                }
                                humFightMessage.Message += "增加魔防<color=green>" + plus + "</color>点。";
                                humData.AddMAC = plus;
                                if (humData.MACTime > DateTime.Now)
                                    humData.MACTime = humData.MACTime.AddMinutes(10);
                                else
                                    humData.MACTime = DateTime.Now.AddMinutes(10);

                                HumMagicIndex hmi = new HumMagicIndex();
                                hmi.HumIdx = humData.nIdx;
                                hmi.MagicID = macBuffMagic.MagicID;
                                GameData.UseMacSkill(hmi);
                            }
                        }
                        // The AC buff follows the same pattern as the MAC buff, using ACTime and
                        // MaxAc.
                        if (isAcBuff && acBuffMagic.MagicInfo.NeedL1 <= humActor.HumData.ablility.Level && !humActor.hasAcBuffer && humData.ACTime < DateTime.Now)
                        {
                            humFightMessage.SkillName = acBuffMagic.MagicInfo.MagicName;
                            humFightMessage.Message += "<color=green>" + humActor.name + "</color>使用了<color=yellow>" + humFightMessage.SkillName + "</color>,";
                            long needSpell = acBuffMagic.MagicInfo.Spell;
                            if (humActor.Ability.Mp >= needSpell)
                            {
                                humActor.hasAcBuffer = true;
                                humActor.DamageSpell(needSpell);
                                #region -本地持久化技能等级-
                                if (updateMagicLevel)
                                    GameData.UpdateHumMagicTrainPoint(acBuffMagic);
                                #endregion
                                int plus = 8 + acBuffMagic.Level;
                                humActor.acBufferNum = plus;
                                if (humActor.Pet != null)
                                {
                                    humActor.Pet.acBufferNum = plus;
                                    humActor.Pet.Ability.MaxAc += plus;
                                }
                                humFightMessage.Message += "增加物防<color=green>" + plus + "</color>点。";
                                humData.AddAC = plus;
                                if (humData.ACTime > DateTime.Now)
                                    humData.ACTime = humData.ACTime.AddMinutes(10);
                                else
                                    humData.ACTime = DateTime.Now.AddMinutes(10);

                                HumMagicIndex hmi = new HumMagicIndex();
                                hmi.HumIdx = humData.nIdx;
                                hmi.MagicID = acBuffMagic.MagicID;
                                GameData.UseACSkill(hmi);
                            }
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion
                #endregion

                #region -攻击技能-
                // The attack comes in the same turn as any buff, heal or summon above. MagicList
                // is known to be non-null here because the null case took the physical-attack
                // branch.
                if (humActor.MagicList.Count > 0)
                {
                    // Warriors pick uniformly from every learned skill. The index is drawn again
                    // below for the other jobs.
                    int index = GameData.r.Next(0, humActor.MagicList.Count);
                    HumMagic attackMagic = null;
                    if (humActor.HumData.btJob == (byte)JobTypeEnums.Warrior)
                    {
                        attackMagic = humActor.MagicList[index];
                    }
                    else
                    {
                        List<HumMagic> attackMagics = new List<HumMagic>();
                        foreach (HumMagic magic in humActor.MagicList)
                        {
                            // The listed IDs are the support skills handled above. Whatever
                            // remains counts as an attack spell; if nothing remains, the player
                            // attacks physically.
                            if (magic.MagicID != 4 && magic.MagicID != 2 && magic.MagicID != 6 && magic.MagicID != 38 && magic.MagicID != 14 && magic.MagicID != 15 && magic.MagicID != 17 && magic.MagicID != 30 && magic.MagicID != 31 && magic.MagicID != 66 && magic.MagicID != 72 && magic.MagicID != 29)
                            {
                                attackMagics.Add(magic);
                            }
                        }
                        if (attackMagics.Count > 0)
                        {
                            index = GameData.r.Next(0, attackMagics.Count);
                            attackMagic = attackMagics[index];
                        }
                    }
                    #region -技能判断-
                    // Null for a monster target, and read only behind the !updateMagicLevel guard.
                    PlayerObject targetPlayer = targetActor as PlayerObject;
                    if (attackMagic != null)
                    {
                        humActor.usingMagic = attackMagic;
                        humFightMessage.SkillName = "<color=yellow>" + attackMagic.MagicInfo.MagicName + "</color>";
                        // A spell is used only when the level requirement and mana are met. Its
                        // cost is checked but not spent here, and only a spell that passes these
                        // checks earns training.
                        if (attackMagic.MagicInfo.NeedL1 <= humActor.HumData.ablility.Level && humActor.Ability.Mp >= attackMagic.MagicInfo.Spell)
                        {
                            #region -本地持久化技能等级-
                            if (updateMagicLevel)
                                GameData.UpdateHumMagicTrainPoint(attackMagic);
                            #endregion
                            if (!updateMagicLevel && targetActor.hasCallOn && targetPlayer.Pet.Ability.Hp > 0)
                            {
                                // The attack type is the MagicID cast to AttackTypeEnums, so the
                                // enum values must match the skill IDs.
                                humFightMessage.AttackDemage = humActor.Attack(targetPlayer.Pet, (AttackTypeEnums)attackMagic.MagicID);
                                // Skill 22 also leaves fire damage over time of 5 + level +
                                // MaxMc/10; level 3 with MaxMc 55 gives 13 per tick for the
                                // monster's seven ticks.
                                if (attackMagic.MagicID == 22)//火墙
                                {
                                    int fireNum = 5 + attackMagic.Level + humActor.Ability.MaxMc / 10;
                                    targetPlayer.Pet.hasFireDebuff = true;
                                    targetPlayer.Pet.FireDebuffCD = 6;
                                    targetPlayer.Pet.fireDebuffNum = fireNum;
                                }
                            }
                            else
                            {
                                humFightMessage.AttackDemage = humActor.Attack(targetActor, (AttackTypeEnums)attackMagic.MagicID);
                                if (attackMagic.MagicID == 22)//火墙
                                {
                                    int fireNum = 5 + attackMagic.Level + humActor.Ability.MaxMc / 10;
                                    targetActor.hasFireDebuff = true;
                                    targetActor.FireDebuffCD = 6;
                                    targetActor.fireDebuffNum = fireNum;
                                }
                            }
                        }
                        else
                        {
                            // On fallback to Normal against a pet, SkillName keeps the spell's
                            // name. Against the target itself it is reset to the physical-attack
                            // text.
                            if (!updateMagicLevel && targetActor.hasCallOn && targetPlayer.Pet.Ability.Hp > 0)
                                humFightMessage.AttackDemage = humActor.Attack(targetPlayer.Pet, AttackTypeEnums.Normal);
                            else
                            {
                                humFightMessage.AttackDemage = humActor.Attack(targetActor, AttackTypeEnums.Normal);
                                humFightMessage.SkillName = "<color=yellow>物理攻击</color>";
                            }
                        }
                    }
                    else
                    {
                        if (!updateMagicLevel && targetActor.hasCallOn && targetPlayer.Pet.Ability.Hp > 0)
                            humFightMessage.AttackDemage = humActor.Attack(targetPlayer.Pet, AttackTypeEnums.Normal);
                        else
                        {
                            humFightMessage.AttackDemage = humActor.Attack(targetActor, AttackTypeEnums.Normal);
                            humFightMessage.SkillName = "<color=yellow>物理攻击</color>";
                        }
                    }

                    // Damage is applied once here, whichever attack path produced it. The pet
                    // redirect uses the same guard as the Attack calls above.
                    if (!updateMagicLevel && targetActor.hasCallOn && targetPlayer.Pet.Ability.Hp > 0)
                    {
                        targetPlayer.Pet.Ability.Hp -= humFightMessage.AttackDemage;
                        if (targetPlayer.Pet.Ability.Hp <= 0)
                            targetPlayer.Pet.Ability.Hp = 0;
                        humFightMessage.Message += "<color=green>" + humActor.name + "</color>对<color=red>" + targetPlayer.Pet.name + "</color>使用了" + humFightMessage.SkillName + ",造成了<color=red>" + humFightMessage.AttackDemage + "</color>点伤害！";
                        if (humActor.IsHasMabi && !humActor.MaBiIsOnCD && GameData.r.Next(-1, 3) == 0)
                        {
                            humActor.MaBiCD = 6;
                            targetActor.hasMabiDebuff = true;
                            humFightMessage.Message += "<color=green>" + humActor.name + "</color>的【麻痹戒指】效果发动,对<color=red>" + targetPlayer.Pet.name + "</color>使用了麻痹效果！";
                        }
                    }
                    else
                    {
                        // As in the no-magic branch, only the ref targetHp drops. The ring check
                        // then works the same way as before.
                        targetHp -= humFightMessage.AttackDemage;
                        humFightMessage.Message += "<color=green>" + humActor.name + "</color>对<color=red>" + targetActor.name + "</color>使用了" + humFightMessage.SkillName + ",造成了<color=red>" + humFightMessage.AttackDemage + "</color>点伤害！";
                        if (humActor.IsHasMabi && !humActor.MaBiIsOnCD && GameData.r.Next(-1, 3) == 0)
                        {
                            humActor.MaBiCD = 6;
                            targetActor.hasMabiDebuff = true;
                            humFightMessage.Message += "<color=green>" + humActor.name + "</color>的【麻痹戒指】效果发动,对<color=red>" + targetActor.name + "</color>使用了麻痹效果！";
                        }
                    }
                    #endregion
                }
                #endregion
            }
            #endregion
        }

        // Clamps before the summary is filled and before the pet's attack.
        if (targetHp < 0) { targetHp = 0; }

        // AttackerMp shows humMp as it was passed in or changed by healing. It does not include
        // mana spent through DamageSpell, which is only picked up two lines down.
        humFightMessage.AttackerLife = humHp;
        humFightMessage.AttackerMp = humMp;
        humFightMessage.AttackerName = humActor.name;
        humFightMessage.DefenserLife = targetHp;
        humFightMessage.DefenserMp = targetMp;
        humFightMessage.DefenserName = targetActor.name;

        // Resyncs both mana values from the actors, so the caller sees any spell spending from
        // this turn.
        humMp = humActor.Ability.Mp;
        targetMp = targetActor.Ability.Mp;
        fightMessageList.Add(humFightMessage);

        #region -召唤物攻击逻辑-
        // The pet attacks only when the target is still alive and the pet has HP. It always hits
        // targetActor itself, never an enemy pet.
        if (targetHp > 0 && humActor.hasCallOn && humActor.Pet.Ability.Hp > 0)
        {
            FightMessage petFightMessage = new FightMessage();
            MonsterObject pet = humActor.Pet;
            // The pet's skill label comes from this call's flags. If none is set, for example when
            // the player was paralysed, SkillName is left unassigned.
            if (isSummonSkeleton)
                petFightMessage.SkillName = "<color=yellow>物理攻击</color>";
            if (isCall)
                petFightMessage.SkillName = "<color=yellow>神兽怒火</color>";
            if (isCallMoonSprite)
                petFightMessage.SkillName = "<color=yellow>月灵之击</color>";
            // The pet's hit goes only to the ref targetHp, which is then clamped at 0.
            petFightMessage.AttackDemage = pet.Attack(targetActor, AttackTypeEnums.Normal);
            targetHp -= petFightMessage.AttackDemage;
            if (targetHp < 0)
                targetHp = 0;
            petFightMessage.AttackerLife = pet.Ability.Hp;
            petFightMessage.AttackerMp = pet.Ability.Mp;
            petFightMessage.AttackerName = "<color=blue>" + pet.MonsterData.Name + "(召唤)</color>";
            petFightMessage.DefenserLife = targetHp;
            petFightMessage.DefenserMp = targetMp;
            petFightMessage.DefenserName = "<color=white>" + targetActor.name + "</color>";
            // Re-read after the pet's attack, so the caller gets the target's current mana.
            targetMp = targetActor.Ability.Mp;

            petFightMessage.Message = "<color=blue>" + pet.MonsterData.Name + "(召唤)</color>对<color=white>" + targetActor.name + "</color>使用了" + petFightMessage.SkillName + "!造成了<color=red>" + petFightMessage.AttackDemage + "</color>点伤害！";
            fightMessageList.Add(petFightMessage);
        }
        #endregion
        return fightMessageList;
    }
}
