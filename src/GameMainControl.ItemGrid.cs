/*
 * Drives the item grids, equipment slots, tooltips and confirm dialog of the main game screen.
 * BindGridItem and BindDress build or refresh cells and attach ItemClickCtrl handlers. Those
 * handlers send requests through Game.SendMessage with Operations. Tooltip text comes from
 * GetItemTips. The tooltip methods share the isShowTip flag, so a new tooltip appears only after
 * HideItemToolTips or HideBtnToolTips clears it. Mode flags such as isInSell, isInstore and
 * isInshop choose what a grid click does. A click stores the item in temHumItems, and
 * ShowConfirmFrm and click_ItemClickEvent read it later together with operationType.
 */
using System.Collections.Generic;
using Components.Entities;
using SimpleFramework;
using UnityEngine;
using UnityEngine.UI;

public partial class GameMainControl : MonoBehaviour
{
	/// <summary>
	/// Resets a cell by the names of its direct children: the "Text" child loses its count and the
	/// "ImageItem" child gets defaultItemTexture. The last step sets whiteTexture on the first
	/// Image that GetComponentInChildren finds, which can be the cell's own Image.
	/// </summary>
	private void ClearGrid(GameObject gridItem)
	{
		foreach (Transform item in gridItem.transform)
		{
			if (item.gameObject.name == "Text")
			{
				item.gameObject.GetComponent<Text>().text = string.Empty;
			}
			if (item.gameObject.name == "ImageItem")
			{
				item.gameObject.GetComponentInChildren<Image>().sprite = defaultItemTexture;
			}
		}
		if (gridItem != null)
		{
			gridItem.GetComponentInChildren<Image>().sprite = whiteTexture;
		}
	}

	/// <summary>
	/// Parses the slot number and sends DressOutItem for the first entry in the displayed equipment
	/// list whose StoreWhere equals it; the break stops after that one. It then refreshes the
	/// package and resets that slot's mask image. A non-numeric string makes int.Parse throw.
	/// </summary>
	public void DressDownItem(string DressIndex)
	{
		if (GameSettings.humData != null)
		{
			List<HumItems> list = !isShowOtherDress ? GameSettings.humDressList : GameSettings.otherHumDressList;
			foreach (HumItems item in list)
			{
				if (item.StoreWhere == int.Parse(DressIndex))
				{
					Game.SendMessage(Operations.DressOutItem(item));
					ShowPackage(true);
					GameObject dressMask = GameObject.Find("DressMask" + DressIndex);
					if (dressMask != null)
					{
						dressMask.GetComponentInChildren<Image>().sprite = itemMaskTexture;
						dressMask.GetComponentInChildren<Image>().color = Color.white;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Creates 7 × 7 = 49 copies of Grid at Grid's own position and rotation; the copies are
	/// neither kept nor parented here.
	/// </summary>
	private void CreateItemGridList()
	{
		for (int i = 0; i < 7; i++)
		{
			for (int j = 0; j < 7; j++)
			{
				UnityEngine.Object.Instantiate(Grid, Grid.transform.position, Grid.transform.rotation);
			}
		}
	}

	/// <summary>
	/// Builds the item's description and, only when isDress is false, appends the item worn in the
	/// same slot for comparison. Own equipped-slot tooltips pass true so an item is not compared
	/// with itself.
	/// </summary>
	private void FormatItemsTips(HumItems item, Text tips, bool isDress)
	{
		tips.text = string.Empty;
		tips.text = GetItemTips(item);
		if (!isDress)
		{
			int stdMode = item.Items.StdMode;
			// These are the StdMode values for which GetItemDressIndex returns a slot, except 54.
			if (stdMode == 5 || stdMode == 6 || stdMode == 10 || stdMode == 11 || stdMode == 15 || stdMode == 16 || stdMode == 17 || stdMode == 19 || stdMode == 20 || stdMode == 21 || stdMode == 22 || stdMode == 23 || stdMode == 24 || stdMode == 26 || stdMode == 30 || stdMode == 50 || stdMode == 51 || stdMode == 52 || stdMode == 53)
			{
				tips.text += GetSameTypeItem(stdMode);
			}
		}
	}

	/// <summary>
	/// Maps the type to a slot through GetItemDressIndex and looks only in the player's own
	/// humDressList, never the other player's list. Example: StdMode 22 gives slot 6, so a worn
	/// item with StoreWhere 6 is appended after the header. With no match, or when the list is
	/// null, the header and its default text come back.
	/// </summary>
	private string GetSameTypeItem(int stdMode)
	{
		string text = "\n----当前装备-----\n\n无装备";
		int itemDressIndex = GetItemDressIndex(stdMode);
		if (GameSettings.humDressList == null)
		{
			return text;
		}
		foreach (HumItems humDress in GameSettings.humDressList)
		{
			if (humDress.StoreWhere == itemDressIndex)
			{
				text = "\n----当前装备-----\n\n" + GetItemTips(humDress);
				break;
			}
		}
		return text;
	}

	/// <summary>
	/// Returns rich text with Unity UI color tags, one line per attribute, in this order: name,
	/// type, level requirement, class for StdMode 4, a stat block chosen by StdMode, bonuses,
	/// price, forge level and maker. It reads GameSettings.humData, so player data must be loaded
	/// before any tooltip is built.
	/// </summary>
	private string GetItemTips(HumItems item)
	{
		if (item == null)
		{
			return string.Empty;
		}
		string text = item.Items.Name + "\n";
		text = text + "<color=white>物品类型：" + GetItemType(item.Items.StdMode) + "</color>\n";
		// The requirement turns red when the player is under it, for example Level 20 against
		// NeedLevel 22.
		if (GameSettings.humData.ablility.Level < item.Items.NeedLevel)
		{
			text = text + "<color=red>需要等级：" + item.Items.NeedLevel + "</color>\n";
		}
		else
		{
			text = text + "<color=white>需要等级：" + item.Items.NeedLevel + "</color>\n";
		}
		if (item.Items.StdMode == 4)
		{
			// For StdMode 4, Shape 0, 1 and 2 pick a class line and any other value prints the
			// unrestricted line.
			if (item.Items.Shape == 0)
			{
				text += "<color=red>职业：战士</color>\n";
			}
			else if (item.Items.Shape == 1)
			{
				text += "<color=red>职业：法师</color>\n";
			}
			else if (item.Items.Shape == 2)
			{
				text += "<color=red>职业：道士</color>\n";
			}
			else
			{
				text += "<color=red>职业：不限</color>\n";
			}
		}
		// For these types AC and Mac are shown as plain restore amounts rather than as min-max
		// ranges.
		if (item.Items.StdMode == 0 || item.Items.StdMode == 7 || item.Items.StdMode == 25 || item.Items.StdMode == 31)
		{
			if (item.Items.AC > 0)
			{
				text = text + "<color=green>增加血量" + item.Items.AC + "</color>\n";
			}
			if (item.Items.Mac > 0)
			{
				text = text + "<color=green>增加魔法值" + item.Items.Mac + "</color>\n";
			}
		}
		else if (item.Items.StdMode == 3)
		{
			// StdMode 3 shows each positive base stat as a timed boost, and ItemIDs 386 and 398
			// add fixed lines of their own.
			if (item.Items.DC > 0)
			{
				text = text + "<color=green>增加攻击力" + item.Items.DC + "，持续2小时</color>\n";
			}
			if (item.Items.MC > 0)
			{
				text = text + "<color=green>增加魔力" + item.Items.MC + "，持续2小时</color>\n";
			}
			if (item.Items.SC > 0)
			{
				text = text + "<color=green>增加精神力" + item.Items.SC + "，持续2小时</color>\n";
			}
			if (item.Items.AC > 0)
			{
				text = text + "<color=green>增加体力" + item.Items.AC + "，持续2小时</color>\n";
			}
			if (item.Items.Mac > 0)
			{
				text = text + "<color=green>增加魔法值" + item.Items.Mac + "，持续2小时</color>\n";
			}
			if (item.Items.ItemID == 386)
			{
				text += "<color=green>经验双倍，持续2小时</color>\n";
			}
			if (item.Items.ItemID == 398)
			{
				text += "<color=green>使武器获得祝福</color>\n";
			}
		}
		else
		{
			// Other types show each stat as the base range from Items, with the instance's own
			// bonus added to the upper end and repeated in brackets. Example: Items.DC 2, DC2 5
			// and item.DC 1 print 2-6 (+1). With no bonus and both base values 0, the line is
			// skipped.
			if (item.Items.DC2 >= 0 || item.Items.DC >= 0)
			{
				if (item.DC > 0)
				{
					text = string.Concat(text, "<color=green>攻击：", item.Items.DC, "-", item.Items.DC2 + item.DC, "  (+", item.DC, ")</color>\n");
				}
				else if (item.Items.DC2 > 0 || item.Items.DC > 0)
				{
					text = string.Concat(text, "<color=green>攻击：", item.Items.DC, "-", item.Items.DC2, "</color>\n");
				}
			}
			if (item.Items.AC2 >= 0 || item.Items.AC >= 0)
			{
				if (item.AC > 0)
				{
					text = string.Concat(text, "<color=green>防御：", item.Items.AC, "-", item.Items.AC2 + item.AC, "  (+", item.AC, ")</color>\n");
				}
				else if (item.Items.AC2 > 0 || item.Items.AC > 0)
				{
					text = string.Concat(text, "<color=green>防御：", item.Items.AC, "-", item.Items.AC2, "</color>\n");
				}
			}
			if (item.Items.MC2 >= 0 || item.Items.MC >= 0)
			{
				if (item.MC > 0)
				{
					text = string.Concat(text, "<color=green>魔攻：", item.Items.MC, "-", item.Items.MC2 + item.MC, "  (+", item.MC, ")</color>\n");
				}
				else if (item.Items.MC2 > 0 || item.Items.MC > 0)
				{
					text = string.Concat(text, "<color=green>魔攻：", item.Items.MC, "-", item.Items.MC2, "</color>\n");
				}
			}
			if (item.Items.Mac2 >= 0 || item.Items.Mac >= 0)
			{
				// The magic-defence bonus is read from item.MAC, while the base values are
				// Items.Mac and Items.Mac2.
				if (item.MAC > 0)
				{
					text = string.Concat(text, "<color=green>魔防：", item.Items.Mac, "-", item.Items.Mac2 + item.MAC, "  (+", item.MAC, ")</color>\n");
				}
				else if (item.Items.Mac2 > 0 || item.Items.Mac > 0)
				{
					text = string.Concat(text, "<color=green>魔防：", item.Items.Mac, "-", item.Items.Mac2, "</color>\n");
				}
			}
			if (item.Items.SC2 >= 0 || item.Items.SC >= 0)
			{
				if (item.SC > 0)
				{
					text = string.Concat(text, "<color=green>道术：", item.Items.SC, "-", item.Items.SC2 + item.SC, "  (+", item.SC, ")</color>\n");
				}
				else if (item.Items.SC2 > 0 || item.Items.SC > 0)
				{
					text = string.Concat(text, "<color=green>道术：", item.Items.SC, "-", item.Items.SC2, "</color>\n");
				}
			}
		}
		if (item.Luck > 0)
		{
			text = text + "<color=yellow>幸运：+" + item.Luck + "</color>\n";
		}
		if (item.HP > 0)
		{
			text = text + "<color=yellow>体力：+" + item.HP + "</color>\n";
		}
		if (item.MP > 0)
		{
			text = text + "<color=yellow>魔法值：+" + item.MP + "</color>\n";
		}
		// The three price branches follow the shop checks in gridItemClick_ItemClickEvent. Price
		// is shown for ordinary items, and Stock with one currency label for AniCount 8. Stock
		// with another label is shown for StdMode 3 items whose AniCount is not 8.
		if (item.Items.StdMode != 3 && item.Items.AniCount != 8)
		{
			text = text + "<color=white>购买价格：" + item.Items.Price + "</color>\n";
		}
		else if (item.Items.AniCount == 8)
		{
			text = text + "<color=red>购买价格：" + item.Items.Stock + "荣誉点</color>\n";
		}
		else
		{
			text = text + "<color=red>购买价格：" + item.Items.Stock + "元宝</color>（不能卖出为元宝）\n";
		}
		if (item.MakeCount > 0)
		{
			text = text + "<color=yellow>锻造(强化)等级：" + item.MakeCount + "</color>\n";
		}
		if (!string.IsNullOrEmpty(item.Maker))
		{
			text = text + "<color=yellow>锻造者：" + item.Maker + "</color>\n";
		}
		return text;
	}

	/// <summary>
	/// Clears the tooltip, then scans the displayed equipment list for the slot. The first match,
	/// when no tooltip is already showing, is formatted, placed 90 px right of and 40 px below the
	/// mouse, and flagged. The comparison line is added only when the other player's gear is shown.
	/// Non-matching entries before it reset the text.
	/// </summary>
	public void ShowDressItemToolTips(string dressIndx)
	{
		if (placeHolderText == null)
		{
			return;
		}
		Text tips = placeHolderText.GetComponentInChildren<Text>();
		tips.text = string.Empty;
		List<HumItems> list = !isShowOtherDress ? GameSettings.humDressList : GameSettings.otherHumDressList;
		if (list == null)
		{
			return;
		}
		foreach (HumItems item in list)
		{
			if (int.Parse(dressIndx) == item.StoreWhere)
			{
				if (!isShowTip)
				{
					if (isShowOtherDress)
					{
						FormatItemsTips(item, tips, false);
					}
					else
					{
						FormatItemsTips(item, tips, true);
					}
					placeHolderText.transform.position = new Vector3(Input.mousePosition.x + 90f, Input.mousePosition.y - 40f, 0f);
					isShowTip = true;
					break;
				}
			}
			else
			{
				tips.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Returns while the tooltip still holds text, so an open tooltip is not replaced until
	/// HideItemToolTips empties it.
	/// </summary>
	public void ShowItemToolTips(object humItemObj)
	{
		if (humItemObj == null || placeHolderText == null)
		{
			return;
		}
		Text tips = placeHolderText.GetComponentInChildren<Text>();
		if (tips.text != string.Empty)
		{
			return;
		}
		tips.text = string.Empty;
		HumItems humItems = humItemObj as HumItems;
		if (!isShowTip)
		{
			FormatItemsTips(humItems, tips, false);
			// Flips to the left near the right edge. On a 1920 px screen the threshold is 1260, so
			// a mouse at x 1300 places the tip at 1210.
			if (Input.mousePosition.x > Screen.width / 2 + 300)
			{
				placeHolderText.transform.position = new Vector3(Input.mousePosition.x - 90f, Input.mousePosition.y - 40f, 0f);
			}
			else
			{
				placeHolderText.transform.position = new Vector3(Input.mousePosition.x + 90f, Input.mousePosition.y - 40f, 0f);
			}
			isShowTip = true;
		}
	}

	/// <summary>
	/// Unwraps a Sale and shows the tooltip for its HumItems, always to the right of the mouse,
	/// with no comparison against worn gear.
	/// </summary>
	public void ShowSaleItemToolTips(object saleObj)
	{
		if (saleObj != null)
		{
			Sale sale = saleObj as Sale;
			if (sale != null && placeHolderText != null)
			{
				Text tips = placeHolderText.GetComponentInChildren<Text>();
				tips.text = string.Empty;
				if (!isShowTip)
				{
					FormatItemsTips(sale.HumItems, tips, false);
					placeHolderText.transform.position = new Vector3(Input.mousePosition.x + 90f, Input.mousePosition.y - 40f, 0f);
					isShowTip = true;
				}
			}
		}
	}

	/// <summary>
	/// Uses its own placeholder but shares isShowTip with the item tooltips, so a visible item
	/// tooltip blocks button tips and the reverse. It sits 30 px left of and 30 px above the mouse.
	/// </summary>
	public void ShowButtonTips(string tipstr)
	{
		if (btnPlaceHolderText != null)
		{
			Text tips = btnPlaceHolderText.GetComponentInChildren<Text>();
			tips.text = string.Empty;
			if (!isShowTip)
			{
				tips.text = tipstr;
				btnPlaceHolderText.transform.position = new Vector3(Input.mousePosition.x - 30f, Input.mousePosition.y + 30f, 0f);
				isShowTip = true;
			}
		}
	}

	/// <summary>
	/// Clears the shared flag and text and parks the placeholder at (-200, -200), out of view.
	/// </summary>
	public void HideBtnToolTips()
	{
		if (btnPlaceHolderText != null)
		{
			isShowTip = false;
			btnPlaceHolderText.GetComponentInChildren<Text>().text = string.Empty;
			btnPlaceHolderText.transform.position = new Vector3(-200f, -200f, 0f);
		}
	}

	public void ShowConfirmFrm(object humItemObj, string message, int operationType)
	{
		// Stored before the null check, so operationType changes even when nothing is shown.
		this.operationType = operationType;
		if (humItemObj == null)
		{
			return;
		}
		// Closes the put-in-sale panel before the frame opens.
		ClosepanelPutItemInSale();
		if (ConfirmFrm == null)
		{
			return;
		}
		ConfirmFrm.SetActive(true);
		GameObject.Find("btnConfirm").SetActive(true);
		ConfirmFrm.GetComponentInChildren<Text>().text = message;
		HumItems humItems = humItemObj as HumItems;
		Image imgConfirmItem = GameObject.Find("ImgConfirmItem").GetComponent<Image>();
		if (imgConfirmItem != null)
		{
			// The icon comes from temHumItems, not from humItemObj, so the caller must set
			// temHumItems to the item being confirmed first. gridItemClick_ItemClickEvent and
			// MakeItem do this before calling here.
			imgConfirmItem.sprite = temHumItems.Items.Source < 585 ? GetSpriteResources(string.Empty + temHumItems.Items.Source, "Items") : GetSpriteResources("Items" + temHumItems.Items.Source, "Items" + temHumItems.Items.Source);
		}
		// The frame gets one ItemClickCtrl, added on the first call. Removing the handler before
		// adding it keeps that component at a single subscription, so one click sends one request.
		if (ConfirmFrm.GetComponent<ItemClickCtrl>() == null) { ConfirmFrm.gameObject.AddComponent(itemClickCtrlType); }
		ItemClickCtrl clickCtrl = ConfirmFrm.GetComponent<ItemClickCtrl>();
		if (clickCtrl != null)
		{
			clickCtrl.sender = humItems;
			clickCtrl.senderGameObject = ConfirmFrm;
			clickCtrl.ItemClickEvent -= click_ItemClickEvent;
			clickCtrl.ItemClickEvent += click_ItemClickEvent;
		}
	}

	/// <summary>
	/// Hides the frame, then acts on the operationType saved by ShowConfirmFrm. 1 sells, 2 makes, 3
	/// transfers luck and 4 strengthens, and 0 or any other value calls BuySaleItem. sender is the
	/// HumItems that ShowConfirmFrm stored in clickCtrl.sender.
	/// </summary>
	private void click_ItemClickEvent(object sender, GameObject senderGameObject)
	{
		senderGameObject.SetActive(false);
		switch (operationType)
		{
		case 0:
			BuySaleItem();
			break;
		case 1:
			Game.SendMessage(Operations.SoldItem(sender as HumItems));
			break;
		case 2:
			Game.SendMessage(Operations.MakeItem(sender as HumItems));
			break;
		case 3:
			Game.SendMessage(Operations.ChangeLuckItem(sender as HumItems));
			break;
		case 4:
			Game.SendMessage(Operations.PowerEquipItem(sender as HumItems));
			break;
		default:
			BuySaleItem();
			break;
		}
	}

	public void HideConfirmFrm()
	{
		if (ConfirmFrm != null)
		{
			ConfirmFrm.SetActive(false);
		}
	}

	/// <summary>
	/// Maps StdMode to a display label; several codes share a label, such as 5, 6 and 17, and codes
	/// not listed get the default label.
	/// </summary>
	private string GetItemType(int stdMode)
	{
		switch (stdMode)
		{
		case 0:
			return "药品";
		case 3:
			return "特效物品";
		case 4:
			return "书籍";
		case 5:
			return "武器";
		case 6:
			return "武器";
		case 7:
			return "魔法石";
		case 10:
			return "衣服";
		case 11:
			return "衣服";
		case 15:
			return "头盔";
		case 16:
			return "头盔";
		case 17:
			return "武器";
		case 19:
			return "项链";
		case 20:
			return "项链";
		case 21:
			return "项链";
		case 22:
			return "戒指";
		case 23:
			return "戒指";
		case 24:
			return "手镯";
		case 25:
			return "符文";
		case 26:
			return "手镯";
		case 30:
			return "勋章";
		case 31:
			return "药品包";
		case 43:
			return "矿物";
		case 50:
			return "腰带";
		case 51:
			return "裤子";
		case 52:
			return "鞋子";
		case 53:
			return "盾牌";
		case 54:
			return "翅膀";
		case 55:
			return "碎片";
		default:
			return "未知";
		}
	}

	/// <summary>
	/// Maps StdMode to the slot number that equipped items carry in StoreWhere and that Dress,
	/// DressMask and OtherDress object names end with. Types not listed give 0. Example: 19, 20 and
	/// 21 all give slot 2.
	/// </summary>
	private int GetItemDressIndex(int stdMode)
	{
		switch (stdMode)
		{
		case 5:
			return 8;
		case 6:
			return 8;
		case 10:
			return 4;
		case 11:
			return 4;
		case 15:
			return 1;
		case 16:
			return 1;
		case 17:
			return 8;
		case 19:
			return 2;
		case 20:
			return 2;
		case 21:
			return 2;
		case 22:
			return 6;
		case 23:
			return 6;
		case 24:
			return 3;
		case 26:
			return 5;
		case 30:
			return 10;
		case 50:
			return 11;
		case 51:
			return 12;
		case 52:
			return 9;
		case 53:
			return 13;
		case 54:
			return 14;
		default:
			return 0;
		}
	}

	public void HideItemToolTips(string GridIndex)
	{
		if (placeHolderText != null)
		{
			isShowTip = false;
			placeHolderText.GetComponentInChildren<Text>().text = string.Empty;
			placeHolderText.transform.position = new Vector3(-200f, -200f, 0f);
		}
	}

	/// <summary>
	/// Finds the slot object, keeps one ItemClickCtrl on it, and rewires its handlers with -=
	/// before +=. That way repeated binds leave a single subscription. On phone clients a click
	/// always unequips; on other clients only the player's own slots do, while both kinds get hover
	/// tooltips.
	/// </summary>
	public void BindDress(int dressIndex, int itemSourceID, HumItems item, bool isOther)
	{
		GameObject dress;
		if (isOther)
		{
			dress = GameObject.Find("OtherDress" + dressIndex);
		}
		else
		{
			dress = GameObject.Find("Dress" + dressIndex);
		}
		if (dress != null)
		{
			if (dress.GetComponent<ItemClickCtrl>() == null) { dress.AddComponent(itemClickCtrlType); }
			ItemClickCtrl clickCtrl = dress.GetComponent<ItemClickCtrl>();
			if (clickCtrl != null)
			{
				clickCtrl.sender = dressIndex;
				clickCtrl.senderGameObject = dress;
				if (AppConst.IsPhoneClient)
				{
					clickCtrl.ItemClickEvent -= DressItemClick_ItemClickEvent;
					clickCtrl.ItemClickEvent += DressItemClick_ItemClickEvent;
				}
				else if (!isOther)
				{
					clickCtrl.ItemClickEvent -= DressItemClick_ItemClickEvent;
					clickCtrl.ItemClickEvent += DressItemClick_ItemClickEvent;
				}
				clickCtrl.MouseEnterEvent -= DressitemClick_MouseEnterEvent;
				clickCtrl.MouseExitEvent -= itemClick_MouseExitEvent;
				clickCtrl.MouseEnterEvent += DressitemClick_MouseEnterEvent;
				clickCtrl.MouseExitEvent += itemClick_MouseExitEvent;
			}
			dress.GetComponentInChildren<Image>().sprite = itemMaskTexture;
			// The frame colour follows the sum of instance bonuses: 0 white, 1 blue, 2 yellow, 3
			// or more red. Example: Luck 1 and DC 2 give 3, so red. A negative sum matches no
			// branch and keeps itemMaskTexture.
			int bonus = item.AC + item.DC + item.MAC + item.Luck + item.MC + item.MP + item.HP + item.SC;
			if (bonus == 0)
			{
				dress.GetComponentInChildren<Image>().sprite = whiteDressTexture;
			}
			else if (bonus == 1)
			{
				dress.GetComponentInChildren<Image>().sprite = blueDressTexture;
			}
			else if (bonus == 2)
			{
				dress.GetComponentInChildren<Image>().sprite = yellowDressTexture;
			}
			else if (bonus >= 3)
			{
				dress.GetComponentInChildren<Image>().sprite = redDressTexture;
			}
			// These two ItemIDs always get the red frame, whatever their bonus sum.
			if (item.Items.ItemID == 398 || item.Items.ItemID == 176)
			{
				dress.GetComponentInChildren<Image>().sprite = redDressTexture;
			}
		}
		GameObject dressMask;
		if (isOther)
		{
			dressMask = GameObject.Find("OtherDressMask" + dressIndex);
		}
		else
		{
			dressMask = GameObject.Find("DressMask" + dressIndex);
		}
		// Sources under 585 load by their bare number from the Items resources; others load a
		// prefixed name from their own resource. BindGridItem and ShowConfirmFrm use the same
		// rule.
		Sprite sprite = itemSourceID < 585 ? GetSpriteResources(string.Empty + itemSourceID, "Items") : GetSpriteResources("Items" + itemSourceID, "Items" + itemSourceID);
		if (dressMask == null)
		{
			return;
		}
		dressMask.GetComponentInChildren<Image>().sprite = sprite;
		RectTransform rect = dressMask.GetComponent<RectTransform>();
		// Slot 8 is sized to 75% of the texture, so 64×48 becomes 48×36. Slot 4 uses the full
		// texture size and slot 1 a fixed 25×25.
		if (dressIndex == 8)
		{
			rect.sizeDelta = new Vector2(sprite.texture.width * 0.75f, sprite.texture.height * 0.75f);
		}
		if (dressIndex == 4)
		{
			rect.sizeDelta = new Vector2(sprite.texture.width, sprite.texture.height);
		}
		if (dressIndex == 1)
		{
			rect.sizeDelta = new Vector2(25f, 25f);
		}
		// Only slot 14 also sets a separate image, which it loads by the same source id and then
		// enables.
		if (dressIndex != 14)
		{
			return;
		}
		GameObject wingImage;
		if (isOther)
		{
			wingImage = GameObject.Find("imgOtherItem14");
		}
		else
		{
			wingImage = GameObject.Find("imgItem14");
		}
		if (wingImage != null)
		{
			sprite = GetSpriteResources("chibang" + itemSourceID, "Items");
			wingImage.GetComponentInChildren<Image>().sprite = sprite;
			wingImage.GetComponent<Image>().enabled = true;
		}
	}

	/// <summary>
	/// GridNumCount must be set before BindGridItem, which creates that many cells; the package
	/// uses 40.
	/// </summary>
	public void ShowPackageItems()
	{
		GridNumCount = 40;
		BindGridItem(GameSettings.humPackageList, 0);
	}

	/// <summary>
	/// Picks the panel from storeWhere: 0 is the package, -2 the shop, and any other value storage.
	/// It destroys the panel's old cells and fills new cells from the list in order. Unity's
	/// Destroy takes effect at the end of the frame, so old and new cells share the panel until
	/// then.
	/// </summary>
	private void BindGridItem(List<HumItems> humItemsList, int storeWhere)
	{
		GameObject itemList;
		if (storeWhere == 0)
		{
			itemList = GameObject.Find("PanelPackageItemList");
		}
		else if (storeWhere == -2)
		{
			itemList = GameObject.Find("PanelShopItemList");
		}
		else
		{
			itemList = GameObject.Find("PanelStoreItemList");
		}
		if (itemList == null)
		{
			return;
		}
		foreach (Transform item in itemList.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		// Cells past the end of the list keep the prefab look and get no click control. Entries
		// past GridNumCount are not shown.
		for (int i = 0; i < GridNumCount; i++)
		{
			GameObject cell = UnityEngine.Object.Instantiate(gridItemSources);
			cell.transform.parent = itemList.transform;
			RectTransform rect = cell.GetComponent<RectTransform>();
			rect.transform.localScale = new Vector3(1f, 1f, 1f);
			Sprite sprite = whiteTexture;
			if (humItemsList == null || i >= humItemsList.Count)
			{
				continue;
			}
			HumItems humItems = humItemsList[i];
			int bonus = humItems.AC + humItems.DC + humItems.MAC + humItems.Luck + humItems.MC + humItems.MP + humItems.HP + humItems.SC;
			if (bonus == 0)
			{
				sprite = whiteTexture;
			}
			else if (bonus == 1)
			{
				sprite = blueTexture;
			}
			else if (bonus == 2)
			{
				sprite = yellowTexture;
			}
			else if (bonus >= 3)
			{
				sprite = redTexture;
			}
			if (humItems.Items.ItemID == 398 || humItems.Items.ItemID == 176)
			{
				sprite = redTexture;
			}
			cell.GetComponent<Image>().sprite = sprite;
			// Each cell is new, so adding the control and subscribing without -= gives exactly one
			// subscription per handler.
			cell.AddComponent(itemClickCtrlType);
			ItemClickCtrl clickCtrl = cell.GetComponent<ItemClickCtrl>();
			if (clickCtrl != null)
			{
				clickCtrl.sender = humItems;
				clickCtrl.senderGameObject = cell;
				clickCtrl.ItemClickEvent += gridItemClick_ItemClickEvent;
				clickCtrl.MouseEnterEvent += itemClick_MouseEnterEvent;
				clickCtrl.MouseExitEvent += itemClick_MouseExitEvent;
			}
			foreach (Transform child in cell.transform)
			{
				// A count appears only for stacks above 1, and never in the shop.
				if (child.gameObject.name == "Text" && humItems.Count > 1 && storeWhere != -2)
				{
					child.gameObject.GetComponent<Text>().text = string.Empty + humItems.Count;
				}
				if (child.gameObject.name == "ImageItem")
				{
					child.gameObject.GetComponentInChildren<Image>().sprite = humItems.Items.Source < 585 ? GetSpriteResources(string.Empty + humItems.Items.Source, "Items") : GetSpriteResources("Items" + humItems.Items.Source, "Items" + humItems.Items.Source);
				}
			}
		}
	}

	/// <summary>
	/// Stores the item in temHumItems, which ShowConfirmFrm and the purchase checks read. A click
	/// right of the screen centre, x 960 on a 1920 px screen, acts by mode in this order: sell,
	/// auction, luck transfer, strengthen, use, store. A click left of centre buys in shop mode and
	/// otherwise takes the item out of storage.
	/// </summary>
	private void gridItemClick_ItemClickEvent(object sender, GameObject parent)
	{
		if (sender == null)
		{
			return;
		}
		HumItems humItems = sender as HumItems;
		if (humItems == null)
		{
			return;
		}
		temHumItems = humItems;
		if (Input.mousePosition.x > Screen.width / 2)
		{
			if (isInSell)
			{
				ShowConfirmFrm(humItems, "你确认要卖出该物品？", 1);
			}
			else if (isInSale)
			{
				Debug.Log("拍卖装备，物品编号为" + humItems.Idx);
				if (humItems.Items.StdMode != 54)
				{
					ShowpanelPutItemInSale();
				}
				else
				{
					lblBroadCastMessage.text = "特殊材料不能交易！";
				}
			}
			else if (isInChangeLuck)
			{
				if (humItems.Items.StdMode == 5 || humItems.Items.StdMode == 6)
				{
					ShowChangeLuckPanel();
				}
				else
				{
					lblBroadCastMessage.text = "只有武器才能传承幸运！";
				}
			}
			else if (isInPowerEquip)
			{
				// Strengthening is allowed for MakeCount 0 to 9 on StdMode 19 to 24, 26 or 30. At
				// 10 a limit message is shown, and other counts do nothing.
				if (humItems.MakeCount >= 0 && humItems.MakeCount < 10)
				{
					if ((humItems.Items.StdMode >= 19 && humItems.Items.StdMode <= 24) || humItems.Items.StdMode == 26 || humItems.Items.StdMode == 30)
					{
						ShowPowerEquipPanel();
					}
					else
					{
						lblBroadCastMessage.text = "只有饰品才能强化！";
					}
				}
				else if (humItems.MakeCount == 10)
				{
					lblBroadCastMessage.text = "最高只能强化10级！";
				}
			}
			else if (!isInstore)
			{
				UseItemLogic(humItems);
			}
			else
			{
				// The cell is cleared before the request is sent, so it shows empty at once.
				ClearGrid(parent);
				Game.SendMessage(Operations.PutItemInStore(humItems));
			}
		}
		else if (isInshop)
		{
			// The three purchase branches exclude one another, so a click buys at most once. Gold
			// is checked against Price, StdMode 3 against nGameDiamond by Stock, and AniCount 8
			// is checked against nIncSpell by Stock.
			if (humItems.Items.StdMode != 3 && temHumItems.Items.AniCount != 8 && humItems.Items.Price <= GameSettings.humData.nGold)
			{
				BuyItem(humItems);
				lblBroadCastMessage.text = "【系统】:【" + humItems.Items.Name + "】购买成功！";
			}
			if (humItems.Items.StdMode == 3 && temHumItems.Items.AniCount != 8 && humItems.Items.Stock <= GameSettings.humData.nGameDiamond)
			{
				BuyItem(humItems);
				lblBroadCastMessage.text = "【系统】:【" + humItems.Items.Name + "】购买成功！";
			}
			if (temHumItems.Items.AniCount == 8 && humItems.Items.Stock <= GameSettings.humData.nIncSpell)
			{
				BuyItem(humItems);
				lblBroadCastMessage.text = "【系统】:【" + humItems.Items.Name + "】购买成功！";
			}
		}
		else
		{
			ClearGrid(parent);
			Game.SendMessage(Operations.PutItemOutStore(humItems));
		}
	}

	/// <summary>
	/// The sender is the boxed int slot index set by BindDress; it becomes a string here because
	/// DressDownItem parses it back.
	/// </summary>
	private void DressItemClick_ItemClickEvent(object sender, GameObject parent)
	{
		if (sender != null)
		{
			int dressIndex = (int)sender;
			DressDownItem(dressIndex.ToString());
		}
	}

	/// <summary>
	/// Sets the flags so that left-side grid clicks buy, then requests category 4. The reply
	/// reaches OnGetShopItemsEventCallback, which binds shopItemsList into the shop panel.
	/// isInSale, isInChangeLuck and isInPowerEquip are not reset here.
	/// </summary>
	public void ShowShop()
	{
		isInshop = true;
		isInPackage = false;
		isInSell = false;
		isInstore = false;
		Game.SendMessage(Operations.GetShopInfo(4));
		shopUI.SetActive(true);
	}

	private void OnGetShopItemsEventCallback(EventBase eb)
	{
		BindGridItem(GameSettings.shopItemsList, -2);
	}

	/// <summary>
	/// Parses the category string from the UI and requests it; the result arrives through the same
	/// callback as ShowShop.
	/// </summary>
	public void ShowShopItemsByStdMode(string stdMode)
	{
		Game.SendMessage(Operations.GetShopInfo(int.Parse(stdMode)));
	}

	/// <summary>
	/// Clearing isInshop makes left-side grid clicks take items out of storage again.
	/// </summary>
	public void HideShop()
	{
		isInshop = false;
		shopUI.SetActive(false);
	}
}
