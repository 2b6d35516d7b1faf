/*
 * Unit checks, with no server running, of GameData's bag lookups and its skill-training step.
 * Potion lookups choose an item by its kind, its power and whether any count is left, and ring
 * lookups choose by item id. Training reads and changes the skill list in
 * GameSettings.humSkillList, which the test fills before it calls.
 */
using System.Collections.Generic;
using Components;
using Components.Entities;
using Xunit;

namespace GameTests
{
    /// <summary>The bag checks and the skill training rule that the fight rests on.</summary>
    public class GameDataTests
    {
        /// <summary>
        /// Every entry starts with Count 1, so an item counts as used up only when a test sets
        /// Count to 0.
        /// </summary>
        static HumItems Item(int itemId, int stdMode, int ac = 0, int mac = 0)
        {
            return new HumItems { Count = 1, Items = new Items { ItemID = itemId, StdMode = stdMode, AC = ac, Mac = mac } };
        }

        [Fact]
        public void PotionsNeedTheirPowerAPotionKindAndOneLeft()
        {
            var hpOfWrongKind = Item(1, 5, ac: 30);
            var hp = Item(2, 31, ac: 30);
            var mp = Item(3, 0, mac: 20);
            var drunk = Item(4, 0, ac: 30, mac: 20);
            drunk.Count = 0;
            // The empty stack and the wrong-kind potion come first, so a lookup that took the
            // first item with power would return one of them instead.
            var bag = new List<HumItems> { drunk, hpOfWrongKind, mp, hp };
            Assert.Same(hp, GameData.IfHasHPBottle(bag));
            Assert.Same(mp, GameData.IfHasMPBottle(bag));
            Assert.Null(GameData.IfHasMPBottle(new List<HumItems> { hp }));
        }

        [Fact]
        public void RingsAreFoundByItemId()
        {
            var worn = new List<HumItems> { Item(664, 22), Item(666, 22) };
            Assert.True(GameData.IfHaveMabi(worn));
            Assert.False(GameData.IfHaveHushen(worn));
            Assert.True(GameData.IfHaveFuhuo(worn));
        }

        [Fact]
        public void TrainingLevelsUpAtTheLevelMaximumAndStopsAtThree()
        {
            var magic = new Magic { L1Train = 2, L2Train = 3, L3Train = 4 };
            var skill = new HumMagic { MagicID = 7, MagicInfo = magic, TrainPoint = 1 };
            var capped = new HumMagic { MagicID = 8, MagicInfo = magic, Level = 3, TrainLevel = 3, TrainPoint = 5 };
            GameSettings.humSkillList = new List<HumMagic> { skill, capped };

            // Only the id is passed, and the entry that changes is the one in humSkillList. With
            // L1Train 2, the points go from 1 to 2 and reach the level-1 maximum. So Level and
            // TrainLevel become 1 and the points restart at 0. The next call gives 1 point, which
            // is short of L2Train 3, so the level holds.
            GameData.UpdateHumMagicTrainPoint(new HumMagic { MagicID = 7 });
            Assert.Equal((1, 1, 0), (skill.Level, skill.TrainLevel, skill.TrainPoint));
            GameData.UpdateHumMagicTrainPoint(new HumMagic { MagicID = 7 });
            Assert.Equal((1, 1), (skill.Level, skill.TrainPoint));

            // At level 3 nothing changes, so the points stay at 5.
            GameData.UpdateHumMagicTrainPoint(capped);
            Assert.Equal((3, 5), (capped.Level, capped.TrainPoint));
        }
    }
}
