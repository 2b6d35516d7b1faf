/*
 * Checks the auction house through the screen and the in-process server: paging, buying with a
 * confirmation, withdrawing one's own listing, putting bag items up for sale, and the refusals
 * made on the client. A wait of one game second lets each request's reply arrive before the screen
 * or the world is read. Listed items carry StoreWhere -3, the same value the paging test gives its
 * extra sales.
 */
using System;
using System.Linq;
using Components.Entities;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>The auction house: pages, buying, withdrawing, listing and their refusals.</summary>
    public class SaleTests
    {
        static int Rows(Session s) => s.Find("PanelSaleItemList").transform.childCount;

        [Fact]
        public void BuyingWithdrawingAndListingGoThroughTheAuctionHouse()
        {
            using (var s = new Session())
            {
                s.Run("click btnPaimai");
                s.Wait(1);
                Assert.Equal("价格：5元宝 数量：5", s.Text("PanelSaleItemList/#1/ItemPrice"));
                // The first row is the character's own listing, so its button withdraws instead of
                // buying.
                Assert.Equal("撤下", s.Text("PanelSaleItemList/#0/btnBuy/Text"));
                s.Run("click PanelSaleItemList/#1/btnBuy");
                // Buying first asks for confirmation, with the price shown in red.
                Assert.Contains("<color=red>5</color>元宝", s.Text("lblConfirmMessage"));
                s.Run("click btnConfirm");
                s.Wait(1);
                Assert.Equal(7, ScreenItems.Item(s, "60").HumIdx);
                s.Run("click PanelSaleItemList/#0/btnBuy");
                s.Wait(1);
                // Withdrawing sets StoreWhere 0 on the item, and the next listing moves up into
                // row 0.
                Assert.Equal(0, ScreenItems.Item(s, "40").StoreWhere);
                Assert.Equal("布衣(男)", s.Text("PanelSaleItemList/#0/ItemName"));
                s.Run("click btnCloseSale");
                s.Run("click btnPackage");
                s.Run("click btnSale");
                s.Run("click PanelPackageItemList/#0");
                // Selecting a bag item fills the amount with its whole count, which is 5.
                Assert.Equal("5", s.Find("txtItemInSaleNum").GetComponent<InputField>().text);
                s.Run("type txtItemInSaleNum 2");
                s.Run("type txtItemInSalePrice 3");
                s.Run("click btnPutItemInSale");
                s.Wait(1);
                // Listing 2 of the 5 leaves 3 in the bag.
                Assert.Equal(3, ScreenItems.Item(s, "1").Count);
                Sale listed = s.Server.World.Sales.Last();
                Assert.Equal((2, 3, "道尘"), (listed.HumItems.Count, listed.Diamond, listed.Saler));
                // 200 diamonds, less 5 for the purchase and 1 for the listing fee.
                Assert.Equal(200 - 5 - 1, s.Server.World.Characters[0].Hum.nGameDiamond);
            }
        }

        [Fact]
        public void PagesHoldTenRowsAndACategoryStartsAtItsFirstPage()
        {
            using (var s = new Session(setup: w =>
            {
                // Adds eleven sales at 1 diamond each. With the world's own sales that makes 14,
                // so page one holds 10 rows and page two holds 4.
                for (int k = 100; k < 111; k++)
                {
                    var item = new HumItems { Idx = k.ToString(), HumIdx = 12, StoreWhere = -3, Count = 1, Items = w.Items[0] };
                    w.HumItems.Add(item);
                    w.Sales.Add(new Sale { Id = k, HIId = k, HumItems = item, Diamond = 1, Saler = "战神", SalerId = 12, AddTime = DateTime.Now });
                }
            }))
            {
                s.Run("click btnPaimai");
                s.Wait(1);
                Assert.Equal(10, Rows(s));
                // The first page has no previous-page button, and the last page has no next-page
                // button.
                Assert.Null(s.Find("btnLast"));
                s.Run("click btnNext");
                s.Wait(1);
                Assert.Equal(4, Rows(s));
                Assert.Null(s.Find("btnNext"));
                s.Run("click PanelSaleList/Sale(Clone)/btnshoushiType");
                s.Wait(1);
                Assert.Equal(1, Rows(s));
                Assert.Equal("金戒指", s.Text("PanelSaleItemList/#0/ItemName"));
                Assert.Null(s.Find("btnLast"));
                // The category request asks for page 0 even though page two was showing.
                Assert.EndsWith("\"TypeId\":2,\"PageIndex\":0}", s.Received("GetSaleList").Last());
            }
        }

        [Fact]
        public void ListingErrorsAreShownAndAWholeStackIsListed()
        {
            using (var s = new Session())
            {
                s.Run("click btnPackage");
                s.Run("click btnSale");
                s.Run("click PanelPackageItemList/#1");
                s.Run("click btnPutItemInSale");
                // With no price typed, the client refuses the listing as below 1.
                Assert.Equal("价格必须大于等于1", s.Text("lblItemSaleAlertMessage"));
                s.Run("type txtItemInSalePrice 4");
                s.Run("type txtItemInSaleNum 0");
                s.Run("click btnPutItemInSale");
                Assert.Equal("数量必须大于等于1", s.Text("lblItemSaleAlertMessage"));
                s.Run("type txtItemInSaleNum 4");
                s.Run("click btnPutItemInSale");
                // The second bag item holds 3, so 4 is too many.
                Assert.Equal("数量超过了该物品的数目", s.Text("lblItemSaleAlertMessage"));
                // None of the three refusals sends a request.
                Assert.Empty(s.Received("PutItemInSale"));
                s.Run("type txtItemInSaleNum 3");
                s.Run("click btnPutItemInSale");
                s.Wait(1);
                // Listing all 3 keeps the entry and marks it StoreWhere -3, and the listing panel
                // closes.
                Assert.Equal(-3, ScreenItems.Item(s, "2").StoreWhere);
                Assert.False(s.Active("PanelPutItemInSale"));
            }
        }

        [Fact]
        public void WithoutDiamondsNothingIsBoughtOrListedAndAFreshListingStays()
        {
            using (var s = new Session("战神", setup: w => w.Characters[1].Hum.nGameDiamond = 0))
            {
                s.Run("click btnPaimai");
                s.Wait(1);
                // A row's button can show the listing's time left, here 23 hours.
                Assert.Equal("剩23小时", s.Text("PanelSaleItemList/#1/btnBuy/Text"));
                s.Run("click PanelSaleItemList/#1/btnBuy");
                s.Run("click PanelSaleItemList/#0/btnBuy");
                s.Run("click btnConfirm");
                // With 0 diamonds, the purchase is refused on the client.
                Assert.Equal("你的元宝不足", s.Text("lblSystemMessage"));
                s.Run("click btnPackage");
                s.Run("click PanelPackageItemList/#0");
                s.Run("type txtItemInSalePrice 4");
                s.Run("click btnPutItemInSale");
                // The 1-diamond listing fee is checked before anything is sent.
                Assert.Equal("手续费需要1元宝", s.Text("lblItemSaleAlertMessage"));
                s.Wait(1);
                // No withdraw, buy or listing request reached the server.
                Assert.Empty(s.Received("CancleSaleItem").Concat(s.Received("BuySaleItem")).Concat(s.Received("PutItemInSale")));
            }
        }
    }
}
