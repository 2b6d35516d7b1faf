/*
 * Runs an automatic fight loop and keeps the fight screen up to date. ContinueFight picks a random
 * monster and sends a fight request. ReturnGetMonsterResult turns a Monster into a list of fight
 * lines, queues it and restarts ShowFightMessage, which plays the lines one per second into shared
 * fields for the character, a summoned pet and the monster. It then clears that state and calls
 * ContinueFight or ContinueTower, unless isFightEnd is set. Update redraws bars and buff timers
 * from those fields on a fixed interval, and resumes fighting after a reconnect. Once
 * ServerStopFight is set, no new fight is shown and Update disconnects the peer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Components.Entities;
using Components.Enumerations;
using System;
using System.Collections.Generic;
using SimpleFramework;


public partial class GameMainControl : MonoBehaviour
{

    IEnumerator ShowFightMessage()
    {
        // Clearing isGetPetHP lets the pet's maximum be captured again from this fight's own
        // lines.
        isGetPetHP = false;
        // Each run consumes one queued fight. ReturnGetMonsterResult enqueues just before starting
        // this coroutine, and Dequeue on an empty queue throws.
        List<FightMessage> fmList = fightListQueque.Dequeue();
        if (fmList != null)
        {
            // Deducts one unit per line plus 2. For example, a 5-line fight takes 7 off
            // totalFightSeconds.
            totalFightSeconds -= (fmList.Count + 2);
            lblMessage.text = string.Empty;
            int seq = 0;
            messageLength = 0;
            foreach (FightMessage fm in fmList)
            {
                // Emptying the label once it passes 1000 characters keeps its text from growing
                // for the rest of a long fight.
                if (lblMessage.text.Length > 1000)
                {
                    lblMessage.text = string.Empty;
                }
                lblMessage.text += fm.Message + "\n";
                // A "打败了" line attacked by the character counts as a kill. Its experience is
                // added, and humExpValue restarts at 0 on a level-up. Outside the tower the result
                // is also sent for a server check, followed by a 2-second pause.
                if (fm.SkillName == "打败了" && fm.AttackerName == GameSettings.humData.sChrName)
                {
                    humExpValue += fm.Exp;
                    if (fm.IsLevelUp)
                        humExpValue = 0;
                    if (!isInTower)
                    {
                        HumFightMonster hfm = new HumFightMonster();
                        hfm.HumName = GameSettings.humData.sChrName;
                        hfm.MonsterName = monsterName;
                        Debug.Log("发送战斗结果到服务器检查");
                        Game.SendMessage(Operations.CheckFightResult(hfm));
                        yield return new WaitForSeconds(2f);
                    }

                }
                // Only the first line sets maxima: its defender is taken as the monster and its
                // attacker as the character. The monster's mana on that line also serves as its
                // maximum mana.
                if (seq == 0)
                {
                    MonsterMaxHp = fm.DefenserLife;
                    MonsterMp = fm.DefenserMp;
                    MonsterMaxMp = fm.DefenserMp;
                    monsterName = fm.DefenserName;
                    humMaxHp = fm.AttackerLife;
                    humMaxMp = fm.AttackerMp;
                }
                // The attacker must equal the character's name or "P1" exactly. A name containing
                // "召唤" is treated as the pet, and anything else as the monster. The defender check
                // below matches by substring instead.
                if (fm.AttackerName == GameSettings.humData.sChrName || fm.AttackerName == "P1")
                {
                    humLife = fm.AttackerLife;
                    HumMp = fm.AttackerMp;
                }
                else if (fm.AttackerName.Contains("召唤"))
                {
                    lblPetName.text = fm.AttackerName;
                    // PetMaxHp is taken only from the pet's first line in this log and serves as its
                    // maximum for the pet bar.
                    if (!isGetPetHP)
                    {
                        PetMaxHp = fm.AttackerLife;
                        isGetPetHP = true;
                    }
                    PetLife = fm.AttackerLife;
                    PetMp = fm.AttackerMp;
                }
                else
                {
                    MonsterLife = fm.AttackerLife;
                    MonsterMp = fm.AttackerMp;
                }

                if (fm.DefenserName.Contains(GameSettings.humData.sChrName) || fm.DefenserName.Contains("P1"))
                {
                    humLife = fm.DefenserLife;
                    HumMp = fm.DefenserMp;
                }
                else if (fm.DefenserName.Contains("召唤"))
                {
                    PetLife = fm.DefenserLife;
                    PetMp = fm.DefenserMp;
                }
                else
                {
                    MonsterLife = fm.DefenserLife;
                    MonsterMp = fm.DefenserMp;
                }

                seq++;
                // Set back to 0 after every line, while ContinueFight sets it to 1 when a fight
                // starts.
                fightMessageSB.value = 0;
                // Paces playback at one line per second, so a 5-line fight takes at least 5
                // seconds plus the waits after the loop.
                yield return new WaitForSeconds(1f);
            }
            yield return new WaitForSeconds(1);
            StopCoroutine(ShowFightMessage());
            // Unless the fight was ended, the shared fields are zeroed so Update draws empty
            // monster and pet bars (MonsterMaxHp 0 gives an empty bar). The search text is put
            // into lblMessage, and Update and OnApplicationFocus compare against that exact string
            // to decide whether to resume after a reconnect.
            if (!isFightEnd)
            {
                FreshHumData();
                lblMessage.text = "开始搜索新的怪物......";
                monsterName = string.Empty;
                lblSystemMessage.text = string.Empty;
                humMaxHp = 0;
                humMaxMp = 0;
                MonsterMaxHp = 0;
                MonsterLife = 0;
                MonsterMp = 0;
                PetLife = 0;
                lblPetName.text = string.Empty;
                lblPetLife.text = string.Empty;
                fmList = null;
                fightMessageSB.value = 0;
            }
            yield return new WaitForSeconds(2);
            // isFightEnd is checked again because it can change during the 2-second wait.
            // isInTower decides between a field fight and a tower fight.
            if (!isFightEnd)
            {
                if (!isInTower)
                {
                    ContinueFight();
                }
                else
                {
                    ContinueTower();
                }
            }
        }
    }


    /// <summary>
    /// Passes the colors string through unchanged as the item-clear settings for
    /// GameSettings.sCharName.
    /// </summary>
    void AutoSellItem(string colors)
    {
        ItemClearSettings cic = new ItemClearSettings();
        cic.sChrName = GameSettings.sCharName;
        cic.Settings = colors;
        Game.SendMessage(Operations.SaveItemClearSettings(cic));
    }

    void ContinueFight()
    {
        // Without character data it only refreshes and returns, so no fight starts on this call.
        if (GameSettings.humData == null)
        {
            FreshHumData();
            return;
        }
        // With no fights left, both fight buttons are hidden, which stops the loop here.
        if (GameSettings.humData.TotalFightCount <= 0)
        {
            lblSystemMessage.text = "今天战斗次数已经用完！";
            btnStartFight.SetActive(false);
            btnEndFight.SetActive(false);
            return;
        }

        // An empty monster list sends nothing, so the loop stalls without any message.
        if (GameSettings.monsterList.Count >= 1)
        {
            HumFightMonster hfm = new HumFightMonster();
            hfm.HumName = GameSettings.sCharName;
            System.Random rand = new System.Random((int)DateTime.Now.Ticks);
            // Next(0, Count) excludes the upper bound. With 4 monsters the index is 0 to 3.
            int indexNum = rand.Next(0, GameSettings.monsterList.Count); //随机产生怪物
            hfm.MonsterName = GameSettings.monsterList[indexNum].MonsterName;
            //怪物信息发送到服务器战斗 
            Debug.Log("和怪物开始战斗");
            Game.SendMessage(Operations.FightWithMonsterIOS(hfm)); //和怪物开始战斗 
            fightMessageSB.value = 1;
        }
    }

    /// <summary>
    /// Builds the fight lines locally from the received Monster.
    /// </summary>
    void ReturnGetMonsterResult(EventBase eb)
    {
        Monster monster = (Monster)eb.eventValue;
        if (monster != null)
        {
            List<FightMessage> fms = GameLocationLogic.HumFightWithMonster(false, monster);
            Debug.Log("战斗信息行数：" + fms.Count + " " + fms[0].DropMessage);
            // If the first line's drop message contains "战斗信息异常", ServerStopFight is set and this
            // fight is never queued or shown.
            if (fms[0].DropMessage != null && fms[0].DropMessage.Contains("战斗信息异常"))
            {
                ServerStopFight = true;
                lblSystemMessage.text = "战斗信息异常,强制离线！";
            }
            if (!ServerStopFight)
            {
                fightListQueque.Enqueue(fms);
                // Stopping every coroutine first cancels any playback still running, including one
                // waiting to call ContinueFight, so only the new fight plays.
                StopAllCoroutines();
                StartCoroutine(ShowFightMessage());
            }
        }

    }

    /// <summary>
    /// Appends the server's reply to the post-fight check to the fight log.
    /// </summary>
    void ReturnCheckFightResult(EventBase eb) //战斗后需要判断的返回信息
    {
        FightMessage fm = (FightMessage)eb.eventValue;
        if (fm != null && fm.Message != null)
        {
            lblMessage.text += fm.Message + "\n";
        }
    }

    /// <summary>
    /// All work here is throttled by Environment.TickCount: it runs only after NextSendTickCount
    /// has passed, and it reschedules itself SendIntervalMs later at the end.
    /// </summary>
    void Update()
    {
        // EventDispatcher ticks only inside this throttled block, so queued events are handled at
        // most once per interval.
        if (Environment.TickCount > NextSendTickCount)
        {
            EventDispatcher.Instance().OnTick();
            if (ServerStopFight)
            {
                lblSystemMessage.text = "该角色已经在另外一台设备登陆，自动停止战斗！";
                if (Game.instance != null)
                {
                    Game.peer.Disconnect();
                }
            }
            // Resumes the loop only when a reconnect happened, the connection is up and the label
            // still shows the between-fights search text. Clearing hasReConnected prevents a
            // second resume on the next tick.
            if (lblMessage != null && Game.hasReConnected && lblMessage.text == "开始搜索新的怪物......" && Game.isConnected)
            {
                if (ServerStopFight)
                {
                    lblSystemMessage.text = "该角色已经在另外一台设备登陆，自动停止战斗！";
                    if (Game.instance != null)
                    {
                        Game.peer.Disconnect();
                    }
                }
                else
                {
                    ContinueFight();
                    Game.hasReConnected = false;
                }
            }
            if (GameSettings.humData != null)
            {
                if (lblHumLife != null)
                {
                    // Clamps values from the fight log to the character's maxima before drawing,
                    // so the bars never show more than full.
                    if (humLife > GameSettings.humData.ablility.MaxHp)
                    {
                        humLife = GameSettings.humData.ablility.MaxHp;
                    }
                    if (this.HumMp > GameSettings.humData.ablility.MaxMp)
                    {
                        HumMp = GameSettings.humData.ablility.MaxMp;
                    }
                    lblHumLife.text = humLife + "/" + GameSettings.humData.ablility.MaxHp;
                    lblHumMp.text = HumMp + "/" + GameSettings.humData.ablility.MaxMp;
                    SliderhumHp.value = 100 * (humLife / GameSettings.humData.ablility.MaxHp);
                    SliderHumMp.value = 100 * (HumMp / GameSettings.humData.ablility.MaxMp);

                    imgDC.enabled = GameSettings.humData.DCTime > DateTime.Now;
                    imgMC.enabled = GameSettings.humData.MCTime > DateTime.Now;
                    imgSC.enabled = GameSettings.humData.SCTime > DateTime.Now;
                    imgHP.enabled = GameSettings.humData.HPTime > DateTime.Now;
                    imgMP.enabled = GameSettings.humData.MPTime > DateTime.Now;
                    DateTime expEndTime;
                    // TotalFightCount is shown as remaining fight seconds, with negative counts
                    // shown as 0.
                    int remainingSeconds = GameSettings.humData.TotalFightCount;
                    if (remainingSeconds < 0) { remainingSeconds = 0; }
                    string otherMessage = "剩余战斗秒数:" + remainingSeconds + "秒，";
                    if (AppConst.IsPhoneClient)
                    {
                        otherMessage = "荣誉：" + GameSettings.humData.nIncSpell + ",剩余战斗秒数:" + remainingSeconds + "秒，";
                    }
                    // Each buff whose end time has not passed adds its minutes left, truncated by
                    // the int cast. For example, 90 seconds left shows as 1 minute.
                    if (GameSettings.humData.DCTime >= DateTime.Now)
                    {
                        otherMessage += ("攻击力增效还剩" + (int)(GameSettings.humData.DCTime - DateTime.Now).TotalMinutes + "分钟,");
                    }
                    if (GameSettings.humData.MCTime >= DateTime.Now)
                    {
                        otherMessage += ("魔力增效还剩" + (int)(GameSettings.humData.MCTime - DateTime.Now).TotalMinutes + "分钟,");
                    }
                    if (GameSettings.humData.HPTime >= DateTime.Now)
                    {
                        otherMessage += ("体力增效还剩" + (int)(GameSettings.humData.HPTime - DateTime.Now).TotalMinutes + "分钟,");
                    }
                    if (GameSettings.humData.SCTime >= DateTime.Now)
                    {
                        otherMessage += ("道术增效还剩" + (int)(GameSettings.humData.SCTime - DateTime.Now).TotalMinutes + "分钟,");
                    }
                    if (GameSettings.humData.MPTime >= DateTime.Now)
                    {
                        otherMessage += ("魔法增效还剩" + (int)(GameSettings.humData.MPTime - DateTime.Now).TotalMinutes + "分钟,");
                    }
                    if (GameSettings.humData.MACTime >= DateTime.Now)
                    {
                        otherMessage += ("魔防增效还剩" + (int)(GameSettings.humData.MACTime - DateTime.Now).TotalMinutes + "分钟,");
                    }
                    if (GameSettings.humData.ACTime >= DateTime.Now)
                    {
                        otherMessage += ("物防增效还剩" + (int)(GameSettings.humData.ACTime - DateTime.Now).TotalMinutes + "分钟,");
                    }
                    // The double-experience end time is stored as text. If it does not parse, the
                    // icon is hidden and no time is shown.
                    if (DateTime.TryParse(GameSettings.humData.nExpTime, out expEndTime))
                    {
                        imgDouble.enabled = expEndTime > DateTime.Now;
                        if (expEndTime > DateTime.Now)
                        {
                            otherMessage += (GameSettings.humData.nExpRate + "倍还剩" + (int)(expEndTime - DateTime.Now).TotalMinutes + "分钟");
                        }
                    }
                    else
                    {
                        imgDouble.enabled = false;
                    }
                    lblTotalFightSeconds.text = otherMessage;
                    // Only the Taos job shows a pet bar. For other jobs the pet slider is
                    // flattened by scaling its height to 0.
                    if (GameSettings.humData.btJob == (byte)JobTypeEnums.Taos)
                    {
                        lblPetLife.text = PetLife + "/" + PetMaxHp;
                        SliderPetHp.value = PetMaxHp != 0 ? 100 * (PetLife / PetMaxHp) : 0;
                    }
                    else
                    {
                        SliderPetHp.transform.localScale = new Vector3(1, 0, 1);
                    }
                }
                if (lblMonsterLife != null)
                {
                    lblMonsterName.text = monsterName;
                    lblMonsterLife.text = MonsterLife + "/" + MonsterMaxHp;
                    // Before and between fights MonsterMaxHp is 0 and the bar shows empty.
                    SlidermonsterHp.value = MonsterMaxHp != 0 ? 100 * (MonsterLife / MonsterMaxHp) : 0;

                    // With no monster mana recorded, the monster mana slider is disabled instead
                    // of being drawn.
                    if (MonsterMaxMp != 0)
                    {
                        lblMonsterMp.text = MonsterMp + "/" + this.MonsterMaxMp;
                        SliderMonsterMp.enabled = true;
                        SliderMonsterMp.value = 100 * (MonsterMp / MonsterMaxMp);
                    }
                    else
                    {
                        SliderMonsterMp.enabled = false;
                    }
                    lblExp.text = GameSettings.humData.ablility.Exp + "/" + GameSettings.humData.ablility.MaxExp;
                    // The float cast keeps the ratio fractional: 250 of 1000 experience gives 25.
                    SliderhumExp.value = 100 * ((float)GameSettings.humData.ablility.Exp / GameSettings.humData.ablility.MaxExp);
                }
            }
            NextSendTickCount = Environment.TickCount + SendIntervalMs;
        }
    }


    void OnApplicationQuit()
    {
        if (Game.instance != null)
        {
            // Skill training points are sent before the disconnect, since the message needs the
            // connection still open.
            Game.SendMessage(Operations.UpdateHumMagicTrainPoint(GameSettings.humSkillList));
            Game.peer.Disconnect();
        }
    }

    /// <summary>
    /// Runs the same reconnect resume check as Update, but at once when focus changes rather than
    /// on the tick interval.
    /// </summary>
    void OnApplicationFocus()
    {
        if (lblMessage == null) { return; }
        if (Game.hasReConnected && Game.isConnected && lblMessage.text == "开始搜索新的怪物......")
        {
            if (ServerStopFight)
            {
                if (Game.instance != null)
                {
                    Game.peer.Disconnect();
                }
            }
            else
            {
                ContinueFight();
                Game.hasReConnected = false;
            }
        }
    }
}
