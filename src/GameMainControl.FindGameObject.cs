/*
 * Binds the main game screen's UI fields to scene objects by name, loads the sprites and cursor
 * textures the UI draws with, and wires button clicks and hover handlers to methods of
 * GameMainControl. Lookups use GameObject.Find, which only returns active objects, so all lookups
 * and button creation happen before the SetActive(false) calls at the end that close the panels
 * which start hidden. AppConst.IsPhoneClient selects between two layouts: the phone build finds
 * extra labels and toggles, loads different sprites, places created buttons at other coordinates
 * and hides more panels. Some buttons are not in the scene but are made by
 * PanelManager.CreateGameObjectOnParent, then relabelled and positioned here. The fields assigned
 * here belong to the partial class and are available to its other methods once this has run.
 */
using Components.Enumerations;
using SimpleFramework;
using SimpleFramework.Manager;
using UnityEngine;
using UnityEngine.UI;

 public partial  class GameMainControl 
{
	/// <summary>
	/// Runs top to bottom with no early return. Each onClick.AddListener call adds to the listeners
	/// already present, so running this method a second time makes every wired click call its
	/// handler twice. A second run after the closing SetActive(false) calls would also fail to find
	/// the hidden panels, because GameObject.Find skips inactive objects.
	/// </summary>
	private void FindGameObject()
	{
		// GameLogic must exist and be active. Find returns null otherwise, and GetComponent on
		// that null throws, so the null check below only covers a missing ResourceManager
		// component. Initialize runs before any other lookup in this method.
		resourceManager = GameObject.Find("GameLogic").GetComponent<ResourceManager>();
		if(resourceManager != null)
		{
			resourceManager.Initialize();
		}
		
		// Kept as a Type so AddComponent(itemClickCtrlType) can be used below. The
		// GetComponent<ItemClickCtrl>() after each AddComponent returns the first ItemClickCtrl on
		// the object. That is the new one only if the object had none before.
		itemClickCtrlType = typeof(ItemClickCtrl);

		// Every label below is found by its exact object name and read through GetComponent in the
		// same expression. The object must be active at this point, or the call throws and every
		// later field and listener is left unset.
		lblCharName = GameObject.Find("lblCharName").GetComponent<Text>();
		if(AppConst.IsPhoneClient == true)
		{
			// Phone-only label. On the desktop build this method does not assign lblHumCharName.
			lblHumCharName = GameObject.Find("lblHumCharName").GetComponent<Text>();
		}
		lblLevel = GameObject.Find ("lblLevel").GetComponent<Text>();
		lblAC = GameObject.Find("lblAC").GetComponent<Text>();
		lblDC = GameObject.Find("lblDC").GetComponent<Text>();
		lblHumLife = GameObject.Find ("lblHumLife").GetComponent<Text>();
		lblHumMp = GameObject.Find("lblHumMp").GetComponent<Text>();
		lblMonsterLife = GameObject.Find ("lblMonsterLife").GetComponent<Text>();
		lblPetLife = GameObject.Find ("lblPetLife").GetComponent<Text>();
		lblPetName = GameObject.Find("lblPetName").GetComponent<Text>();
		lblMonsterMp = GameObject.Find("lblMonsterMp").GetComponent<Text>();
		// Here, and for lblCDKResult, lblMessage, lblTopLevelMessage and lblExp, the scene object
		// name differs from the field name. Renaming an object in the scene must follow the
		// string, not the field.
		lblMonsterName = GameObject.Find("lblMonsterCharName").GetComponent<Text>();
		lblMC = GameObject.Find("lblMC").GetComponent<Text>();
		lblSC = GameObject.Find("lblSC").GetComponent<Text>();
		lblJob = GameObject.Find("lblJob").GetComponent<Text>();
		lblVip = GameObject.Find("lblVip").GetComponent<Text>();
		lblCDKResult = GameObject.Find("txtCKDMessage").GetComponent<Text>();
		lblTotalFightSeconds = GameObject.Find ("lblTotalFightSeconds").GetComponent<Text>();
		lblDiamondNum = GameObject.Find("lblDiamondNum").GetComponent<Text>();
		
		lblOtherCharName = GameObject.Find ("lblOtherCharName").GetComponent<Text>();
		lblOtherLevel = GameObject.Find ("lblOtherLevel").GetComponent<Text>();
		lblOtherAC = GameObject.Find("lblOtherAC").GetComponent<Text>();
		lblOtherDC = GameObject.Find("lblOtherDC").GetComponent<Text>();
		lblOtherMC = GameObject.Find("lblOtherMC").GetComponent<Text>();
		lblOtherSC = GameObject.Find("lblOtherSC").GetComponent<Text>();
		lblOtherJob = GameObject.Find("lblOtherJob").GetComponent<Text>();
		
		lblMineralMessage = GameObject.Find ("lblMineralMessage").GetComponent<Text> ();
		lblMessage = GameObject.Find ("lblFightMessage").GetComponent<Text>();
		lblSystemMessage = GameObject.Find ("lblSystemMessage").GetComponent<Text>();
		
		lblTopLevelMessage = GameObject.Find ("lblTopMessage").GetComponent<Text> ();
		lblGoldNum = GameObject.Find ("lblGoldNum").GetComponent<Text> ();
		lblExp = GameObject.Find ("lblHumExp").GetComponent<Text>();
		// Same object as lblMineralMessage, so both fields hold the same Text and writing to
		// either changes the one label.
		lblDigMineral = GameObject.Find ("lblMineralMessage").GetComponent<Text>();
		lblSettingsMessage = GameObject.Find ("lblSettingsMessage").GetComponent<Text>();
		lblBroadCastMessage = GameObject.Find("lblBroadCastMessage").GetComponent<Text>();
		if(AppConst.IsPhoneClient == true)
		{
			// Phone-only label, left unassigned by this method on desktop.
			lblItemAlertMessage = GameObject.Find ("lblItemAlertMessage").GetComponent<Text>();
		}

		// Found while still active so that it can be hidden at the end of the method on both
		// builds.
		ConfirmFrm =  GameObject.Find("ConfirmTips");

		// packageUI and PackagePanel are both given the PanelPackage object.
		packageUI = GameObject.Find ("PanelPackage");
		PackagePanel = GameObject.Find ("PanelPackage");
		storeUI = GameObject.Find("PanelStore");
		shopUI = GameObject.Find ("PanelShop");
		panelSkill = GameObject.Find("PanelSkillList");
		btnStartFight = GameObject.Find("btnStartFight");
		btnEndFight = GameObject.Find("btnEndFight");
		
		placeHolderText = GameObject.Find ("ItemTips");
		btnPlaceHolderText = GameObject.Find ("ButtonTips");
		panelTopLevel = GameObject.Find("PanelTopLevel");
		panelJJCList = GameObject.Find ("PanelJJCList");
		panelMineral = GameObject.Find ("PanelMineral");
		
		btnStartDig = GameObject.Find ("btnStartDig");
		btnEndDig = GameObject.Find ("btnEndDig");
		humBg =  GameObject.Find ("PanelhumBg");
		otherhumBg =  GameObject.Find ("OtherhumBg");
		panelHelp = GameObject.Find ("PanelHelp");
		panelOtherHumdata = GameObject.Find ("PanelOtherHumData");
		panelVip = GameObject.Find ("PanelVIP");
		panelCDK = GameObject.Find ("PanelCDK");
		panelSale = GameObject.Find("PanelSaleList");
		panelCity = GameObject.Find ("PanelCity");
		panelPutItemInSale = GameObject.Find("PanelPutItemInSale");
		panelChangeLuckItem = GameObject.Find("PanelChangeLuckItem");
		panelPowerEquipItem = GameObject.Find("PowerEquipPanel");
		panelDraw = GameObject.Find ("PanelDraw");
		btnLast = GameObject.Find ("btnLast");
		btnNext = GameObject.Find ("btnNext");
		
		
		// Names are matched exactly as written, including the lowercase spellings checkblue,
		// checkyellow and checkbook.
		checkWhite = GameObject.Find ("checkWhite").GetComponent<Toggle> ();
		checkBlue = GameObject.Find ("checkblue").GetComponent<Toggle> ();
		checkYellow = GameObject.Find ("checkyellow").GetComponent<Toggle> ();
		checkBook = GameObject.Find ("checkbook").GetComponent<Toggle> ();
		
		if(AppConst.IsPhoneClient == true)
		{
			// Second set of four toggles, present only on the phone build. On desktop the checkc
			// fields are not assigned here.
			checkcWhite = GameObject.Find ("checkCWhite").GetComponent<Toggle> ();
			checkcBlue =  GameObject.Find ("checkCblue").GetComponent<Toggle> ();
			checkcYellow = GameObject.Find ("checkCyellow").GetComponent<Toggle> ();
			checkcBook = GameObject.Find ("checkCbook").GetComponent<Toggle> ();
		}
		
		SliderhumHp = GameObject.Find ("SliderHumLife").GetComponent<Slider>();
		SlidermonsterHp = GameObject.Find ("SliderMonsterLife").GetComponent<Slider>();
		SliderhumExp = GameObject.Find ("SliderExp").GetComponent<Slider>();
		SliderHumMp = GameObject.Find ("SliderHumMp").GetComponent<Slider>();
		SliderMonsterMp = GameObject.Find ("SliderMonsterMp").GetComponent<Slider>();
		SliderPetHp = GameObject.Find ("SliderPetLife").GetComponent<Slider>();
		// fightMessageSB is kept here and later shrunk to zero scale, so it is found while active
		// like the other controls.
		fightMessageSB = GameObject.Find ("fightMessageSB").GetComponent<Scrollbar>();
		
		if(AppConst.IsPhoneClient == true)
		{
			// On phone the selection pair uses the btnBigBg sprites, and all six grid, dress and
			// mask sprites load the same asset, UI/itemGridbg. Resources.Load returns null for a
			// path that is not found, so a wrong path shows up later as a missing sprite rather
			// than failing here.
			selectTexture = Resources.Load<Sprite> ("UI/btnBigBgFocus");
			noSelectTexture = Resources.Load<Sprite> ("UI/btnBigBgNormal");
			itemGridTexture = Resources.Load<Sprite>("UI/itemGridbg"); 
			defaultItemTexture = Resources.Load<Sprite>("UI/itemGridbg"); 
			whiteDressTexture = Resources.Load<Sprite>("UI/itemGridbg"); 
			whiteTexture = Resources.Load<Sprite>("UI/itemGridbg"); 
			dressGridTexture = Resources.Load<Sprite>("UI/itemGridbg"); 
			itemMaskTexture = Resources.Load<Sprite>("UI/itemGridbg"); 
		}
		else
		{
			// Desktop uses UI/00135 for the four grid and white sprites, and UI/UIMask for the
			// dress grid and item mask.
			selectTexture = Resources.Load<Sprite> ("UI/btnBgNormal");
			noSelectTexture = Resources.Load <Sprite>("UI/00161");
			itemGridTexture = Resources.Load<Sprite>("UI/00135"); 
			defaultItemTexture = Resources.Load<Sprite>("UI/00135"); 
			whiteDressTexture = Resources.Load<Sprite>("UI/00135"); 
			whiteTexture = Resources.Load<Sprite>("UI/00135"); 
			dressGridTexture = Resources.Load<Sprite>("UI/UIMask"); 
			itemMaskTexture = Resources.Load<Sprite>("UI/UIMask"); 
		}
		// The colour sprites are the same on both builds, and each Dress variant loads the same
		// asset as its plain counterpart, for example yellowDressTexture and yellowTexture.
		yellowDressTexture = Resources.Load<Sprite> ("UI/ui_goldItem_014");
		blueDressTexture = Resources.Load<Sprite> ("UI/tx_item_blue_014");
		redDressTexture = Resources.Load<Sprite> ("UI/tx_item_purple_014");
		yellowTexture = Resources.Load<Sprite> ("UI/ui_goldItem_014");
		blueTexture = Resources.Load<Sprite> ("UI/tx_item_blue_014");
		redTexture = Resources.Load<Sprite> ("UI/tx_item_purple_014");
		
		if(AppConst.IsPhoneClient == true)
		{
			// GetSpriteResources is given the same string for both arguments. The suffix order 4,
			// 5, 3, 6, 2, 1 is the same order in which the phone head-background choice below
			// assigns humbg4, humbg5, humbg3, humbg6, humbg2 and humbg1 to Warrior, Wizard and
			// Taos with btSex true and false.
			humBgTexture1 = GetSpriteResources("hum4", "hum4");
			humBgTexture2 = GetSpriteResources("hum5", "hum5");
			humBgTexture3 = GetSpriteResources("hum3", "hum3");
			humBgTexture4 = GetSpriteResources("hum6", "hum6");
			humBgTexture5 = GetSpriteResources("hum2", "hum2");
			humBgTexture6 = GetSpriteResources("hum1", "hum1");
		}
		else
		{
			// Desktop alternates between two assets. Indices 1, 3 and 5 share UI/03221, and
			// indices 2, 4 and 6 share UI/03222.
			humBgTexture1 = Resources.Load<Sprite>("UI/03221");
			humBgTexture2 = Resources.Load<Sprite> ("UI/03222");
			humBgTexture3 = Resources.Load<Sprite> ("UI/03221");
			humBgTexture4 = Resources.Load<Sprite> ("UI/03222");
			humBgTexture5 = Resources.Load<Sprite> ("UI/03221");
			humBgTexture6 = Resources.Load<Sprite> ("UI/03222");
		}

		// Six head sprites, loaded the same way on both builds.
		headTexture1 = Resources.Load<Sprite> ("UI/00040");
		headTexture2 = Resources.Load<Sprite> ("UI/00160");
		headTexture3 = Resources.Load<Sprite> ("UI/00080");
		headTexture4 = Resources.Load<Sprite> ("UI/00200");
		headTexture5 = Resources.Load<Sprite> ("UI/00120");
		headTexture6 = Resources.Load<Sprite> ("UI/00240");

		// Cursor images are loaded as Texture2D, not Sprite, unlike the other UI assets in this
		// method.
		cursorTexture = Resources.Load<Texture2D> ("UI/cusor1");
		storeCursorTexture = Resources.Load<Texture2D>("UI/cusor3");
		saleCursorTexture = Resources.Load<Texture2D> ("UI/cusor2");
		changeLuckCursorTexture = Resources.Load<Texture2D> ("UI/ItemChange");
		powerEquipCursorTexture = Resources.Load<Texture2D> ("UI/powerEquipCursor");
		
		// Input fields for the CDK, password and sale quantity and price. As with the labels, a
		// missing object throws here.
		txtCDK = GameObject.Find ("txtCDK").GetComponent<InputField>();
		txtPWD = GameObject.Find ("txtPwd").GetComponent<InputField>();
		txtItemInSaleNum = GameObject.Find ("txtItemInSaleNum").GetComponent<InputField>();
		txtItemInSalePrice = GameObject.Find ("txtItemInSalePrice").GetComponent<InputField>();
		
		imgDC = GameObject.Find("imgDC").GetComponent<Image>();
		imgMC = GameObject.Find("imgMC").GetComponent<Image>();
		imgSC = GameObject.Find("imgSC").GetComponent<Image>();
		imgHP = GameObject.Find("imgHP").GetComponent<Image>();
		imgMP = GameObject.Find("imgMP").GetComponent<Image>();
		imgDouble = GameObject.Find("imgDouble").GetComponent<Image>();
		// Looked up without GetComponent in the same expression, so a missing head background is
		// skipped by the null check instead of throwing.
		GameObject imgHumHeadBg = GameObject.Find("imgHumHeadBg");
		if(imgHumHeadBg != null)
		{
			if(AppConst.IsPhoneClient == true)
			{
				// Phone picks the sprite by job, then by btSex. For example, Wizard with btSex
				// false gets humbg6 and Taos with btSex true gets humbg2. Any job other than
				// Warrior, Wizard or Taos leaves the Image sprite unchanged.
				if(GameSettings.humData.btJob == (byte)JobTypeEnums.Warrior)
				{
					if(GameSettings.humData.btSex)
					{
						imgHumHeadBg.GetComponent<Image>().sprite = GetSpriteResources("humbg4", "humbg4");
					}
					else
					{
						imgHumHeadBg.GetComponent<Image>().sprite = GetSpriteResources("humbg5", "humbg5");
					}
				}
				else if(GameSettings.humData.btJob == (byte)JobTypeEnums.Wizard)
				{
					if(GameSettings.humData.btSex)
					{
						imgHumHeadBg.GetComponent<Image>().sprite = GetSpriteResources("humbg3", "humbg3");
					}
					else
					{
						imgHumHeadBg.GetComponent<Image>().sprite = GetSpriteResources("humbg6", "humbg6");
					}
				}
				else if(GameSettings.humData.btJob == (byte)JobTypeEnums.Taos)
				{
					if(GameSettings.humData.btSex)
					{
						imgHumHeadBg.GetComponent<Image>().sprite = GetSpriteResources("humbg2", "humbg2");
					}
					else
					{
						imgHumHeadBg.GetComponent<Image>().sprite = GetSpriteResources("humbg1", "humbg1");
					}
				}
			}
			else
			{
				// Desktop ignores the job: btSex true gives humbg1 and false gives humbg2, which
				// is the reverse of the phone Taos case.
				if(GameSettings.humData.btSex)
				{
					imgHumHeadBg.GetComponent<Image>().sprite = GetSpriteResources("humbg1", "humbg1");
				}
				else
				{
					imgHumHeadBg.GetComponent<Image>().sprite = GetSpriteResources("humbg2", "humbg2");
				}
			}
		}

		// From here on, buttons are held as GameObjects and wired only when found. A missing
		// button is skipped silently, unlike the labels above, which throw.
		GameObject btnPackage = GameObject.Find("btnPackage");
		GameObject btnStore = GameObject.Find("btnStore");
		GameObject btnTopLevel = GameObject.Find("btnTopLevel");
		GameObject btnSkill = GameObject.Find("btnSKill");
		GameObject btnShop = GameObject.Find("btnShop");
		GameObject btnBlackSmith = GameObject.Find("btnBlackSmith");
		GameObject btnPaimai = GameObject.Find("btnPaimai");
		GameObject btnDraw = GameObject.Find("btnDraw");
		// btnStartDraw is kept in a field, while the other buttons in this group stay local to
		// this method.
		btnStartDraw = GameObject.Find("btnStartDraw");
		GameObject btnClosePackage = GameObject.Find("btnClosePackage");
		GameObject btnCloseStore = GameObject.Find("btnCloseStore");
		GameObject btnCloseShop = GameObject.Find("btnCloseShop");
		GameObject btnCloseTopLevel = GameObject.Find("btnCloseTopLevel");
		GameObject btnCloseSkill = GameObject.Find("btnCloseSkill");
		GameObject btnCloseJJC = GameObject.Find("btnCloseJJC");
		GameObject btnCloseMineral = GameObject.Find("btnCloseMineral");

		GameObject btnCloseSale = GameObject.Find("btnCloseSale");
		GameObject btnCloseputinItem = GameObject.Find("btnClosePutItemInSale");
		GameObject btnCloseChangeLuckItem = GameObject.Find("btnCloseLuckItemDesc");
		GameObject btnCloseCDK = GameObject.Find("btnCloseCDK");
		GameObject btnCloseVIP = GameObject.Find("btnCloseVIP");
		GameObject btnClosePowerEquip = GameObject.Find("btnClosePowerEquip");
		GameObject btnCloseHelp = GameObject.Find("btnCloseHelp");
		GameObject btnCloseConfirmFrm = GameObject.Find("btnCloseConfirm");
		GameObject btnChangeLuckItem = GameObject.Find("btnChangeLuckItem");
		GameObject btnSubmitPowerEquip = GameObject.Find("btnPowerWeapone");
		GameObject btnCloseOtherHumData = GameObject.Find("btnCloseOtherHumData");

		GameObject btnCloseDraw = GameObject.Find("btnCloseDraw");
		
		// Each toolbar button gets a click listener plus an ItemClickCtrl with a sender string.
		// The same Button_MouseEnterEvent and Button_MouseExitEvent handlers are subscribed on
		// every such button, so sender is the only value that differs between them.
		if(btnPackage != null)
		{
			btnPackage.GetComponent<Button>()
				.onClick.AddListener(() => {ShowPackage(true);});
			btnPackage.AddComponent(itemClickCtrlType);
			btnPackage.GetComponent<ItemClickCtrl>().sender = "背包";
			btnPackage.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnPackage.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		
		// ShowStore is also wired to btnOpenStore on the phone build.
		if(btnStore != null)
		{
			btnStore.GetComponent<Button>()
				.onClick.AddListener(() => {ShowStore();});
			btnStore.AddComponent(itemClickCtrlType);
			btnStore.GetComponent<ItemClickCtrl>().sender = "仓库";
			btnStore.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnStore.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		if(btnTopLevel != null)
		{
			btnTopLevel.GetComponent<Button>()
				.onClick.AddListener(() => {GetTopLevel();});
			btnTopLevel.AddComponent(itemClickCtrlType);
			btnTopLevel.GetComponent<ItemClickCtrl>().sender = "排行榜";
			btnTopLevel.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnTopLevel.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		if(btnSkill != null)
		{
			btnSkill.GetComponent<Button>()
				.onClick.AddListener(() => {ShowSkillList();});
			btnSkill.AddComponent(itemClickCtrlType);
			btnSkill.GetComponent<ItemClickCtrl>().sender = "技能";
			btnSkill.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnSkill.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		if(btnShop != null)
		{
			btnShop.GetComponent<Button>()
				.onClick.AddListener(() => {ShowShop();});
			btnShop.AddComponent(itemClickCtrlType);
			btnShop.GetComponent<ItemClickCtrl>().sender = "商店";
			btnShop.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnShop.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		if(btnBlackSmith != null)
		{
			btnBlackSmith.GetComponent<Button>()
				.onClick.AddListener(() => {ShowMineral();});
			btnBlackSmith.AddComponent(itemClickCtrlType);
			btnBlackSmith.GetComponent<ItemClickCtrl>().sender = "锻造及合成";
			btnBlackSmith.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnBlackSmith.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		if(btnPaimai != null)
		{
			btnPaimai.GetComponent<Button>()
				.onClick.AddListener(() => {ShowPanelSale();});
			btnPaimai.AddComponent(itemClickCtrlType);
			btnPaimai.GetComponent<ItemClickCtrl>().sender = "交易行";
			btnPaimai.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnPaimai.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		
		
		// Close buttons get only a click listener and no ItemClickCtrl or hover handlers.
		if(btnClosePackage != null)
		{
			btnClosePackage.GetComponent<Button>()
				.onClick.AddListener(() => {HidePackage();});
		}
		if(btnCloseStore != null)
		{
			btnCloseStore.GetComponent<Button>()
				.onClick.AddListener(() => {HideStore();});
		}
		if(btnCloseShop != null)
		{
			btnCloseShop.GetComponent<Button>()
				.onClick.AddListener(() => {HideShop();});
		}
		if(btnCloseTopLevel != null)
		{
			btnCloseTopLevel.GetComponent<Button>()
				.onClick.AddListener(() => {HideTopLevel();});
		}
		if(btnCloseSkill != null)
		{
			btnCloseSkill.GetComponent<Button>()
				.onClick.AddListener(() => {HideSkillList();});
		}
		if(btnCloseJJC != null)
		{
			btnCloseJJC.GetComponent<Button>()
				.onClick.AddListener(() => {HideJJCList();});
		}
		if(btnCloseMineral != null)
		{
			btnCloseMineral.GetComponent<Button>()
				.onClick.AddListener(() => {HideMineral();});
		}
		if(btnCloseSale != null)
		{
			btnCloseSale.GetComponent<Button>()
				.onClick.AddListener(() => {ClosePanelSale();});
		}
		if(btnCloseputinItem != null)
		{
			btnCloseputinItem.GetComponent<Button>()
				.onClick.AddListener(() => {ClosepanelPutItemInSale();});
		}
		if(btnCloseChangeLuckItem != null)
		{
			btnCloseChangeLuckItem.GetComponent<Button>()
				.onClick.AddListener(() => {CloseChangeLuckPanel();});
		}
		if(btnCloseCDK != null)
		{
			btnCloseCDK.GetComponent<Button>()
				.onClick.AddListener(() => {HideCDK();});
		}
		if(btnCloseVIP != null)
		{
			btnCloseVIP.GetComponent<Button>()
				.onClick.AddListener(() => {CloseVipPanel();});
		}
		if(btnClosePowerEquip != null)
		{
			btnClosePowerEquip.GetComponent<Button>()
				.onClick.AddListener(() => {ClosePowerEquipPanel();});
		}
		if(btnCloseHelp != null)
		{
			btnCloseHelp.GetComponent<Button>()
				.onClick.AddListener(() => {HideHelp();});
		}
		if(btnCloseConfirmFrm != null)
		{
			btnCloseConfirmFrm.GetComponent<Button>()
				.onClick.AddListener(() => {HideConfirmFrm();});
		}
		// btnChangeLuckItem calls ChangeItemLuckToNewItem, while btnChangeItem further down calls
		// ChangeLuckItem. These are two different methods.
		if(btnChangeLuckItem != null)
		{
			btnChangeLuckItem.GetComponent<Button>()
				.onClick.AddListener(() => {ChangeItemLuckToNewItem();});
		}
		if(btnSubmitPowerEquip != null)
		{
			// The submit button is found under the name btnPowerWeapone, while btnPowerItem
			// further down only calls ShowPowerEquipCursor.
			btnSubmitPowerEquip.GetComponent<Button>()
				.onClick.AddListener(() => {PowerEquipSubmit();});
		}
		if(btnCloseOtherHumData != null)
		{
			btnCloseOtherHumData.GetComponent<Button>()
				.onClick.AddListener(() => {HideOthereHumdataPanel();});
		}

		#region Scenes
		
		// These start as null so that, when PanelManager is missing, none of the four is created
		// and their null checks skip the wiring.
		GameObject btnScene14 = null;
		GameObject btnScene15 = null;
		GameObject btnScene16 = null;
		GameObject btnScene17 = null;
		PanelManager panelManager =  GameObject.Find ("GameLogic").GetComponent<PanelManager>();
		if(panelManager != null)
		{
			if(AppConst.IsPhoneClient == true)
			{
				
				// All four buttons are created from the name btnScene14. They go under PanelScenes
				// on phone and under PanelSelectSences on desktop, and that parent name must keep
				// this exact spelling. Buttons 15 to 17 are relabelled below, while btnScene14
				// keeps whatever text it was created with.
				btnScene14 = panelManager.CreateGameObjectOnParent("btnScene14", "PanelScenes");
				btnScene15 = panelManager.CreateGameObjectOnParent("btnScene14", "PanelScenes");
				btnScene16 = panelManager.CreateGameObjectOnParent("btnScene14", "PanelScenes");
				btnScene17 = panelManager.CreateGameObjectOnParent("btnScene14", "PanelScenes");
			}
			else
			{
				btnScene14 = panelManager.CreateGameObjectOnParent("btnScene14", "PanelSelectSences");
				btnScene15 = panelManager.CreateGameObjectOnParent("btnScene14", "PanelSelectSences");
				btnScene16 = panelManager.CreateGameObjectOnParent("btnScene14", "PanelSelectSences");
				btnScene17 = panelManager.CreateGameObjectOnParent("btnScene14", "PanelSelectSences");
				
			}
			if(btnScene14 != null)
			{
				// Each lambda passes a literal scene id, so the id is fixed when the listener is
				// added and does not depend on any variable captured later.
				btnScene14.GetComponent<Button>()
					.onClick.AddListener(() => {SelectSecen("14");});
				
				RectTransform rectbtnScene14 = btnScene14.GetComponent<RectTransform>();
				btnScene14.transform.localScale = Vector3.one;
				btnScene14.transform.localPosition = Vector3.zero;
				
				if(AppConst.IsPhoneClient == false)
				{
					// Desktop stacks the four buttons in a column at x = -100, with y at -206,
					// -166, -126 and -86, 40 apart. Phone lays them out in a row at y = -80, with
					// x at -400, -140, 120 and 380, 260 apart.
					rectbtnScene14.localPosition = new Vector3(-100, -206, 0);
				}
				else
				{
					rectbtnScene14.localPosition = new Vector3(-400, -80, 0);
				}
				
			}
			if(btnScene15 != null)
			{
				btnScene15.GetComponent<Button>()
					.onClick.AddListener(() => {SelectSecen("15");});
				// GetComponentInChildren returns the first Text on the button or its children, so
				// the created button is expected to have a single label.
				btnScene15.GetComponentInChildren<Text>().text = "黑度宫";
				RectTransform rectbtnScene15 = btnScene15.GetComponent<RectTransform>();
				btnScene15.transform.localScale = Vector3.one;
				btnScene15.transform.localPosition = Vector3.zero;
				
				if(AppConst.IsPhoneClient == false)
				{
					rectbtnScene15.localPosition = new Vector3(-100, -166, 0);
				}
				else
				{
					rectbtnScene15.localPosition = new Vector3(-140, -80, 0);
				}
			}
			
			if(btnScene16 != null)
			{
				btnScene16.GetComponent<Button>()
					.onClick.AddListener(() => {SelectSecen("16");});
				btnScene16.GetComponentInChildren<Text>().text = "潘夜神殿";
				RectTransform rectbtnScene16 = btnScene16.GetComponent<RectTransform>();
				btnScene16.transform.localScale = Vector3.one;
				btnScene16.transform.localPosition = Vector3.zero;
				
				if(AppConst.IsPhoneClient == false)
				{
					rectbtnScene16.localPosition = new Vector3(-100, -126, 0);
				}
				else
				{
					rectbtnScene16.localPosition = new Vector3(120, -80, 0);
				}
			}
			
			if(btnScene17 != null)
			{
				btnScene17.GetComponent<Button>()
					.onClick.AddListener(() => {SelectSecen("17");});
				btnScene17.GetComponentInChildren<Text>().text = "神舰";
				RectTransform rectbtnScene17 = btnScene17.GetComponent<RectTransform>();
				btnScene17.transform.localScale = Vector3.one;
				btnScene17.transform.localPosition = Vector3.zero;
				
				if(AppConst.IsPhoneClient == false)
				{
					rectbtnScene17.localPosition = new Vector3(-100, -86, 0);
				}
				else
				{
					rectbtnScene17.localPosition = new Vector3(380, -80, 0);
				}
			}
		}
		
		// These scene buttons already exist in the scene. Ids 1 to 4 and 7 to 13 are wired here;
		// no button for 5 or 6 is wired in this method.
		GameObject btnScene1 = GameObject.Find ("btnScene1");
		GameObject btnScene2 = GameObject.Find ("btnScene2");
		GameObject btnScene3 = GameObject.Find ("btnScene3");
		GameObject btnScene4 = GameObject.Find ("btnScene4");
		GameObject btnScene7 = GameObject.Find ("btnScene7");
		GameObject btnScene8 = GameObject.Find ("btnScene8");
		GameObject btnScene9 = GameObject.Find ("btnScene9");
		GameObject btnScene10 = GameObject.Find ("btnScene10");
		GameObject btnScene11 = GameObject.Find ("btnScene11");
		GameObject btnScene12 = GameObject.Find ("btnScene12");
		GameObject btnScene13 = GameObject.Find ("btnScene13");
		
		if(btnScene1 != null)
		{
			btnScene1.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("1");});
		}
		if(btnScene2 != null)
		{
			btnScene2.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("2");});
		}

		if(btnScene3 != null)
		{
			btnScene3.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("3");});
		}

		if(btnScene4 != null)
		{
			btnScene4.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("4");});
		}


		if(btnScene7 != null)
		{
			btnScene7.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("7");});
		}
		if(btnScene8 != null)
		{
			btnScene8.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("8");});
		}


		if(btnScene9 != null)
		{
			btnScene9.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("9");});
		}


		if(btnScene10 != null)
		{
			btnScene10.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("10");});
		}

		if(btnScene11 != null)
		{
			btnScene11.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("11");});
		}

		if(btnScene12 != null)
		{
			btnScene12.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("12");});
		}

		if(btnScene13 != null)
		{
			btnScene13.GetComponent<Button>()
				.onClick.AddListener(() => {SelectSecen("13");});
		}

	
		GameObject btnTowerFight = GameObject.Find("btnTowerFight");
		if(btnTowerFight != null)
		{
			btnTowerFight.GetComponent<Button>()
				.onClick.AddListener(() => {EnterTower();});
			
			if(AppConst.IsPhoneClient == false)
			{
				RectTransform rectbtnTowerFight = btnTowerFight.GetComponent<RectTransform>();
				btnTowerFight.transform.localScale = Vector3.one;
				btnTowerFight.transform.localPosition = Vector3.zero;
				// On desktop the tower button goes at (-100, -243), 37 units below btnScene14 at y
				// = -206. On phone it keeps its scene position.
				rectbtnTowerFight.localPosition = new Vector3(-100, -243,0) ;
			}
		}
		#endregion	
		
		
		// btnStartFight and btnEndFight are fields found earlier, so only their click wiring
		// happens here.
		if(btnStartFight != null)
		{
			btnStartFight.GetComponent<Button>()
				.onClick.AddListener(() => {StartFight();});
		}
		
		if(btnEndFight != null)
		{
			btnEndFight.GetComponent<Button>()
				.onClick.AddListener(() => {EndFight();});
		}
		
		GameObject btnClearPackage = GameObject.Find ("btnClearPackage");
		GameObject btnSave = GameObject.Find("btnSave");
		GameObject btnSold = GameObject.Find ("btnSold");
		GameObject btnSale = GameObject.Find ("btnSale");
		GameObject btnChangeItem = GameObject.Find ("btnChangeItem");
		GameObject btnPowerItem = GameObject.Find ("btnPowerItem");
		
		if(btnClearPackage != null)
		{
			btnClearPackage.GetComponent<Button>()
				.onClick.AddListener(() => {AutoSellItem();});
		}
		if(btnSave != null)
		{
			btnSave.GetComponent<Button>()
				.onClick.AddListener(() => {SaveSettings();});
		}
		if(btnSold != null)
		{
			btnSold.GetComponent<Button>()
				.onClick.AddListener(() => {SellItem();});
		}
		if(btnSale != null)
		{
			btnSale.GetComponent<Button>()
				.onClick.AddListener(() => {SaleItem();});
		}
		
		if(btnChangeItem != null)
		{
			btnChangeItem.GetComponent<Button>()
				.onClick.AddListener(() => {ChangeLuckItem();});
		}		
		
		if(btnPowerItem != null)
		{
			btnPowerItem.GetComponent<Button>()
				.onClick.AddListener(() => {ShowPowerEquipCursor();});
		}		
		
		GameObject btnHelp = GameObject.Find ("btnHelp");
		GameObject btnVIP = GameObject.Find ("btnVIP");
		GameObject btnCDk =  GameObject.Find ("btnCDk");
		GameObject btnTuijian = GameObject.Find ("btnTuijian");
		GameObject btnHumSign = GameObject.Find ("btnHumSign");
		GameObject btnBuyVIP = GameObject.Find("btnBuyVIP");
		// btnBuyVip1, btnShowHelp and the other locals declared without a value are assigned only
		// inside the phone block and are read only there. That keeps them definitely assigned
		// wherever they are used.
		GameObject btnBuyVip1;
		GameObject btnSubmitCDK = GameObject.Find ("btnSubmitCDK");
		GameObject btnAutoFight = GameObject.Find ("btnAutoFight");
		
		GameObject btnHum;
		GameObject btnCity;
		GameObject btnScene ;
		GameObject btnCloseItemDesc;
		GameObject btnEnterSecen;
		GameObject btnCloseScene;
		
		GameObject btnOpenStore  = GameObject.Find("btnOpenStore");
		GameObject btnShowHelp;
		if(AppConst.IsPhoneClient == true)
		{
			btnShowHelp = GameObject.Find ("btnShowHelp");
			btnBuyVip1 = GameObject.Find("btnBuyVip1");
			btnHum = GameObject.Find ("btnHum");
			btnCity = GameObject.Find ("btnCity");
			btnScene = GameObject.Find ("btnScene");
			btnCloseItemDesc = GameObject.Find ("btnCloseItemDesc");
			btnEnterSecen = GameObject.Find ("btnEnterSecen");
			btnCloseScene = GameObject.Find ("btnCloseScene");
			if(btnHum != null)
			{
				btnHum.GetComponent<Button>()
					.onClick.AddListener(() => {ShowHumdataUI();});
			}
			if(btnCity != null)
			{
				btnCity.GetComponent<Button>()
					.onClick.AddListener(() => {ShowPanelCity();});
			}
			
			if(btnScene != null)
			{
				btnScene.GetComponent<Button>()
					.onClick.AddListener(() => {ShowScenes();});
			}
			if(btnCloseItemDesc != null)
			{
				btnCloseItemDesc.GetComponent<Button>()
					.onClick.AddListener(() => {HideItemDesc();});
			}
			if(btnEnterSecen != null)
			{
				btnEnterSecen.GetComponent<Button>()
					.onClick.AddListener(() => {EnterScenes();});
			}
			if(btnCloseScene != null)
			{
				btnCloseScene.GetComponent<Button>()
					.onClick.AddListener(() => {HideScenes();});
			}
			
			// btnOpenStore is looked up on both builds but only wired on phone.
			if(btnOpenStore != null)
			{
				btnOpenStore.GetComponent<Button>()
					.onClick.AddListener(() => {ShowStore();});
			}
			if(btnBuyVip1 != null)
			{
				btnBuyVip1.GetComponent<Button>()
					.onClick.AddListener(() => {ShowVipPanel();});
			}
			if(btnShowHelp != null)
			{
				btnShowHelp.GetComponent<Button>()
					.onClick.AddListener(() => {ShowHelp();});
			}
		}
		// These buttons get a click listener and hover support, each with its own sender string.
		if(btnHelp != null)
		{
			btnHelp.GetComponent<Button>()
				.onClick.AddListener(() => {ShowHelp();});
			btnHelp.AddComponent(itemClickCtrlType);
			btnHelp.GetComponent<ItemClickCtrl>().sender = "查看游戏帮助";
			btnHelp.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnHelp.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		if(btnVIP != null)
		{
			btnVIP.GetComponent<Button>()
				.onClick.AddListener(() => {ShowVipPanel();});
			btnVIP.AddComponent(itemClickCtrlType);
			btnVIP.GetComponent<ItemClickCtrl>().sender = "查看VIP权益";
			btnVIP.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnVIP.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		if(btnCDk != null)
		{
			btnCDk.GetComponent<Button>()
				.onClick.AddListener(() => {ShowCDK();});
			btnCDk.AddComponent(itemClickCtrlType);
			btnCDk.GetComponent<ItemClickCtrl>().sender = "输入充值卡";
			btnCDk.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnCDk.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		if(btnHumSign != null)
		{
			btnHumSign.GetComponent<Button>()
				.onClick.AddListener(() => {HumSign();});
			btnHumSign.AddComponent(itemClickCtrlType);
			btnHumSign.GetComponent<ItemClickCtrl>().sender = "签到领奖励";
			btnHumSign.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);	
			btnHumSign.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		if(btnTuijian != null)
		{
			btnTuijian.GetComponent<Button>()
				.onClick.AddListener(() => {Tuijian();});
			btnTuijian.AddComponent(itemClickCtrlType);
			btnTuijian.GetComponent<ItemClickCtrl>().sender = "推广得元宝";
			btnTuijian.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnTuijian.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		if(btnBuyVIP != null)
		{
			// btnBuyVIP calls BuyVip, while btnVIP and the phone-only btnBuyVip1 only open the VIP
			// panel.
			btnBuyVIP.GetComponent<Button>()
				.onClick.AddListener(() => {BuyVip();});
		}
		
		if(btnSubmitCDK != null)
		{
			btnSubmitCDK.GetComponent<Button>()
				.onClick.AddListener(() => {GetCDKGift();});
		}
		
		if(btnAutoFight != null)
		{
			btnAutoFight.GetComponent<Button>()
				.onClick.AddListener(() => {AutoFight();});
		}			
		
		
		GameObject btnStdMode1 = GameObject.Find ("btnStdMode1");
		GameObject btnStdMode2 = GameObject.Find ("btnStdMode2");
		GameObject btnStdMode3 = GameObject.Find ("btnStdMode3");
		GameObject btnStdMode4 = GameObject.Find ("btnStdMode4");
		GameObject btnStdMode5 = GameObject.Find ("btnStdMode5");
		GameObject btnStdMode6 = GameObject.Find ("btnStdMode6");
		GameObject btnStdMode7 = GameObject.Find ("btnStdMode7");
		
		if(btnStdMode1 != null)
		{
			// The mode codes are passed as strings and do not follow the button numbers:
			// btnStdMode1 to btnStdMode7 pass "4", "5", "22", "20", "0", "26" and "3". btnMakeBook
			// below passes "8".
			btnStdMode1.GetComponent<Button>()
				.onClick.AddListener(() => {ShowShopItemsByStdMode("4");});
		}
		if(btnStdMode2 != null)
		{
			btnStdMode2.GetComponent<Button>()
				.onClick.AddListener(() => {ShowShopItemsByStdMode("5");});
		}
		if(btnStdMode3 != null)
		{
			btnStdMode3.GetComponent<Button>()
				.onClick.AddListener(() => {ShowShopItemsByStdMode("22");});
		}
		if(btnStdMode4 != null)
		{
			btnStdMode4.GetComponent<Button>()
				.onClick.AddListener(() => {ShowShopItemsByStdMode("20");});
		}
		
		if(btnStdMode5 != null)
		{
			btnStdMode5.GetComponent<Button>()
				.onClick.AddListener(() => {ShowShopItemsByStdMode("0");});
		}
		if(btnStdMode6 != null)
		{
			btnStdMode6.GetComponent<Button>()
				.onClick.AddListener(() => {ShowShopItemsByStdMode("26");});
		}
		if(btnStdMode7 != null)
		{
			btnStdMode7.GetComponent<Button>()
				.onClick.AddListener(() => {ShowShopItemsByStdMode("3");});
		}			
		
		GameObject btnMakeBook ;
		
		// Both branches make the same call. The builds differ only in position: desktop (146,
		// -173) and phone (405, -640).
		if(AppConst.IsPhoneClient == true)
		{
			btnMakeBook = panelManager.CreateGameObjectOnParent("btnMakeBook", "PanelShop");
		}
		else
		{
			btnMakeBook = panelManager.CreateGameObjectOnParent("btnMakeBook", "PanelShop");
		}
		if(btnMakeBook != null)
		{
			btnMakeBook.GetComponent<Button>()
				.onClick.AddListener(() => {ShowShopItemsByStdMode("8");});
			// The label is set after creation, replacing whatever text the created button starts
			// with.
			btnMakeBook.GetComponentInChildren<Text>().text = "荣誉物品";
			RectTransform rectMakeBook = btnMakeBook.GetComponent<RectTransform>();
			btnMakeBook.transform.localScale = Vector3.one;
			btnMakeBook.transform.localPosition = Vector3.zero;
			
			if(AppConst.IsPhoneClient == false)
			{
				rectMakeBook.localPosition = new Vector3(146, -173, 0);
			}
			else
			{
				rectMakeBook.localPosition = new Vector3(405, -640, 0);
			}
		}
		
		
		GameObject btnMakeWeapone = GameObject.Find ("btnMakeWeapone");
		GameObject btnMakeFly = GameObject.Find ("btnMakeFly");
		GameObject btnMakeFly2 = GameObject.Find ("btnMakeFly2");
		GameObject btnMakeFlyUp = GameObject.Find ("btnMakeFlyUp");
		GameObject btnMakeEquip = GameObject.Find ("btnMakeEquip");
		// btnGatherBook is another copy of the btnMakeBook template, placed under PanelMineral
		// and wired to GatherBook. Its label is not set, so it shows the template's text.
		GameObject btnGatherBook ;
		
		
		// Both branches make the same call. Desktop places the button at (110, 30) and phone at
		// (398, -500).
		if(AppConst.IsPhoneClient == true)
		{
			btnGatherBook = panelManager.CreateGameObjectOnParent("btnMakeBook", "PanelMineral");
		}
		else
		{
			btnGatherBook = panelManager.CreateGameObjectOnParent("btnMakeBook", "PanelMineral");
		}
		if(btnGatherBook != null)
		{
			btnGatherBook.GetComponent<Button>()
				.onClick.AddListener(() => {GatherBook();});
			RectTransform rectGatherBook = btnGatherBook.GetComponent<RectTransform>();
			btnGatherBook.transform.localScale = Vector3.one;
			btnGatherBook.transform.localPosition = Vector3.zero;
			
			if(AppConst.IsPhoneClient == false)
			{
				rectGatherBook.localPosition = new Vector3(110f, 30f, 0f);
			}
			else
			{
				rectGatherBook.localPosition = new Vector3(398, -500, 0);
			}
		}
		if(btnMakeWeapone != null)
		{
			btnMakeWeapone.GetComponent<Button>()
				.onClick.AddListener(() => {MakeItem();});
		}
		if(btnMakeFly != null)
		{
			// MakeFly receives 0 for btnMakeFly, 1 for btnMakeFly2 and 2 for btnMakeFlyUp.
			btnMakeFly.GetComponent<Button>()
				.onClick.AddListener(() => {MakeFly(0);});
		}
		if(btnMakeFly2 != null)
		{
			btnMakeFly2.GetComponent<Button>()
				.onClick.AddListener(() => {MakeFly(1);});
		}
		if(btnMakeFlyUp != null)
		{
			btnMakeFlyUp.GetComponent<Button>()
				.onClick.AddListener(() => {MakeFly(2);});
		}
		if(btnMakeEquip != null)
		{
			btnMakeEquip.GetComponent<Button>()
				.onClick.AddListener(() => {GatherEqip();});
		}
		
		GameObject btnPutItemInSale = GameObject.Find ("btnPutItemInSale");
		if(btnPutItemInSale != null)
		{
			btnPutItemInSale.GetComponent<Button>()
				.onClick.AddListener(() => {PutItemToSale();});
		}
		GameObject btnJJC ;
		if(AppConst.IsPhoneClient == true)
		{
			// On both builds the JJC button is created under PanelRightTools rather than found in
			// the scene, and it then gets the same hover setup as the toolbar buttons.
			btnJJC = panelManager.CreateGameObjectOnParent("btnJJC", "PanelRightTools");
		}
		else
		{
			btnJJC = panelManager.CreateGameObjectOnParent("btnJJC", "PanelRightTools");
		}
		
		if(btnJJC != null)
		{
			btnJJC.GetComponent<Button>()
				.onClick.AddListener(() => {ShowJJCList();});
			btnJJC.AddComponent(itemClickCtrlType);
			btnJJC.GetComponent<ItemClickCtrl>().sender = "竞技场";
			btnJJC.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnJJC.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		
		RectTransform rectJJC = btnJJC.GetComponent<RectTransform>();
		btnJJC.transform.localScale = Vector3.one;
		btnJJC.transform.localPosition = Vector3.zero;
		
		// Desktop places the JJC button at (130, 0) and phone at (398, 200).
		if(AppConst.IsPhoneClient == false)
		{
			rectJJC.localPosition = new Vector3(130, 0, 0);
		}
		else
		{
			rectJJC.localPosition = new Vector3(398, 200, 0);
		}
		
		
		
		GameObject btnPhoneGuild = null;
		if(AppConst.IsPhoneClient == true)
		{
			// On phone the guild button is created from btnJJC in the same parent and relabelled.
			// Desktop instead uses the scene object btnGuild found below.
			btnPhoneGuild = panelManager.CreateGameObjectOnParent("btnJJC", "PanelRightTools");
		}
		
		if(btnPhoneGuild != null)
		{
			btnPhoneGuild.GetComponentInChildren<Text>().text = "公会";
			btnPhoneGuild.GetComponent<Button>()
				.onClick.AddListener(() => {ShowGuildPanel();});
			// The sender is set, but unlike btnJJC no enter or exit handlers are subscribed to
			// this button.
			btnPhoneGuild.AddComponent(itemClickCtrlType);
			btnPhoneGuild.GetComponent<ItemClickCtrl>().sender = "公会";
			
			RectTransform rectPhoneGuild = btnPhoneGuild.GetComponent<RectTransform>();
			btnPhoneGuild.transform.localScale = Vector3.one;
			btnPhoneGuild.transform.localPosition = Vector3.zero;
			
			if(AppConst.IsPhoneClient == true)
			{
				// Placed at (138, 200), 260 units to the left of the JJC button at (398, 200).
				rectPhoneGuild.localPosition = new Vector3(138, 200, 0);
			}
		}

		// The chat input is created only on desktop, and only when both PanelTalkList and
		// PanelManager were found.
		GameObject panelTalkList = GameObject.Find ("PanelTalkList");
		if(AppConst.IsPhoneClient == false)
		{
			if(panelTalkList != null && panelManager != null)
			{
				string parent = "PanelTalkList";
				if(AppConst.IsPhoneClient == true)
				{
					parent = "PanelFight";
				}
				GameObject newTalk = panelManager.CreateGameObjectOnParent("Talk", parent);
				if(newTalk != null)
				{
					if(AppConst.IsPhoneClient == true)
					{
						RectTransform rect = newTalk.GetComponent<RectTransform>();
						rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y - 1420, 0);
					}
					UnityEngine.Debug.Log("Create:" + newTalk);
					// FindChild looks up the named child directly under the created Talk object.
					Button btn = newTalk.transform.FindChild("btnTalkSubmit").gameObject.GetComponent<Button>();
					InputField inputText = newTalk.transform.FindChild("txtTalkContent").gameObject.GetComponent<InputField>();
					// The submit listener is added only when both the submit button and the
					// content field are found. SendSpeakContent is called with no arguments.
					if(btn != null && inputText != null)
					{
						btn.onClick.AddListener(() => {SendSpeakContent();});
					}
				}
			}
		}
		
		
		PanelGuild = GameObject.Find ("PanelGuild");
		
		GameObject txtGuildName = GameObject.Find ("txtGuildName");
		GameObject txtGuildResNum = GameObject.Find ("txtGuildResNum");
		
		GameObject btnCreateGuild = GameObject.Find ("btnCreateGuild");
		GameObject btnGuild = null;
		// btnGuild is looked up only on desktop. On phone the variable stays null, so its hover
		// setup below and its Button lookup are skipped.
		if(AppConst.IsPhoneClient == false)
		{
			btnGuild = GameObject.Find ("btnGuild");
		}
		
		
		GameObject btnGuildList = GameObject.Find ("btnGuildList");
		
		GameObject btnGuildApplyList = GameObject.Find ("btnGuildApplyList");
		
		GameObject btnCloseGuild = GameObject.Find ("btnCloseGuild");
		GameObject btnGuildListByPersonName = GameObject.Find ("btnGuildListByPersonName");
		GameObject btnDotationGuildByGold = GameObject.Find ("btnDotationGuildByGold");
		GameObject btnDotationGuildByDiamond = GameObject.Find ("btnDotationGuildByDiamond");
		
		PanelGuildList = GameObject.Find ("PanelGuildList");
		PanelGuildApplyList = GameObject.Find ("PanelGuildApplyList");
		PanelGuildPersonList = GameObject.Find ("PanelGuildPersonList");
		
		if(btnGuild != null)
		{
			btnGuild.AddComponent(itemClickCtrlType);
			btnGuild.GetComponent<ItemClickCtrl>().sender = "公会";
			btnGuild.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnGuild.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		
		// All guild wiring in this block depends on txtGuildName being found. If it is missing,
		// none of the guild buttons get listeners and PanelGuild is not hidden here.
		if(txtGuildName != null)
		{
			InputField inGuildName = txtGuildName.GetComponent<InputField>();
			InputField inGuildResNum = txtGuildResNum.GetComponent<InputField>();
			
			Button btnCreateGuildSc = btnCreateGuild.GetComponent<Button>();
			Button btnCloseGuildSc = btnCloseGuild.GetComponent<Button>();
			Button btnGuildSc = null;
			if(AppConst.IsPhoneClient == false)
			{
				btnGuildSc = btnGuild.GetComponent<Button>();
			}
			
			
			Button btnGuildListSc = null;
			if(btnGuildList != null)
			{
				btnGuildListSc = btnGuildList.GetComponent<Button>();
				if(btnGuildListSc != null)
				{
					btnGuildListSc.onClick.AddListener(() => {ShowGuildList();});
				}
			}
			Button btnGuildListByPersonNameSc = null;
			if(btnGuildListByPersonName != null)
			{
				btnGuildListByPersonNameSc = btnGuildListByPersonName.GetComponent<Button>();
				if(btnGuildListByPersonNameSc != null)
				{
					btnGuildListByPersonNameSc.onClick.AddListener(() => {ShowGuildPersonListByPersonName();});
				}
			}
			Button btnGuildApplyListSc = null;
			if(btnGuildApplyList != null)
			{
				btnGuildApplyListSc = btnGuildApplyList.GetComponent<Button>();
				if(btnGuildApplyListSc != null)
				{
					btnGuildApplyListSc.onClick.AddListener(() => {ShowGuildApplyList();});
				}
			}
			
			// PanelGuild is hidden only after the guild buttons and lists above were found. Hiding
			// it first would make those Find calls return null if they sit under it.
			if(PanelGuild != null)
			{
				PanelGuild.SetActive(false);
			}
			
			if(btnCreateGuildSc != null && inGuildName != null)
			{
				// The lambda reads inGuildName.text when the button is clicked, so the name typed
				// at that moment is sent, not the text present when the listener was added.
				btnCreateGuildSc.onClick.AddListener(() => {CreateNewGuild(inGuildName.text);});
			}
			if(btnGuildSc != null)
			{
				btnGuildSc.onClick.AddListener(() => {ShowGuildPanel();});
			}
			if(btnCloseGuildSc != null && inGuildName != null)
			{
				btnCloseGuildSc.onClick.AddListener(() => {HideGuildPanel();});
			}
			Button btnGuildCharityByGoldSc;
			if(btnDotationGuildByGold != null && inGuildResNum != null)
			{
				btnGuildCharityByGoldSc = btnDotationGuildByGold.GetComponent<Button>();
				if(btnGuildCharityByGoldSc != null)
				{
					// DotationGuildRes receives 0 from the gold button and 1 from the diamond
					// button. In both cases the amount text is read when the button is clicked.
					btnGuildCharityByGoldSc.onClick.AddListener(() => {DotationGuildRes(0, inGuildResNum.text);});
				}
			}
			Button btnGuildCharityByDiamondSc;
			if(btnDotationGuildByDiamond != null && inGuildResNum != null)
			{
				btnGuildCharityByDiamondSc = btnDotationGuildByDiamond.GetComponent<Button>();
				if(btnGuildCharityByDiamondSc != null)
				{
					btnGuildCharityByDiamondSc.onClick.AddListener(() => {DotationGuildRes(1, inGuildResNum.text);});
				}
			}
		}

		#region DrawPanel
		if(btnDraw != null)
		{
			btnDraw.GetComponent<Button>()
				.onClick.AddListener(() => {ShowDrawPanel();});
			btnDraw.AddComponent(itemClickCtrlType);
			btnDraw.GetComponent<ItemClickCtrl>().sender = "抽奖";
			btnDraw.GetComponent<ItemClickCtrl>().MouseEnterEvent += new MouseEnter (Button_MouseEnterEvent);
			btnDraw.GetComponent<ItemClickCtrl>().MouseExitEvent += new MouseExit (Button_MouseExitEvent);
		}
		
		if(btnCloseDraw != null)
		{
			btnCloseDraw.GetComponent<Button>()
				.onClick.AddListener(() => {HideDrawPanel();});
		}

		if(btnStartDraw != null)
		{
			btnStartDraw.GetComponent<Button>()
				.onClick.AddListener(() => {StartDraw();});
		}		

		if(btnLast != null)
		{
			// Only the component is attached to btnLast and btnNext. No sender or hover handlers
			// are set for them in this method.
			btnLast.AddComponent(itemClickCtrlType);
			
		}
		
		if(btnNext != null)
		{
			btnNext.AddComponent(itemClickCtrlType);
			
		}
		#endregion		
		
		// Zero scale makes the scrollbar invisible while it stays active and its component stays
		// usable.
		fightMessageSB.transform.localScale = new Vector3 (0, 0, 0);
		
		// This hiding step must come after every Find and button creation above, because
		// GameObject.Find does not return inactive objects.
		if(AppConst.IsPhoneClient == true)
		{
			// These phone-only panels are found just before being hidden. Each must be present,
			// since SetActive is called on them without a null check.
			panelHumData = GameObject.Find("PanelHumData");
			panelFight = GameObject.Find("PanelFight");
			panelScenes = GameObject.Find("PanelScenes");
			panelItemDesc = GameObject.Find("PanelItemDesc");
			
			panelCity.SetActive(false);
			panelFight.SetActive(false);
			panelScenes.SetActive(false);
			packageUI.SetActive(false);
			storeUI.SetActive(false);
			
			shopUI.SetActive(false);
			panelTopLevel.SetActive(false);
			panelSkill.SetActive(false);
			panelJJCList.SetActive(false);
			panelMineral.SetActive(false);
			
			panelItemDesc.SetActive(false);
			panelPutItemInSale.SetActive(false);
			panelHelp.SetActive(false);
			panelVip.SetActive(false);
			panelCDK.SetActive(false);
			panelChangeLuckItem.SetActive(false);
			panelPowerEquipItem.SetActive(false);
			
			ConfirmFrm.SetActive(false);
		}
		else
		{
			
			// Desktop hides a smaller set. The package, shop, skill, JJC, city and fight panels
			// stay as they are, while the sale panel and the guild lists are closed. The guild
			// lists and the draw panel are hidden only if they were found.
			panelTopLevel.SetActive(false);
			panelMineral.SetActive(false);
			panelHelp.SetActive(false);
			panelVip.SetActive(false);
			panelCDK.SetActive(false);
			panelPutItemInSale.SetActive(false);
			panelChangeLuckItem.SetActive(false);
			panelPowerEquipItem.SetActive(false);
			storeUI.SetActive (false);
			
			panelSale.SetActive (false);
			ConfirmFrm.SetActive(false);
			panelPutItemInSale.SetActive(false);
			if(PanelGuildList != null)
			{
				PanelGuildList.SetActive (false);
			}
			
			if(PanelGuildApplyList != null)
			{
				PanelGuildApplyList.SetActive (false);
			}
			
			if(PanelGuildPersonList != null)
			{
				PanelGuildPersonList.SetActive (false);
			}
			if(panelDraw != null)
			{
				panelDraw.SetActive(false);
			}
		}
	}
}
