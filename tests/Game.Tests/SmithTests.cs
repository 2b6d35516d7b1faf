/*
 * Tests the blacksmith panel and the bag's luck-transfer and strengthen modes against the server
 * world. Smith clicks a button, waits half a second for the reply and returns the mineral-panel
 * message, so each result can be checked in turn. Forging, luck transfer and strengthening go
 * through the confirm box first. The tests read balances and items from the server world or from
 * the screen. A refusal is checked both by the message shown and by the missing server request.
 */
using System.Linq;
using Components.Entities;
using Xunit;

namespace GameTests
{
    /// <summary>The blacksmith panel (mining, forging, crafting) and the bag's luck and strengthen modes.</summary>
    public class SmithTests
    {
        /// <summary>
        /// Reads the first character's diamonds from the server world rather than from the screen.
        /// </summary>
        static int Diamonds(Session s) => s.Server.World.Characters[0].Hum.nGameDiamond;

        /// <summary>Clicks a blacksmith button and returns the message it leaves.</summary>
        static string Smith(Session s, string button)
        {
            s.Run("click " + button);
            s.Wait(0.5);
            return s.Text("lblMineralMessage");
        }

        [Fact]
        public void DiggingFindsAMineralEveryEightSecondsUntilStopped()
        {
            using (var s = new Session())
            {
                s.Run("click btnBlackSmith");
                // The first find is reported within the half-second wait after digging starts.
                Assert.Equal("你挖到了黑铁矿石", Smith(s, "btnStartDig"));
                // About 4 s after the start the message is back to the digging text, and only one
                // DigMineral request has been sent.
                s.Wait(3.5);
                Assert.Equal("开始挖矿......", s.Text("lblMineralMessage"));
                Assert.Single(s.Received("DigMineral"));
                // About 9 s after the start the second find has arrived, so it came roughly 8 s
                // after the first.
                s.Wait(5);
                Assert.Equal("你挖到了金矿", s.Text("lblMineralMessage"));
                s.Run("click btnEndDig");
                // Two requests after a further 10 s show that stopping ended the timer.
                s.Wait(10);
                Assert.Equal(2, s.Received("DigMineral").Count);
                s.Run("click btnCloseMineral");
                Assert.False(s.Active("PanelMineral"));
            }
        }

        [Fact]
        public void ForgingTheWornWeaponAfterConfirmingRaisesItsForgeCount()
        {
            using (var s = new Session())
            {
                s.Run("click btnBlackSmith");
                s.Run("click btnMakeWeapone");
                Assert.Equal("你确认要锻造该物品？", s.Text("lblConfirmMessage"));
                // Forging the worn weapon with Idx 20 costs 100000 gold, which takes the balance
                // from 500000 to 400000.
                Assert.Equal("少侠，你的武器已经锻造完毕，请收下。", Smith(s, "btnConfirm"));
                Assert.Equal(1, ScreenItems.Item(s, "20").MakeCount);
                Assert.Equal(400000, s.Server.World.Characters[0].Hum.nGold);
            }
        }

        [Fact]
        public void AWeaponForgedThreeTimesBreaksAndForgingNeedsMaterialsInTheBag()
        {
            // A MakeCount of 3 before login makes the next forge the fourth, and that one destroys
            // the worn weapon.
            using (var s = new Session(setup: w => w.HumItems.Find(i => i.Idx == "20").MakeCount = 3))
            {
                s.Run("click btnBlackSmith");
                s.Run("click btnMakeWeapone");
                Assert.Equal("少侠，很遗憾，你的武器破碎了，请下次再来。", Smith(s, "btnConfirm"));
                Assert.Null(ScreenItems.Item(s, "20"));
            }
            // Removing every bag item of character 7 (StoreWhere 0) leaves no materials, so the
            // client refuses before sending MakeItem.
            using (var s = new Session(setup: w => w.HumItems.RemoveAll(i => i.HumIdx == 7 && i.StoreWhere == 0)))
            {
                s.Run("click btnBlackSmith");
                Assert.Equal("请在背包里放上材料（黑铁和首饰）", Smith(s, "btnMakeWeapone"));
                Assert.Empty(s.Received("MakeItem"));
            }
        }

        [Fact]
        public void EachCraftShowsItsResult()
        {
            using (var s = new Session())
            {
                s.Run("click btnBlackSmith");
                Assert.Equal("合成成功！", Smith(s, "btnMakeFly"));
                Assert.Equal("合成成功！", Smith(s, "btnMakeFly2"));
                Assert.Equal("合成成功！", Smith(s, "btnMakeFlyUp"));
                Assert.Equal("合成书籍成功！", Smith(s, "PanelMineral/btnMakeBook(Clone)"));
                Assert.Equal("合成碎片成功！", Smith(s, "btnMakeEquip"));
                // Across the five crafts, gold goes from 500000 to 150000 and diamonds from 200 to
                // 120.
                Assert.Equal((150000, 120), (s.Server.World.Characters[0].Hum.nGold, Diamonds(s)));
            }
        }

        [Fact]
        public void WithTooLittleMoneyForgingIsRefusedCraftsFailAndTheBookIsNotAskedFor()
        {
            using (var s = new Session("战神"))
            {
                s.Run("click btnBlackSmith");
                Assert.Equal("你的金币不足", Smith(s, "btnMakeWeapone"));
                Assert.Equal("合成失败！", Smith(s, "btnMakeFly"));
                // The book craft is checked on the client, so no MakeBook request goes out.
                Assert.Equal("合成书籍需要50元宝！", Smith(s, "PanelMineral/btnMakeBook(Clone)"));
                Assert.Equal("合成碎片失败！", Smith(s, "btnMakeEquip"));
                Assert.Empty(s.Received("MakeBook").Concat(s.Received("MakeItem")));
            }
            // the gold is spent on a craft while the forge waits for its confirmation: the server refuses
            using (var s = new Session(setup: w => w.Characters[0].Hum.nGold = 250000))
            {
                s.Run("click btnBlackSmith");
                s.Run("click btnMakeWeapone");
                Assert.Equal("合成成功！", Smith(s, "btnMakeFly2"));
                // A MakeCount that stays at 0 shows the forge did not happen, even though the
                // client accepted the confirmation.
                Assert.Equal("合成成功！", Smith(s, "btnConfirm"));
                Assert.Equal(0, ScreenItems.Item(s, "20").MakeCount);
            }
        }

        [Fact]
        public void LuckMovesFromTheWornWeaponToABagWeaponAfterConfirming()
        {
            using (var s = new Session())
            {
                s.Run("click btnPackage");
                s.Run("click btnChangeItem");
                s.Run("click PanelPackageItemList/#10");
                // The transfer costs 50 diamonds; afterwards the bag sword (Idx 11) has luck 2,
                // the worn weapon (Idx 20) has 0, and diamonds drop from 200 to 150.
                Assert.Equal("传承需要花费50元宝", s.Text("lblItemLuckAlertMessage"));
                s.Run("click btnChangeLuckItem");
                Assert.Equal("你确认要把幸运值传承到<color=red>木剑</color>上吗？", s.Text("lblConfirmMessage"));
                s.Run("click btnConfirm");
                s.Wait(1);
                Assert.Equal("传承成功！", s.Text("lblItemLuckAlertMessage"));
                Assert.Equal((2, 0, 150), (ScreenItems.Item(s, "11").Luck, ScreenItems.Item(s, "20").Luck, Diamonds(s)));
            }
        }

        [Fact]
        public void StrengtheningAnAccessoryAddsThePickedStatForMakeCountPlusOneDiamonds()
        {
            using (var s = new Session())
            {
                s.Run("click btnPackage");
                s.Run("click btnPowerItem");
                s.Run("click PanelPackageItemList/#7");
                // The cost is MakeCount + 1; the necklace starts at MakeCount 0, so it costs 1
                // diamond.
                Assert.Equal("强化需要花费1元宝", s.Text("lblPowerEquipMessage"));
                // Option 1 raises AC: the refusal test below shows the necklace starting with AC
                // 0, DC 1 and luck 1.
                s.Run("pick ddlPower 1");
                s.Run("click btnPowerWeapone");
                Assert.Equal("你确认要强化<color=red>金项链</color>吗？", s.Text("lblConfirmMessage"));
                s.Run("click btnConfirm");
                s.Wait(1);
                Assert.Equal("强化成功！", s.Text("lblPowerEquipMessage"));
                HumItems necklace = ScreenItems.Item(s, "8");
                Assert.Equal((1, 1, 1, 1, 199), (necklace.AC, necklace.DC, necklace.Luck, necklace.MakeCount, Diamonds(s)));
            }
        }

        [Fact]
        public void LuckAndStrengthenRefuseTheWrongItemsAndAnEmptyPurse()
        {
            using (var s = new Session(setup: w => w.Characters[0].Hum.nGameDiamond = 0))
            {
                s.Run("click btnPackage");
                s.Run("click btnChangeItem");
                // Cell 0 is not a weapon, so only a broadcast refusal follows.
                s.Run("click PanelPackageItemList/#0");
                Assert.Equal("只有武器才能传承幸运！", s.Text("lblBroadCastMessage"));
                s.Run("click PanelPackageItemList/#10");
                s.Run("click btnChangeLuckItem");
                Assert.Equal("传承需要50元宝", s.Text("lblItemLuckAlertMessage"));
                s.Run("click btnPowerItem");
                s.Run("click PanelPackageItemList/#10");
                Assert.Equal("只有饰品才能强化！", s.Text("lblBroadCastMessage"));
                // Cell 8 is the ring, which is already at strengthen level 10, so the strengthen
                // panel stays closed.
                s.Run("click PanelPackageItemList/#8");
                Assert.Equal("最高只能强化10级！", s.Text("lblBroadCastMessage"));
                Assert.False(s.Active("PowerEquipPanel"));
                s.Run("click PanelPackageItemList/#7");
                s.Run("click btnPowerWeapone");
                Assert.Equal("你的元宝不够！", s.Text("lblPowerEquipMessage"));
                Assert.False(s.Active("ConfirmTips"));
                // Reading the client's cached bag list shows that nothing changed locally either.
                HumItems necklace = GameSettings.humPackageList.Find(i => i.Idx == "8");
                Assert.Equal((0, 1, 1), (necklace.AC, necklace.DC, necklace.Luck));
            }
        }
    }
}
