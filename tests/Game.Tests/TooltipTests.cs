/*
 * Tests the tips shown when hovering over tool buttons, bag cells, sale icons and worn slots. Tip
 * hovers, reads the tip text, then leaves, so each check starts with the tip cleared. A bag item's
 * tip ends with the worn item of the same kind for comparison, while a worn slot's tip has no such
 * part.
 */
using Components.Entities;
using Xunit;

namespace GameTests
{
    /// <summary>The tips shown on hovering tool buttons, bag cells, sale icons and worn slots.</summary>
    public class TooltipTests
    {
        static string Tip(Session s, string path, string tips = "ItemTips")
        {
            s.Run("hover " + path);
            string text = s.Text(tips);
            s.Run("leave " + path);
            return text;
        }

        [Fact]
        public void HoveringShowsTheTipWithTheWornItemForComparison()
        {
            using (var s = new Session())
            {
                Assert.Equal("背包", Tip(s, "btnPackage", "ButtonTips"));

                s.Run("click btnPackage");
                // The bag cloth shows its +1 defence bonus, and the worn cloth beneath it shows
                // plain 2-2.
                Assert.Equal("布衣(男)\n<color=white>物品类型：衣服</color>\n<color=white>需要等级：0</color>\n"
                    + "<color=green>防御：2-3  (+1)</color>\n<color=white>购买价格：300</color>\n"
                    + "\n----当前装备-----\n\n布衣(男)\n<color=white>物品类型：衣服</color>\n<color=white>需要等级：0</color>\n"
                    + "<color=green>防御：2-2</color>\n<color=white>购买价格：300</color>\n", Tip(s, "PanelPackageItemList/#6"));
                // Leaving the cell empties the tip text.
                Assert.Equal("", s.Text("ItemTips"));

                string worn = Tip(s, "Dress8");
                Assert.StartsWith("降魔\n", worn);
                Assert.Contains("<color=yellow>幸运：+2</color>", worn);
                Assert.DoesNotContain("当前装备", worn);

                s.Run("click btnPaimai");
                Assert.StartsWith("魔法药(小量)\n", Tip(s, "PanelSaleItemList/#1/ItemIcon"));
            }
        }

        [Fact]
        public void ItemTipsShowRequirementsBonusesPricesAndTheMaker()
        {
            // Adds one more bag item, built from ItemID 60, before login.
            using (var s = new Session(setup: w => w.HumItems.Add(new HumItems { Idx = "99", HumIdx = 7, Count = 1, Items = w.Items.Find(i => i.ItemID == 60) })))
            {
                s.Run("click btnPackage");
                // Red marks a requirement the character does not meet: a level of 52 here, and the
                // class in the next check.
                Assert.Contains("<color=red>需要等级：52</color>", Tip(s, "PanelPackageItemList/#4"));
                Assert.Contains("<color=red>职业：战士</color>", Tip(s, "PanelPackageItemList/#3"));

                string ring = Tip(s, "PanelPackageItemList/#8");
                Assert.Contains("<color=green>攻击：0-2  (+1)</color>\n<color=green>防御：0-1  (+1)</color>\n<color=green>魔防：0-1  (+1)</color>", ring);
                Assert.Contains("<color=yellow>锻造(强化)等级：10</color>\n<color=yellow>锻造者：道尘</color>", ring);
                // Nothing is worn in the ring's slot, so the comparison part reads "无装备".
                Assert.EndsWith("----当前装备-----\n\n无装备", ring);

                string scroll = Tip(s, "PanelPackageItemList/#11");
                Assert.Contains("<color=green>经验双倍，持续2小时</color>", scroll);
                // An item bought with diamonds is marked as not sellable for diamonds.
                Assert.Contains("<color=red>购买价格：10元宝</color>（不能卖出为元宝）", scroll);
                Assert.Contains("<color=red>购买价格：100荣誉点</color>", Tip(s, "PanelPackageItemList/#13"));
            }
        }
    }
}
