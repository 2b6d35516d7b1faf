/*
 * Turns character, package, dress, store and shop data from the server into UI state. It also
 * turns the player's clicks back into request messages sent with Game.SendMessage. Server events
 * land in the On...EventCallback methods. These copy or filter data into GameSettings and then
 * redraw through ShowHumDataInfo, ShowPackageItems, ShowDressItems and ShowStoreItems. The view
 * flags isInstore, isInshop, isInPackage, isInhumData, isInSale and isShowOtherDress are set by
 * the Show/Hide methods. CheckItemDescButtonState reads them to decide which buttons the item
 * description panel offers and which action each one runs. temHumItems holds the item under
 * inspection, and every OnClick handler acts on it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using UnityEngine.UI;
using Components.Enumerations;
using SimpleFramework;
using Components.Entities;

public partial class GameMainControl : MonoBehaviour
{
    /// <summary>
    /// 鼠标按钮移进事件
    /// </summary>
    /// <param name="sender"></param>
    void Button_MouseEnterEvent(object sender)
    {
        // The sender's ToString() result is passed to ShowButtonTips as the key that selects which
        // tip is shown.
        ShowButtonTips(sender.ToString());
    }

    /// <summary>
    /// 鼠标按钮移出事件
    /// </summary>
    /// <param name="sender"></param>
    void Button_MouseExitEvent(object sender)
    {
        HideBtnToolTips();
    }
    /// <summary>
    /// 检测到游戏速变事件
    /// </summary>
    private void OnSpeedHackDetected()
    {
    }
    #region 设置鼠标指针
    private void SetGameCursor()
    {
        // The hotspot is Vector2.zero, so the click point is the texture's top-left corner;
        // CursorMode.Auto lets Unity choose hardware or software cursor rendering.
        UnityEngine.Cursor.SetCursor(cursorTexture, Vector2.zero, UnityEngine.CursorMode.Auto);
    }
    #endregion

    #region 接收到玩家个人数据
    private void OnGetHumDataEventCallback(EventBase eb)
    {
        // The event payload is not read; the data is taken from GameSettings.humData, which is
        // expected to be filled before this event fires.
        ShowHumDataInfo();
    }
    #endregion

    #region 显示人物个人信息
    /// <summary>
    /// 显示人物个人信息
    /// </summary>
    private void ShowHumDataInfo()
    {
        // The name labels are always refreshed. Everything below runs only when the loaded data
        // belongs to the logged-in character, so data for a different name leaves the rest of the
        // panel unchanged.
        lblCharName.text = GameSettings.humData.sChrName;if (AppConst.IsPhoneClient) { lblHumCharName.text = GameSettings.humData.sChrName; }
        if (GameSettings.sCharName == GameSettings.humData.sChrName)
        {
            if (!AppConst.IsPhoneClient)
            {
                // Only the non-phone layout shows the nIncSpell value next to the level.
                lblLevel.text = "等级：" + GameSettings.humData.ablility.Level + "  荣誉点：" + GameSettings.humData.nIncSpell;
            }
            else
            {
                lblLevel.text = "等级：" + GameSettings.humData.ablility.Level;
            }
            // GetJobString returns the job name and also writes the attack label (lblDC) and
            // clears lblSC as a side effect, so this one call fills three labels.
            lblJob.text = "职业：" + GetJobString((JobTypeEnums)GameSettings.humData.btJob, GameSettings.humData.ablility, false);
            lblAC.text = "防御：" + GameSettings.humData.ablility.AC + "-" + GameSettings.humData.ablility.MaxAc;
            lblMC.text = "魔防：" + GameSettings.humData.ablility.MAC + "-" + GameSettings.humData.ablility.MaxMac;
            // lblGoldNum is null-checked here, while lblDiamondNum on the next line is used
            // without a check.
            if (lblGoldNum != null) { lblGoldNum.text = string.Empty + GameSettings.humData.nGold; }
            lblDiamondNum.text = string.Empty + GameSettings.humData.nGameDiamond;
            maxExp = GameSettings.humData.ablility.MaxExp;
            // The label is formatted as "VIP<level> (<nBindGold>/<next threshold>)", with the
            // level taken from GetVipLevel on nBindGold and the threshold from GetNextVipNum on
            // that level.
            lblVip.text = "VIP" + GetVipLevel(GameSettings.humData.nBindGold) + " (" + GameSettings.humData.nBindGold + "/" + GetNextVipNum(GetVipLevel(GameSettings.humData.nBindGold)) + ")";
            if (humBg != null)
            {
                // On phone the portrait depends on job and sex, giving six textures. If btJob
                // matches none of the three jobs, the sprite is left as it was. Off phone, only
                // sex is used, choosing between textures 1 and 2.
                if (AppConst.IsPhoneClient)
                {
                    if (GameSettings.humData.btJob == (byte)JobTypeEnums.Warrior)
                    {
                        if (GameSettings.humData.btSex)
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture1;
                        }
                        else
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture2;
                        }
                    }
                    else if (GameSettings.humData.btJob == (byte)JobTypeEnums.Wizard)
                    {
                        if (GameSettings.humData.btSex)
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture3;
                        }
                        else
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture4;
                        }
                    }
                    else if (GameSettings.humData.btJob == (byte)JobTypeEnums.Taos)
                    {
                        if (GameSettings.humData.btSex)
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture5;
                        }
                        else
                        {
                            humBg.GetComponent<Image>().sprite = humBgTexture6;
                        }
                    }
                }
                else
                {
                    if (GameSettings.humData.btSex)
                    {
                        humBg.GetComponent<Image>().sprite = humBgTexture1;
                    }
                    else
                    {
                        humBg.GetComponent<Image>().sprite = humBgTexture2;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 根据职业获取字符串
    /// </summary>
    /// <param name="job"></param>
    /// <returns></returns>
    private string GetJobString(JobTypeEnums job, Ability ablility, bool isOther)
    {
        // isOther chooses between the other-player labels (lblOtherDC/lblOtherSC) and the player's
        // own labels. Each known job writes its own stat range: DC–MaxDc, MC–MaxMc or SC–MaxSc.
        // For example, a Wizard with MC 5 and MaxMc 12 gets "法术：5-12".
        switch (job)
        {
            case JobTypeEnums.Warrior:
                if (isOther)
                {
                    lblOtherDC.text = "攻击：" + ablility.DC + "-" + ablility.MaxDc;
                    lblOtherSC.text = string.Empty;
                }
                else
                {
                    lblDC.text = "攻击：" + ablility.DC + "-" + ablility.MaxDc;
                    lblSC.text = string.Empty;
                }
                return "战士";
            case JobTypeEnums.Wizard:
                if (isOther)
                {
                    lblOtherDC.text = "法术：" + ablility.MC + "-" + ablility.MaxMc;
                    lblOtherSC.text = string.Empty;
                }
                else
                {
                    lblDC.text = "法术：" + ablility.MC + "-" + ablility.MaxMc;
                    lblSC.text = string.Empty;
                }
                return "法师";
            case JobTypeEnums.Taos:
                if (isOther)
                {
                    lblOtherDC.text = "道术：" + ablility.SC + "-" + ablility.MaxSc;
                    lblOtherSC.text = string.Empty;
                }
                else
                {
                    lblDC.text = "道术：" + ablility.SC + "-" + ablility.MaxSc;
                    lblSC.text = string.Empty;
                }
                return "道士";
            default:
                // An unknown job returns the fallback name without touching any label, so the
                // attack labels keep their previous text.
                return "神秘职业";
        }
    }
    #endregion

    #region 绑定设置
    /// <summary>
    /// 绑定设置
    /// </summary>
    private void BindSettings()
    {
        // Copies the four saved auto-sell flags onto their toggles; SaveSettings does the reverse.
        if (GameSettings.sellBlue)
        {
            checkBlue.isOn = true;
        }
        else
        {
            checkBlue.isOn = false;
        }

        if (GameSettings.sellWhite)
        {
            checkWhite.isOn = true;
        }
        else
        {
            checkWhite.isOn = false;
        }


        if (GameSettings.sellYellow)
        {
            checkYellow.isOn = true;
        }
        else
        {
            checkYellow.isOn = false;
        }

        if (GameSettings.sellBook)
        {
            checkBook.isOn = true;
        }
        else
        {
            checkBook.isOn = false;
        }
    }
    /// <summary>
    /// 保存设置
    /// </summary>
    public void SaveSettings()
    {
        // autoSell becomes true if any one of the four toggles is on, and is then stored as
        // GameSettings.autoSellOut.
        bool autoSell = false;
        if (checkBlue.isOn)
        {
            GameSettings.sellBlue = true;
            autoSell = true;
        }
        else
        {
            GameSettings.sellBlue = false;
        }

        if (checkWhite.isOn)
        {
            GameSettings.sellWhite = true;
            autoSell = true;
        }
        else
        {
            GameSettings.sellWhite = false;
        }

        if (checkYellow.isOn)
        {
            GameSettings.sellYellow = true;
            autoSell = true;
        }
        else
        {
            GameSettings.sellYellow = false;
        }

        if (checkBook.isOn)
        {
            GameSettings.sellBook = true;
            autoSell = true;
        }
        else
        {
            GameSettings.sellBook = false;
        }

        if (autoSell)
        {
            GameSettings.autoSellOut = true;
        }
        else
        {
            GameSettings.autoSellOut = false;
        }

        // The settings are written to XML before the sell rule is sent to AutoSellItem, so the
        // stored flags already match what is sent.
        GameSettings.SaveXMLSettings();

        if (GameSettings.autoSellOut)
        {
            // Builds a comma-separated rule from the chosen groups, in a fixed order: white 0,
            // blue 1, yellow 2, book -4. The order does not depend on the order the toggles were
            // ticked.
            string autoSellValue = string.Empty;
            if (GameSettings.sellWhite)
            {
                autoSellValue += "0,";
            }

            if (GameSettings.sellBlue)
            {
                autoSellValue += "1,";
            }

            if (GameSettings.sellYellow)
            {
                autoSellValue += "2,";
            }

            if (GameSettings.sellBook)
            {
                autoSellValue += "-4,";
            }

            // The optional level limit comes from the scene's "txtLevel" input. It is appended
            // only when the field exists and parses as an int; text such as "abc" is silently left
            // out.
            GameObject txtLevelObj = UnityEngine.GameObject.Find("txtLevel");
            if (txtLevelObj != null)
            {
                string txtLevelValue = txtLevelObj.GetComponent<InputField>().text;
                if ((txtLevelValue != null) && (txtLevelValue != string.Empty))
                {
                    int sellLevel = 0;
                    if (int.TryParse(txtLevelValue, out sellLevel))
                    {
                        autoSellValue += "LV" + sellLevel;
                    }
                }
            }

            // Removes the trailing comma left when no level was appended. For example, white and
            // book with no level gives "0,-4," and becomes "0,-4"; with level 30 it is "0,-4,LV30"
            // and nothing is trimmed.
            autoSellValue = autoSellValue.TrimEnd(',');
            if (autoSellValue.Length == 0)
            {
                autoSellValue = "-1";
            }
            AutoSellItem(autoSellValue);
        }
        else
        {
            // An empty string is sent when no toggle is on.
            AutoSellItem(string.Empty);
        }

        lblSettingsMessage.text = "设置保存成功！";
    }
    #endregion

    #region 获取放置挂机结果
    /// <summary>
    /// 获取放置挂机结果
    /// </summary>
    public void GetAutoFightResult()
    {
        Debug.Log("获取离线经验");
        // The request is keyed by the logged-in character name; the reply arrives through
        // OnGetAutoFightResultEventCallback.
        Game.SendMessage(Operations.GetAutoFightResult(GameSettings.sCharName));
    }
    /// <summary>
    /// 获取放置挂机结果事件回调
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetAutoFightResultEventCallback(EventBase eb)
    {
        // eventValue is cast straight to string, so the event must carry a string payload.
        string backMessage = (string)eb.eventValue;
        lblSystemMessage.text = "【系统】：" + backMessage;
    }
    #endregion

    #region 显示、关闭个人数据界面
    /// <summary>
    /// 显示、关闭个人数据界面
    /// </summary>
    public void ShowHumdataUI()
    {
        // Only the flag is set here; CheckItemDescButtonState later reads it to offer the unequip
        // action.
        isInhumData = true;
    }
    #endregion

    #region 显示、关闭战斗界面
    /// <summary>
    /// 显示、关闭战斗界面
    /// </summary>
    public void ShowFightUI()
    {
        if (panelFight != null)
        {
            panelFight.SetActive(true);
        }
    }
    #endregion

    #region 显示、关闭传送功能界面
    /// <summary>
    /// 显示、关闭传送功能界面
    /// </summary>
    public void ShowScenes()
    {
        if (panelScenes != null)
        {
            panelScenes.SetActive(true);
        }
    }
    /// <summary>
    /// 隐藏传送功能界面
    /// </summary>
    public void HideScenes()
    {
        panelScenes.SetActive(false);
    }

    public void EnterScenes()
    {
        // Calls within 10 seconds of the last accepted call are ignored. The timestamp only moves
        // forward when a call gets through, so repeated clicks do not extend the wait.
        if ((DateTime.Now - lastEnterScenesTime).TotalMilliseconds < 10000)
        {
            return;
        }
        lastEnterScenesTime = DateTime.Now;
        panelScenes.SetActive(true);
    }
    #endregion

    #region 显示人物穿戴界面
    /// <summary>
    /// 显示人物穿戴界面
    /// </summary>
    private void ShowDress()
    {
        if (GameSettings.humData != null)
        {
            // The dress request carries both the character index and the logged-in name.
            HumDataIndex hdi = new HumDataIndex();
            hdi.nIdx = GameSettings.humData.nIdx;
            hdi.sChrName = GameSettings.sCharName;
            Game.SendMessage(Operations.GetUserDressInfo(hdi));
        }
    }
    #endregion

    #region 显示人物包裹界面
    /// <summary>
    /// 显示人物包裹界面
    /// </summary>
    public void ShowPackageInfo()
    {
        if (GameSettings.humData != null)
        {
            // Unlike ShowDress, this request carries only nIdx.
            HumDataIndex hdi = new HumDataIndex();
            hdi.nIdx = GameSettings.humData.nIdx;
            Game.SendMessage(Operations.GetUserPackageInfo(hdi));
        }
    }
    #endregion

    #region 显示人物背包界面
    /// <summary>
    /// 显示人物背包界面
    /// </summary>
    public void ShowPackage(bool showUI)
    {
        // The package request is sent even when showUI is false, so closing through this method
        // still refreshes the package data.
        if (GameSettings.humData != null)
        {
            HumDataIndex hdi = new HumDataIndex();
            hdi.nIdx = GameSettings.humData.nIdx;
            Game.SendMessage(Operations.GetUserPackageInfo(hdi));
        }
        packageUI.SetActive(showUI);
        // Opening or closing the package clears the human-data and sell flags. isInPackage follows
        // showUI, so CheckItemDescButtonState treats clicks as package clicks only while the
        // package is shown.
        isInhumData = false;
        isInPackage = showUI;
        isInSell = false;
    }
    #endregion

    #region 显示用户仓库信息
    /// <summary>
    /// 显示交易仓库界面
    /// </summary>
    public void ShowStore()
    {
        // The store and shop views exclude each other, so the shop UI and its flag are turned off.
        storeUI.SetActive(true);
        if (shopUI != null) { shopUI.SetActive(false); }
        isInstore = true;
        isInshop = false;
        isInSell = false;
        // GameSettings.humData is read here without a null check, so the character data must
        // already be loaded before the store is opened.
        Game.SendMessage(Operations.GetUserStoreInfo(GameSettings.humData.nIdx));
    }
    #endregion

    #region 显示包裹物品
    private void OnGetPackageItemsEventCallback(EventBase eb)
    {
        // Clearing isDressIng here means any pending dress state ends once the package reply
        // arrives.
        isDressIng = false;
        ShowPackageItems();
        FreshHumData();
    }
    #endregion

    #region 显示包裹和穿戴的物品
    private void OnGetPackageAndDressItemsEventCallback(EventBase eb)
    {
        // eventValue must be a List<HumItems> holding both package and dress entries.
        List<HumItems> lstHumItems = (List<HumItems>)eb.eventValue;
        if (lstHumItems.Count > 0)
        {
            // Only the first entry's HumIdx is checked. If it belongs to another character, the
            // whole list is dropped and nothing is redrawn.
            if (lstHumItems[0].HumIdx != GameSettings.humDataIdx)
            {
                return;
            }
        }
        else
        {
            // An empty reply redraws from the lists already in GameSettings without clearing them,
            // and skips FreshHumData.
            ShowPackageItems();
            ShowDressItems(false);
            return;
        }
        // The lists are replaced with new ones rather than cleared, so code that still holds the
        // old lists keeps the old contents.
        GameSettings.humPackageList = new List<HumItems>();
        GameSettings.humDressList = new List<HumItems>();
        foreach (HumItems humItems in lstHumItems)
        {
            // StoreWhere 0 marks the package and values above 0 mark dress slots. Entries with
            // Count 0, or with a negative StoreWhere, are dropped.
            if (humItems.StoreWhere == 0 && humItems.Count > 0)
            {
                GameSettings.humPackageList.Add(humItems);
            }
            else if (humItems.StoreWhere > 0 && humItems.Count > 0)
            {
                GameSettings.humDressList.Add(humItems);
            }
        }
        ShowPackageItems();
        ShowDressItems(false);
        FreshHumData();
    }
    #endregion

    #region 显示穿戴信息
    /// <summary>
    /// 显示穿戴信息
    /// </summary>
    private void ShowDressItems(bool isOther)
    {
        // Slot image 14 is hidden on every redraw. It becomes visible again only if BindDress
        // turns it back on for an item in that slot.
        GameObject dressImg;
        if (isOther)
        {
            dressImg = GameObject.Find("imgOtherItem14");
            if (dressImg != null)
            {
                dressImg.GetComponent<Image>().enabled = false;
            }
        }
        else
        {
            dressImg = GameObject.Find("imgItem14");
            if (dressImg != null)
            {
                dressImg.GetComponent<Image>().enabled = false;
            }
        }
        //先显示未装备图片
        for (int i = 1; i <= 14; i++)
        {
            GameObject dressMask;
            if (isOther)
            {
                dressMask = GameObject.Find("OtherDressMask" + i);
            }
            else
            {
                dressMask = GameObject.Find("DressMask" + i);
            }
            if (dressMask != null)
            {
                dressMask.GetComponentInChildren<Image>().sprite = dressGridTexture;
            }

            GameObject dress;
            if (isOther)
            {
                dress = GameObject.Find("OtherDress" + i);
            }
            else
            {
                dress = GameObject.Find("Dress" + i);
            }

            if (dress != null)
            {
                dress.GetComponentInChildren<Image>().sprite = whiteDressTexture;
            }
        }

        List<HumItems> dressList;
        if (isOther)
        {
            // otherHumDressList is used for another player's equipment and humDressList for the
            // player's own.
            dressList = GameSettings.otherHumDressList;
        }
        else
        {
            dressList = GameSettings.humDressList;
        }
        if (dressList != null)
        {
            foreach (HumItems item in dressList)
            {
                // StoreWhere is passed as the slot number and Items.Source as the image source for
                // BindDress.
                BindDress(item.StoreWhere, item.Items.Source, item, isOther);
            }
        }
    }
    #endregion

    #region 显示交易仓库
    /// <summary>
    /// 显示交易仓库物品
    /// </summary>
    private void ShowStoreItems()
    {
        // Above VIP 6, each extra level adds 8 store slots on top of 40; for example VIP 8 gives
        // 40 + 2×8 = 56. At VIP 6 or below, GridNumCount keeps whatever value it already had.
        if (GetVipLevel(GameSettings.humData.nBindGold) > 6)
        {
            GridNumCount = 40 + (GetVipLevel(GameSettings.humData.nBindGold) - 6) * 8;
        }
        // -1 is the second argument that BindGridItem receives for the store list.
        BindGridItem(GameSettings.humStoreList, -1);
    }
    #endregion

    #region 接收到人物穿戴信息处理
    /// <summary>
    /// The payload is ignored; the redraw uses GameSettings.humDressList.
    /// </summary>
    private void OnGetDressItemsEventCallback(EventBase eb)
    {
        ShowDressItems(false);
        FreshHumData();
    }
    #endregion

    #region 接收到交易仓库物品信息
    /// <summary>
    /// 接收到交易仓库物品信息
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetStoreItemsEventCallback(EventBase eb)
    {
        // After drawing the store, the package is requested again so both grids show the result of
        // an item moving in or out of the store.
        ShowStoreItems();
        if (GameSettings.humData != null)
        {
            HumDataIndex hdi = new HumDataIndex();
            hdi.nIdx = GameSettings.humData.nIdx;
            Game.SendMessage(Operations.GetUserPackageInfo(hdi));
        }
    }
    #endregion

    #region 关闭交易仓库界面
    /// <summary>
    /// 关闭交易仓库界面
    /// </summary>
    public void HideStore()
    {
        isInstore = false;
        storeUI.SetActive(false);
    }
    #endregion

    #region 关闭背包界面
    /// <summary>
    /// 关闭背包界面
    /// </summary>
    public void HidePackage()
    {
        Debug.Log("close");
        packageUI.SetActive(false);
    }
    #endregion

    #region 使用物品处理
    private void UseItemLogic(HumItems humItems)
    {
        // Uses within 1 second of the last accepted use are ignored. The timestamp is set before
        // any checks, so an attempt refused for level or sex still starts the cooldown.
        if ((DateTime.Now - lastUseItemTime).TotalMilliseconds < 1000)
        {
            return;
        }
        lastUseItemTime = DateTime.Now;
        // StdMode chooses the request: one group is sent as UseItem with no client checks, a
        // second group goes through level (and for 10/11, sex) checks before DressItem, and 4 goes
        // through level and job checks. Any other StdMode does nothing.
        switch (humItems.Items.StdMode)
        {
            case 0:
            case 2:
            case 7:
            case 3:
            case 31:
            case 113:
                Game.SendMessage(Operations.UseItem(humItems));
                return;
            case 5:
            case 6:
            case 10:
            case 11:
            case 15:
            case 16:
            case 17:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 26:
            case 30:
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
                // StdMode 10 needs btSex true and 11 needs btSex false. The sex check runs before
                // the level check, so a mismatch reports sex even when the level is also too low.
                if ((humItems.Items.StdMode == 10) || (humItems.Items.StdMode == 11))
                {
                    if (((humItems.Items.StdMode == 10) && GameSettings.humData.btSex)
                    || ((humItems.Items.StdMode == 11) && !(GameSettings.humData.btSex)))
                    {
                        if (GameSettings.humData.ablility.Level >= humItems.Items.NeedLevel)
                        {
                            Game.SendMessage(Operations.DressItem(humItems));
                            return;
                        }
                        else
                        {
                            lblBroadCastMessage.text = "你等级不够，穿不起这件装备！";
                            return;
                        }
                    }
                    else
                    {
                        lblBroadCastMessage.text = "你想变性么？这件衣服不适合你！";
                        return;
                    }
                }
                else
                {
                    if (GameSettings.humData.ablility.Level >= humItems.Items.NeedLevel)
                    {
                        Game.SendMessage(Operations.DressItem(humItems));
                        return;
                    }
                    else
                    {
                        lblBroadCastMessage.text = "你等级不够，穿不起这件装备！";
                        return;
                    }
                }
            case 4:
                if (GameSettings.humData.ablility.Level >= humItems.Items.NeedLevel)
                {
                    // For StdMode 4 the item's Shape must equal the player's btJob, and the level
                    // check comes first.
                    if (humItems.Items.Shape == GameSettings.humData.btJob)
                    {
                        Game.SendMessage(Operations.UseItem(humItems));
                        return;
                    }
                    else
                    {
                        lblBroadCastMessage.text = "你不能学该职业书籍！";
                        return;
                    }
                }
                else
                {
                    lblBroadCastMessage.text = "你等级不够，无法学习该技能！";
                    return;
                }
            default:
                break;
        }
    }
    private void BuyItem(HumItems humItems)
    {
        humItems.HumIdx = GameSettings.humDataIdx;
        Game.SendMessage(Operations.BuyItemInShop(humItems));
        // The balance is lowered locally right after the request is sent, without waiting for a
        // reply. AniCount 8 items cost Stock in nIncSpell, other StdMode 3 items cost Stock in
        // diamonds, and all other items cost Price in gold.
        if (humItems.Items.StdMode != 3 && humItems.Items.AniCount != 8)
        {
            GameSettings.humData.nGold -= humItems.Items.Price;
        }
        else
        {
            if (humItems.Items.AniCount == 8)
            {
                GameSettings.humData.nIncSpell -= humItems.Items.Stock;
            }
            else
            {
                GameSettings.humData.nGameDiamond -= humItems.Items.Stock;
            }
        }
        // Only the gold label is refreshed, even when the deduction was taken from nIncSpell or
        // diamonds.
        lblGoldNum.text = string.Empty + GameSettings.humData.nGold;
    }
    #endregion

    #region 物品描述处理
    /// <summary>
    /// 点击交易仓库物品处理
    /// </summary>
    public void OnClickPutItemOutStore()
    {
        panelItemDesc.SetActive(false);
        // All of these handlers act on temHumItems, the item last shown in the description panel,
        // and close that panel before sending.
        Game.SendMessage(Operations.PutItemOutStore(temHumItems));
    }
    /// <summary>
    /// 点击背包存放到交易仓库物品处理
    /// </summary>
    public void OnClickPutItemInStore()
    {
        panelItemDesc.SetActive(false);
        Game.SendMessage(Operations.PutItemInStore(temHumItems));
    }
    /// <summary>
    /// 点击背包物品卸载处理
    /// </summary>
    public void OnClickDressOutItem()
    {
        panelItemDesc.SetActive(false);
        Game.SendMessage(Operations.DressOutItem(temHumItems));
    }
    /// <summary>
    /// 点击背包物品出售处理
    /// </summary>
    public void OnClickSellItem()
    {
        panelItemDesc.SetActive(false);
        // Selling is not sent directly; it goes through a confirmation form with mode 1.
        ShowConfirmFrm(temHumItems, "你确定要卖出这个物品吗？", 1);
    }
    /// <summary>
    /// 点击购买物品处理
    /// </summary>
    public void OnClickBuyItem()
    {
        panelItemDesc.SetActive(false);
        // The three conditions do not overlap: non-3 StdMode without AniCount 8 is paid in gold
        // with Price, StdMode 3 without AniCount 8 in diamonds with Stock, and AniCount 8 in
        // nIncSpell with Stock. At most one purchase runs. If the balance is too low, nothing is
        // sent and no message is shown.
        if (temHumItems.Items.StdMode != 3 && temHumItems.Items.AniCount != 8 && temHumItems.Items.Price <= GameSettings.humData.nGold)
        {
            BuyItem(temHumItems);
            lblBroadCastMessage.text = "【系统】:【" + temHumItems.Items.Name + "】购买成功！";
        }
        if (temHumItems.Items.StdMode == 3 && temHumItems.Items.AniCount != 8 && temHumItems.Items.Stock <= GameSettings.humData.nGameDiamond)
        {
            BuyItem(temHumItems);
            lblBroadCastMessage.text = "【系统】:【" + temHumItems.Items.Name + "】购买成功！";
        }

        if (temHumItems.Items.AniCount == 8 && temHumItems.Items.Stock <= GameSettings.humData.nIncSpell)
        {
            BuyItem(temHumItems);
            lblBroadCastMessage.text = "【系统】:【" + temHumItems.Items.Name + "】购买成功！";
        }
    }
    /// <summary>
    /// 点击包裹物品使用处理
    /// </summary>
    public void OnClickUseItem()
    {
        panelItemDesc.SetActive(false);
        UseItemLogic(temHumItems);
    }
    /// <summary>
    /// 点击包裹物品洗属性处理
    /// </summary>
    public void OnClickChangeLuckItem()
    {
        ShowChangeLuckPanel();
    }
    /// <summary>
    /// 点击包裹物品极品打造处理
    /// </summary>
    public void OnClickPowerEquipItem()
    {
        ShowPowerEquipPanel();
    }

    private void CheckItemDescButtonState()
    {
        // Each button's listeners are removed before new ones are added, so reopening the panel
        // does not stack handlers. The dress button gets its action only inside the view branches
        // below. GameObject.Find only returns active objects, so these buttons must be active in
        // the scene when this runs.
        Button bts_btnDressOnItem = UnityEngine.GameObject.Find("btnDressOnItem").GetComponent<Button>();
        RectTransform rct_btnDressOnItem = bts_btnDressOnItem.GetComponent<RectTransform>();
        bts_btnDressOnItem.onClick.RemoveAllListeners();

        Button bts_btnPutItemInstore = UnityEngine.GameObject.Find("btnPutItemInstore").GetComponent<Button>();
        bts_btnPutItemInstore.onClick.RemoveAllListeners();
        bts_btnPutItemInstore.onClick.AddListener(() => OnClickPutItemInStore());
        RectTransform rct_btnPutItemInstore = UnityEngine.GameObject.Find("btnPutItemInstore").GetComponent<RectTransform>();

        Button bts_btnSellOutItem = UnityEngine.GameObject.Find("btnSellOutItem").GetComponent<Button>();
        RectTransform rct_btnSellOutItem = UnityEngine.GameObject.Find("btnSellOutItem").GetComponent<RectTransform>();
        bts_btnSellOutItem.onClick.RemoveAllListeners();
        bts_btnSellOutItem.onClick.AddListener(() => OnClickSellItem());

        Button bts_btnShowPutItemInSale = UnityEngine.GameObject.Find("btnShowPutItemInSale").GetComponent<Button>();
        RectTransform rct_btnShowPutItemInSale = UnityEngine.GameObject.Find("btnShowPutItemInSale").GetComponent<RectTransform>();
        bts_btnShowPutItemInSale.onClick.RemoveAllListeners();
        bts_btnShowPutItemInSale.onClick.AddListener(() => ShowpanelPutItemInSale());
        bts_btnShowPutItemInSale.GetComponentInChildren<Text>().text = "拍卖";

        Button bts_btnChangeLuckItem = UnityEngine.GameObject.Find("btnChangeLuckItem").GetComponent<Button>();
        RectTransform rct_btnChangeLuckItem = UnityEngine.GameObject.Find("btnChangeLuckItem").GetComponent<RectTransform>();
        bts_btnChangeLuckItem.onClick.RemoveAllListeners();
        bts_btnChangeLuckItem.onClick.AddListener(() => OnClickChangeLuckItem());

        Button bts_btnPowerEquipItem = UnityEngine.GameObject.Find("btnPowerEquipItem").GetComponent<Button>();
        RectTransform rct_btnPowerEquipItem = UnityEngine.GameObject.Find("btnPowerEquipItem").GetComponent<RectTransform>();
        bts_btnPowerEquipItem.onClick.RemoveAllListeners();
        bts_btnPowerEquipItem.onClick.AddListener(() => OnClickPowerEquipItem());

        // Buttons are hidden by setting X scale to 0 rather than deactivating them, which keeps
        // them findable by GameObject.Find on the next call. Viewing another player's dress hides
        // all six buttons.
        if (isShowOtherDress)
        {
            Debug.Log("isShowOtherDress");
            rct_btnPutItemInstore.transform.localScale = new Vector3(0f, 1f, 1f);
            rct_btnSellOutItem.transform.localScale = new Vector3(0f, 1f, 1f);
            bts_btnDressOnItem.transform.localScale = new Vector3(0f, 1f, 1f);
            rct_btnShowPutItemInSale.transform.localScale = new Vector3(0f, 1f, 1f);
            rct_btnChangeLuckItem.transform.localScale = new Vector3(0f, 1f, 1f);
            rct_btnPowerEquipItem.transform.localScale = new Vector3(0f, 1f, 1f);
        }
        else
        {
            // Everything is shown first; the branches then hide what does not apply. The flags are
            // checked in a fixed order (store, shop, package, human data, sale), and the first
            // true flag decides.
            rct_btnPutItemInstore.transform.localScale = new Vector3(1f, 1f, 1f);
            rct_btnSellOutItem.transform.localScale = new Vector3(1f, 1f, 1f);
            bts_btnDressOnItem.transform.localScale = new Vector3(1f, 1f, 1f);
            rct_btnShowPutItemInSale.transform.localScale = new Vector3(1f, 1f, 1f);
            rct_btnChangeLuckItem.transform.localScale = new Vector3(1f, 1f, 1f);
            rct_btnPowerEquipItem.transform.localScale = new Vector3(1f, 1f, 1f);

            if (isInstore)
            {
                bts_btnDressOnItem.GetComponentInChildren<Text>().text = "取出";

                rct_btnPutItemInstore.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnSellOutItem.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnShowPutItemInSale.transform.localScale = new Vector3(0f, 1f, 1f);
                bts_btnDressOnItem.onClick.AddListener(() => OnClickPutItemOutStore());

                rct_btnChangeLuckItem.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnPowerEquipItem.transform.localScale = new Vector3(0f, 1f, 1f);
            }
            else if (isInshop)
            {
                rct_btnPutItemInstore.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnSellOutItem.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnShowPutItemInSale.transform.localScale = new Vector3(0f, 1f, 1f);
                bts_btnDressOnItem.GetComponentInChildren<Text>().text = "购买";
                bts_btnDressOnItem.onClick.AddListener(() => OnClickBuyItem());
                rct_btnChangeLuckItem.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnPowerEquipItem.transform.localScale = new Vector3(0f, 1f, 1f);
            }
            else if (isInPackage)
            {
                rct_btnPutItemInstore.transform.localScale = new Vector3(1f, 1f, 1f);
                rct_btnSellOutItem.transform.localScale = new Vector3(1f, 1f, 1f);
                rct_btnShowPutItemInSale.transform.localScale = new Vector3(1f, 1f, 1f);
                bts_btnDressOnItem.GetComponentInChildren<Text>().text = "使用";
                bts_btnDressOnItem.onClick.AddListener(() => OnClickUseItem());
                // In the package, the reroll button is offered only for StdMode 5 or 6, and the
                // forge button for StdMode 19–24, 26 or 30.
                if (temHumItems.Items.StdMode == 5 || temHumItems.Items.StdMode == 6)
                {
                    rct_btnChangeLuckItem.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    rct_btnChangeLuckItem.transform.localScale = new Vector3(0f, 1f, 1f);
                }
                if ((temHumItems.Items.StdMode >= 19 && temHumItems.Items.StdMode <= 24) || temHumItems.Items.StdMode == 26 || temHumItems.Items.StdMode == 30)
                {
                    rct_btnPowerEquipItem.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    rct_btnPowerEquipItem.transform.localScale = new Vector3(0f, 1f, 1f);
                }
            }
            else if (isInhumData)
            {
                Debug.Log("isInhumData");
                rct_btnPutItemInstore.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnSellOutItem.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnShowPutItemInSale.transform.localScale = new Vector3(0f, 1f, 1f);
                bts_btnDressOnItem.GetComponentInChildren<Text>().text = "卸下";
                bts_btnDressOnItem.onClick.AddListener(() => OnClickDressOutItem());
                rct_btnChangeLuckItem.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnPowerEquipItem.transform.localScale = new Vector3(0f, 1f, 1f);
            }
            else if (isInSale)
            {
                rct_btnDressOnItem.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnPutItemInstore.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnSellOutItem.transform.localScale = new Vector3(0f, 1f, 1f);

                rct_btnShowPutItemInSale.transform.localScale = new Vector3(1f, 1f, 1f);

                rct_btnChangeLuckItem.transform.localScale = new Vector3(0f, 1f, 1f);
                rct_btnPowerEquipItem.transform.localScale = new Vector3(0f, 1f, 1f);

                // In the sale view, the bid action is offered only when the seller is someone
                // else; the seller's own lot shows no sale button.
                if (temSale.Saler != GameSettings.humData.sChrName)
                {
                    bts_btnShowPutItemInSale.GetComponentInChildren<Text>().text = "拍下";
                    bts_btnShowPutItemInSale.onClick.RemoveAllListeners();
                    bts_btnShowPutItemInSale.onClick.AddListener(() => BuySaleItem());
                }
                else
                {
                    rct_btnShowPutItemInSale.transform.localScale = new Vector3(0f, 1f, 1f);
                }
            }
        }
    }
    /// <summary>
    /// 显示物品描述
    /// </summary>
    private void ShowItemDesc()
    {
        lblItemAlertMessage.text = string.Empty;
        // The buttons are configured before the content is drawn. temHumItems must already be set,
        // since both steps read it.
        CheckItemDescButtonState();
        Image imgItemIcon = UnityEngine.GameObject.Find("ImageItemIcon").GetComponent<Image>();
        Sprite spt;
        // Items with Source 585 or higher load from a resource named after the item. Lower sources
        // load the sprite named by the number from the shared "Items" resource.
        if (temHumItems.Items.Source >= 585)
        {
            spt = GetSpriteResources("Items" + temHumItems.Items.Source, "Items" + temHumItems.Items.Source);
        }
        else
        {
            spt = GetSpriteResources(string.Empty + temHumItems.Items.Source, "Items");
        }
        imgItemIcon.sprite = spt;
        RectTransform sizeItemIcon = UnityEngine.GameObject.Find("ImageItemIcon").GetComponent<RectTransform>();
        // The icon is drawn at twice the texture's pixel size; for example, a 32×40 texture gives
        // a 64×80 icon.
        sizeItemIcon.sizeDelta = new Vector2(spt.texture.width * 2, spt.texture.height * 2);

        // FormatItemsTips gets false in the package, shop, store and sale views, and true
        // otherwise, such as in the equipped-item view.
        if (isInPackage || isInshop || isInstore || isInSale)
        {
            FormatItemsTips(temHumItems, UnityEngine.GameObject.Find("lblItemName").GetComponent<Text>(), false);
        }
        else
        {
            FormatItemsTips(temHumItems, UnityEngine.GameObject.Find("lblItemName").GetComponent<Text>(), true);
        }

        // Only one alert is shown. A level shortfall wins, and the sex rule is checked only when
        // the level is high enough. The sex rule matches UseItemLogic: StdMode 10 needs btSex true
        // and 11 needs btSex false.
        if (GameSettings.humData.ablility.Level < temHumItems.Items.NeedLevel)
        {
            lblItemAlertMessage.text = "你等级不够，穿不起这件装备！";
        }
        else if (temHumItems.Items.StdMode == 10 || temHumItems.Items.StdMode == 11)
        {
            if ((temHumItems.Items.StdMode == 10 && !GameSettings.humData.btSex) || (temHumItems.Items.StdMode == 11 && GameSettings.humData.btSex))
            {
                lblItemAlertMessage.text = "性别不适合！";
            }
        }
    }
    /// <summary>
    /// 隐藏物品描述
    /// </summary>
    public void HideItemDesc()
    {
        // Only hides the panel; temHumItems and the view flags are left as they are.
        panelItemDesc.SetActive(false);
    }
    #endregion

}
