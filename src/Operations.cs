/*
 * Builds Photon operation requests. Each public request method pairs one OperationCode with at
 * most one argument and hands both to one of the two private Request overloads. The argument
 * becomes parameter 0 after Pack, which leaves null, strings, ints and bools as they are and turns
 * any other value into protobuf bytes. Unpack reads such a value back, so the reader gets either a
 * plain value or bytes and must name the type T to read them as. No state is kept, and the methods
 * only build request objects.
 */
using Components.Entities;
using ExitGames.Client.Photon;
using ProtoBuf;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 请求: one static method per request the screen sends; each result goes to Game.SendMessage.
/// </summary>
public static class Operations
{
    /// <summary>
    /// A request without argument.
    /// </summary>
    private static OperationRequest Request(OperationCode code)
    {
        // Parameters is left untouched, so requests such as GetGuildList carry only the code. The
        // enum is narrowed to one byte, and under C#'s default unchecked conversion an
        // OperationCode above 255 would wrap (300 becomes 44), so codes must fit in 0..255.
        return new OperationRequest { OperationCode = (byte)code };
    }

    /// <summary>
    /// A request whose argument, packed, is parameter 0.
    /// </summary>
    private static OperationRequest Request(OperationCode code, object arg)
    {
        // The nested Parameters = { [0] = ... } is an index initializer: it sets key 0 on the
        // collection the new request already holds and does not assign a new one. This therefore
        // needs OperationRequest to create its own Parameters. Key 0 is the only parameter any of
        // these requests sets.
        return new OperationRequest { OperationCode = (byte)code, Parameters = { [0] = Pack(arg) } };
    }

    /// <summary>
    /// null, string, int and bool go as they are; entities and lists become protobuf bytes.
    /// </summary>
    public static object Pack(object value)
    {
        // These four pass through boxed, so the receiver reads them directly: Pack(7) returns a
        // boxed 7, not bytes. Checking null first also keeps null away from the serializer. Any
        // other type, including long, enums or byte[], goes to protobuf.
        if (value == null || value is string || value is int || value is bool)
        {
            return value;
        }
        using (var stream = new MemoryStream())
        {
            // NonGeneric picks the contract from the runtime type of value, so entities and
            // List<HumMagic> alike are written as plain protobuf bytes with no type name in them.
            Serializer.NonGeneric.Serialize(stream, value);
            // ToArray copies every written byte regardless of the stream position, and the copy
            // stays valid after the using block disposes the stream.
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Reverses Pack: protobuf bytes are deserialized as T, anything else is cast.
    /// </summary>
    public static T Unpack<T>(object value)
    {
        // The as cast yields null both for a null value and for any value that is not an array, so
        // only a real byte[] takes the deserialize branch. The check is by type, not length, so a
        // zero-length array still deserializes to a T.
        byte[] bytes = value as byte[];
        if (bytes != null)
        {
            using (var stream = new MemoryStream(bytes))
            {
                // Because the bytes carry no type, T alone decides how they are read. T must be
                // the type that was packed; bytes from a Sale read as HumItems will not give the
                // Sale back.
                return Serializer.Deserialize<T>(stream);
            }
        }
        // This is an unboxing cast, so T must match the boxed type exactly. A boxed int read as
        // int works, but read as long it throws InvalidCastException. A null value read as a value
        // type such as int throws NullReferenceException, while reference types get null.
        return (T)value;
    }

    /// <summary>
    /// 申请加入行会
    /// </summary>
    public static OperationRequest ApplyJionAGuild(GuildApplication application)
    {
        return Request(OperationCode.ApplyJionAGuild, application);
    }

    /// <summary>
    /// 保存自动战斗设置
    /// </summary>
    public static OperationRequest AutoFight(AutoFight autoFight)
    {
        return Request(OperationCode.AutoFight, autoFight);
    }

    /// <summary>
    /// 自动卖出包裹中的物品
    /// </summary>
    public static OperationRequest AutoSellItems(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.AutoSellItems, humDataIndex);
    }

    /// <summary>
    /// 广播角色登录
    /// </summary>
    public static OperationRequest BroadCoastUserLogin(string sChrName)
    {
        // A string is not serialized, so parameter 0 holds the character name itself rather than
        // bytes.
        return Request(OperationCode.BroadCoastUserLogin, sChrName);
    }

    /// <summary>
    /// 在商店购买物品
    /// </summary>
    public static OperationRequest BuyItemInShop(HumItems humItems)
    {
        return Request(OperationCode.BuyItemInShop, humItems);
    }

    /// <summary>
    /// 购买寄售物品
    /// </summary>
    public static OperationRequest BuySaleItem(Sale sale)
    {
        return Request(OperationCode.BuySaleItem, sale);
    }

    /// <summary>
    /// 取消寄售
    /// </summary>
    public static OperationRequest CancleSaleItem(Sale sale)
    {
        return Request(OperationCode.CancleSaleItem, sale);
    }

    /// <summary>
    /// 使用祝福油
    /// </summary>
    public static OperationRequest ChangeLuckItem(HumItems humItems)
    {
        return Request(OperationCode.ChangeLuckItem, humItems);
    }

    /// <summary>
    /// 兑换礼包码
    /// </summary>
    public static OperationRequest CheckCDK(CDK cdk)
    {
        return Request(OperationCode.CheckCDK, cdk);
    }

    /// <summary>
    /// 结算打怪结果
    /// </summary>
    public static OperationRequest CheckFightResult(HumFightMonster humFightMonster)
    {
        // Sends the same HumFightMonster entity as FightWithMonsterIOS below; only the code tells
        // the two requests apart.
        return Request(OperationCode.CheckFightResult, humFightMonster);
    }

    /// <summary>
    /// 创建行会
    /// </summary>
    public static OperationRequest CreateNewGuild(Guild guild)
    {
        return Request(OperationCode.CreateNewGuild, guild);
    }

    /// <summary>
    /// 挖矿
    /// </summary>
    public static OperationRequest DigMineral(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.DigMineral, humDataIndex);
    }

    /// <summary>
    /// 穿戴装备
    /// </summary>
    public static OperationRequest DressItem(HumItems humItems)
    {
        return Request(OperationCode.DressItem, humItems);
    }

    /// <summary>
    /// 卸下装备
    /// </summary>
    public static OperationRequest DressOutItem(HumItems humItems)
    {
        return Request(OperationCode.DressOutItem, humItems);
    }

    /// <summary>
    /// 进入通天塔
    /// </summary>
    public static OperationRequest EnterTower(Tower tower)
    {
        return Request(OperationCode.EnterTower, tower);
    }

    /// <summary>
    /// 与其他角色PK
    /// </summary>
    public static OperationRequest FightWithHum(HumFightHum humFightHum)
    {
        return Request(OperationCode.FightWithHum, humFightHum);
    }

    /// <summary>
    /// 请求与怪物战斗
    /// </summary>
    public static OperationRequest FightWithMonsterIOS(HumFightMonster humFightMonster)
    {
        return Request(OperationCode.FightWithMonsterIOS, humFightMonster);
    }

    /// <summary>
    /// 取离线挂机结果
    /// </summary>
    public static OperationRequest GetAutoFightResult(string sChrName)
    {
        return Request(OperationCode.GetAutoFightResult, sChrName);
    }

    /// <summary>
    /// 取行会申请列表
    /// </summary>
    public static OperationRequest GetGuildApplyList(string sChrName)
    {
        return Request(OperationCode.GetGuildApplyList, sChrName);
    }

    /// <summary>
    /// 取行会列表
    /// </summary>
    public static OperationRequest GetGuildList()
    {
        // Uses the overload without an argument, so the request carries the code alone, as do
        // GetSystemMassage and GetTopLevelHumData.
        return Request(OperationCode.GetGuildList);
    }

    /// <summary>
    /// 取行会成员列表
    /// </summary>
    public static OperationRequest GetGuildPersonList(int guildId)
    {
        // The int guild id passes through Pack unchanged, so parameter 0 is a boxed int, not
        // bytes.
        return Request(OperationCode.GetGuildPersonList, guildId);
    }

    /// <summary>
    /// 按角色名取所在行会的成员列表
    /// </summary>
    public static OperationRequest GetGuildPersonListByPersonName(string sChrName)
    {
        return Request(OperationCode.GetGuildPersonListByPersonName, sChrName);
    }

    /// <summary>
    /// 取地图列表
    /// </summary>
    public static OperationRequest GetMapList(Map map)
    {
        return Request(OperationCode.GetMapList, map);
    }

    /// <summary>
    /// 取地图中的怪物
    /// </summary>
    public static OperationRequest GetMonsterInMap(MonsterInMap monsterInMap)
    {
        return Request(OperationCode.GetMonsterInMap, monsterInMap);
    }

    /// <summary>
    /// 取其他角色的装备
    /// </summary>
    public static OperationRequest GetOtherUserDressInfo(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.GetOtherUserDressInfo, humDataIndex);
    }

    /// <summary>
    /// 取其他角色的数据
    /// </summary>
    public static OperationRequest GetOtherUserHumData(HumInfo humInfo)
    {
        return Request(OperationCode.GetOtherUserHumData, humInfo);
    }

    /// <summary>
    /// 取寄售列表(一页)
    /// </summary>
    public static OperationRequest GetSaleList(SaleType saleType)
    {
        // Here the SaleType entity becomes protobuf bytes, whereas GetSaleListTotalCount below
        // takes a plain int that goes as it is, so the two requests' parameter 0 differ in form.
        return Request(OperationCode.GetSaleList, saleType);
    }

    /// <summary>
    /// 取寄售物品总数
    /// </summary>
    public static OperationRequest GetSaleListTotalCount(int saleType)
    {
        return Request(OperationCode.GetSaleListTotalCount, saleType);
    }

    /// <summary>
    /// 取商店物品
    /// </summary>
    public static OperationRequest GetShopInfo(int stdMode)
    {
        return Request(OperationCode.GetShopInfo, stdMode);
    }

    /// <summary>
    /// 取技能列表
    /// </summary>
    public static OperationRequest GetSkillList(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.GetSkillList, humDataIndex);
    }

    /// <summary>
    /// 取系统消息
    /// </summary>
    public static OperationRequest GetSystemMassage()
    {
        return Request(OperationCode.GetSystemMassage);
    }

    /// <summary>
    /// 取竞技场排行
    /// </summary>
    public static OperationRequest GetTopJJCHumData(int humIdx)
    {
        return Request(OperationCode.GetTopJJCHumData, humIdx);
    }

    /// <summary>
    /// 取等级排行
    /// </summary>
    public static OperationRequest GetTopLevelHumData()
    {
        return Request(OperationCode.GetTopLevelHumData);
    }

    /// <summary>
    /// 取身上的装备
    /// </summary>
    public static OperationRequest GetUserDressInfo(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.GetUserDressInfo, humDataIndex);
    }

    /// <summary>
    /// 取角色数据
    /// </summary>
    public static OperationRequest GetUserHumData(HumInfo humInfo)
    {
        return Request(OperationCode.GetUserHumData, humInfo);
    }

    /// <summary>
    /// 取包裹物品
    /// </summary>
    public static OperationRequest GetUserPackageInfo(HumDataIndex humDataIndex)
    {
        return Request(OperationCode.GetUserPackageInfo, humDataIndex);
    }

    /// <summary>
    /// 取仓库物品
    /// </summary>
    public static OperationRequest GetUserStoreInfo(int humIdx)
    {
        // Unlike GetUserPackageInfo, which packs a HumDataIndex entity, this sends a bare
        // character index as a boxed int.
        return Request(OperationCode.GetUserStoreInfo, humIdx);
    }

    /// <summary>
    /// 处理入会申请
    /// </summary>
    public static OperationRequest GuildApplyOperation(GuildApplication application)
    {
        return Request(OperationCode.GuildApplyOperation, application);
    }

    /// <summary>
    /// 用钻石捐献行会
    /// </summary>
    public static OperationRequest GuildDotationByDiamond(GuildPerson guildPerson)
    {
        return Request(OperationCode.GuildDotationByDiamond, guildPerson);
    }

    /// <summary>
    /// 用金币捐献行会
    /// </summary>
    public static OperationRequest GuildDotationByGold(GuildPerson guildPerson)
    {
        return Request(OperationCode.GuildDotationByGold, guildPerson);
    }

    /// <summary>
    /// 删除行会成员
    /// </summary>
    public static OperationRequest GuildPersonDelete(GuildPerson guildPerson)
    {
        return Request(OperationCode.GuildPersonDelete, guildPerson);
    }

    /// <summary>
    /// 签到
    /// </summary>
    public static OperationRequest HumSign(HumSign humSign)
    {
        return Request(OperationCode.HumSign, humSign);
    }

    /// <summary>
    /// 合成技能书
    /// </summary>
    public static OperationRequest MakeBook(int humIdx)
    {
        return Request(OperationCode.MakeBook, humIdx);
    }

    /// <summary>
    /// 合成装备
    /// </summary>
    public static OperationRequest MakeEquip(int humIdx)
    {
        return Request(OperationCode.MakeEquip, humIdx);
    }

    /// <summary>
    /// 合成飞鞋
    /// </summary>
    public static OperationRequest MakeFly(MakeFly makeFly)
    {
        return Request(OperationCode.MakeFly, makeFly);
    }

    /// <summary>
    /// 打造物品
    /// </summary>
    public static OperationRequest MakeItem(HumItems humItems)
    {
        return Request(OperationCode.MakeItem, humItems);
    }

    /// <summary>
    /// 强化装备
    /// </summary>
    public static OperationRequest PowerEquipItem(HumItems humItems)
    {
        return Request(OperationCode.PowerEquipItem, humItems);
    }

    /// <summary>
    /// 寄售物品
    /// </summary>
    public static OperationRequest PutItemInSale(Sale sale)
    {
        return Request(OperationCode.PutItemInSale, sale);
    }

    /// <summary>
    /// 物品放入仓库
    /// </summary>
    public static OperationRequest PutItemInStore(HumItems humItems)
    {
        return Request(OperationCode.PutItemInStore, humItems);
    }

    /// <summary>
    /// 物品取出仓库
    /// </summary>
    public static OperationRequest PutItemOutStore(HumItems humItems)
    {
        return Request(OperationCode.PutItemOutStore, humItems);
    }

    /// <summary>
    /// 保存自动清理设置
    /// </summary>
    public static OperationRequest SaveItemClearSettings(ItemClearSettings settings)
    {
        return Request(OperationCode.SaveItemClearSettings, settings);
    }

    /// <summary>
    /// 卖出物品
    /// </summary>
    public static OperationRequest SoldItem(HumItems humItems)
    {
        return Request(OperationCode.SoldItem, humItems);
    }

    /// <summary>
    /// 发言
    /// </summary>
    public static OperationRequest SpeakBroadCast(Speak speak)
    {
        return Request(OperationCode.SpeakBroadCast, speak);
    }

    /// <summary>
    /// 抽奖
    /// </summary>
    public static OperationRequest StartDraw(int humIdx)
    {
        // Sends only the character index as a boxed int; the request itself names no prize.
        return Request(OperationCode.StartDraw, humIdx);
    }

    /// <summary>
    /// 保存技能熟练度
    /// </summary>
    public static OperationRequest UpdateHumMagicTrainPoint(List<HumMagic> humMagicList)
    {
        // The whole list is serialized as one value into a single byte array in parameter 0. An
        // empty list still yields a byte[], while a null list passes through Pack as null.
        return Request(OperationCode.UpdateHumMagicTrainPoint, humMagicList);
    }

    /// <summary>
    /// 使用防御技能
    /// </summary>
    public static OperationRequest UseACSkill(HumMagicIndex humMagicIndex)
    {
        return Request(OperationCode.UseACSkill, humMagicIndex);
    }

    /// <summary>
    /// 使用物品
    /// </summary>
    public static OperationRequest UseItem(HumItems humItems)
    {
        return Request(OperationCode.UseItem, humItems);
    }

    /// <summary>
    /// 使用魔防技能
    /// </summary>
    public static OperationRequest UseMacSkill(HumMagicIndex humMagicIndex)
    {
        return Request(OperationCode.UseMacSkill, humMagicIndex);
    }

    /// <summary>
    /// 使用道术技能
    /// </summary>
    public static OperationRequest UseSCSkill(HumMagicIndex humMagicIndex)
    {
        return Request(OperationCode.UseSCSkill, humMagicIndex);
    }

    /// <summary>
    /// 切换当前技能
    /// </summary>
    public static OperationRequest UseSkill(HumMagicIndex humMagicIndex)
    {
        // Like the other three skill requests it packs a HumMagicIndex; the four differ only in
        // OperationCode.
        return Request(OperationCode.UseSkill, humMagicIndex);
    }
}
