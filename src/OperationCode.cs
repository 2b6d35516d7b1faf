/// <summary>
/// 请求代码: one per request that Operations builds; the server answers with a ReplyCode.
/// </summary>
public enum OperationCode : byte
{
    /// <summary>
    /// Requests are numbered from 1 in declaration order, up to AutoFight as 60, independently of
    /// ReplyCode. Byte 1 is GetUserHumData going out but OnGetMainHumData coming back.
    /// </summary>
    GetUserHumData = 1, BroadCoastUserLogin, GetMapList, GetUserDressInfo, GetUserPackageInfo,
    UseItem, DressItem, DressOutItem, SoldItem, BuyItemInShop, AutoSellItems,
    GetUserStoreInfo, PutItemInStore, PutItemOutStore, GetShopInfo, GetSkillList, UseSkill,
    GetAutoFightResult, GetSystemMassage, GetMonsterInMap, FightWithMonsterIOS, CheckFightResult,
    FightWithHum, EnterTower, GetTopLevelHumData, GetTopJJCHumData, GetOtherUserHumData,
    GetOtherUserDressInfo, DigMineral, MakeItem, MakeFly, MakeBook, MakeEquip, ChangeLuckItem,
    PowerEquipItem, CheckCDK, HumSign, SpeakBroadCast, GetSaleListTotalCount, GetSaleList,
    PutItemInSale, BuySaleItem, CancleSaleItem, CreateNewGuild, ApplyJionAGuild,
    GuildApplyOperation, GuildPersonDelete, GuildDotationByGold, GuildDotationByDiamond,
    GetGuildList, GetGuildApplyList, GetGuildPersonList, GetGuildPersonListByPersonName,
    StartDraw, UpdateHumMagicTrainPoint, UseSCSkill, UseMacSkill, UseACSkill,
    /// <summary>
    /// The server casts the received byte back to this enum, so both sides need this exact order; a
    /// member added anywhere but the end renumbers the rest.
    /// </summary>
    SaveItemClearSettings, AutoFight
}
