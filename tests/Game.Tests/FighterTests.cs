/*
 * Runs the local fight simulation GameLocationLogic.HumFightWithMonster directly on hand-built
 * heroes, monsters, skills and items. GameSettings is set as the screen holds it after login, and
 * GameData.r is swapped for NearZero so the rolls that draw from it are fixed. Each test reads the
 * returned FightMessage list: the opening line, each turn's attacker, damage and remaining life,
 * and the closing 打败了 line. Fight puts a fresh Random back after the call, but GameSettings keeps
 * the last hero, skills and items. The last test uses a Session instead, to see what reaches the
 * server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components;
using Components.Entities;
using Xunit;

namespace GameTests
{
    /// <summary>The fighters of the local fight simulation, through GameLocationLogic.HumFightWithMonster.</summary>
    public class FighterTests
    {
        /// <summary>Draws the value nearest zero: rolls take their low end, ring chances fire.</summary>
        sealed class NearZero : Random
        {
            public override int Next(int minValue, int maxValue)
            {
                // Next(0, 10) gives 0, Next(5, 10) gives 5 and Next(5, 5) gives 5. Only a range
                // wholly below zero yields a negative value: Next(-3, 0) gives -1.
                return Math.Min(Math.Max(0, minValue), Math.Max(minValue, maxValue - 1));
            }
        }

        static HumData Hero(byte job, int hp, int dc, int mp = 0, int sc = 0)
        {
            // Min and max are equal for DC and SC, so the hero's rolls cannot vary. HP and MP
            // start full at the given values.
            var a = new Ability { Level = 30, Hp = hp, MaxHp = hp, Mp = mp, MaxMp = mp, DC = dc, MaxDc = dc, SC = sc, MaxSc = sc };
            return new HumData { sChrName = "勇者", btJob = job, TotalFightCount = 100, ablility = a };
        }

        static Monster Beast(int hp, int dc, int ac = 0, int mp = 0)
        {
            // DC equals DCMAX, so every hit of the monster has the same strength before armour.
            return new Monster { Name = "妖兽", HP = hp, MP = mp, DC = dc, DCMAX = dc, AC = ac };
        }

        static HumMagic Skill(int id, string name, int spell, int needLevel = 1, int inUse = 1)
        {
            // Spell and DefSpell both hold the MP cost, and NeedL1 is the level the skill asks
            // for.
            var magic = new Magic { MagicID = id, MagicName = name, Spell = spell, DefSpell = spell, NeedL1 = needLevel };
            // IsInUse 1 marks the skill as switched on. 0 switches it off, as in the physical
            // attack test.
            return new HumMagic { MagicID = id, Level = 3, TrainLevel = 3, IsInUse = inUse, MagicInfo = magic };
        }

        /// <summary>Sets GameSettings as the screen holds them after login and fights one monster.</summary>
        static List<FightMessage> Fight(HumData hero, Monster monster, List<HumMagic> skills = null, List<HumItems> bag = null, List<HumItems> worn = null)
        {
            GameSettings.humData = hero;
            GameSettings.humSkillList = skills;
            // A missing bag or worn list becomes an empty one, while skills may stay null.
            GameSettings.humPackageList = bag ?? new List<HumItems>();
            GameSettings.humDressList = worn ?? new List<HumItems>();
            GameData.r = new NearZero();
            List<FightMessage> fight = GameLocationLogic.HumFightWithMonster(false, monster);
            GameData.r = new Random();
            return fight;
        }

        static List<FightMessage> MonsterTurns(List<FightMessage> fight)
        {
            // Leaves out the closing line when the monster wins, so only its attack turns remain.
            return fight.Where(m => m.AttackerName == "妖兽" && m.SkillName != "打败了").ToList();
        }

        [Fact]
        public void WeakMonsterIsBeatenAndStrongOneWinsAfterAnOpeningWithFullHpAndMp()
        {
            HumData hero = Hero(0, 300, dc: 50, mp: 40);
            // The hero starts below its maxima, yet the opening line shows 300 HP and 40 MP, so a
            // fight begins at full HP and MP.
            hero.ablility.Hp = 100;
            hero.ablility.Mp = 5;
            List<FightMessage> won = Fight(hero, Beast(30, 0, mp: 12));
            FightMessage open = won[0];
            Assert.Equal(("勇者", 300, 40, "妖兽", 30, 12), (open.AttackerName, open.AttackerLife, open.AttackerMp, open.DefenserName, open.DefenserLife, open.DefenserMp));
            Assert.Contains("碰到了", open.SkillName);
            FightMessage end = won.Last();
            Assert.Equal(("打败了", "勇者", "妖兽", 0), (end.SkillName, end.AttackerName, end.DefenserName, end.DefenserLife));

            // A hero with 100 HP against 500-point hits loses, and the last line names the monster
            // as the winner.
            end = Fight(Hero(0, 100, dc: 1), Beast(1000, 500)).Last();
            Assert.Equal(("打败了", "妖兽", "勇者", 0), (end.SkillName, end.AttackerName, end.DefenserName, end.DefenserLife));
        }

        /// <summary>A skill switched off, above the hero's level, or beyond its MP: DC 12 against AC 2 hits for 10.</summary>
        [Fact]
        public void PlayerWithoutUsableSkillsAttacksPhysically()
        {
            foreach (var (mp, skill) in new[] { (50, Skill(7, "攻杀剑术", 0, inUse: 0)), (50, Skill(7, "攻杀剑术", 0, needLevel: 99)), (5, Skill(7, "攻杀剑术", 8)) })
            {
                // Index 1 is the first action after the opening line. In the third case 5 MP is
                // below the skill's cost of 8.
                FightMessage hit = Fight(Hero(0, 300, dc: 12, mp: mp), Beast(1000, 0, ac: 2), new List<HumMagic> { skill })[1];
                Assert.Equal("<color=yellow>物理攻击</color>", hit.SkillName);
                Assert.Equal((10, 990), (hit.AttackDemage, hit.DefenserLife));
            }
        }

        [Fact]
        public void PoisonTicksSevenTimes()
        {
            // one cast (the MP allows no second): 5 + level 3 + MaxSc 30 / 10 = 11 a tick
            List<FightMessage> fight = Fight(Hero(2, 300, dc: 0, mp: 5, sc: 30), Beast(1000, 0), new List<HumMagic> { Skill(6, "施毒术", 5) });
            // The poison's damage per tick is announced once, when it is cast.
            Assert.Single(fight, m => m.Message.Contains("每回合耗血量<color=red>11</color>点"));
            Assert.Equal(7, MonsterTurns(fight).Count(m => m.Message.Contains("中毒</color>造成了<color=red>11</color>")));
            // With DC 0 the hero's own hits add nothing, so the monster's life last seen by the
            // hero is 1000 − 7 × 11 = 923.
            Assert.Equal(1000 - 7 * 11, fight.Last(m => m.AttackerName == "勇者").DefenserLife);
        }

        [Fact]
        public void ParalysedMonsterLosesOneTurn()
        {
            // A single worn item in slot 7. NearZero makes its chance fire on the hero's first
            // action.
            var ring = new List<HumItems> { new HumItems { StoreWhere = 7, Count = 1, Items = new Items { ItemID = 664 } } };
            List<FightMessage> fight = Fight(Hero(0, 300, dc: 1), Beast(1000, 7), worn: ring);
            Assert.Contains("【麻痹戒指】效果发动", fight[1].Message);
            List<FightMessage> turns = MonsterTurns(fight);
            Assert.Contains("被冻结攻击一回合", turns[0].Message);
            // The frozen turn deals 0, and the next turn deals the monster's full DC 7 to the
            // hero's 300.
            Assert.Equal((0, 300), (turns[0].AttackDemage, turns[0].DefenserLife));
            Assert.DoesNotContain("麻痹", turns[1].Message);
            Assert.Equal((7, 300), (turns[1].AttackDemage, turns[1].DefenserLife));
        }

        /// <summary>Hits of 40 on MaxHp 300: a potion of 40 HP is drawn below 200 and gives 10 on four turns, the next one after a turn without.</summary>
        [Fact]
        public void PotionIsDrawnBelowTwoThirdsOfMaxHpAndRestoresInFourQuarterSteps()
        {
            var potion = new HumItems { Idx = "1", Count = 5, Items = new Items { ItemID = 1, StdMode = 0, AC = 40 } };
            List<FightMessage> fight = Fight(Hero(0, 300, dc: 0), Beast(1000, 40), bag: new List<HumItems> { potion });
            // Steps of 40, 40, then four of 30 while a potion gives back 10 a turn, one of 40 in
            // the turn without, then 30 again from the next potion. That makes two of five potions
            // drawn, leaving 3.
            Assert.Equal(new[] { 300, 260, 220, 190, 160, 130, 100, 60, 30 }, MonsterTurns(fight).Select(m => m.DefenserLife));
            Assert.Equal(3, potion.Count);
        }

        /// <summary>The skeleton (250 HP) takes hits of 105 less its AC 5 until it falls; then the hero is hit.</summary>
        [Fact]
        public void LivingSummonTakesTheMonstersHits()
        {
            List<FightMessage> fight = Fight(Hero(2, 1000, dc: 0, mp: 100), Beast(100000, 105), new List<HumMagic> { Skill(17, "召唤骷髅", 15) });
            Assert.Contains("召唤了<color=yellow>召唤骷髅</color>", fight[1].Message);
            List<FightMessage> turns = MonsterTurns(fight);
            Assert.All(turns.Take(3), m => Assert.Contains("骷髅精灵(召唤)", m.DefenserName));
            // The skeleton's life steps down by 100 (105 less AC 5). Once it falls, the monster
            // turns on the hero, whose life drops by the full 105, from 1000 to 895.
            Assert.Equal(new[] { 250, 150, 50, 1000, 895 }, turns.Take(5).Select(m => m.DefenserLife));
        }

        /// <summary>Hit for 40 from 300, the hero heals itself for 20 (SC 20), and the monster's next hit finds 280.</summary>
        [Fact]
        public void HealOnSelfRaisesTheHpTheFightGoesOnWith()
        {
            List<FightMessage> fight = Fight(Hero(2, 300, dc: 0, mp: 50, sc: 20), Beast(100000, 40), new List<HumMagic> { Skill(2, "治愈术", 5) });
            // The heal fires after a hit of 40, taking the hero from 260 to 280.
            FightMessage heal = fight.First(m => m.Message.Contains("对自己使用了<color=yellow>治愈术</color>,增加血量<color=green>20</color>"));
            Assert.Equal(280, heal.AttackerLife);
            Assert.Equal(280, fight[fight.IndexOf(heal) + 1].DefenserLife);
        }

        [Fact]
        public void NoFightsLeftGivesOneLineAndSendsNothing()
        {
            using (var s = new Session("战神"))
            {
                Monster chicken = s.Server.World.Monsters[0];
                // Monsters[0] comes from the session server's world, while GameSettings.humData is
                // the logged-in character, which has no fights left.
                List<FightMessage> fight = GameLocationLogic.HumFightWithMonster(false, chicken);
                s.Wait(1);
                // The refusal is a single line carrying its reason in DropMessage, and no training
                // update is sent.
                Assert.Contains("总战斗次数用完", Assert.Single(fight).DropMessage);
                Assert.Empty(s.Received("UpdateHumMagicTrainPoint"));

                // With one fight allowed, the simulation runs and sends exactly one training
                // update.
                GameSettings.humData.TotalFightCount = 1;
                GameLocationLogic.HumFightWithMonster(false, chicken);
                s.Wait(1);
                Assert.Single(s.Received("UpdateHumMagicTrainPoint"));
            }
        }
    }
}
