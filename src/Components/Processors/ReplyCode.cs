/*
 * Numbers the server's replies and pushes, one byte each. ReplyProcessor casts the incoming code
 * to this enum, stores the payload and raises an event whose name is the member's name, exactly as
 * spelled. Renaming a member therefore changes the event name every listener must register under.
 */
namespace Components.Processors
{
    /// <summary>
    /// 返回代码: each names the event the screen registered for it (OnGetMapList only fills
    /// GameSettings.mapList).
    /// </summary>
    public enum ReplyCode : byte
    {
        /// <summary>
        /// Values follow declaration order from 1, so OnGetBroadCastMassage is 2 and
        /// OnGetForceExits, the last, is 41. Inserting or reordering a member shifts every later
        /// code and breaks the match with the server.
        /// </summary>
        OnGetMainHumData = 1, OnGetBroadCastMassage, OnGetUserDataResult, OnGetMapList,
        OnGetHumDressList, OnGetHumPackageList, OnGetHumPackageAndDressList, OnGetHumStoreList,
        OnGetShopItems, OnGetSkillList, OnGetAutoFightResult, OnGetMonsterInMap, OnGetContinueFight,
        ReturnGetMonsterResult, ReturnCheckFightResult, OnGetFightMessage, OnGetTopLevelHum,
        OnGetTopJJCHum, OnGetOtherHumData, OnGetOtherHumDressList, OnGetMineral, OnGetMakeItemResult,
        OnGetMakeFlyResult, OnGetMakeBookResult, OnGetMakeEquipResult, OnChangeLuckResult,
        OnPowerEquipItemResult, OnGetCDKResult, OnGetSignResult, OnGetSaleListCountResult,
        OnGetSaleListResult, ReturnCreateNewGuildResult, OnGetApplyJoinAGuildResult,
        OnGetAllowGuildApplyResult, OnGetGuildPersonDeleteResult, OnGetGuildDonateResult,
        OnGetGuildList, OnGetGuildApplyList, OnGetGuildPersonListResult, OnGetDrawResult,
        OnGetForceExits
    }
}
