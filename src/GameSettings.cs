/*
 * Holds the client's shared state. ReplyProcessor fills the data fields as replies arrive, and the
 * screens read them from here. The four auto-sell flags also live in Settings.xml under the
 * persistent data path. The static constructor reads them back once, on first use of the class,
 * and SaveXMLSettings writes them out again.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Components.Entities;
using UnityEngine;

/// <summary>
/// 游戏全局数据: what the replies carry, and the auto-sell settings kept in Settings.xml.
/// </summary>
public static class GameSettings
{
    public static HumData humData;
    public static int humDataIdx;
    /// <summary>
    /// The character's name, set at login.
    /// </summary>
    public static string sCharName;
    public static Users User;
    public static int GuildId;

    public static List<HumItems> humDressList;
    /// <summary>
    /// Unlike the other lists, which stay null until their first reply, the bag starts as an empty
    /// list.
    /// </summary>
    public static List<HumItems> humPackageList = new List<HumItems>();
    public static List<HumItems> humStoreList;
    public static List<HumItems> shopItemsList;
    public static List<HumMagic> humSkillList;
    public static List<Map> mapList;
    public static List<MonsterInMap> monsterList;
    public static List<HumData> topLevelHumData;
    public static HumData otherHumData;
    public static List<HumItems> otherHumDressList;

    /// <summary>
    /// autoSellOut is neither loaded nor saved, so it resets to false on every run.
    /// </summary>
    public static bool autoSellOut;
    public static bool sellWhite;
    public static bool sellBlue;
    public static bool sellYellow;
    public static bool sellBook;

    private static string SettingsFile
    {
        get { return Path.Combine(Application.persistentDataPath, "Settings.xml"); }
    }

    /// <summary>
    /// Reads back the auto-sell flags saved at an earlier run.
    /// </summary>
    static GameSettings()
    {
        // With no settings file, all four flags keep their default of false.
        if (!File.Exists(SettingsFile)) return;
        XElement root = XElement.Load(SettingsFile);
        // A missing element casts to a null bool?, giving false. A value that is not a valid
        // boolean makes the conversion throw, which fails the whole type's initialization.
        sellWhite = (bool?)root.Element("sellWhite") ?? false;
        sellBlue = (bool?)root.Element("sellBlue") ?? false;
        sellYellow = (bool?)root.Element("sellYellow") ?? false;
        sellBook = (bool?)root.Element("sellBook") ?? false;
    }

    /// <summary>
    /// 保存自动卖出设置
    /// </summary>
    public static void SaveXMLSettings()
    {
        // The folder is created first because XElement.Save does not create missing directories.
        Directory.CreateDirectory(Application.persistentDataPath);
        // The element names written here must match the four read in the static constructor, or a
        // saved flag comes back false.
        new XElement("Settings",
            new XElement("sellWhite", sellWhite),
            new XElement("sellBlue", sellBlue),
            new XElement("sellYellow", sellYellow),
            new XElement("sellBook", sellBook)).Save(SettingsFile);
    }
}
