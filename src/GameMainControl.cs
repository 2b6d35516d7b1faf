/*
 * Holds the widgets wired in the inspector, the item prefabs, and the cached character, monster
 * and pet values for the main game screen, and sets the screen up when Unity starts this
 * behaviour. Awake sets the frame rate and lets the game keep running in the background. Start
 * hides panels, loads prefabs from Resources and subscribes handlers to events on the shared
 * EventDispatcher by name. When GameSettings already holds character data, Start copies life, mana
 * and experience from it, then sends a login broadcast and a map list request. Several follow-up
 * calls are scheduled by name with Invoke at staggered delays instead of running at once.
 */
using Components.Entities;
using Components.Processors;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SimpleFramework.Manager;
using ExitGames.Client.Photon;

public partial class GameMainControl : MonoBehaviour
{
    /// <summary>
    /// Starts at 100.
    /// </summary>
    private int maxExp = 100;
    /// <summary>
    /// Labels for the player's own character, fight opponent and pet, set in the inspector; none is
    /// assigned in this part of the class.
    /// </summary>
    public Text lblCharName;
    public Text lblHumCharName;
    public Text lblLevel;
    public Text lblAC;
    public Text lblDC;
    public Text lblHumLife;
    public Text lblHumMp;
    public Text lblMonsterLife;
    public Text lblPetLife;
    public Text lblPetName;
    public Text lblMonsterMp;
    public Text lblMonsterName;
    public Text lblMC;
    public Text lblSC;
    public Text lblJob;
    public Text lblVip;
    public Text lblCDKResult;
    public Text lblTotalFightSeconds;
    public Text lblDiamondNum;

    /// <summary>
    /// A second set of stat labels for another character, kept apart from the player's own labels
    /// above.
    /// </summary>
    public Text lblOtherCharName;
    public Text lblOtherLevel;
    public Text lblOtherAC;
    public Text lblOtherDC;
    public Text lblOtherMC;
    public Text lblOtherSC;
    public Text lblOtherJob;

    public Text lblMineralMessage;
    public Text lblMessage;
    public Text lblSystemMessage;
    public Text lblTopLevelMessage;
    public Text lblGoldNum;
    public Text lblExp;
    public Text lblDigMineral;
    public Text lblSettingsMessage;
    public Text lblSkillMessage;
    public Text lblBroadCastMessage;
    public Text lblItemAlertMessage;


    public GameObject ConfirmFrm;

    public GameObject packageUI;
    public GameObject storeUI;
    public GameObject shopUI;

    public GameObject panelSkill;
    public GameObject btnStartFight;
    public GameObject btnEndFight;
    public GameObject placeHolderText;
    public GameObject btnPlaceHolderText;
    public GameObject panelTopLevel;
    public GameObject panelJJCList;
    public GameObject panelMineral;
    public GameObject btnStartDig;
    public GameObject btnEndDig;

    public GameObject humBg;
    public GameObject otherhumBg;

    public GameObject panelHumData;
    public GameObject panelFight;
    public GameObject panelScenes;

    public GameObject panelItemDesc;
    public GameObject panelHelp;

    public GameObject panelOtherHumdata;

    public GameObject panelVip;
    public GameObject panelCDK;
    public GameObject panelSale;
    public GameObject panelCity;
    public GameObject panelPutItemInSale;
    public GameObject panelChangeLuckItem;
    public GameObject panelPowerEquipItem;

    public GameObject PanelGuildList;
    public GameObject PanelGuildApplyList;
    public GameObject PanelGuildPersonList;

    public GameObject panelDraw;

    //blue,white,yellow,book
    public Toggle checkWhite;
    public Toggle checkBlue;
    public Toggle checkYellow;
    public Toggle checkBook;
    //blue,white,yellow,book
    public Toggle checkcWhite;
    public Toggle checkcBlue;
    public Toggle checkcYellow;
    public Toggle checkcBook;

    /// <summary>
    /// Sliders for health, mana and experience; their values pair with the cached float fields
    /// below.
    /// </summary>
    public Slider SliderhumHp;
    public Slider SlidermonsterHp;
    public Slider SliderhumExp;
    public Slider SliderHumMp;
    public Slider SliderMonsterMp;
    public Slider SliderPetHp;

    public Scrollbar fightMessageSB;

    //on off texture
    public Sprite selectTexture;
    public Sprite noSelectTexture;
    public Sprite dressGridTexture;
    public Sprite itemGridTexture;
    public Sprite defaultItemTexture;
    public Sprite itemMaskTexture;

    public Sprite whiteDressTexture;
    public Sprite yellowDressTexture;
    public Sprite blueDressTexture;
    public Sprite redDressTexture;

    public Sprite whiteTexture;
    public Sprite yellowTexture;
    public Sprite blueTexture;
    public Sprite redTexture;

    /// <summary>
    /// Current and maximum values. Start copies humLife from Hp and HumMp from MaxMp, then sets
    /// humMaxHp and humMaxMp equal to them, so current equals maximum when the screen opens.
    /// </summary>
    private float humLife;
    private float MonsterLife;
    private float PetLife;
    private float PetMp;
    private float PetMaxHp;
    private float humMaxHp;
    private float humMaxMp;
    private float MonsterMaxHp;
    private float HumMp;
    private float MonsterMp;
    private float MonsterMaxMp;
    /// <summary>
    /// Each of these DateTime fields starts at the local time when the component is constructed,
    /// not at DateTime.MinValue, so elapsed time measured from them begins near zero.
    /// </summary>
    private System.DateTime lastEnterScenesTime = System.DateTime.Now;
    private System.DateTime lastUseItemTime = System.DateTime.Now;

    /// <summary>
    /// Starts at 1; Start separately selects scene "1", passed as a string.
    /// </summary>
    private int MapIndex = 1;

    private double humExpValue;
    private string monsterName;
    private System.DateTime lastFightTime = System.DateTime.Now;
    private System.DateTime lastStartFightTime = System.DateTime.Now;
    private int pacageItemCount;

    /// <summary>
    /// The field default is false; Start sets it to true before any event listener is registered.
    /// </summary>
    private bool isFightEnd;

    private bool isInstore;
    private bool isInshop;
    private bool isInPackage;
    private bool isInhumData;

    private bool isInSale;
    private bool isInChangeLuck;
    private bool isInPowerEquip;
    /// <summary>
    /// Starts as an empty string, not null.
    /// </summary>
    private string payCDK = string.Empty;

    public Texture2D cursorTexture;
    public Texture2D storeCursorTexture;
    public Texture2D saleCursorTexture;
    public Texture2D changeLuckCursorTexture;
    public Texture2D powerEquipCursorTexture;

    /// <summary>
    /// Created in Start just before the listeners are registered, so it already exists when the
    /// first event can reach a handler.
    /// </summary>
    private Queue<List<FightMessage>> fightListQueque;
    /// <summary>
    /// Prefabs loaded in Start with Resources.Load; the "as GameObject" cast gives null if an asset
    /// is missing or is not a GameObject.
    /// </summary>
    private GameObject skillItemSources;
    private GameObject JJCItemSources;
    private GameObject saleItemSources;
    private GameObject gridItemSources;
    private GameObject guildItemSources;
    private GameObject guildApplyItemSources;
    private GameObject guildPersonItemSources;

    public Sprite headTexture1;
    public Sprite headTexture2;
    public Sprite headTexture3;
    public Sprite headTexture4;
    public Sprite headTexture5;
    public Sprite headTexture6;

    public Sprite humBgTexture1;
    public Sprite humBgTexture2;
    public Sprite humBgTexture3;
    public Sprite humBgTexture4;
    public Sprite humBgTexture5;
    public Sprite humBgTexture6;

    private bool isShowOtherDress;

    private int TowerId = 1;

    //chat
    private System.DateTime lastSpeakTime = System.DateTime.Now;
    private System.DateTime lastContinueFightTime = System.DateTime.Now;

    public InputField txtCDK;
    public InputField txtPWD;

    public Image imgDC;
    public Image imgMC;
    public Image imgSC;
    public Image imgHP;
    public Image imgMP;
    public Image imgDouble;

    public InputField txtItemInSaleNum;
    public InputField txtItemInSalePrice;

    public GameObject btnLast;
    public GameObject btnNext;


    ResourceManager resourceManager;
    /// <summary>
    /// Starts null; nothing in this part assigns it.
    /// </summary>
    System.Type itemClickCtrlType = null;

    private GameObject PanelGuild;
    GameObject btnStartDraw = null;

    bool isDressIng = false;
    bool isShowTip;

    public GameObject Grid;
    public GameObject PackagePanel;

    void Awake()
    {
        // Keeps the game updating when its window loses focus.
        Application.runInBackground = true;
        // Caps the frame rate at 40 frames per second.
        Application.targetFrameRate = 40;
    }

    void Start()
    {
        // Runs before every other setup step in Start.
        FindGameObject();

        // GameObject.Find only finds active objects, so an inactive imgItem14 is skipped by the
        // null check.
        GameObject imgItem14 = GameObject.Find("imgItem14");
        // Turns off only the Image component; the object itself stays active.
        if(imgItem14!=null) imgItem14.GetComponent<Image>().enabled = false;

        // Only the Windows player, the macOS player and the Windows editor get the custom cursor;
        // the macOS editor and all other platforms keep the default one.
        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Invoke looks the method up by its string name, so renaming SetGameCursor would stop
            // this call without a compile error.
            Invoke("SetGameCursor", 1.5f);
        }
        
        BindSettings();

        skillItemSources = Resources.Load("SkillItem") as GameObject;
        JJCItemSources = Resources.Load("JJCItem") as GameObject;
        saleItemSources = Resources.Load("SaleItem") as GameObject;
        gridItemSources = Resources.Load("GridItem") as GameObject;
        guildItemSources = Resources.Load("GuildItem") as GameObject;
        guildApplyItemSources = Resources.Load("GuildApplyItem") as GameObject;
        guildPersonItemSources = Resources.Load("GuildPersonItem") as GameObject;

        // These panels are hidden on every start, whatever state they were saved in.
        btnEndFight.SetActive(false);
        panelJJCList.SetActive(false);
        packageUI.SetActive(false);
        shopUI.SetActive(false);
        panelTopLevel.SetActive(false);
        panelSkill.SetActive(false);

        isFightEnd = true;

        // The scene id is passed as the string "1".
        SelectSecen("1");

#region 注册消息事件监听

        fightListQueque = new Queue<List<FightMessage>>();
        // Each handler is keyed by an exact string; the name must match, character for character,
        // the one the event is dispatched under, or the handler never runs.
        EventDispatcher.Instance().RegistEventListener("OnGetHumPackageList", OnGetPackageItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetHumPackageAndDressList", OnGetPackageAndDressItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetHumDressList", OnGetDressItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetOtherHumDressList", OnGetOtherDressItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetHumStoreList", OnGetStoreItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetFightMessage", OnGetFightMessageEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetMainHumData", OnGetHumDataEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetTopLevelHum", OnGetTopHumDataEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetTopJJCHum", OnGetJJCListEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetMineral", OnGetMineralEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetMonsterInMap", OnGetMonsterInMapEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetContinueFight", OnGetContinueFightEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetSkillList", OnGetSkillListEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetBroadCastMassage", OnGetBroadCastMessageCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetShopItems", OnGetShopItemsEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetAutoFightResult", OnGetAutoFightResultEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetMakeItemResult", OnGetMakeItemResultEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetOtherHumData", OnGetOtherHumData);
        EventDispatcher.Instance().RegistEventListener("OnGetCDKResult", OnGetCDKResult);
        EventDispatcher.Instance().RegistEventListener("OnGetUserDataResult", OnGetUserDataResult);
        EventDispatcher.Instance().RegistEventListener("OnGetSaleListResult", OnGetSaleListResult);
        EventDispatcher.Instance().RegistEventListener("OnGetSaleListCountResult", OnGetSaleListCountResult);
        EventDispatcher.Instance().RegistEventListener("OnGetSignResult", OnGetSignResult);
        EventDispatcher.Instance().RegistEventListener("OnGetMakeFlyResult", OnGetMakeFlyResult);
        EventDispatcher.Instance().RegistEventListener("OnGetMakeEquipResult", OnGetMakeEquipResult);
        EventDispatcher.Instance().RegistEventListener("OnGetMakeBookResult", OnGetMakeBookResult);
        EventDispatcher.Instance().RegistEventListener("OnChangeLuckResult", OnChangeLuckResult);
        EventDispatcher.Instance().RegistEventListener("OnPowerEquipItemResult", OnPowerEquipItemResult);
        EventDispatcher.Instance().RegistEventListener("ReturnCreateNewGuildResult", ReturnCreateNewGuildResult);
        EventDispatcher.Instance().RegistEventListener("ReturnGetMonsterResult", ReturnGetMonsterResult);
        EventDispatcher.Instance().RegistEventListener("ReturnCheckFightResult", ReturnCheckFightResult);
        EventDispatcher.Instance().RegistEventListener("OnGetGuildList", OnGetGuildListEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetForceExits", OnGetForceExistCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetApplyJoinAGuildResult", OnGetApplyJoinAGuildResultCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetGuildApplyList", OnGetGuildApplyListEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetAllowGuildApplyResult", OnGetAllowGuildApplyResultCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetGuildPersonListResult", OnGetGuildPersonListEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetGuildPersonDeleteResult", OnGetGuildPersonDeleteEventCallback);
        EventDispatcher.Instance().RegistEventListener("OnGetGuildDonateResult", OnGetGuildDonateEventCallback);

        // The draw result listener is registered last, after the guild listeners.
        EventDispatcher.Instance().RegistEventListener("OnGetDrawResult", OnGetDrawEventCallback);
#endregion
        // Without character data, the whole block is skipped: no values are seeded, no delayed
        // loads are scheduled and no message is sent. Only ShowSystemMessage is still scheduled.
        if (GameSettings.humData != null)
        {
            // Current life comes from Hp but current mana comes from MaxMp, so mana always starts
            // full.
            humLife = GameSettings.humData.ablility.Hp;
            HumMp = GameSettings.humData.ablility.MaxMp;
            humMaxHp = humLife;
            humMaxMp = HumMp;
            humExpValue = GameSettings.humData.ablility.Exp;

            // Copies the character's nIdx into GameSettings.humDataIdx so it is available from
            // there.
            GameSettings.humDataIdx = GameSettings.humData.nIdx;

            ShowHumDataInfo();

            // In order of delay: ShowDress at 0.1 s, GetAutoFightResult at 2.5 s, GetHumSkillList
            // at 3 s, ShowPackageInfo at 3.2 s. This is their firing order, not the order of the
            // lines.
            Invoke("ShowDress", 0.1f);
            Invoke("ShowPackageInfo",3.2f);

            Invoke("GetHumSkillList", 3f);
            Invoke("GetAutoFightResult",2.5f);
            // Sends the login broadcast with the character name; it runs right away, before any of
            // the delayed calls above.
            Game.SendMessage(Operations.BroadCoastUserLogin(GameSettings.humData.sChrName));

            // The map list request is built from a new Map whose MapID is set to 0.
            Map m = new Map();
            m.MapID = 0;
            Game.SendMessage(Operations.GetMapList(m));
        }

        // Scheduled whether or not character data exists, 2 seconds after Start.
        Invoke("ShowSystemMessage", 2f);
    }

    /// <summary>
    /// Grid index held as a string; "-1" is its starting value. GridNumCount starts at 40.
    /// </summary>
    string tempGridIndex = "-1";
    int GridNumCount = 40;

    /// <summary>
    /// Instances created once, when the component is constructed, and held in these fields.
    /// </summary>
    HumItems temHumItems = new HumItems();
    Sale temSale = new Sale();
    
    
    private int operationType;
    private bool isSaveInStore;
    private bool isInSell;
    private bool isDigEnd;
    private Items mineral;
    private int totalFightSeconds;
    private int paymoney;
    private bool isCountFirstId;
    private int SaleTotalCount;
    private bool isInTower;
    private bool ServerStopFight;

    private float messageLength;

    private bool isGetPetHP;

    /// <summary>
    /// Environment.TickCount counts milliseconds since the system started. It wraps to a negative
    /// value after about 24.9 days. SendIntervalMs is public, so the inspector can override its
    /// default of 100 ms.
    /// </summary>
    private int NextSendTickCount = System.Environment.TickCount;
    public int SendIntervalMs = 100;
}
