/*
 * Partial GameMainControl logic for the tower run, the chat broadcast, the guild window, the draw
 * window and several server replies. Button methods build an entity from GameSettings and send it
 * with Game.SendMessage(Operations.X(...)). Replies arrive as EventBase callbacks whose eventValue
 * is cast to a bool, a string or a list. Bool replies write to lblGuildMessage and sometimes
 * request a fresh list. List replies destroy the old rows and build one row per item from a
 * template. Row buttons get an ItemClickCtrl that carries the item back to a click handler, which
 * sends the follow-up request. Shared flags are isInTower, TowerId, ServerStopFight and
 * GameSettings.GuildId.
 */
using SimpleFramework.Manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleFramework;
using Components.Entities;
using System.Linq;

public partial class GameMainControl : MonoBehaviour
{
    /// <summary>
    /// 进入通天塔
    /// </summary>
    public void EnterTower()
    {
        // EndFight runs before isFightEnd is set to false, so whatever EndFight leaves in that
        // flag does not carry into the tower run.
        EndFight();
        lblSystemMessage.text = "进入通天塔.....";
        isFightEnd = false;
        btnStartFight.SetActive(false);
        btnEndFight.SetActive(false);

         
        // The tower button stays hidden for the whole run. GameObject.Find only returns active
        // objects, so later lookups of this button can come back null.
        GameObject.Find("btnTowerFight").SetActive(false);

    

        // The request is sent and isInTower set only when character data is loaded. Otherwise the
        // fight buttons stay hidden and isInTower keeps its previous value.
        if (GameSettings.humData != null)
        {
            // Entering sends TowerId as it stands, with no increment; only ContinueTower advances
            // the floor.
            Tower tower = new Tower();
            tower.Id = TowerId;
            tower.HumName = GameSettings.humData.sChrName;
            Game.SendMessage(Operations.EnterTower(tower));
            // isInTower makes OnGetContinueFightEventCallback send the next continue event to
            // ContinueTower instead of ContinueFight.
            isInTower = true;
        }

    }

    /// <summary>
    /// 继续通天塔
    /// </summary>
    public void ContinueTower()
    {
        // When TowerFightCount is zero or below, the run counts as lost. The fight buttons come
        // back, the tower button stays hidden (EnterTower hid it, so Find may return null) and no
        // new floor is requested.
        if (GameSettings.humData.TowerFightCount <= 0)
        {
            // Besides this message, the failure branch clears isInTower, so later continue events
            // go back to ContinueFight.
            lblSystemMessage.text = "通天塔战斗已经失败！";
            btnStartFight.SetActive(true);
            btnEndFight.SetActive(true);
            GameObject btnTowerFight = GameObject.Find("btnTowerFight");
            if (btnTowerFight != null) btnTowerFight.SetActive(false);
            isInTower = false;
            EndFight();
            return;
        }
        if (GameSettings.humData != null)
        {
            // TowerId is incremented before the request is built, so each continue asks for the
            // next floor. For example, after entering at 3, the next continue sends 4.
            TowerId++;
            Tower tower = new Tower();
            tower.Id = TowerId;
            tower.HumName = GameSettings.humData.sChrName;
            Game.SendMessage(Operations.EnterTower(tower));
            isInTower = true;
        }
    }

    /// <summary>
    /// 发送说话内容
    /// </summary>
    public void SendSpeakContent()
    {
        // The input is looked up by name on every call. Empty text returns before the time check,
        // so it never resets lastSpeakTime.
        var talkInput = GameObject.Find("txtTalkContent").GetComponent<InputField>();
        if (talkInput == null) return;
        if (talkInput.text.Length <= 0) return;
        // Messages are sent only when at least 2 seconds have passed since lastSpeakTime (the last
        // send). Otherwise the typed text is left in the input.
        if ((DateTime.Now - lastSpeakTime).TotalSeconds >= 2) //操作时间间隔大于2秒
        {
            lastSpeakTime = DateTime.Now;
            var speakMessage = new Speak();
            speakMessage.HumIdx = GameSettings.humData.nIdx;
            // The same rich-text string, with the sender name in brackets and a yellow color tag,
            // is both broadcast and echoed locally below.
            speakMessage.SpeakContent = "<color=yellow>【" + GameSettings.humData.sChrName + "】：" + talkInput.text.Trim() + "</color>";
            Game.SendMessage(Operations.SpeakBroadCast(speakMessage));
            talkInput.text = string.Empty;

            // The local echo keeps a short rolling block. Lines are split on newlines with empty
            // entries dropped, and at 4 or more lines the label is cleared before appending. For
            // example, 4 shown lines plus a new message leaves 1 line.
            string[] ArrLine = lblBroadCastMessage.text.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (ArrLine.Length >= 4)
            {
                lblBroadCastMessage.text = string.Empty;
            }
            lblBroadCastMessage.text += speakMessage.SpeakContent + "\n";
        }
    }

    #region 行会函数

    /// <summary>
    /// 显示行会窗体
    /// </summary>
    public void ShowGuildPanel()
    {
        // The main guild panel always opens with all three sub-lists hidden, so it starts blank
        // until a list button is pressed.
        PanelGuild.SetActive(true);
        if (PanelGuildList != null)
        {
            PanelGuildList.SetActive(false);
        }
        if (PanelGuildApplyList != null)
        {
            PanelGuildApplyList.SetActive(false);
        }
        if (PanelGuildPersonList != null)
        {
            PanelGuildPersonList.SetActive(false);
        }
    }

    /// <summary>
    /// 隐藏行会窗体
    /// </summary>
    public void HideGuildPanel()
    {
        PanelGuild.SetActive(false);
    }

    /// <summary>
    /// 创建新行会
    /// </summary>
    public void CreateNewGuild(string guildName)
    {
        // Num starts at 1 because the creating character, named as GuildMaster, is the only
        // member.
        Guild guild = new Guild();
        guild.GuildName = guildName;
        guild.GuildMaster = GameSettings.sCharName;
        guild.Num = 1;
        Game.SendMessage(Operations.CreateNewGuild(guild));

    }

    /// <summary>
    /// 显示行会列表
    /// </summary>
    public void ShowGuildList()
    {
        // The panel is activated before the request is sent. The reply locates its row container
        // with GameObject.Find, which only sees active objects. The request is skipped when the
        // panel field is null.
        if (PanelGuildList != null)
        {
            PanelGuildList.SetActive(true);
            Game.SendMessage(Operations.GetGuildList());
        }
        if (PanelGuildApplyList != null)
        {
            PanelGuildApplyList.SetActive(false);
        }
        if (PanelGuildPersonList != null)
        {
            PanelGuildPersonList.SetActive(false);
        }
    }

    /// <summary>
    /// 显示申请列表
    /// </summary>
    public void ShowGuildApplyList()
    {
        // PanelGuildList is left untouched here. The application list is requested by the current
        // character's name rather than by a guild id.
        if (PanelGuildApplyList != null)
        {
            PanelGuildApplyList.SetActive(true);
            Game.SendMessage(Operations.GetGuildApplyList(GameSettings.sCharName));
        }
        if (PanelGuildPersonList != null)
        {
            PanelGuildPersonList.SetActive(false);
        }
    }

    /// <summary>
    /// 获取行会成员列表（通过个人）
    /// </summary>
    public void ShowGuildPersonListByPersonName()
    {
        // Members are looked up by the character's name. When the player's own row appears in the
        // reply, GameSettings.GuildId is recorded from it.
        if (PanelGuildPersonList != null)
        {
            PanelGuildPersonList.SetActive(true);
            Game.SendMessage(Operations.GetGuildPersonListByPersonName(GameSettings.sCharName));
        }
    }

    /// <summary>
    /// 反馈创建新行会结果
    /// </summary>
    /// <param name="eb"></param>
    private void ReturnCreateNewGuildResult(EventBase eb)
    {
        // The label is found by name, and eventValue must hold a boxed bool or the cast throws.
        Text lblGuildMessage = GameObject.Find("lblGuildMessage").GetComponent<Text>();
        bool succTag = (bool)eb.eventValue;
        if (succTag)
        {
            lblGuildMessage.text = "创建公会成功！";
        }
        else
        {
            lblGuildMessage.text = "创建公会失败！";
        }
    }

    /// <summary>
    /// 反馈获取行会列表
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetGuildListEventCallback(EventBase eb)
    { 
        // A null list returns early and leaves the old rows in place. The container is found by
        // name, so rows are rebuilt only while the guild list panel is active.
        List<Components.Entities.Guild> list = (List<Components.Entities.Guild>)eb.eventValue;
        if (list == null) return;
        GameObject PanelGuildItemList = GameObject.Find("PanelGuildItemList");
        if (PanelGuildItemList == null) return;
        float itemDefaultHeight = PanelGuildItemList.GetComponent<RectTransform>().sizeDelta.y;
        // Destroy is deferred to the end of the frame, so the children can be destroyed while
        // iterating the transform.
        foreach (Transform row in PanelGuildItemList.transform)
        {
            Destroy(row.gameObject);
        }
        if (list != null)
        {
            int n = 0;
            foreach (Guild item in list)
            {
                GameObject newPanel = GameObject.Instantiate(guildItemSources);
                // Assigning Transform.parent keeps world scale, so the local scale is reset to 1
                // right after to stop the canvas scale from distorting the row.
                newPanel.transform.parent = PanelGuildItemList.transform;
                RectTransform panelRect = newPanel.GetComponent<RectTransform>();
                panelRect.transform.localScale = new Vector3(1f, 1f, 1f);
                // n is incremented before the labels are filled, so the visible numbering starts
                // at 1.
                n++;
                foreach (Transform child in newPanel.transform)
                {

                    // Each child is matched by name in independent checks. A template child with
                    // any other name keeps its template content.
                    if (child.gameObject.name == "GuildIdx")
                    {
                        child.gameObject.GetComponent<Text>().text = n + ".";
                    }
                    if (child.gameObject.name == "GuildName")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + item.GuildName;
                    }
                    if (child.gameObject.name == "GuildLevel")
                    {
                        // Phone clients prefix each value with a caption; other clients show the
                        // bare value. For the later fields, the bare value is written first and
                        // then overwritten on phone.
                        if (AppConst.IsPhoneClient)
                        {
                            child.gameObject.GetComponent<Text>().text = "等级：" + item.Level;
                        }
                        else
                        {
                            child.gameObject.GetComponent<Text>().text = string.Empty + item.Level;
                        }

                    }
                    if (child.gameObject.name == "GuildNum")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + item.Num;
                        if (AppConst.IsPhoneClient)
                        {
                            child.gameObject.GetComponent<Text>().text = "会员数：" + item.Num;
                        }

                    }
                    if (child.gameObject.name == "GuildMaster")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + item.GuildMaster;
                        if (AppConst.IsPhoneClient)
                        {
                            child.gameObject.GetComponent<Text>().text = "会长：" + item.GuildMaster;
                        }
                    }
                    if (child.gameObject.name == "GuildRes")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + item.GuildRes;
                        if (AppConst.IsPhoneClient)
                        {
                            child.gameObject.GetComponent<Text>().text = "公会资源：" + item.GuildRes;
                        }
                    }
                    if (child.gameObject.name == "GuildLimit")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + item.LimitLevel;
                        if (AppConst.IsPhoneClient)
                        {
                            child.gameObject.GetComponent<Text>().text = "入会最低等级：" + item.LimitLevel;
                        }
                    }
                    if (child.gameObject.name == "btnApply")
                    {
                        // The apply button is hidden when the guild's LimitLevel exceeds the
                        // character's level, for example limit 30 against level 25. It is also
                        // hidden when the character is the guild master. Otherwise it gets a click
                        // handler carrying this guild.
                        if (item.LimitLevel > GameSettings.humData.ablility.Level)
                        {
                            child.gameObject.SetActive(false);
                        }
                        else
                        {
                            if (item.GuildMaster != GameSettings.sCharName)
                            {

                                // The component is added through the Type value itemClickCtrlType
                                // and then fetched as ItemClickCtrl, so that Type has to be
                                // ItemClickCtrl or derive from it. senderGameObject is the button
                                // itself, which handlers receive as parent.
                                child.gameObject.AddComponent(itemClickCtrlType);
                                ItemClickCtrl clickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                                clickCtrl.sender = item;
                                clickCtrl.ItemClickEvent += guilditemClick_ItemClickEvent;
                                clickCtrl.senderGameObject = child.gameObject;
                            }
                            else
                            {
                                child.gameObject.SetActive(false);
                            }
                        }
                    }
                    if (child.gameObject.name == "btnShowGuildPersons")
                    {
                        // The members button gets a handler on every row, whatever the level or
                        // master rules.
                        child.gameObject.AddComponent(itemClickCtrlType);
                        ItemClickCtrl clickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                        clickCtrl.sender = item;
                        clickCtrl.ItemClickEvent += ShowGuildPersonListClick_ItemClickEvent;
                        clickCtrl.senderGameObject = child.gameObject;
                    }

                }
            }
        }
    }

    /// <summary>
    /// 行会列表申请加入行会事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="parent"></param>
    private void guilditemClick_ItemClickEvent(object sender, GameObject parent)
    {
        // The application is sent with State 0, which the application list shows as pending. A
        // guild that fails the cast sends nothing.
        if (sender != null)
        {
            Guild guild = sender as Guild;
            if (guild != null)
            {
                GuildApplication application = new GuildApplication();
                application.GuildId = guild.Id;
                application.PersonName = GameSettings.sCharName;
                application.State = 0;
                application.CreateTime = DateTime.Now;
                Game.SendMessage(Operations.ApplyJionAGuild(application));
            }
        }
        // The clicked button is hidden even when nothing was sent, so the same row cannot send a
        // second application.
        if (parent != null)
        {
            parent.SetActive(false);
        }
    }

    /// <summary>
    /// 行会列表显示成员列表事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="parent"></param>
    private void ShowGuildPersonListClick_ItemClickEvent(object sender, GameObject parent)
    {
        if (sender != null)
        {
            Guild guild = sender as Guild;
            if (guild != null)
            {
                // The member panel is activated before the request so the reply's GameObject.Find
                // can locate the member rows container.
                if (PanelGuildPersonList != null)
                {
                    PanelGuildPersonList.SetActive(true);
                }
                Game.SendMessage(Operations.GetGuildPersonList(guild.Id));
            }
        }
    }

    /// <summary>
    /// 反馈申请加入行会结果
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetApplyJoinAGuildResultCallback(EventBase eb)
    {
        Text lblGuildMessage = GameObject.Find("lblGuildMessage").GetComponent<Text>();
        bool succTag = (bool)eb.eventValue;
        if (succTag)
        {
            lblGuildMessage.text = "申请加入公会成功！";
        }
        else
        {
            // The failure text tells the player that a guild accepts one application per character
            // and none from existing members.
            lblGuildMessage.text = "申请加入公会失败！每个公会只能申请一次，如果已经是公会成员不能再申请！";
        }

    }

    /// <summary>
    /// 反馈允许申请
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetAllowGuildApplyResultCallback(EventBase eb)
    {
        Text lblGuildMessage = GameObject.Find("lblGuildMessage").GetComponent<Text>();
        bool succTag = (bool)eb.eventValue;
        // On success the application list is requested again, so the approved row is redrawn with
        // its new state and no button.
        if (succTag)
        {
            lblGuildMessage.text = "申请通过成功！";
            Game.SendMessage(Operations.GetGuildApplyList(GameSettings.sCharName));
        }
        else
        {
            lblGuildMessage.text = "申请通过失败！";
        }
    }

    /// <summary>
    /// 反馈获取申请列表
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetGuildApplyListEventCallback(EventBase eb)
    {
        // A null list, a missing row template or a missing container each returns before the old
        // rows are destroyed.
        List<GuildApplication> list = (List<GuildApplication>)eb.eventValue;
        if (list == null) return;
        GameObject PanelGuildApplyItemList = GameObject.Find("PanelGuildApplyItemList");
        if (guildApplyItemSources == null)
        {
            return;
        }
        if (PanelGuildApplyItemList == null)
        {
            return;
        }
        float itemDefaultHeight = PanelGuildApplyItemList.GetComponent<RectTransform>().sizeDelta.y;
        foreach (Transform row in PanelGuildApplyItemList.transform)
        {
            Destroy(row.gameObject);
        }
        if (list != null)
        {
            foreach (GuildApplication item in list)
            {
                GameObject newPanel = GameObject.Instantiate(guildApplyItemSources);
                newPanel.transform.parent = PanelGuildApplyItemList.transform;
                RectTransform panelRect = newPanel.GetComponent<RectTransform>();
                panelRect.transform.localScale = new Vector3(1f, 1f, 1f);
                foreach (Transform child in newPanel.transform)
                {
                    if (child.gameObject.name == "Id")
                    {
                        child.gameObject.GetComponent<Text>().text = item.Id.ToString();
                    }
                    if (child.gameObject.name == "PersonName")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + item.PersonName;
                    }
                    if (child.gameObject.name == "CreateTime")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + item.CreateTime;
                    }
                    if (child.gameObject.name == "State")
                    {
                        string stateShowMessage = string.Empty;
                        // State 0 is pending, 1 approved and 2 rejected. Any other value leaves
                        // the label empty.
                        if (item.State == 0)
                        {
                            stateShowMessage = "申请中";
                        }
                        else if (item.State == 1)
                        {
                            stateShowMessage = "申请通过";
                        }
                        else if (item.State == 2)
                        {
                            stateShowMessage = "申请被拒绝";
                        }
                        child.gameObject.GetComponent<Text>().text = stateShowMessage;
                    }
                    if (child.gameObject.name == "btnApplyOperation")
                    {
                        // Only approved rows lose the button, so both pending and rejected rows
                        // get the approve handler.
                        if (item.State == 1)
                        {
                            child.gameObject.SetActive(false);
                        }
                        else
                        {
                            child.gameObject.AddComponent(itemClickCtrlType);
                            ItemClickCtrl clickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                            clickCtrl.sender = item;
                            clickCtrl.ItemClickEvent += guildApplyitemClick_ItemClickEvent;
                            clickCtrl.senderGameObject = child.gameObject;
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// 行会申请成员列表事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="parent"></param>
    private void guildApplyitemClick_ItemClickEvent(object sender, GameObject parent)
    {
        if (sender != null)
        {
            GuildApplication model = sender as GuildApplication;
            if (model != null)
            {
                // sender is the same GuildApplication object stored on the row, so setting State
                // to 1 changes that object before it is sent as the approval.
                model.State = 1;
                Game.SendMessage(Operations.GuildApplyOperation(model));
            }
        }
        if (parent != null)
        {
            parent.SetActive(false);
        }
    }

    /// <summary>
    /// 反馈获取行会成员列表
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetGuildPersonListEventCallback(EventBase eb)
    {
        // eventValue is cast directly to a member list. The count goes to the log before the
        // container and template checks.
        List<GuildPerson> list = (List<GuildPerson>)eb.eventValue;
        if (list == null) return;
        Debug.Log("获取公会成员列表数据:" + list.Count);
        GameObject PanelGuildPersonItemList = GameObject.Find("PanelGuildPersonItemList");
        if (PanelGuildPersonItemList == null) return;
        if (guildPersonItemSources == null)
        {
            return;
        }
        float itemDefaultHeight = PanelGuildPersonItemList.GetComponent<RectTransform>().sizeDelta.y;
        foreach (Transform row in PanelGuildPersonItemList.transform)
        {
            Destroy(row.gameObject);
        }
        if (list != null)
        {
            // The president is the first member whose Title equals 会长. isMaster is true only when
            // that member is the current character.
            GuildPerson president = list.Find(x => { return x.Title == "会长"; });
            bool isMaster = false;
            if (president != null && president.PersonName == GameSettings.sCharName)
            {
                isMaster = true;
            }
            int n = 1;
            foreach (GuildPerson item in list)
            {
                GameObject newPanel = GameObject.Instantiate(guildPersonItemSources);
                newPanel.transform.parent = PanelGuildPersonItemList.transform;
                RectTransform panelRect = newPanel.GetComponent<RectTransform>();
                panelRect.transform.localScale = new Vector3(1f, 1f, 1f);
                foreach (Transform child in newPanel.transform)
                {
                    if (child.gameObject.name == "Id")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + n;
                    }

                    if (child.gameObject.name == "PersonName")
                    {

                        child.gameObject.GetComponent<Text>().text = string.Empty + item.PersonName;

                    }
                    if (child.gameObject.name == "CreateTime")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + item.CreateTime;
                    }
                    if (child.gameObject.name == "Title")
                    {
                        child.gameObject.GetComponent<Text>().text = item.Title;
                    }

                    if (child.gameObject.name == "GuildRes")
                    {
                        child.gameObject.GetComponent<Text>().text = string.Empty + item.SendRes;

                    }

                    if (child.gameObject.name == "btnPersonOperation")
                    {
                        // Button rules for each row: on the player's own row, a master sees no
                        // button and others see a leave button. On other rows, only a master sees
                        // the button, used to remove that member.
                        if (item.PersonName == GameSettings.sCharName)
                        {
                            //记录行会ID
                            GameSettings.GuildId = item.GuildId;

                            if (isMaster)
                            {
                                child.gameObject.SetActive(false);
                            }
                            else
                            {
                                child.gameObject.SetActive(true);
                                // Only the player's own row relabels the button to 退会. A master's
                                // buttons on other rows keep the template text.
                                child.gameObject.GetComponentInChildren<Text>().text = "退会";
                                child.gameObject.AddComponent(itemClickCtrlType);
                                ItemClickCtrl clickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                                clickCtrl.sender = item;
                                // Leaving reuses the removal handler, so both cases send
                                // GuildPersonDelete for the row's member.
                                clickCtrl.ItemClickEvent += guildPersonitemClick_ItemClickEvent;
                                clickCtrl.senderGameObject = child.gameObject;
                            }

                        }
                        else
                        {
                            if (isMaster)
                            {
                                child.gameObject.SetActive(true);
                                child.gameObject.AddComponent(itemClickCtrlType);
                                ItemClickCtrl clickCtrl = child.gameObject.GetComponent<ItemClickCtrl>();
                                clickCtrl.sender = item;
                                clickCtrl.ItemClickEvent += guildPersonitemClick_ItemClickEvent;
                                clickCtrl.senderGameObject = child.gameObject;
                            }
                            else
                            {
                                child.gameObject.SetActive(false);
                            }
                        }
                    }
                }
                // n advances after each row, so the Id column shows a 1-based position rather than
                // any id from the data.
                n++;
            }
        }
    }

    /// <summary>
    /// 删除成员
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="parent"></param>
    private void guildPersonitemClick_ItemClickEvent(object sender, GameObject parent)
    {
        if (sender != null)
        {
            GuildPerson person = sender as GuildPerson;
            if (person != null)
            {
                Debug.Log("删除工会成员：" + person.PersonName);
                // The whole GuildPerson from the row is sent as the delete request, and the
                // clicked button is then hidden so the row cannot send it twice.
                Game.SendMessage(Operations.GuildPersonDelete(person));
            }
        }
        if (parent != null)
        {
            parent.SetActive(false);
        }
    }

    /// <summary>
    /// 退出公会
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="parent"></param>
    private void guildPersonitemClickCancle_ItemClickEvent(object sender, GameObject parent)
    {
        if (sender != null)
        {
            GuildPerson person = sender as GuildPerson;
            if (person != null)
            {
                Debug.Log("退出公会：" + person.PersonName);
                // Sends the same GuildPersonDelete request as the removal handler; only the log
                // text differs.
                Game.SendMessage(Operations.GuildPersonDelete(person));

            }
        }
        if (parent != null)
        {
            parent.SetActive(false);
        }
    }

    /// <summary>
    /// 反馈行会成员删除
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetGuildPersonDeleteEventCallback(EventBase eb)
    {
        Text lblGuildMessage = GameObject.Find("lblGuildMessage").GetComponent<Text>();
        bool succTag = (bool)eb.eventValue;
        if (succTag)
        {
            lblGuildMessage.text = "成员删除成功！";
            // After a successful delete the member list is requested again by the character's
            // name, so the removed row disappears.
            Game.SendMessage(Operations.GetGuildPersonListByPersonName(GameSettings.sCharName));
        }
        else
        {
            lblGuildMessage.text = "成员删除失败！";
        }
    }

    /// <summary>
    /// 捐赠金钱或者钻石
    /// </summary>
    /// <param name="type"></param>
    /// <param name="resNum"></param>
    public void DotationGuildRes(int type, string resNum)
    {
        // Null or empty text returns at once. TryParse overwrites the initial 1, and text that
        // does not parse sends nothing. For example, "500" sends 500 and "abc" sends no request.
        if (resNum == null || resNum == string.Empty)
        { return; }
        int nResNum = 1;
        if (int.TryParse(resNum, out nResNum))
        {
            GuildPerson model = new GuildPerson();
            // GuildId comes from GameSettings, which the member list callback fills when the
            // player's own row is shown.
            model.GuildId = GameSettings.GuildId;
            model.PersonName = GameSettings.sCharName;
            model.SendRes = nResNum;
            // type 0 sends a gold donation; every other value sends a diamond donation.
            if (type == 0) //金钱捐赠
            {
                Game.SendMessage(Operations.GuildDotationByGold(model));
            }
            else //钻石捐赠
            {
                Game.SendMessage(Operations.GuildDotationByDiamond(model));
            }
        }
    }

    /// <summary>
    /// 反馈捐赠
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetGuildDonateEventCallback(EventBase eb)
    {
        Text lblGuildMessage = GameObject.Find("lblGuildMessage").GetComponent<Text>();
        bool succTag = (bool)eb.eventValue;
        if (succTag)
        {
            lblGuildMessage.text = "捐赠成功！";
            // A successful donation reloads the member list so the GuildRes column shows the
            // updated SendRes values.
            Game.SendMessage(Operations.GetGuildPersonListByPersonName(GameSettings.sCharName));
        }
        else
        {
            lblGuildMessage.text = "捐赠失败！";
        }
    }
    #endregion

    /// <summary>
    /// 游戏强制退出，角色已经在另外一台设备登陆，或者使用加速工具，自动停止战斗
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetForceExistCallback(EventBase eb)
    {
        Debug.Log("该角色已经在另外一台设备登陆，或者使用加速工具，自动停止战斗！");
        // ServerStopFight is set before EndFight. OnGetFightMessageEventCallback checks this flag
        // and no longer queues fight messages once it is true.
        ServerStopFight = true;
        lblSystemMessage.text = "该角色已经在另外一台设备登陆，或者使用加速工具，自动停止战斗！";
        EndFight();
    }

    //---------------抽奖

    /// <summary>
    /// 显示抽奖窗体
    /// </summary>
    public void ShowDrawPanel()
    {
        if (panelDraw != null)
        {
            panelDraw.SetActive(true);
        }
    }

    /// <summary>
    /// 隐藏抽奖窗体
    /// </summary>
    public void HideDrawPanel()
    {
        if (panelDraw != null)
        {
            panelDraw.SetActive(false);
        }
    }

    /// <summary>
    /// 开始抽奖
    /// </summary>
    public void StartDraw()
    {
        // The draw button is hidden after the request and shown again only in
        // OnGetDrawEventCallback, so a second draw cannot be started while one is pending.
        Game.SendMessage(Operations.StartDraw(GameSettings.humData.nIdx));
        if (btnStartDraw != null)
        {
            btnStartDraw.SetActive(false);
        }
    }

    /// <summary>
    /// 反馈开始抽奖
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetDrawEventCallback(EventBase eb)
    {
        if (btnStartDraw != null)
        {
            btnStartDraw.SetActive(true);
        }
        Text lblDrawMessage = GameObject.Find("lblDrawMessage").GetComponent<Text>();
        // The reply's eventValue is a ready-made string and is shown unchanged in the draw label.
        string message = (string)eb.eventValue;
        lblDrawMessage.text = message;
    }

    /// <summary>
    /// 获取Sprite资源
    /// </summary>
    /// <param name="resName"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    private Sprite GetSpriteResources(string resName, string path)
    {
        // Resources.Load is tried first at path/resName. On a miss, resourceManager is asked with
        // resName as both arguments, and any exception is swallowed. The result is null when both
        // lookups fail.
        Sprite sprite = Resources.Load<Sprite>(path + "/" + resName);
        if (sprite == null)
        {
            try
            {
                sprite = resourceManager.LoadSpriteAsset(resName, resName);
            }
            catch { }
        }
        return sprite;
    }

    /// <summary>
    /// 刷新色块
    /// </summary>
    private void FreshHumData()
    {
        // Only the character name is filled in; it is the sole key of this character data request.
        HumInfo model = new HumInfo();
        model.sChrName = GameSettings.sCharName;
        Game.SendMessage(Operations.GetUserHumData(model));
    }

    /// <summary>
    /// 获取战斗信息
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetFightMessageEventCallback(EventBase eb)
    {
        List<Components.Entities.FightMessage> list = (List<Components.Entities.FightMessage>)eb.eventValue;
        // Only the first entry's DropMessage is checked for the 战斗信息异常 marker. When present,
        // ServerStopFight is set and this list and later ones are not queued.
        Debug.Log("战斗信息行数：" + list.Count + " " + list[0].DropMessage);
        if (list[0].DropMessage != null && list[0].DropMessage.Contains("战斗信息异常"))
        {
            ServerStopFight = true;
            lblSystemMessage.text = "战斗信息异常,强制离线！";
        }
        if (!ServerStopFight)
        {
            fightListQueque.Enqueue(list);
            // StopAllCoroutines stops every coroutine on this MonoBehaviour, not only a running
            // ShowFightMessage. The list is queued first, so the fresh ShowFightMessage run starts
            // with it already in fightListQueque.
            StopAllCoroutines(); //停止战斗的方法 有利于结束战斗
            StartCoroutine(ShowFightMessage());
        }
    }

    /// <summary>
    /// 继续战斗
    /// </summary>
    /// <param name="eb"></param>
    private void OnGetContinueFightEventCallback(EventBase eb)
    {
        // isInTower decides the path: an ordinary continue goes to ContinueFight, a tower run goes
        // to ContinueTower, which also handles a failed tower run.
        if (!isInTower)
            ContinueFight();
        else
        {
            ContinueTower();
        }
    }
}
