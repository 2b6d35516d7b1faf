/*
 * Drives the bag, worn-slot and warehouse screens through a Session by clicking named objects,
 * then checks both what the screen shows and the items held in the session server's world.
 * ScreenItems reads a cell's sprite name, reads the items bound to a grid's cells through their
 * ItemClickCtrl sender, and looks up server-side items by Idx and characters by name. The tests
 * call Pause before each item use so the use throttle does not drop the click. After each use they
 * wait a second before reading the world.
 */
using System.Collections.Generic;
using System.Linq;
using Components.Entities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>What the item grids and the world show, for the bag, shop, ranking and tooltip tests.</summary>
    static class ScreenItems
    {
        /// <summary>
        /// The stub's Resources.Load&lt;Sprite&gt; names each sprite after its load path, so this
        /// returns the resource path the screen asked for, such as "UI/00135".
        /// </summary>
        public static string Sprite(Session s, string path) => s.Find(path).GetComponent<Image>().sprite.name;

        /// <summary>The names of the items bound to a grid's cells, in cell order.</summary>
        public static List<string> Names(Session s, string grid) => s.Find(grid).transform.Cast<Transform>()
            .Select(c => c.GetComponent<ItemClickCtrl>()?.sender as HumItems).Where(i => i != null).Select(i => i.Items.Name).ToList();

        /// <summary>
        /// Returns null when no item has that Idx, for example once a used-up stack has left the
        /// world.
        /// </summary>
        public static HumItems Item(Session s, string idx) => s.Server.World.HumItems.Find(i => i.Idx == idx);

        /// <summary>
        /// A name with no character makes Find give null, and reading .Hum then throws rather than
        /// returning null.
        /// </summary>
        public static HumData Hum(Session s, string name) => s.Server.World.Characters.Find(c => c.Hum.sChrName == name).Hum;

        /// <summary>The use throttle counts real time: with the 0.3 s each command runs, lets a second of it pass.</summary>
        public static void Pause(Session s) => s.Player.Frames(0.8, 1);
    }

    public class BagTests
    {
        [Fact]
        public void BagShowsQualityAndCountsUsesPotionsAndBooksAndEquipsGear()
        {
            using (var s = new Session())
            {
                s.Run("click btnPackage");
                // Cell #0 shows a stack of five of the first item, with the count in its Text
                // child.
                Assert.Equal(("UI/00135", "5"), (ScreenItems.Sprite(s, "PanelPackageItemList/#0"), s.Text("PanelPackageItemList/#0/Text")));
                // The frame sprite differs by item. Cells 6, 7 and 8 each show a different one.
                Assert.Equal("UI/tx_item_blue_014", ScreenItems.Sprite(s, "PanelPackageItemList/#6"));
                Assert.Equal("UI/ui_goldItem_014", ScreenItems.Sprite(s, "PanelPackageItemList/#7"));
                Assert.Equal("UI/tx_item_purple_014", ScreenItems.Sprite(s, "PanelPackageItemList/#8"));

                ScreenItems.Pause(s);
                s.Run("click PanelPackageItemList/#0");
                s.Wait(1);
                // One use takes the stack from 5 to 4.
                Assert.Equal("4", s.Text("PanelPackageItemList/#0/Text"));
                ScreenItems.Pause(s);
                s.Run("click PanelPackageItemList/#2");
                s.Wait(1);
                // The item behind cell #2 is gone from the world altogether, so Item returns null
                // rather than a zero count.
                Assert.Null(ScreenItems.Item(s, "3"));
                ScreenItems.Pause(s);
                s.Run("click PanelPackageItemList/#9");
                s.Wait(1);
                // StoreWhere 8 is worn slot 8. The worn-slot test shows that slot held 降魔, which
                // the next line finds back in the bag after the swap.
                Assert.Equal(8, ScreenItems.Item(s, "11").StoreWhere);
                Assert.Contains("降魔", ScreenItems.Names(s, "PanelPackageItemList"));

                s.Run("click btnClosePackage");
                Assert.False(s.Active("PanelPackage"));
            }
        }

        [Fact]
        public void WrongLevelSexOrJobIsRefusedAndEveryAttemptStartsTheOneSecondWait()
        {
            using (var s = new Session())
            {
                s.Run("click btnPackage");
                ScreenItems.Pause(s);
                s.Run("click PanelPackageItemList/#4");
                Assert.Equal("你等级不够，穿不起这件装备！", s.Text("lblBroadCastMessage"));
                // No Pause before this click, and the refusal just before it has started the
                // one-second wait. So this use is dropped, which the count of 4 (not 3) at the end
                // of the test shows.
                s.Run("click PanelPackageItemList/#0");
                ScreenItems.Pause(s);
                s.Run("click PanelPackageItemList/#5");
                Assert.Equal("你想变性么？这件衣服不适合你！", s.Text("lblBroadCastMessage"));
                ScreenItems.Pause(s);
                s.Run("click PanelPackageItemList/#3");
                Assert.Equal("你不能学该职业书籍！", s.Text("lblBroadCastMessage"));
                s.Wait(1);
                // Neither the refused attempts nor the throttled click produced a UseItem or
                // DressItem request.
                Assert.Empty(s.Received("UseItem"));
                Assert.Empty(s.Received("DressItem"));

                ScreenItems.Pause(s);
                s.Run("click PanelPackageItemList/#0");
                s.Wait(1);
                Assert.Equal(4, ScreenItems.Item(s, "1").Count);
            }
        }

        [Fact]
        public void ClickingAWornSlotTakesTheItemOffIntoTheBag()
        {
            using (var s = new Session())
            {
                // A single click on the worn slot opens the bag panel as well as moving the item.
                s.Run("click Dress8");
                s.Wait(1);
                Assert.True(s.Active("PanelPackage"));
                // StoreWhere 0 means the bag, the same value the warehouse test sees after moving
                // an item back.
                Assert.Equal(0, ScreenItems.Item(s, "20").StoreWhere);
                Assert.Contains("降魔", ScreenItems.Names(s, "PanelPackageItemList"));
                // The emptied slot shows the mask sprite.
                Assert.Equal("UI/UIMask", ScreenItems.Sprite(s, "DressMask8"));
            }
        }

        [Fact]
        public void WarehouseMovesItemsBothWaysWithMoreCellsAboveVip6()
        {
            // The setup raises nBindGold to 600 before the session starts, and the warehouse then
            // shows 48 cells.
            using (var s = new Session(setup: w => w.Characters[0].Hum.nBindGold = 600))
            {
                s.Run("click btnStore");
                s.Run("click btnPackage");
                Assert.Equal(48, s.Find("PanelStoreItemList").transform.childCount);
                // The warehouse starts with two items, listed in cell order.
                Assert.Equal(new[] { "金创药(小量)", "金矿" }, ScreenItems.Names(s, "PanelStoreItemList"));

                s.Run("click PanelPackageItemList/#9");
                s.Wait(1);
                // StoreWhere -1 marks the warehouse. The moved item takes warehouse cell #0, ahead
                // of the two already there.
                Assert.Equal(-1, ScreenItems.Item(s, "10").StoreWhere);
                Assert.Equal("黑铁矿石", ScreenItems.Names(s, "PanelStoreItemList")[0]);

                s.Run("click PanelStoreItemList/#0");
                s.Wait(1);
                // Clicking the warehouse cell moves the item back to the bag (StoreWhere 0).
                Assert.Equal(0, ScreenItems.Item(s, "10").StoreWhere);
                Assert.Contains("黑铁矿石", ScreenItems.Names(s, "PanelPackageItemList"));

                s.Run("click btnCloseStore");
                Assert.False(s.Active("PanelStore"));
            }
        }
    }
}
