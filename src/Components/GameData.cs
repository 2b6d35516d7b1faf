/*
 * Shared static helpers for game logic: random numbers, a rounding rule, searches of a character's
 * item list for particular items, fixed stat tables for a few magics and monsters, and training
 * updates on the skill list held in GameSettings.humSkillList. The item searches read each entry's
 * nested Items, so every entry needs a non-null Items. The skill helpers filter or change the
 * shared GameSettings list in place. The three Use...Skill methods only pass what an Operations
 * builder returns to Game.SendMessage.
 */
using Components.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Components
{
    public class GameData
    {
        /// <summary>
        /// 随机数1
        /// </summary>
        public static Random r = new Random();

        /// <summary>
        /// 密码学安全的随机数
        /// </summary>
        /// <returns></returns>
        public static int GetRandomSeed()
        {
            // Four bytes from the cryptographic provider become one Int32 through BitConverter, so
            // the value can fall anywhere in the int range, negatives and zero included.
            byte[] bytes = new byte[4];
            // A new provider is created on each call and disposed as soon as the buffer is filled.
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            return BitConverter.ToInt32(bytes, 0);
        }

        public static int Round(object r)
        {
            // A boxed double goes through Convert.ToDouble; float, int and the rest go through
            // Convert.ToDecimal, and a null r or a non-convertible value throws. Both branches add
            // 0.5 and the cast truncates the one-decimal result: 2.3 becomes 2.8 and then 2, and
            // 2.5 becomes 3.0 and then 3.
            if(r.GetType()==typeof(double))
            {
                // Rounding to one decimal before the cast lets fractions of .45 or more carry up:
                // 2.46 gives 2.96, then 3.0, then 3, while 2.44 gives 2.94, then 2.9, then 2. For
                // negatives the cast truncates toward zero, so -2.3 gives -1.8 and then -1.
                return (int)Math.Round(Convert.ToDouble(r) + 0.5, 1, MidpointRounding.AwayFromZero);
            }
            else
            {
                // Decimal holds 0.45 exactly, so 2.45 gives 2.95, which rounds away from zero to
                // 3.0 and casts to 3. Convert.ToDecimal throws OverflowException for values
                // outside the decimal range.
                return (int)Math.Round(Convert.ToDecimal(r) + 0.5m, 1, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// 是否存在暗之祝福 有就返回 没有返回null
        /// </summary>
        /// <param name="humItems"></param>
        /// <returns></returns>
        public static HumItems IfHasHPBottle(List<HumItems> humItems)
        {
            // Scans in list order and returns the first match, so when several items qualify the
            // earliest one wins. A null list throws, and so does an entry whose Items is null.
            foreach (HumItems humItem in humItems)
            {
                // An item qualifies only with a Count left, AC above 0 and StdMode 0 or 31.
                // IfHasMPBottle applies the same test to Mac.
                if (humItem.Count > 0 && humItem.Items.AC > 0)
                {
                    if (humItem.Items.StdMode == 0 || humItem.Items.StdMode == 31)
                    {
                        return humItem;
                    }
                }
            }
            // Null means no item qualified, and callers must check for it before use.
            return null;
        }

        /// <summary>
        /// 是否存在究极原力 有就返回 没有返回null
        /// </summary>
        /// <param name="humItems"></param>
        /// <returns></returns>
        public static HumItems IfHasMPBottle(List<HumItems> humItems)
        {
            foreach (HumItems humItem in humItems)
            {
                if (humItem.Count > 0 && humItem.Items.Mac > 0)
                {
                    if (humItem.Items.StdMode == 0 || humItem.Items.StdMode == 31)
                    {
                        return humItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 是否有赎仓
        /// </summary>
        /// <param name="humItems"></param>
        /// <returns></returns>
        public static bool  IfHaveMabi(List<HumItems> humItems)
        {
            // Matches on ItemID 664 alone and ignores Count, so an entry with Count 0 still gives
            // true. IfHaveHushen and IfHaveFuhuo use the same scan with 665 and 666.
            foreach (HumItems humItem in humItems)
            {
                if (humItem.Items.ItemID == 664)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 是否有护身符
        /// </summary>
        /// <param name="humItems"></param>
        /// <returns></returns>
        public static bool IfHaveHushen(List<HumItems> humItems)
        {
            foreach (HumItems humItem in humItems)
            {
                if (humItem.Items.ItemID == 665)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 是否有复活戒指
        /// </summary>
        /// <param name="humItems"></param>
        /// <returns></returns>
        public static bool IfHaveFuhuo(List<HumItems> humItems)
        {
            foreach (HumItems humItem in humItems)
            {
                if (humItem.Items.ItemID == 666)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 按名称获取魔法信息
        /// </summary>
        /// <param name="magicName"></param>
        /// <returns></returns>
        public static Magic GetMagicByName(string magicName)
        {
            // Only the two named cases set any fields. Any other name, null included, returns a
            // new Magic whose MagicName is null and whose numbers are all 0, so by its numbers
            // alone it can't be told apart from 施毒术.
            Magic magic = new Magic();
            switch (magicName)
            {
                case "雷电术":
                    magic.MagicName = "雷电术";
                    magic.Power = 6;
                    magic.MAXPower = 6;
                    break;
                case "施毒术":
                    magic.MagicName = "施毒术";
                    magic.Power = 0;
                    magic.MAXPower = 0;
                    break;
                default:
                    break;
            }
            return magic;
        }

        /// <summary>
        /// 按名称获取怪物信息
        /// </summary>
        /// <param name="monsterName"></param>
        /// <returns></returns>
        public static Monster GetMonster(string monsterName)
        {
            // Same pattern as GetMagicByName: an unknown or null name gives a Monster whose Name
            // is null and whose stats are all 0. The known names set only Name, HP, AC, DC, DCMAX
            // and MAC and leave every other field at 0.
            Monster monster = new Monster();
            switch (monsterName)
            {
                case "骷髅精灵":
                    monster.Name = "骷髅精灵";
                    monster.HP = 250;
                    monster.AC = 5;
                    monster.DC = 20;
                    monster.DCMAX = 24;
                    monster.MAC = 2;
                    break;
                case "神兽":
                    monster.Name = "神兽";
                    monster.HP = 800;
                    monster.AC = 18;
                    monster.DC = 35;
                    monster.DCMAX = 50;
                    monster.MAC = 9;
                    break;
                case "月灵":
                    monster.Name = "月灵";
                    monster.HP = 1000;
                    monster.AC = 25;
                    monster.DC = 40;
                    monster.DCMAX = 60;
                    monster.MAC = 15;
                    break;
                default:
                    break;
            }
            return monster;
        }

        /// <summary>
        /// 获取可攻击的魔法列表
        /// </summary>
        /// <returns></returns>
        public static List<HumMagic> GetHumMagicListInUse()
        {
            // When no skills are loaded the result is an empty list, not null, so callers can
            // enumerate it directly.
            if (GameSettings.humSkillList == null || GameSettings.humSkillList.Count == 0)
            {
                return new List<HumMagic>();
            }
            // Only entries with IsInUse exactly 1 pass. ToList builds a new list, so adding to or
            // removing from the result leaves GameSettings.humSkillList unchanged.
            return GameSettings.humSkillList.Where(x => x.IsInUse == 1).ToList();
        }

        /// <summary>
        /// 刷新人物魔法熟练
        /// </summary>
        public static void UpdateHumMagicTrainPoint(HumMagic humMagic)
        {
            // Works on the shared list directly, so every reader of GameSettings.humSkillList sees
            // the update. Entries match by MagicID, not by reference, and every matching entry is
            // updated.
            List<HumMagic> humMagicList = GameSettings.humSkillList;
            if (humMagicList != null && humMagicList.Count > 0)
            {
                foreach (HumMagic x in humMagicList)
                {
                    if (x.MagicID == humMagic.MagicID)
                    {
                        // Level 3 is the cap: once it is reached, TrainPoint stops growing and the
                        // promotion below is skipped.
                        if (x.Level < 3)
                        {
                            ++x.TrainPoint;
                        }

                        // maxPoint stays 0 when TrainLevel is outside 0 to 2, and then TrainPoint
                        // >= maxPoint always holds.
                        var maxPoint = 0;

                        if (x.TrainLevel == 0)
                        {
                            // MagicInfo must be set on the matching entry, or this read throws.
                            // Example: with L1Train 50, TrainLevel 0 and TrainPoint 49, the
                            // increment above makes 50, which meets maxPoint, so TrainLevel
                            // becomes 1, Level goes up by one and TrainPoint resets to 0.
                            maxPoint = x.MagicInfo.L1Train;
                        }
                        else if (x.TrainLevel == 1)
                        {
                            maxPoint = x.MagicInfo.L2Train;
                        }
                        else if (x.TrainLevel == 2)
                        {
                            maxPoint = x.MagicInfo.L3Train;
                        }

                        // TrainLevel and Level rise together, so the next call checks against the
                        // next threshold. TrainPoint restarts at 0, and any points past the
                        // threshold are dropped.
                        if (x.TrainPoint >= maxPoint && x.Level < 3)
                        {
                            ++x.TrainLevel;
                            ++x.Level;
                            x.TrainPoint = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 使用道术技能
        /// </summary>
        /// <param name="humMagicIndex"></param>
        public static void UseSCSkill(HumMagicIndex humMagicIndex)
        {
            Game.SendMessage(Operations.UseSCSkill(humMagicIndex));
        }

        /// <summary>
        /// 使用魔法技能
        /// </summary>
        /// <param name="humMagicIndex"></param>
        public static void UseMacSkill(HumMagicIndex humMagicIndex)
        {
            Game.SendMessage(Operations.UseMacSkill(humMagicIndex));
        }

        /// <summary>
        /// 使用攻击技能
        /// </summary>
        /// <param name="humMagicIndex"></param>
        public static void UseACSkill(HumMagicIndex humMagicIndex)
        {
            Game.SendMessage(Operations.UseACSkill(humMagicIndex));
        }
    }
}
