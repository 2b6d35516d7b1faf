/*
 * Turns one server message, whether a response or a pushed event, into typed data. The byte code
 * picks the type that parameter 0 is unpacked to. Most cases also keep the result in a
 * GameSettings field, and the value is then queued on EventDispatcher under the code's name. The
 * GameSettings field changes at once, but listeners see the event only on the next
 * EventDispatcher.OnTick.
 */
using Components.Entities;
using System.Collections.Generic;

namespace Components.Processors
{
    /// <summary>
    /// 处理服务器的回复和推送: stores what parameter 0 carries in GameSettings and dispatches the
    /// event named after its ReplyCode.
    /// </summary>
    public static class ReplyProcessor
    {
        /// <summary>
        /// parameters must not be null; a missing key 0 only leaves p null, and the case still runs
        /// with it.
        /// </summary>
        public static void Process(byte code, Dictionary<byte, object> parameters)
        {
            parameters.TryGetValue(0, out object p);
            object value;
            switch ((ReplyCode)code)
            {
                // The chained assignment means GameSettings.humData and the event's value are the
                // same object, so a listener that changes it changes the stored copy.
                case ReplyCode.OnGetMainHumData: value = GameSettings.humData = Operations.Unpack<HumData>(p); break;
                case ReplyCode.OnGetUserDataResult: value = Operations.Unpack<Users>(p); break;
                // The map list is only stored: the return skips the dispatch, so nothing listening
                // under "OnGetMapList" is ever called.
                case ReplyCode.OnGetMapList: GameSettings.mapList = Operations.Unpack<List<Map>>(p); return;
                case ReplyCode.OnGetHumDressList: value = GameSettings.humDressList = Operations.Unpack<List<HumItems>>(p); break;
                case ReplyCode.OnGetHumPackageList: value = GameSettings.humPackageList = Operations.Unpack<List<HumItems>>(p); break;
                // The combined bag-and-worn list goes only to the event; humPackageList and
                // humDressList are not refreshed by it.
                case ReplyCode.OnGetHumPackageAndDressList: value = Operations.Unpack<List<HumItems>>(p); break;
                case ReplyCode.OnGetHumStoreList: value = GameSettings.humStoreList = Operations.Unpack<List<HumItems>>(p); break;
                case ReplyCode.OnGetShopItems: value = GameSettings.shopItemsList = Operations.Unpack<List<HumItems>>(p); break;
                case ReplyCode.OnGetSkillList: value = GameSettings.humSkillList = Operations.Unpack<List<HumMagic>>(p); break;
                case ReplyCode.OnGetMonsterInMap:
                // Both codes overwrite the same monsterList, but each dispatches under its own
                // name, so listeners can still tell a new map from a continued fight.
                case ReplyCode.OnGetContinueFight: value = GameSettings.monsterList = Operations.Unpack<List<MonsterInMap>>(p); break;
                case ReplyCode.ReturnGetMonsterResult: value = Operations.Unpack<Monster>(p); break;
                case ReplyCode.ReturnCheckFightResult: value = Operations.Unpack<FightMessage>(p); break;
                case ReplyCode.OnGetFightMessage: value = Operations.Unpack<List<FightMessage>>(p); break;
                case ReplyCode.OnGetTopLevelHum:
                // The level ranking and the arena ranking share topLevelHumData, so whichever
                // reply came last is what the field holds.
                case ReplyCode.OnGetTopJJCHum: value = GameSettings.topLevelHumData = Operations.Unpack<List<HumData>>(p); break;
                case ReplyCode.OnGetOtherHumData: value = GameSettings.otherHumData = Operations.Unpack<HumData>(p); break;
                case ReplyCode.OnGetOtherHumDressList: value = GameSettings.otherHumDressList = Operations.Unpack<List<HumItems>>(p); break;
                case ReplyCode.OnGetMineral: value = Operations.Unpack<Items>(p); break;
                case ReplyCode.OnGetMakeItemResult: value = Operations.Unpack<HumItems>(p); break;
                // The sale count arrives as a bare int, boxed into the event value.
                case ReplyCode.OnGetSaleListCountResult: value = Operations.Unpack<int>(p); break;
                case ReplyCode.OnGetSaleListResult: value = Operations.Unpack<List<Sale>>(p); break;
                case ReplyCode.OnGetGuildList: value = Operations.Unpack<List<Guild>>(p); break;
                case ReplyCode.OnGetGuildApplyList: value = Operations.Unpack<List<GuildApplication>>(p); break;
                case ReplyCode.OnGetGuildPersonListResult: value = Operations.Unpack<List<GuildPerson>>(p); break;
                case ReplyCode.OnGetBroadCastMassage:
                case ReplyCode.OnGetAutoFightResult:
                // These three replies carry plain text, such as a broadcast line, an auto-fight
                // summary or a draw result.
                case ReplyCode.OnGetDrawResult: value = Operations.Unpack<string>(p); break;
                case ReplyCode.OnGetMakeFlyResult:
                case ReplyCode.OnGetMakeBookResult:
                case ReplyCode.OnGetMakeEquipResult:
                case ReplyCode.OnChangeLuckResult:
                case ReplyCode.OnPowerEquipItemResult:
                case ReplyCode.OnGetCDKResult:
                case ReplyCode.OnGetSignResult:
                case ReplyCode.ReturnCreateNewGuildResult:
                case ReplyCode.OnGetApplyJoinAGuildResult:
                case ReplyCode.OnGetAllowGuildApplyResult:
                case ReplyCode.OnGetGuildPersonDeleteResult:
                // These replies only report success or failure as a bool; the changed data has to
                // be asked for again.
                case ReplyCode.OnGetGuildDonateResult: value = Operations.Unpack<bool>(p); break;
                // The forced exit carries no payload; p is ignored and the event value is null.
                case ReplyCode.OnGetForceExits: value = null; break;
                // Every ReplyCode member has a case, so this catches only bytes outside 1..41,
                // which are dropped with no store and no event.
                default: return;
            }
            // The event name is the enum name of the code; for example, byte 16 queues
            // "OnGetFightMessage" with the unpacked list.
            EventDispatcher.Instance().DispatchEvent(new EventBase(((ReplyCode)code).ToString(), value));
        }
    }
}
