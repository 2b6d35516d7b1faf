/*
 * Runs the in-game auction house, the sell, luck-transfer and strengthen cursor modes, daily
 * sign-in and crafting requests as parts of the shared GameMainControl. Each action builds a
 * request, sends it through Game.SendMessage, and a matching On...Result handler later updates
 * labels or the bag from the server's reply. The auction list works as a chain: a count request,
 * then OnGetSaleListCountResult turning the count into a page request, then OnGetSaleListResult
 * rebuilding the rows. State is shared through the isIn... mode flags, AppConst.SaleType,
 * AppConst.PageIndex and SaleTotalCount, and through temHumItems and temSale, which a click stores
 * before a confirm window or panel reads them.
 */
using UnityEngine;
using System;
using Components;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleFramework;
using SimpleFramework.Manager;
using Components.Entities;

public partial class GameMainControl : MonoBehaviour
{
    //设置推荐人
    public void Tuijian()
    {
        // Zero-pads the character index to at least four digits, so 37 becomes "0037"; longer
        // indexes pass through unchanged.
        string tj = GameSettings.humData.nIdx.ToString().PadLeft(4,'0');
        // Opens the referral page in the system browser with the padded index as its id value.
        Application.OpenURL("http://referral.example/tuijian.html?id="+tj);
    }

    #region 拍卖行
    public void ShowPanelSale()
    {
        // Opening the panel always starts at page 0 with SaleType -1, and clears the other panel
        // mode flags so that only isInSale is left on.
        AppConst.PageIndex = 0;
        panelSale.SetActive(true);
        isInSell = false;
        isInPackage = false;
        isInhumData = false;
        isInshop = false;
        isInstore = false;
        AppConst.SaleType = -1;
        isInSale = true;
        // Only the total count is requested here; the list itself is requested by
        // OnGetSaleListCountResult once the count arrives.
        Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
        // The category buttons are wired by AddSaleButtonTools on every opening of the panel.
        AddSaleButtonTools();
    }
    //在界面中添加拍卖行按钮按钮
    private void AddSaleButtonTools()
    {
        // Builds the category bar through the PanelManager on the "GameLogic" object; if that
        // component or the created object is null, no category buttons are wired and the panel
        // works unfiltered.
        PanelManager pm = GameObject.Find("GameLogic").GetComponent<PanelManager>();
        if (pm != null)
        {
            GameObject go = pm.CreateGameObjectOnParent("Sale", "PanelSaleList");
            if (go != null)
            {
                Debug.Log("Create:" + go);
                // Every category button repeats one pattern: set AppConst.SaleType to a fixed id,
                // reset to page 0 because the new filter has its own page count, and request the
                // count, which then triggers the page request.
                Button btnWeapon = go.transform.FindChild("btnWeaponType").gameObject.GetComponent<Button>();
                if (btnWeapon != null)
                {
                    btnWeapon.onClick.AddListener(
                        delegate()
                        {
                            #region 拍卖行
                            // The five category buttons use ids 1 to 5 in the order they are wired
                            // here.
                            AppConst.SaleType = 1;
                            AppConst.PageIndex = 0;
                            Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                            #endregion
                        }
                        );
                }
                Button btnshoushi = go.transform.FindChild("btnshoushiType").gameObject.GetComponent<Button>();
                if (btnshoushi != null)
                {
                    btnshoushi.onClick.AddListener(
                        delegate()
                        {
                            #region 拍卖行
                            AppConst.SaleType = 2;
                            AppConst.PageIndex = 0;
                            Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                            #endregion
                        }
                        );
                }
                Button btnfangju = go.transform.FindChild("btnfangjuType").gameObject.GetComponent<Button>();
                if (btnfangju != null)
                {
                    btnfangju.onClick.AddListener(
                        delegate()
                        {
                            #region 拍卖行
                            AppConst.SaleType = 3;
                            AppConst.PageIndex = 0;
                            Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                            #endregion
                        }
                        );
                }
                Button btncailiao = go.transform.FindChild("btncailiaoType").gameObject.GetComponent<Button>();
                if (btncailiao != null)
                {
                    btncailiao.onClick.AddListener(
                        delegate()
                        {
                            #region 拍卖行
                            AppConst.SaleType = 4;
                            AppConst.PageIndex = 0;
                            Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                            #endregion
                        }
                        );
                }
                Button btnqita = go.transform.FindChild("btnotherType").gameObject.GetComponent<Button>();
                if (btnqita != null)
                {
                    btnqita.onClick.AddListener(
                        delegate()
                        {
                            #region 拍卖行
                            AppConst.SaleType = 5;
                            AppConst.PageIndex = 0;
                            Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                            #endregion
                        }
                        );
                }
                Button btnmy = go.transform.FindChild("btnmyType").gameObject.GetComponent<Button>();
                if (btnmy != null)
                {
                    btnmy.onClick.AddListener(
                        delegate()
                        {
                            #region 拍卖行
                            // The own-listings filter uses the negated character index as its type
                            // id, so for a positive index it never equals one of the category ids
                            // 1 to 5.
                            AppConst.SaleType = -GameSettings.humDataIdx;
                            AppConst.PageIndex = 0;
                            Game.SendMessage(Operations.GetSaleListTotalCount(AppConst.SaleType));
                            #endregion
                        }
                        );
                }
            }

        }
    }

    public void ClosePanelSale()
    {
        // Clearing isInSale also makes later icon hovers show the normal item tooltip in
        // itemClick_MouseEnterEvent.
        panelSale.SetActive(false);
        isInSale = false;
    }
    /// <summary>
    /// 收到获取出售列表消息
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetSaleListResult(EventBase eb)
    {
        #region 刷新物品数量资料
        // Character data and, while the bag or auction is open, the bag view are refreshed first,
        // so a finished buy, listing or withdrawal shows in the bag even when the list panel is
        // gone.
        FreshHumData();
        if (isInPackage || isInSale)
        {
            ShowPackage(true);
        }
        #endregion
        List<Sale> SaleList = (List<Sale>)eb.eventValue;
        Debug.Log("获取拍卖行数据");
        // Returns early when the scroll content is not in the scene; the refresh above has already
        // happened by then.
        GameObject saleScrool = GameObject.Find("PanelSaleItemList");//滚动列表
        if (saleScrool == null)
        {
            return;
        }
        // Recomputes the paging buttons from the stored page index and the total from the last
        // count reply.
        GetSalePageInfo(AppConst.PageIndex, SaleTotalCount);
        float beforeHeight = saleScrool.GetComponent<RectTransform>().sizeDelta.y;
        // Destroy takes effect at the end of the frame, so the old rows are still children while
        // the new ones are added below.
        foreach (Transform ts in saleScrool.transform)
        {
            Destroy(ts.gameObject);
        }
        // A null list leaves the panel empty, with only the paging buttons updated.
        if (SaleList != null)
        {
            int i = 0;
            foreach (Sale sale in SaleList)
            {
                HumItems hi = sale.HumItems;
                GameObject go = Instantiate(saleItemSources);
                // Rows are named by their position within the page, 0, 1, 2 and so on.
                go.name = i.ToString();//增加编号
                i++;
                // Setting transform.parent keeps the world transform, so the local scale is reset
                // to 1 right after to undo any scaling picked up from the new parent.
                go.transform.parent = saleScrool.transform;
                RectTransform rect = go.GetComponent<RectTransform>();

                rect.transform.localScale = new Vector3(1f, 1f, 1f);
                // Each row is filled by matching child names; children with any other name keep
                // what the prefab gives them.
                foreach (Transform t in go.transform)
                {
                    //添加列表项内容
                    if (t.gameObject.name == "ItemName")
                    {
                        t.gameObject.GetComponent<Text>().text = sale.HumItems.Items.Name;
                    }
                    if (t.gameObject.name == "ItemPrice")
                    {
                        t.gameObject.GetComponent<Text>().text = "价格：" + sale.Diamond + "元宝 数量：" +sale.HumItems.Count;
                    }
                    if (t.gameObject.name == "ItemSaler")
                    {
                        t.gameObject.GetComponent<Text>().text = "卖家：" + sale.Saler;
                    }
                    //物品图片
                    if (t.gameObject.name == "ItemIcon")
                    {
                        // Icons with Source below 585 come from the shared "Items" sprite
                        // resource; from 585 up the sprite is loaded from its own resource named
                        // "Items" plus the Source value.
                        Sprite iconSpirte = GetSpriteResources(string.Empty + sale.HumItems.Items.Source, "Items");
                        if (sale.HumItems.Items.Source >= 585)
                        {
                            iconSpirte = GetSpriteResources("Items" + sale.HumItems.Items.Source, "Items" + sale.HumItems.Items.Source);
                        }
                        t.gameObject.GetComponent<Image>().sprite = iconSpirte;
                        // The icon gets an ItemClickCtrl carrying the Sale, so hovering it goes
                        // through itemClick_MouseEnterEvent and shows the auction tooltip.
                        t.gameObject.AddComponent(itemClickCtrlType);
                        ItemClickCtrl itemClick = t.gameObject.GetComponent<ItemClickCtrl>();
                        itemClick.sender = sale;
                        itemClick.MouseEnterEvent += new MouseEnter(itemClick_MouseEnterEvent);
                        itemClick.MouseExitEvent += new MouseExit(itemClick_MouseExitEvent);
                    }
                    //图标背景
                    if (t.gameObject.name == "ItemMask")
                    {
                        Sprite iconSpirte = whiteTexture;
                        // The background colour follows the sum of the eight stat bonuses: 0
                        // white, 1 blue, 2 yellow, 3 or more red; for example AC 1 plus Luck 2
                        // gives 3 and so red. A negative sum keeps the white set above.
                        int bonus = hi.AC + hi.DC + hi.MAC + hi.Luck + hi.MC + hi.MP + hi.HP + hi.SC;
                        if (bonus == 0)
                        {
                            iconSpirte = whiteTexture;
                        }
                        else if (bonus == 1)
                        {
                            iconSpirte = blueTexture;
                        }
                        else if (bonus == 2)
                        {
                            iconSpirte = yellowTexture;
                        }
                        else if (bonus >= 3)
                        {
                            iconSpirte = redTexture;
                        }
                        //记忆宝珠和传承卡
                        if (hi.Items.ItemID == 398)//记忆宝珠
                        {
                            iconSpirte = redTexture;
                        }
                        if (hi.Items.ItemID == 176)//传承卡
                        {
                            iconSpirte = redTexture;
                        }
                        t.gameObject.GetComponent<Image>().sprite = iconSpirte;
                    }
                    //购买按钮
                    if (t.gameObject.name == "btnBuy")
                    {
                        t.gameObject.AddComponent(itemClickCtrlType);
                        ItemClickCtrl itemClick = t.gameObject.GetComponent<ItemClickCtrl>();
                        // A listing counts as the player's own when its seller name equals the
                        // character name.
                        if (sale.Saler == GameSettings.humData.sChrName)
                        {
                            // Own listings younger than 24 hours show the remaining whole hours
                            // and get no click handler; for example one posted 5.7 hours ago
                            // truncates to 5 and shows 24 - 5 = 19. Only from 24 hours on does the
                            // button become a withdraw button wired to CancleSaleItem.
                            TimeSpan ts = DateTime.Now - sale.AddTime;
                            if (ts.TotalHours < 24)
                            {
                                t.gameObject.GetComponentInChildren<Text>().text = "剩" + (24 - (int)(DateTime.Now - sale.AddTime).TotalHours) + "小时";
                            }
                            else
                            {
                                t.gameObject.GetComponentInChildren<Text>().text = "撤下";
                                itemClick.sender = sale;
                                itemClick.ItemClickEvent += new ItemClick(CancleSaleItem);
                                itemClick.senderGameObject = t.gameObject;
                            }
                        }
                        else
                        {
                            // Listings of other players get a buy button whose click opens a
                            // confirm window through saleitemClick_ItemClickEvent.
                            t.gameObject.GetComponentInChildren<Text>().text = "拍下";
                            itemClick.sender = sale;
                            itemClick.ItemClickEvent += new ItemClick(saleitemClick_ItemClickEvent);
                            itemClick.senderGameObject = t.gameObject;
                        }
                    }

                }
            }
        }
    }

    void itemClick_MouseEnterEvent(object sender)
    {
        // One hover handler serves both bag and auction icons, and the shared isInSale flag picks
        // the tooltip, so a bag icon hovered while sale cursor mode is on also gets the auction
        // version.
        if (!isInSale)
        {
            ShowItemToolTips(sender);
        }
        else
        {
            ShowSaleItemToolTips(sender);
        }
    }
    void itemClick_MouseExitEvent(object sender)
    {
        HideItemToolTips("0");
    }
    void DressitemClick_MouseEnterEvent(object sender)
    {
        // Here sender is a boxed int slot index rather than an item; any other type makes the
        // unboxing cast throw.
        int itemIndex = (int)sender;
        ShowDressItemToolTips(itemIndex.ToString());
    }
    private void OnGetSaleListCountResult(EventBase eb)
    {
        // Stores the total for later paging calls.
        SaleTotalCount = (int)eb.eventValue;
        Debug.Log("总数为：" + SaleTotalCount);
        // Ten or fewer rows fit on one page, so the page index is forced back to 0 in case an
        // earlier filter left it higher.
        if (SaleTotalCount <= 10)
        {
            AppConst.PageIndex = 0;
        }
        // The paging buttons are updated before the page arrives; the page for the current filter
        // is then requested and OnGetSaleListResult renders it.
        GetSalePageInfo(AppConst.PageIndex, SaleTotalCount);
        SaleType st = new SaleType();
        st.PageIndex = AppConst.PageIndex;
        st.TypeId = AppConst.SaleType;
        Debug.Log("获取类型为：" + st.TypeId + "页数为:" + st.PageIndex);
        Game.SendMessage(Operations.GetSaleList(st));
    }
    /// <summary>
    /// 获取翻页数据
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <param name="TotalCount"></param>
    private void GetSalePageInfo(int pageIndex, int TotalCount)
    {
        // Handlers are removed before being added, so repeated calls leave one subscription on
        // each button instead of stacking them.
        ItemClickCtrl last = btnLast.GetComponent<ItemClickCtrl>();
        last.ItemClickEvent -= new ItemClick(GetLastSaleListPage);
        last.ItemClickEvent += new ItemClick(GetLastSaleListPage);
        ItemClickCtrl next = btnNext.GetComponent<ItemClickCtrl>();
        next.ItemClickEvent -= new ItemClick(GetNextSaleListPage);
        next.ItemClickEvent += new ItemClick(GetNextSaleListPage);
        // Pages hold 10 rows. A fractional count is raised by adding 1 rather than by a ceiling,
        // so 23 rows give 2.3 and then 3.3; the int casts below truncate back, making the last
        // page index (int)(3.3 - 1) = 2, that is pages 0 to 2. An exact 20 rows stays 2.0, with
        // last index 1.
        double pageCount = 0;
        if (TotalCount > 0)
        {
            pageCount = TotalCount / 10d;
        }
        if (pageCount > (int)pageCount)
        {
            pageCount++;
        }
        // This only sets a first state; the two checks below decide the final one. For example 5
        // rows give 0.5, then 1.5, so both buttons are turned on here, then both hidden below
        // because page 0 is also the last page, (int)(1.5 - 1) = 0.
        if (pageCount <= 1)
        {
            last.sender = 0;
            next.sender = 0;
            btnLast.SetActive(false);
            btnNext.SetActive(false);
        }
        else
        {
            btnLast.SetActive(true);
            btnNext.SetActive(true);
        }
        //判断上一页的情况
        if (pageIndex == 0)
        {
            btnLast.SetActive(false);
        }
        else
        {
            var last_index = pageIndex - 1;
            last.sender = last_index;
            btnLast.SetActive(true);
        }
        //判断下一页情况
        if (pageIndex == (int)(pageCount - 1) || (int)pageCount == 0)
        {
            btnNext.SetActive(false);
        }
        else
        {
            var next_index = pageIndex + 1;
            next.sender = next_index;
            btnNext.SetActive(true);
        }
    }
    /// <summary>
    /// 显示上一页
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="parent"></param>
    private void GetLastSaleListPage(object sender, GameObject parent)
    {
        // Sets the shared page index from the sender stored by GetSalePageInfo and asks for that
        // page directly, reusing the current filter and the stored total without a new count
        // request.
        AppConst.PageIndex = (int)sender;
        // A negative index is clamped to 0 and the previous button hidden.
        if (AppConst.PageIndex < 0)
        {
            AppConst.PageIndex = 0;
            btnLast.SetActive(false);
        }
        SaleType st = new SaleType();
        st.PageIndex = AppConst.PageIndex;
        st.TypeId = AppConst.SaleType;
        Game.SendMessage(Operations.GetSaleList(st));
    }
    /// <summary>
    /// 显示下一页
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="parent"></param>
    private void GetNextSaleListPage(object sender, GameObject parent)
    {
        // Sends the same page request as GetLastSaleListPage with the next index; both buttons are
        // recomputed when the reply reaches OnGetSaleListResult.
        AppConst.PageIndex = (int)sender;
        if (AppConst.PageIndex < 0)
        {
            AppConst.PageIndex = 0;
            btnLast.SetActive(false);
        }
        SaleType st = new SaleType();
        st.PageIndex = AppConst.PageIndex;
        st.TypeId = AppConst.SaleType;

        Game.SendMessage(Operations.GetSaleList(st));
    }
    void saleitemShowClick_ItemClickEvent(object sender, GameObject parent)
    {
        // Senders that are null or not a Sale are ignored; otherwise the item and the Sale are
        // stored in temHumItems and temSale, which ShowItemDesc then reads.
        if (sender != null)
        {
            Sale sale = sender as Sale;
            if (sale != null)
            {
                panelItemDesc.SetActive(true);
                isInhumData = false;
                isInSale = true;
                temHumItems = sale.HumItems;
                temSale = sale;
                ShowItemDesc();
            }
        }
    }
    /// <summary>
    /// 购买物品
    /// </summary>
    /// <param name="sender"></param>
    void saleitemClick_ItemClickEvent(object sender, GameObject senderGameObject)
    {
        if (sender != null)
        {
            Sale sale = sender as Sale;
            if (sale != null)
            {
                #region
                // The listing is stored for BuySaleItem before the confirm window shows the price;
                // the last argument 0 differs from the 3 and 4 passed by the luck-transfer and
                // strengthen confirmations.
                temHumItems = sale.HumItems;
                temSale = sale;
                ShowConfirmFrm(temHumItems, "你确认要拍下该物品么？这将花费<color=red>"+sale.Diamond+"</color>元宝",0);
                #endregion
            }
        }

    }
    private void BuySaleItem()
    {
        // Works on the temHumItems and temSale stored by the buy click; nothing is sent unless
        // temHumItems is set.
        if (temHumItems != null)
        {
            // Own listings are refused by comparing the seller name with the character name,
            // before any balance check.
            if (temSale.Saler == GameSettings.humData.sChrName)
            {
                lblSystemMessage.text = "不能拍下自己的物品";
            }
            else
            {
                // The local check allows a price equal to the balance, for example 120 diamonds
                // can buy a 120 listing but not a 121 one; Buyer is set to the character index
                // before the request goes out.
                if (GameSettings.humData.nGameDiamond >= temSale.Diamond)
                {
                    temSale.Buyer = GameSettings.humData.nIdx;
                    Game.SendMessage(Operations.BuySaleItem(temSale));
                }
                else
                {
                    lblSystemMessage.text = "你的元宝不足";
                }
            }
        }
    }
    private void CancleSaleItem(object sender, GameObject senderGameObject)
    {
        if (senderGameObject != null)
        {
            // The button row is hidden at once, before the withdraw request is sent and before any
            // reply.
            senderGameObject.SetActive(false);
        }
        if (sender != null)
        {
            Sale sale = sender as Sale;
            if (sale != null)
            {
                Game.SendMessage(Operations.CancleSaleItem(sale));
            }
        }
    }
    /// <summary>
    /// 放上拍卖
    /// </summary>
    public void PutItemToSale()
    {
        Debug.Log("PutItemToSale");
        Sale sale = new Sale();
        HumItems hi = new HumItems();
        // The alert label is looked up by name each call and receives every validation message
        // below.
        Text txtAlert = GameObject.Find("lblItemSaleAlertMessage").GetComponent<Text>();
        int saleNum = 0;
        int salePrice = 0;
        // Empty text leaves the value at 0, which the checks below reject; other text is trimmed
        // before conversion.
        if (txtItemInSaleNum.text != string.Empty)//检查数量
        {
            saleNum = Convert.ToInt32(txtItemInSaleNum.text.Trim());
        }
        if (txtItemInSalePrice.text != string.Empty)//检查价格
        {
            salePrice = Convert.ToInt32(txtItemInSalePrice.text.Trim());
        }

        if (saleNum < 1)
        {
            txtAlert.text = "数量必须大于等于1";
            return;
        }
        if (salePrice < 1)
        {
            txtAlert.text = "价格必须大于等于1";
            return;
        }
        // Only checks that the 1-diamond fee is available; nothing is deducted here.
        if (GameSettings.humData.nGameDiamond < 1)
        {
            txtAlert.text = "手续费需要1元宝";
            return;
        }
        // The quantity must not exceed the stack in temHumItems, for example a stack of 10 accepts
        // 1 to 10.
        if (saleNum > temHumItems.Count)
        {
            txtAlert.text = "数量超过了该物品的数目";
            return;
        }



        // Selling the whole stack lists the bag item itself: its StoreWhere is set to -3 and HIId
        // is parsed from its Idx string.
        if (saleNum == temHumItems.Count)
        {
            temHumItems.StoreWhere = -3;
            sale.HumItems = temHumItems;
            sale.HIId = int.Parse(temHumItems.Idx);
        }
        else
        {
            // Selling part of a stack lowers the local count and lists a new item copied from the
            // original, with IsNew set, StoreWhere -11 and Count set to saleNum; for example
            // selling 3 of 10 leaves 7 in the bag and lists 3. HIId stays unset in this case.
            temHumItems.Count -= saleNum;
            hi.AC = temHumItems.AC;
            hi.DC = temHumItems.DC;
            hi.HP = temHumItems.HP;
            hi.HumIdx = temHumItems.HumIdx;
            hi.Idx = temHumItems.Idx;
            hi.IsNew = true;
            hi.ItemIdx = temHumItems.ItemIdx;
            hi.Items = temHumItems.Items;
            hi.Luck = temHumItems.Luck;
            hi.MAC = temHumItems.MAC;
            hi.MakeCount = temHumItems.MakeCount;
            hi.Maker = temHumItems.Maker;
            hi.MC = temHumItems.MC;
            hi.MP = temHumItems.MP;
            hi.SC = temHumItems.SC;
            hi.StoreWhere = -11;
            hi.Count = saleNum;
            sale.HumItems = hi;
        }


        // AddTime is the field the list rows use for the 24-hour withdraw window, here set to the
        // local time.
        sale.Diamond = salePrice;
        sale.Saler = GameSettings.humData.sChrName;
        sale.AddTime = DateTime.Now;
        Game.SendMessage(Operations.PutItemInSale(sale));//放置拍卖操作
        // After sending, the form closes, the bag refreshes, paging restarts at 0 and the mode
        // flags are reset so only isInSale stays on.
        ClosepanelPutItemInSale();
        ShowPackage(true);
        AppConst.PageIndex = 0;
        isInhumData = false;
        isInPackage = false;
        isInSell = false;
        isInshop = false;
        isInstore = false;
        isInSale = true;

    }
    public void ShowpanelPutItemInSale()
    {
        panelPutItemInSale.SetActive(true);
        // With no stored item only the panel opens; otherwise the icon and the full stack count
        // are filled in.
        if (temHumItems != null)
        {
            Image imgIcon = GameObject.Find("ImageSaleItemIcon").GetComponent<Image>();
            Sprite iconSpirte = GetSpriteResources(string.Empty + temHumItems.Items.Source, "Items");
            if (temHumItems.Items.Source >= 585)
            {
                iconSpirte = GetSpriteResources("Items" + temHumItems.Items.Source, "Items" + temHumItems.Items.Source);
            }
            imgIcon.sprite = iconSpirte;
            RectTransform rtImg = GameObject.Find("ImageSaleItemIcon").GetComponent<RectTransform>();
            // The icon is sized to the full pixel size of its texture, while the luck and
            // strengthen panels use half.
            rtImg.sizeDelta = new Vector2(iconSpirte.texture.width, iconSpirte.texture.height);
            this.txtItemInSaleNum.text = temHumItems.Count.ToString();
        }
    }
    public void ClosepanelPutItemInSale()
    {
        panelPutItemInSale.SetActive(false);
    }
    #endregion
    #region 出售
    /// <summary>
    /// 出售物品
    /// </summary>
    public void SaleItem()
    {
        // Flips the same isInSale flag the auction panel uses, and turns off sell and
        // luck-transfer modes.
        isInSale = !isInSale;
        isInSell = false;
        isInChangeLuck = false;
        // Cursor changes apply only in the Windows player, the macOS player and the Windows
        // editor; on other platforms only the flags change.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (!isInSale)
            {
                Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(saleCursorTexture, Vector2.zero, CursorMode.Auto);
            }
        }
    }
    #endregion
    #region 城市
    public void ShowPanelCity()
    {
        // Opening the city hides the mineral and auction panels but leaves isInSale as it was.
        panelCity.SetActive(true);
        panelMineral.SetActive(false);
        panelSale.SetActive(false);
    }
    private void ClosePanelCity()
    {
        panelCity.SetActive(false);
    }
    #endregion
    #region 回到角色列表
    public void ReturnHumList()
    {
        // Starts loading scene index 1 asynchronously; the returned operation is not kept.
        Application.LoadLevelAsync(1);
    }
    #endregion
    #region 签到
    private void OnGetSignResult(EventBase eb)
    {
        // The reply is a bool: true shows success and refreshes character data, false shows the
        // once-per-day message.
        bool result = (bool)eb.eventValue;
        if (result)
        {
            lblBroadCastMessage.text = "签到成功！";
            FreshHumData();
        }
        else
        {
            lblBroadCastMessage.text = "每天只能签到一次！";
        }
    }
    public void HumSign()
    {
        HumSign humSign = new HumSign();
        // Only the character index is sent; the server decides whether signing is allowed.
        humSign.HumIdx = GameSettings.humData.nIdx;
        Game.SendMessage(Operations.HumSign(humSign));
    }
    #endregion
    #region 合成
    /// <summary>
    /// 合成飞行棋图块
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetMakeFlyResult(EventBase eb)
    {
        // On success the bag is redrawn with ShowPackage(false), whereas the luck and strengthen
        // handlers pass true.
        bool result = (bool)eb.eventValue;
        if (result)
        {
            lblDigMineral.text = "合成成功！";
            ShowPackage(false);
        }
        else
        {
            lblDigMineral.text = "合成失败！";
        }
    }
    public void MakeFly(int type)
    {
        // The type value goes to the server unchanged, with no local cost check.
        MakeFly mkFly = new MakeFly();
        mkFly.HumIdx = GameSettings.humData.nIdx;
        mkFly.Type = type;
        Game.SendMessage(Operations.MakeFly(mkFly));
    }
    /// <summary>
    /// 合成书籍
    /// </summary>
    public void GatherBook()
    {
        // A local 50-diamond check comes before the request; the server still decides the result.
        if (GameSettings.humData.nGameDiamond < 50)
        {
            lblDigMineral.text = "合成书籍需要50元宝！";
        }
        else
        {
            Game.SendMessage(Operations.MakeBook(GameSettings.humData.nIdx));
        }
    }
    /// <summary>
    /// 合成书籍返回
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetMakeBookResult(EventBase eb)
    {
        bool result = (bool)eb.eventValue;
        if (result)
        {
            lblDigMineral.text = "合成书籍成功！";
            ShowPackage(false);
        }
        else
        {
            lblDigMineral.text = "合成书籍失败！";
        }
    }
    /// <summary>
    /// 合成装备
    /// </summary>
    public void GatherEqip()
    {
        // Unlike GatherBook, no local diamond check is made before sending.
        Game.SendMessage(Operations.MakeEquip(GameSettings.humData.nIdx));
    }
    /// <summary>
    /// 合成装备返回
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetMakeEquipResult(EventBase eb)
    {
        bool result = (bool)eb.eventValue;
        if (result)
        {
            lblDigMineral.text = "合成碎片成功！";
            ShowPackage(false);
        }
        else
        {
            lblDigMineral.text = "合成碎片失败！";
        }
    }

    #endregion
    #region 幸运值传承
    #region 鼠标开关
    public void ChangeLuckItem()
    {
        // Toggles luck-transfer mode and turns off sell and sale modes; the cursor follows the
        // same platform rule as SaleItem.
        isInChangeLuck = !isInChangeLuck;
        isInSell = false;
        isInSale = false;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (!isInChangeLuck)
            {
                Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(changeLuckCursorTexture, Vector2.zero, CursorMode.Auto);
            }
        }
    }
    #endregion
    #region 执行传承
    public void ChangeItemLuckToNewItem()
    {
        // The alert label is the one ShowChangeLuckPanel fills.
        Text txtAlert = GameObject.Find("lblItemLuckAlertMessage").GetComponent<Text>();
        //检查钱是否够
        if (GameSettings.humData.nGameDiamond < 50)
        {
            txtAlert.text = "传承需要50元宝";
            return;
        }
        #region 确认窗口
        // The confirm window names the stored item and is passed 3.
        ShowConfirmFrm(temHumItems, "你确认要把幸运值传承到<color=red>"+temHumItems.Items.Name+"</color>上吗？",3);
        #endregion
        // The bag is refreshed and the flags reset so that only isInChangeLuck stays on, keeping
        // the luck cursor mode active.
        ShowPackage(true);
        AppConst.PageIndex = 0;
        isInhumData = false;
        isInPackage = false;
        isInSell = false;
        isInshop = false;
        isInstore = false;
        isInSale = false;
        isInChangeLuck = true;
    }
    #endregion


    #region 打开传承幸运值窗口
    public void ShowChangeLuckPanel()
    {
        // Nothing happens when the panel field is null; otherwise the alert is reset to the cost
        // text on every opening.
        if (panelChangeLuckItem != null)
        {
            panelChangeLuckItem.SetActive(true);
            Text txtAlert = GameObject.Find("lblItemLuckAlertMessage").GetComponent<Text>();
            txtAlert.text = "传承需要花费50元宝";
            if (temHumItems != null)
            {
                Image imgIcon = GameObject.Find("ImageChangeLuckItemIcon").GetComponent<Image>();
                Sprite iconSpirte = GetSpriteResources(string.Empty + temHumItems.Items.Source, "Items");
                if (temHumItems.Items.Source >= 585)
                {
                    iconSpirte = GetSpriteResources("Items" + temHumItems.Items.Source, "Items" + temHumItems.Items.Source);
                }
                imgIcon.sprite = iconSpirte;
                RectTransform rtImg = GameObject.Find("ImageChangeLuckItemIcon").GetComponent<RectTransform>();
                // The icon is shown at half its texture size.
                rtImg.sizeDelta = new Vector2(iconSpirte.texture.width * 0.5f, iconSpirte.texture.height * 0.5f);
            }
        }

    }
    #endregion

    public void CloseChangeLuckPanel()
    {
        panelChangeLuckItem.SetActive(false);
    }
    /// <summary>
    /// 传承幸运值成功或失败的界面提示
    /// </summary>
    /// <param name="eb"></param>
    private void OnChangeLuckResult(EventBase eb)
    {
        // The result is reported in the luck panel's label; only a success refreshes the bag.
        Text txtAlert = GameObject.Find("lblItemLuckAlertMessage").GetComponent<Text>();
        bool result = (bool)eb.eventValue;
        if (result)
        {
            txtAlert.text = "传承成功！";
            ShowPackage(true);
        }
        else
        {
            txtAlert.text = "传承失败！";
        }
    }
    #endregion
    #region 强化装备
    public void ShowPowerEquipCursor()
    {
        // Toggles strengthen mode and turns off the sell, sale and luck-transfer modes.
        isInPowerEquip = !isInPowerEquip;
        isInSell = false;
        isInSale = false;
        isInChangeLuck = false;
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (!isInPowerEquip)
            {
                Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(powerEquipCursorTexture, Vector2.zero, CursorMode.Auto);
            }
        }
    }
    public void ShowPowerEquipPanel()
    {
        if (panelPowerEquipItem != null)
        {
            panelPowerEquipItem.SetActive(true);
            Text txtAlert = GameObject.Find("lblPowerEquipMessage").GetComponent<Text>();
            if (temHumItems != null)
            {
                // The cost is MakeCount + 1, for example an item strengthened 4 times costs 5
                // diamonds.
                txtAlert.text = "强化需要花费" + (temHumItems.MakeCount + 1) + "元宝";
                Image imgIcon = GameObject.Find("imgPowerItem").GetComponent<Image>();
                Sprite iconSpirte = null;
                if (temHumItems.Items.Source >= 585)
                {
                    iconSpirte = GetSpriteResources("Items" + temHumItems.Items.Source, "Items" + temHumItems.Items.Source);
                }
                else
                {
                    iconSpirte = GetSpriteResources(string.Empty + temHumItems.Items.Source, "Items");
                }
                imgIcon.sprite = iconSpirte;
                RectTransform rtImg = GameObject.Find("imgPowerItem").GetComponent<RectTransform>();
                rtImg.sizeDelta = new Vector2(iconSpirte.texture.width * 0.5f, iconSpirte.texture.height * 0.5f);
            }
        }
    }
    /// <summary>
    /// 强化装备提交操作
    /// </summary>
    public void PowerEquipSubmit()
    {
        // The dropdown's selected index is compared with the EquipPower values cast to int.
        Dropdown ddlPower = GameObject.Find("ddlPower").GetComponent<Dropdown>();
        Debug.Log("你选择了" + ddlPower.value);
        // The request carries only the picked stat, so it is built on a copy and the bag item
        // keeps its own stats.
        temHumItems = ProtoBuf.Serializer.DeepClone(temHumItems);
        //修改物品信息
        #region 强化
        temHumItems.AC = 0;
        temHumItems.DC = 0;
        temHumItems.HP = 0;
        temHumItems.Luck = 0;
        temHumItems.MAC = 0;
        temHumItems.MC = 0;
        temHumItems.MP = 0;
        temHumItems.SC = 0;
        // After all eight stats are zeroed, at most one is set to 1 to mark the chosen stat; an
        // index matching no EquipPower value leaves all eight at 0.
        if (ddlPower.value == (int)EquipPower.dc)
        {
            temHumItems.DC = 1;
        }
        else if (ddlPower.value == (int)EquipPower.ac)
        {
            temHumItems.AC = 1;
        }
        else if (ddlPower.value == (int)EquipPower.mac)
        {
            temHumItems.MAC = 1;
        }
        else if (ddlPower.value == (int)EquipPower.mp)
        {
            temHumItems.MP = 1;
        }
        else if (ddlPower.value == (int)EquipPower.sc)
        {
            temHumItems.SC = 1;
        }
        else if (ddlPower.value == (int)EquipPower.hp)
        {
            temHumItems.HP = 1;
        }
        else if (ddlPower.value == (int)EquipPower.mc)
        {
            temHumItems.MC = 1;
        }
        else if (ddlPower.value == (int)EquipPower.lucky)
        {
            temHumItems.Luck = 1;
        }
        #endregion
        Text txtAlert = GameObject.Find("lblPowerEquipMessage").GetComponent<Text>();
        //检查元宝是否够
        if (GameSettings.humData.nGameDiamond < temHumItems.MakeCount + 1)
        {
            txtAlert.text = "你的元宝不够！";
            return;
        }
        #region 确认窗口
        // The confirm window is passed 4 and names the item; afterwards the bag refreshes and only
        // isInPowerEquip stays on.
        ShowConfirmFrm(temHumItems, "你确认要强化<color=red>"+temHumItems.Items.Name+"</color>吗？",4);
        #endregion
        ShowPackage(true);
        AppConst.PageIndex = 0;
        isInhumData = false;
        isInPackage = false;
        isInSell = false;
        isInshop = false;
        isInstore = false;
        isInSale = false;
        isInChangeLuck = false;
        isInPowerEquip = true;
    }
    /// <summary>
    /// 强化物品成功或失败的界面提示
    /// </summary>
    /// <param name="eb"></param>
    private void OnPowerEquipItemResult(EventBase eb)
    {
        // The result is reported in the strengthen panel's label; only a success refreshes the
        // bag.
        Text txtAlert = GameObject.Find("lblPowerEquipMessage").GetComponent<Text>();
        bool result = (bool)eb.eventValue;
        if (result)
        {
            txtAlert.text = "强化成功！";
            ShowPackage(true);
        }
        else
        {
            txtAlert.text = "强化失败！";
        }
    }
    /// <summary>
    /// 关闭强化窗口
    /// </summary>
    public void ClosePowerEquipPanel()
    {
        // Only hides the panel; the strengthen cursor mode stays as it is.
        panelPowerEquipItem.SetActive(false);
    }
    #endregion


}
