/*
 * Tests the shop panel. Each category button lists the items that the server world keeps under one
 * shop key. Buying spends gold, diamonds or honour points, and a player who is short of money is
 * refused on the client without any request being sent. Selling from the bag works only after a
 * confirmation. Buy opens a category, clicks one listed cell and waits a second for the reply.
 */
using System.Linq;
using Xunit;

namespace GameTests
{
    /// <summary>The shop's categories and prices, and selling from the bag.</summary>
    public class ShopTests
    {
        static void Buy(Session s, string category, int cell)
        {
            s.Run("click " + category);
            s.Run("click PanelShopItemList/#" + cell);
            s.Wait(1);
        }

        [Fact]
        public void EachCategoryIsListedAndBoughtWithGoldDiamondsOrHonour()
        {
            using (var s = new Session())
            {
                s.Run("click btnShop");
                Assert.Equal(new[] { "治愈术", "攻杀剑术", "召唤神兽" }, ScreenItems.Names(s, "PanelShopItemList"));
                Assert.Equal("荣誉物品", s.Text("btnMakeBook(Clone)/Text"));
                // The keys match the buttons by index: btnStdMode1 to btnStdMode7 take the first
                // seven keys, and the honour button takes "8".
                var keys = new[] { "4", "5", "22", "20", "0", "26", "3", "8" };
                for (int i = 0; i < keys.Length; i++)
                {
                    // For i = 0 to 6 the button clicked is btnStdMode(i + 1); i = 7 clicks the
                    // honour button instead.
                    s.Run("click " + (i < 7 ? "btnStdMode" + (i + 1) : "btnMakeBook(Clone)"));
                    var names = s.Server.World.Shops[keys[i]].Select(id => s.Server.World.Items.Find(x => x.ItemID == id).Name);
                    Assert.Equal(names, ScreenItems.Names(s, "PanelShopItemList"));
                    // buys 木剑 for gold, 祝福油 for diamonds, 荣誉勋章 for honour points
                    if (i == 1 || i >= 6)
                    {
                        // At i = 1 this buys cell 0, at i = 6 it buys cell 1, and at i = 7 it buys
                        // cell 0 of the honour list.
                        s.Run("click PanelShopItemList/#" + (i == 6 ? 1 : 0));
                        s.Wait(1);
                    }
                }
                Assert.Equal("【系统】:【荣誉勋章】购买成功！", s.Text("lblBroadCastMessage"));
                var hum = ScreenItems.Hum(s, "道尘");
                // Gold falls by 500 for the gold purchase and diamonds by 20 for the diamond
                // purchase; the honour points end at 50.
                Assert.Equal((499500, 180, 50), (hum.nGold, hum.nGameDiamond, hum.nIncSpell));
                Assert.Equal(("499500", "180"), (s.Text("lblGoldNum"), s.Text("lblDiamondNum")));
                Assert.Contains("荣誉点：50", s.Text("lblLevel"));
                // Rows with an Idx above 61 are taken to be the new purchases, so the seeded bag
                // must use lower numbers.
                var bought = s.Server.World.HumItems.Where(i => int.Parse(i.Idx) > 61).Select(i => i.Items.Name);
                Assert.Equal(new[] { "木剑", "祝福油", "荣誉勋章" }, bought);

                s.Run("click btnCloseShop");
                Assert.False(s.Active("PanelShop"));
            }
        }

        [Fact]
        public void TooLittleMoneyBuysNothing()
        {
            // With only 10 diamonds, each of the three picks costs more than the character has, so
            // the client must refuse before any BuyItemInShop request goes out.
            using (var s = new Session("战神", setup: w => w.Characters[1].Hum.nGameDiamond = 10))
            {
                s.Run("click btnShop");
                Buy(s, "btnStdMode2", 2);
                Buy(s, "btnStdMode7", 1);
                Buy(s, "btnMakeBook(Clone)", 0);
                Assert.Empty(s.Received("BuyItemInShop"));
                Assert.DoesNotContain("购买成功", s.Text("lblBroadCastMessage"));
            }
        }

        [Fact]
        public void ABagItemIsSoldOnlyAfterConfirming()
        {
            using (var s = new Session())
            {
                s.Run("click btnPackage");
                s.Run("click btnSold");
                // Cell 10 holds the item with Idx 11, the wooden sword, and selling it adds 500
                // gold, which gives 500500.
                s.Run("click PanelPackageItemList/#10");
                Assert.Equal("你确认要卖出该物品？", s.Text("lblConfirmMessage"));
                s.Run("click btnCloseConfirm");
                Assert.False(s.Active("ConfirmTips"));

                s.Run("click PanelPackageItemList/#10");
                // Closing the box and clicking the cell again sends nothing; only btnConfirm sends
                // SoldItem.
                Assert.Empty(s.Received("SoldItem"));
                s.Run("click ConfirmTips/btnConfirm");
                s.Wait(1);
                Assert.False(s.Active("ConfirmTips"));
                Assert.Null(ScreenItems.Item(s, "11"));
                Assert.Equal("500500", s.Text("lblGoldNum"));
                Assert.DoesNotContain("木剑", ScreenItems.Names(s, "PanelPackageItemList"));
            }
        }
    }
}
