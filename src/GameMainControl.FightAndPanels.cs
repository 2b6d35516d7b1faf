/*
 * Drives the fight, ranking, arena, skill, mining, forging, VIP and gift-code panels of the main
 * game screen. Public methods are UI handlers that toggle panels and send requests built by
 * Operations through Game.SendMessage. The private On...Callback methods take an EventBase and
 * rebuild the UI, mostly from static GameSettings fields rather than from the event value. Fight
 * state is shared through isFightEnd, the monster and pet counters and the text of lblMessage.
 * EndFight and the arena click reset a fight only when that text shows no round in progress.
 * Mining runs as a loop in which each dig reply restarts ShowDigMineralMessage, and that coroutine
 * sends the next dig until isDigEnd is set.
 */
using System;
using System.Collections;
using Components.Entities;
using Components.Enumerations;
using SimpleFramework;
using UnityEngine;
using UnityEngine.UI;

public partial class GameMainControl : MonoBehaviour {

    /// <summary>
    ///     选择战斗地点
    /// </summary>
    /// <param name="mapIndex"></param>
    public void SelectSecen(string mapIndex) {
        // Choosing a map leaves tower mode and parses mapIndex as an integer; a non-numeric string
        // makes int.Parse throw before any button changes.
        isInTower = false;
        MapIndex  = int.Parse(mapIndex);
        // Buttons 1 to 15 are looked up by name, and from 14 on the object name carries a "Panel"
        // suffix, so index 14 finds btnScene14Panel. Only the button whose number equals mapIndex
        // gets selectTexture; objects that are not found are skipped.
        for (var i = 1; i < 16; i++) {
            var btn = GameObject.Find("btnScene" + i);
            if ( i>=14 ) {
                btn = GameObject.Find("btnScene" + i + "Panel");
            }
            if (btn != null)
                if (i == int.Parse(mapIndex))
                    btn.GetComponent<Image>().sprite = selectTexture;
                else btn.GetComponent<Image>().sprite = noSelectTexture;
        }

        // EndFight resets only an idle fight; if a round is being shown it only posts a warning,
        // and the new MapIndex is already set.
        EndFight();
    }

    /// <summary>
    /// Disables only the Button component, so the object stays visible but ignores clicks; an
    /// unknown name does nothing.
    /// </summary>
    private void HideButton(string btnName) {
        var go = GameObject.Find(btnName);
        if (go != null) go.GetComponent<Button>().enabled = false;
    }

    /// <summary>
    /// Counterpart of HideButton: re-enables clicks on the named object if it exists.
    /// </summary>
    private void ShowButton(string btnName) {
        var go = GameObject.Find(btnName);
        if (go != null) go.GetComponent<Button>().enabled = true;
    }

    /// <summary>
    ///     开始战斗
    /// </summary>
    public void StartFight() {
        // With no character data the call runs FreshHumData and returns without starting, so the
        // player has to press start again.
        if (GameSettings.humData == null) {
            FreshHumData();
            return;
        }
        //战斗次数用完！
        if (GameSettings.humData.TotalFightCount <= 0) {
            // A TotalFightCount of zero or below stops here and hides both the start and end
            // buttons, so no fight can be started from this screen.
            lblSystemMessage.text = "今天战斗次数已经用完！";
            btnStartFight.SetActive(false);
            btnEndFight.SetActive(false);
            return;
        }

        lblSystemMessage.text = "开始战斗.....";
        // isFightEnd false marks a running fight, and the start button is swapped for the end
        // button.
        isFightEnd            = false;
        btnStartFight.SetActive(false);
        btnEndFight.SetActive(true);

        if (GameSettings.humData != null) {
            //随机生成新的怪物
            var monster = new MonsterInMap();
            // The monster request carries id 0, the current map code and an empty name;
            // OnGetMonsterInMapEventCallback continues the fight when that event arrives.
            monster.MIMID       = 0;
            monster.MapCode     = MapIndex.ToString();
            monster.MonsterName = string.Empty;
            Game.SendMessage(Operations.GetMonsterInMap(monster));
        }
    }

    /// <summary>
    ///     结束战斗
    /// </summary>
    public void EndFight() {
        // A fight counts as stoppable only when lblMessage is empty, still shows the
        // monster-search text, or contains 天梯. Any other text means a round is on screen, and the
        // stop is refused with a green warning.
        if (lblMessage.text == "开始搜索新的怪物......" || lblMessage.text == string.Empty ||
            lblMessage.text.Contains("天梯")) {
            btnStartFight.SetActive(true);
            btnEndFight.SetActive(false);
            isFightEnd = true;
            // StopAllCoroutines stops every coroutine on this component, including a running
            // ShowDigMineralMessage loop, which is why BeginDigMineral can call EndFight first.
            StopAllCoroutines();
            StopCoroutine(ShowFightMessage());
            lblMessage.text      = string.Empty;
            // HP and MP counters for monster and pet go to zero, the name and life labels are
            // blanked, and GameSettings.monsterList is set to null.
            MonsterMaxHp            = 0;
            MonsterLife          = 0;
            PetMaxHp                = 0;
            PetLife              = 0;
            PetMp                = 0;
            MonsterMaxMp         = 0;
            lblMonsterName.text  = string.Empty;
            lblPetName.text      = string.Empty;
            lblPetLife.text      = string.Empty;
            GameSettings.monsterList = null;
        }
        else
          lblSystemMessage.text = "<color=green>战斗未结束！不能停止战斗！</color>";
    }

    /// <summary>
    /// The event value is not read here; control passes straight to ContinueFight.
    /// </summary>
    private void OnGetMonsterInMapEventCallback(EventBase eb) {
        ContinueFight();
    }
    /// <summary>
    /// 显示排行榜
    /// </summary>
    public void GetTopLevel() {
        // Opening the ranking also closes the other-player panel, and the request goes out only
        // when the player's own data is loaded.
        panelTopLevel.SetActive(true);
        panelOtherHumdata.SetActive(false);
        if (GameSettings.humData != null) Game.SendMessage(Operations.GetTopLevelHumData());
    }

    /// <summary>
    ///     获得大侠排行
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetTopHumDataEventCallback(EventBase eb) {
        Debug.Log("获取排行榜数据");
        var topLevelList = GameObject.Find("PanelTopLevelItemList");
        // Old rows are destroyed before new ones are added; Destroy takes effect at the end of the
        // frame, so old and new rows briefly share the container.
        foreach (Transform child in topLevelList.transform) Destroy(child.gameObject);
        
        // A null GameSettings.topLevelHumData leaves the list empty after clearing.
        if (GameSettings.topLevelHumData != null)
            foreach (var data in GameSettings.topLevelHumData) {
                // Ranking rows reuse the arena row prefab JJCItemSources, and here the HumPKPoint
                // field shows the level rather than ladder points.
                var row = Instantiate(JJCItemSources);
                row.transform.parent = topLevelList.transform;
                var rect = row.GetComponent<RectTransform>();
                // Scale is reset to 1 because assigning transform.parent keeps world scale, which
                // under a scaled canvas would resize the row.
                rect.transform.localScale = new Vector3(1, 1, 1);
                foreach (Transform child in row.transform) {
                    if (child.gameObject.name == "HumName")
                        child.gameObject.GetComponent<Text>().text = string.Empty + data.sChrName +" VIP "+GetVipLevel(data.nBindGold);
                    if (child.gameObject.name == "HumPKPoint") child.gameObject.GetComponent<Text>().text = "等级：" + data.ablility.Level;
                    if (child.gameObject.name == "HeadIcon") {
                        // The head icon is chosen by job and sex: a true btSex takes textures 1, 3
                        // or 5 and false takes 2, 4 or 6. Any other job falls back to
                        // headTexture1.
                        var job = (JobTypeEnums) data.btJob;
                        Sprite sprite;
                        if (job == JobTypeEnums.Warrior) {
                            if (data.btSex)
                                sprite = headTexture1;
                            else sprite                                = headTexture2;
                        } else if (job == JobTypeEnums.Wizard) {
                            if (data.btSex)
                                sprite = headTexture3;
                            else sprite                                = headTexture4;
                        } else if (job == JobTypeEnums.Taos) {
                            if (data.btSex)
                                sprite = headTexture5;
                            else sprite                                = headTexture6;
                        }
                        else sprite = headTexture1;

                        child.gameObject.GetComponent<Image>().sprite = sprite;
                    }

                    if (child.gameObject.name == "btnPK") {
                        // The player's own row hides its button. Other rows relabel it and attach
                        // an ItemClickCtrl that carries the character name and leads to
                        // topLevelitemClick_ItemClickEvent.
                        if (data.sChrName == GameSettings.sCharName)
                            child.gameObject.SetActive(false);
                        else {
                            child.gameObject.GetComponentInChildren<Text>().text = "查看";
                            child.gameObject.SetActive(true);
                            // Each row is freshly instantiated, so every button gets exactly one
                            // controller and one handler per refresh.
                            child.gameObject.AddComponent(itemClickCtrlType);
                            var clickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                            clickCtrl.sender         = data.sChrName;
                            clickCtrl.ItemClickEvent += topLevelitemClick_ItemClickEvent;
                        }
                    }
                }
            }
    }

    void topLevelitemClick_ItemClickEvent(object sender, GameObject parent) {
        if (sender != null) {
            // The clicked name is sent with index 0, asking for another player's data by name
            // rather than by index.
            var               sChrName = sender.ToString();
            var humInfo = new HumInfo();
            humInfo.nIndx    = 0;
            humInfo.sChrName = sChrName;
            Game.SendMessage(Operations.GetOtherUserHumData(humInfo));
        }
    }

    private void OnGetOtherHumData(EventBase eb) {
        // The panel is shown and then filled from GameSettings.otherHumData, not from the event
        // value.
        if (panelOtherHumdata != null)
            panelOtherHumdata.SetActive(true);
        ShowOtherHumDataInfo(GameSettings.otherHumData);
    }

    /// <summary>
    ///     关闭其他玩家信息
    /// </summary>
    public void HideOthereHumdataPanel() {
        // Clearing isShowOtherDress undoes the flag set when another player's dress items arrived.
        panelOtherHumdata.SetActive(false);
        isShowOtherDress = false;
    }

    /// <summary>
    ///     显示其它用户的信息
    /// </summary>
    /// <param name="other"></param>
    void ShowOtherHumDataInfo(HumData other) {
        // The text labels are filled first, then the background is picked from textures 1 to 6 by
        // job and sex, as the ranking icons are. For any other job the previous background stays.
        lblOtherCharName.text = other.sChrName;
        lblOtherLevel.text    = "等级：" + other.ablility.Level;
        lblOtherJob.text      = "职业：" + GetJobString((JobTypeEnums) other.btJob, other.ablility, true);
        lblOtherAC.text       = "防御：" + other.ablility.AC + "-" + other.ablility.MaxAc;
        lblOtherMC.text       = "魔防：" + other.ablility.MAC + "-" + other.ablility.MaxMac;
        if (other.btJob == (byte) JobTypeEnums.Warrior) {
            if (other.btSex)
                otherhumBg.GetComponent<Image>().sprite = humBgTexture1;
            else otherhumBg.GetComponent<Image>().sprite = humBgTexture2;
        } else if (other.btJob == (byte) JobTypeEnums.Wizard) {
            if (other.btSex)
                otherhumBg.GetComponent<Image>().sprite = humBgTexture3;
            else otherhumBg.GetComponent<Image>().sprite = humBgTexture4;
        } else if (other.btJob == (byte) JobTypeEnums.Taos) {
            if (other.btSex)
                otherhumBg.GetComponent<Image>().sprite = humBgTexture5;
            else otherhumBg.GetComponent<Image>().sprite = humBgTexture6;
        }

        // Ends by requesting that player's equipped items.
        ShowOtherDress();
    }
    /// <summary>
    /// 显示其他玩家衣橱
    /// </summary>
    void ShowOtherDress() {
        if (GameSettings.otherHumData != null) {
            // Only nIdx from GameSettings.otherHumData is sent; the name is left empty.
            var other = new HumDataIndex();
            other.nIdx      = GameSettings.otherHumData.nIdx;
            other.sChrName = string.Empty;
            Game.SendMessage(Operations.GetOtherUserDressInfo(other));
        }
    }
    
    void OnGetOtherDressItemsEventCallback(EventBase eb) {
        // The flag is set before ShowDressItems(true) and stays set until HideOthereHumdataPanel
        // or HideTopLevel clears it.
        isShowOtherDress = true;
        ShowDressItems(true);
    }

    /// <summary>
    ///     关闭排行榜
    /// </summary>
    public void HideTopLevel() {
        isShowOtherDress = false;
        panelTopLevel.SetActive(false);
    }

    /// <summary>
    ///     将物品放到仓库
    /// </summary>
    public void SaveItemInStore() {
        // Store-saving mode is a toggle. Both switching it on and switching it off clear the
        // store, shop, sell and character-panel modes.
        isSaveInStore = isSaveInStore ? false : true;
        isInstore     = false;
        isInshop      = false;
        isInSell      = false;
        isInhumData   = false;
    }
    /// <summary>
    ///     卖出装备
    /// </summary>
    public void SellItem() {
        // Sell mode toggles. On Windows players, the Windows editor and macOS players the cursor
        // becomes storeCursorTexture while selling and cursorTexture after; other platforms keep
        // their cursor.
        isInSell = isInSell ? false : true;
        if (Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.OSXPlayer) {
            if (!isInSell)
                Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
            else Cursor.SetCursor(storeCursorTexture, Vector2.zero, CursorMode.Auto);
        }
    }

    /// <summary>
    ///     获取技能数据
    /// </summary>
    public void GetHumSkillList() {
        // Sends the same request as ShowSkillList without opening the panel. The reply only fills
        // rows if the row container is active, since the callback returns when GameObject.Find
        // fails.
        if (GameSettings.humData != null) {
            var index = new HumDataIndex();
            index.nIdx = GameSettings.humDataIdx;
            Game.SendMessage(Operations.GetSkillList(index));
        }
    }
    /// <summary>
    ///  技能学习
    /// </summary>
    public void ShowSkillList() {
        panelSkill.SetActive(true);
        if (GameSettings.humData != null) {
            var index = new HumDataIndex();
            index.nIdx = GameSettings.humDataIdx;
            Game.SendMessage(Operations.GetSkillList(index));
        }
    }

    /// <summary>
    ///     关闭技能窗口
    /// </summary>
    public void HideSkillList() {
        panelSkill.SetActive(false);
    }

    /// <summary>
    /// 获取技能列表
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetSkillListEventCallback(EventBase eb) {
        Debug.Log("获取技能数据");
        // GameObject.Find does not return inactive objects, so with the skill panel closed the
        // reply is dropped here.
        var skillList = GameObject.Find("PanelSkillItemList");
        if (skillList == null) return;
        foreach (Transform child in skillList.transform) Destroy(child.gameObject);

        if (GameSettings.humSkillList != null)
            foreach (var data in GameSettings.humSkillList) {
                var row = Instantiate(skillItemSources);
                row.transform.parent = skillList.transform;
                var rect = row.GetComponent<RectTransform>();
                rect.transform.localScale = new Vector3(1, 1, 1);
                foreach (Transform child in row.transform) {
                    if (child.gameObject.name == "SkillName") child.gameObject.GetComponent<Text>().text=("技能："+data.MagicInfo.MagicName);

                    if (child.gameObject.name == "SkillLevel") {
                        // Required training points come from L1Train, L2Train or L3Train for
                        // TrainLevel 0, 1 or 2, and any other level shows 0. For example,
                        // TrainLevel 1 with TrainPoint 120 and L2Train 300 shows "(120/300)".
                        int neeValue = 0;
                        if (data.TrainLevel==0)
                        {
                            neeValue = data.MagicInfo.L1Train;
                        }
                        else if (data.TrainLevel == 1)
                        {
                            neeValue = data.MagicInfo.L2Train;
                        }
                        else if (data.TrainLevel == 2)
                        {
                            neeValue = data.MagicInfo.L3Train;
                        }
                        child.gameObject.GetComponent<Text>().text=("等级："+data.Level+" ("+data.TrainPoint+"/"+neeValue+")");

                    }
                    if (child.gameObject.name == "SkillIcon")
                    {
                        // The icon is loaded by the name "Magic" plus MagicID from the Magic
                        // group; on phone clients the image is sized to twice the texture size.
                        var icon = GetSpriteResources("Magic" + data.MagicInfo.MagicID, "Magic");
                        if(icon!=null)
                        {
                            child.gameObject.GetComponent<Image>().sprite = icon;
                            if (AppConst.IsPhoneClient)
                            {
                                child.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2((icon.texture.width * 2), (icon.texture.height * 2));
                            }
                        }
                    }
                    if (child.gameObject.name == "Toggle"){
                        // The toggle starts on when IsInUse is 1, and the attached ItemClickCtrl
                        // carries the HumMagic itself so a click can send the flipped state.
                        child.gameObject.GetComponent<Toggle>().isOn = data.IsInUse == 1 ? true : false;
                        child.gameObject.AddComponent(itemClickCtrlType);
                        var clickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                        clickCtrl.sender         = data;
                        clickCtrl.ItemClickEvent += skillitemClick_ItemClickEvent;
                    }
                }
            }
    }

    void skillitemClick_ItemClickEvent(object sender, GameObject parent) {
        if (sender != null) {
            // The sent IsInUse is the opposite of the record's value; the local HumMagic is left
            // unchanged here, unlike in OnSkillCheck.
            HumMagic humMagic = sender as HumMagic;
            if(humMagic!=null)
            {
                HumMagicIndex humIndex = new HumMagicIndex();
                humIndex.HumIdx = humMagic.HumIdx;
                humIndex.MagicID = humMagic.MagicID;
                if (humMagic.IsInUse == 1)
                {
                    humIndex.IsInUse = 0;
                }
                else
                {
                    humIndex.IsInUse = 1;
                }
                Game.SendMessage(Operations.UseSkill(humIndex));

            }
        }
    }
    /// <summary>
    /// idx is 1-based, so "Toggle3" maps to humSkillList[2]. The toggle's current isOn decides the
    /// new state, which is written both to the cached list and to the request.
    /// </summary>
    public void OnSkillCheck(string idx)
    {
        if (GameSettings.humSkillList != null)
        {
            int index = Convert.ToInt32(idx)-1;
            Toggle toggle = GameObject.Find("Toggle"+idx).GetComponent<Toggle>();
            if(toggle!=null)
            {
                HumMagicIndex humIndex = new HumMagicIndex();
                humIndex.HumIdx = GameSettings.humSkillList[index].HumIdx;
                humIndex.MagicID = GameSettings.humSkillList[index].MagicID;
                if (toggle.isOn)
                {
                    GameSettings.humSkillList[index].IsInUse = 1;
                    humIndex.IsInUse = 1;
                }
                else
                {
                    GameSettings.humSkillList[index].IsInUse = 0;
                    humIndex.IsInUse = 0;
                }
                Game.SendMessage(Operations.UseSkill(humIndex));
            }
        }
    }
    /// <summary>
    /// 进入竞技场列表
    /// </summary>
    public void ShowJJCList() {
        // Opens the arena list and requests ladder data for the player's nIdx.
        panelJJCList.SetActive(true);
        if (GameSettings.humData != null) {
            Game.SendMessage(Operations.GetTopJJCHumData(GameSettings.humData.nIdx));
        }
    }

    /// <summary>
    ///     关闭竞技场列表
    /// </summary>
    public void HideJJCList() {
        panelJJCList.SetActive(false);
    }

    /// <summary>
    /// 获取竞技场列表
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetJJCListEventCallback(EventBase eb) {
        Debug.Log("获取竞技场数据");
        var jjcList = GameObject.Find("PanelJJCItemList");
        if (jjcList == null) return;
        foreach (Transform child in jjcList.transform) Destroy(child.gameObject);

        // Arena rows read GameSettings.topLevelHumData, the same field the ranking uses. Here the
        // name carries the level and HumPKPoint shows nPKPoint.
        if (GameSettings.topLevelHumData != null)
            foreach (var data in GameSettings.topLevelHumData) {
                var row = Instantiate(JJCItemSources);
                row.transform.parent = jjcList.transform;
                var rect = row.GetComponent<RectTransform>();
                rect.transform.localScale = new Vector3(1, 1, 1);
                foreach (Transform child in row.transform) {
                    if (child.gameObject.name == "HumName")
                        child.gameObject.GetComponent<Text>().text = string.Empty + data.sChrName + " 等级:" + data.ablility.Level;
                    if (child.gameObject.name == "HumPKPoint") child.gameObject.GetComponent<Text>().text = "天梯分：" + data.nPKPoint;
                    if (child.gameObject.name == "HeadIcon") {
                        var job = (JobTypeEnums) data.btJob;
                        Sprite sprite;
                        if (job == JobTypeEnums.Warrior) {
                            if (data.btSex)
                                sprite = headTexture1;
                            else sprite                                = headTexture2;
                        } else if (job == JobTypeEnums.Wizard) {
                            if (data.btSex)
                                sprite = headTexture3;
                            else sprite                                = headTexture4;
                        } else if (job == JobTypeEnums.Taos) {
                            if (data.btSex)
                                sprite = headTexture5;
                            else sprite                                = headTexture6;
                        }
                        else sprite = headTexture1;

                        child.gameObject.GetComponent<Image>().sprite = sprite;
                    }

                    // Unlike the ranking, the button text stays as in the prefab, and a click
                    // challenges that player instead of viewing them.
                    if (child.gameObject.name == "btnPK") {
                        if (data.sChrName == GameSettings.sCharName)
                            child.gameObject.SetActive(false);
                        else {
                            child.gameObject.SetActive(true);
                            child.gameObject.AddComponent(itemClickCtrlType);
                            var clickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                            clickCtrl.sender         = data.sChrName;
                            clickCtrl.ItemClickEvent += jjcitemClick_ItemClickEvent;
                        }
                    }
                }
            }
    }

    void jjcitemClick_ItemClickEvent(object sender, GameObject parent) {
        // A challenge needs level 40 or more, so level 39 is refused; GameSettings.humData must be
        // loaded here.
        if (GameSettings.humData.ablility.Level < 40) {
            lblSystemMessage.text = "等级大于40级才可以进入竞技场！";
            return;
        }
        // Same idle check and reset as EndFight, but a running fight aborts the challenge instead
        // of only warning.
        if (lblMessage.text == "开始搜索新的怪物......" || lblMessage.text == string.Empty ||
            lblMessage.text.Contains("天梯")) {
            btnStartFight.SetActive(true);
            btnEndFight.SetActive(false);
            isFightEnd = true;
            StopAllCoroutines();
            StopCoroutine(ShowFightMessage());
            lblMessage.text      = string.Empty;
            MonsterMaxHp            = 0;
            MonsterLife          = 0;
            PetMaxHp                = 0;
            PetLife              = 0;
            PetMp                = 0;
            MonsterMaxMp         = 0;
            lblMonsterName.text  = string.Empty;
            lblPetName.text      = string.Empty;
            lblPetLife.text      = string.Empty;
            GameSettings.monsterList = null;
        }
        else {
            lblSystemMessage.text = "战斗未结束，不能进入竞技场";
            return;
        }

        if (sender != null) {
            var sChrName = sender.ToString();
            // The challenge names both sides by character name and the list panel is hidden. Phone
            // clients switch to the fight UI at once and show an arena message.
            var fight    = new HumFightHum();
            fight.HumName      = GameSettings.sCharName;
            fight.OtherHumName = sChrName;
            Game.SendMessage(Operations.FightWithHum(fight));

            var hubList = GameObject.Find("PanelJJCList");
            if (hubList != null) hubList.SetActive(false);
            //手机版直接进入战斗
            if (AppConst.IsPhoneClient){
                ShowFightUI();
                lblMessage.text = "进入竞技场...";
            }

        }
    }
    /// <summary>
    /// 获取广播
    /// </summary>
    /// <param name="eb"></param>
    void OnGetBroadCastMessageCallback(EventBase eb) {
        // Broadcasts that mention the player's own name or 竞技场 are not shown.
        if (!eb.eventValue.ToString().Contains(GameSettings.sCharName) &&!eb.eventValue.ToString().Contains("竞技场"))
        {
            int fightCount = GameSettings.humData.TotalFightCount;
            if (fightCount <0)
            {
                fightCount = 0;
            }
            //顶行滚动
            if (lblBroadCastMessage != null)
            {
                // The label keeps a short scroll. Once it holds four or more non-empty lines it is
                // cleared before the new line is added, so it never shows more than four; with
                // four lines, the fifth message replaces them all.
                string[] separator ={ "\n" };
                string[] lines = lblBroadCastMessage.text.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                if (lines.Length >= 4)
                {
                    lblBroadCastMessage.text =string.Empty;
                }
                lblBroadCastMessage.text += (eb.eventValue.ToString()+"\n");
            }
        }
    }

    /// <summary>
    ///     定时显示系统消息
    /// </summary>
    void ShowSystemMessage() {
        // Only sends the request for the system message; nothing is displayed here.
        Game.SendMessage(Operations.GetSystemMassage());
    }

    /// <summary>
    ///     挖矿
    /// </summary>
    public void ShowMineral() {
        // Opening the panel clears the last mining text; mining starts only with BeginDigMineral.
        lblDigMineral.text = string.Empty;
        panelMineral.SetActive(true);
    }

    /// <summary>
    ///     关闭挖矿面板
    /// </summary>
    public void HideMineral() {
        panelMineral.SetActive(false);
    }

    /// <summary>
    ///     开始挖矿
    /// </summary>
    public void BeginDigMineral() {
        // Mining starts by stopping an idle fight and sending the first dig request. isDigEnd false
        // lets the message loop keep sending the next ones.
        EndFight();
        isDigEnd = false;
        DigMineral();
    }
    /// <summary>
    ///     结束挖矿
    /// </summary>
    public void EndDigMineral() {
        // Setting isDigEnd ends the loop, because a pending ShowDigMineralMessage sends no further
        // dig after its wait.
        lblDigMineral.text = string.Empty;
        lblSystemMessage.text = string.Empty;
        lblMessage.text = string.Empty;
        isDigEnd = true;
        StopCoroutine(ShowDigMineralMessage());
    }

    /// <summary>
    ///     挖矿
    /// </summary>
    void DigMineral() {
        // Needs GameSettings.humData loaded. It sends the dig for the player's nIdx and sets both
        // labels to the in-progress text before any reply.
        var index = new HumDataIndex();
        index.nIdx = GameSettings.humData.nIdx;
        Game.SendMessage(Operations.DigMineral(index));
        lblMessage.text    = "你正在挖矿中......";
        lblDigMineral.text = "开始挖矿......";
    }

    /// <summary>
    ///     挖矿结果
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetMineralEventCallback(EventBase eb) {
        // The reply is cast to Items. Any other type gives null, so the found-item text is
        // skipped, but the loop still continues.
        mineral = eb.eventValue as Items;
        StopCoroutine(ShowDigMineralMessage());
        // Each dig reply starts one message cycle, and that cycle ends by sending the next dig.
        StartCoroutine(ShowDigMineralMessage());
    }

    /// <summary>
    /// 显示挖矿信息
    /// </summary>
    IEnumerator ShowDigMineralMessage() {
        // One cycle shows the found item for 3 seconds and the dig text for 5 more, then digs
        // again unless isDigEnd is set. That gives one dig about every 8 seconds plus reply time.
        if (mineral != null) {
            lblDigMineral.text      = "你挖到了" + mineral.Name;
            lblBroadCastMessage.text = "你挖到了" + mineral.Name;
        }

        yield return new WaitForSeconds(3f);

        lblDigMineral.text      = "开始挖矿......";
        lblBroadCastMessage.text = "开始挖矿......";
        yield return new WaitForSeconds(5f);
        if (!isDigEnd)
        {
            DigMineral();
        }
    }
    /// <summary>
    /// 锻造武器
    /// </summary>
    public void MakeItem() {
        var makeImage = GameObject.Find("imgMakeItem");
        //获取武器item 锁定主手武器（StoreWhere=8）
        bool hasWeapon = false;
        HumItems weaphoneItems = null;
        foreach (var dress in GameSettings.humDressList) {
            if (dress.StoreWhere == 8) {
                weaphoneItems = dress;
                hasWeapon     = true;
                break;
            }
        }
        if (hasWeapon) {
            makeImage.GetComponent<Image>().sprite = GetSpriteResources("" + weaphoneItems.Items.Source, "Items");
            // The cost grows with forge count: 100000 gold times (MakeCount + 1), so an item
            // already forged twice needs 300000.
            if (GameSettings.humData.nGold < 100000 * (weaphoneItems.MakeCount + 1))
            {
                lblDigMineral.text="你的金币不足";
            }
            else if (GameSettings.humPackageList == null || GameSettings.humPackageList.Count == 0){
                lblDigMineral.text = "请在背包里放上材料（黑铁和首饰）";
            }
            else if (weaphoneItems != null) {
                temHumItems = weaphoneItems;
                ShowConfirmFrm(weaphoneItems, "你确认要锻造该物品？", 2);
            }
        }
        else lblDigMineral.text = "请在主手上拿上要锻造的武器";
        
    }

    void OnGetMakeItemResultEventCallback(EventBase eb) {
        var newItem = eb.eventValue as HumItems;
        if (newItem != null) {
            // HumIdx -1 in the reply marks a broken weapon; otherwise the equipment list is
            // requested again so the forged item shows.
            if (newItem.HumIdx == -1)
            {
                lblDigMineral.text = "少侠，很遗憾，你的武器破碎了，请下次再来。";
            }
            else
            {
                lblDigMineral.text = "少侠，你的武器已经锻造完毕，请收下。";
                var index = new HumDataIndex() { nIdx = GameSettings.humData.nIdx };
                Game.SendMessage(Operations.GetUserDressInfo(index));
            }
        }
    }
    /// <summary>
    /// 自动打怪
    /// </summary>
    public void AutoFight() {
        // With no fights left only a message appears. Otherwise the auto-fight request carries the
        // name, the current local time and MapIndex, and the application quits right after
        // sending; in the editor Application.Quit has no effect.
        if (GameSettings.humData.TotalFightCount <= 0)
        {
            lblBroadCastMessage.text = "今天战斗次数用完，请晚上12点后再离线挂机！";
        }
        else
        {
            AutoFight autoFight = new AutoFight();
            autoFight.sChrName = GameSettings.sCharName;
            autoFight.OffLineTime = DateTime.Now;
            autoFight.MapCode = MapIndex;
            Game.SendMessage(Operations.AutoFight(autoFight));

            lblBroadCastMessage.text = "你已经设定离线挂机，可以放心关闭游戏！";
            Application.Quit();
        }
        
    }

    private string GetMapName(int mapIdex) {
        // mapIdex is a direct index into GameSettings.mapList; with no map list the name is empty.
        if (GameSettings.mapList != null) return GameSettings.mapList[mapIdex].MapName;

        return string.Empty;
    }

    /// <summary>
    ///     显示帮助
    /// </summary>
    public void ShowHelp() {
        // Help opens in the external browser, while HideHelp only closes panelHelp.
        Application.OpenURL("http://game.example/Help.html");
    }

    /// <summary>
    ///     关闭帮助
    /// </summary>
    public void HideHelp() {
        panelHelp.SetActive(false);
    }

    /// <summary>
    ///     退出游戏
    /// </summary>
    public void ExitGame() {
        // Exit goes through AutoFight. With fights left it registers offline fighting and quits;
        // with none it only shows a message and the game stays open.
        AutoFight();
       
    }

    /// <summary>
    ///     自动丢弃
    /// </summary>
    public void AutoSellItem() {
        // Builds a comma list of item grades to drop automatically: white 0, blue 1, yellow 2,
        // books -4. For example, blue and books give "1,-4", and nothing checked gives "-1". The
        // list travels in the sChrName field.
        var indexStr = string.Empty;
        if (checkWhite.isOn) indexStr += "0,";
        if (checkBlue.isOn) indexStr += "1,";
        if (checkYellow.isOn) indexStr += "2,";
        if (checkBook.isOn) indexStr += "-4,";
        indexStr = indexStr.TrimEnd(',');
        if (indexStr.Length == 0) indexStr = "-1";
        var index = new HumDataIndex();
        index.nIdx      = GameSettings.humDataIdx;
        index.sChrName = indexStr;
        Game.SendMessage(Operations.AutoSellItems(index));
    }
    /// <summary>
    /// 显示vip
    /// </summary>
    public void ShowVipPanel()
    {
        // Opens the VIP page in the external browser rather than showing panelVip.
        Application.OpenURL("http://game.example/Vip.html");
    }
    /// <summary>
    /// 购买vip
    /// </summary>
    public void BuyVip()
    {
        Application.OpenURL("http://shop.example/vip.html");
    }
    /// <summary>
    /// 关闭vip
    /// </summary>
    public void CloseVipPanel()
    {
        panelVip.SetActive(false);
    }

    
    /// <summary>
    /// 获取VIP等级
    /// </summary>
    /// <param name="vipMoney"></param>
    /// <returns></returns>
    int GetVipLevel(int vipMoney) {

        // Thresholds on nBindGold: below 10 is level 0, then each bound of 30, 50, 70, 100, 200,
        // 500, 1000, 2000 and 5000 adds one, and 5000 or more is 10. For example, 150 gives 5.
        if (vipMoney < 10)
            return 0;
        if (vipMoney < 30)
            return 1;
        if (vipMoney < 50)
            return 2;
        if (vipMoney < 70)
            return 3;
        if (vipMoney < 100)
            return 4;
        if (vipMoney < 200)
            return 5;
        if (vipMoney < 500)
            return 6;
        if (vipMoney < 1000)
            return 7;
        if (vipMoney < 2000)
            return 8;
        if (vipMoney < 5000)
            return 9;

        return 10;
    }
    /// <summary>
    /// 下一个vip等级
    /// </summary>
    /// <param name="vipLevel"></param>
    /// <returns></returns>
    int GetNextVipNum(int vipLevel)
    {
        // Returns the amount at which the given level ends, matching GetVipLevel's bounds; for
        // example, level 5 gives 200. Level 10 and any other value return 2000.
        switch (vipLevel)
        {
            case 0:
                return 10;
            case 1:
                return 30;
            case 2:
                return 50;
            case 3:
                return 70;
            case 4:
                return 100;
            case 5:
                return 200;
            case 6:
                return 500;
            case 7:
                return 1000;
            case 8:
                return 2000;
            case 9:
                return 5000;
            default:return 2000;
        }
      
    }
    /// <summary>
    /// 显示CDK领取
    /// </summary>
    public void ShowCDK()
    {
        panelCDK.SetActive(true);
    }
    /// <summary>
    /// 关闭CDK
    /// </summary>
    public void HideCDK()
    {
        panelCDK.SetActive(false);
    }
    /// <summary>
    /// 获取CDK礼品领取结果
    /// </summary>
    public void GetCDKGift()
    {
        // Code and password are trimmed, and the code is also kept in payCDK. GameSettings.humData
        // must be loaded.
        var cdk = new CDK();
        cdk.cdk = txtCDK.text.Trim();
        cdk.PWD = txtPWD.text.Trim();
        cdk.sCharName = GameSettings.humData.sChrName;
        Game.SendMessage(Operations.CheckCDK(cdk));
        payCDK = cdk.cdk;
    }

    private void OnGetCDKResult(EventBase eb)
    {
        // The event value must be a bool, or the cast throws. True shows success and reloads the
        // character; false shows the used-card text.
        var result = (bool)(eb.eventValue);
        if (result)
        {
            lblCDKResult.text="礼包领取成功！";
            //刷新角色信息
            FreshHumData();
        }
        else
            lblCDKResult.text="充值卡已经使用过了！";
    }

    private void OnGetUserDataResult(EventBase eb)
    {
        var user = (Users)eb.eventValue;
        // A reply with Userid 0 leaves GameSettings.User unchanged.
        if (user.Userid != 0)
        {
            GameSettings.User = user;
        }
    }
}
