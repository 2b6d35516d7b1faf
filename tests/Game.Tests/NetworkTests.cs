using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Components.Entities;
using Components.Processors;
using ExitGames.Client.Photon;
using Xunit;

namespace GameTests
{
    /// <summary>Server pushes (job 30), Game's link and the reply processor (issue 4).</summary>
    public class NetworkTests
    {
        /// <summary>A second client: records its link status and the character it logged in.</summary>
        class Listener : IPhotonPeerListener
        {
            public bool Connected;
            public HumData Hum;
            public void DebugReturn(DebugLevel level, string message) { }
            public void OnOperationResponse(OperationResponse r) { Hum = Operations.Unpack<HumData>(r.Parameters[0]); }
            public void OnStatusChanged(StatusCode statusCode) { Connected = statusCode == StatusCode.Connect; }
            public void OnEvent(EventData eventData) { }
        }

        [Fact]
        public void SecondLoginOfTheSameCharacterStopsTheFight()
        {
            using (var s = new Session())
            {
                s.Run("click btnStartFight");
                s.Wait(3);
                var other = new Listener();
                var peer = new PhotonPeer(other, ConnectionProtocol.Tcp);
                peer.Connect(Game.serverAddress, "GameServer");
                Assert.True(SpinWait.SpinUntil(() => { peer.Service(); return other.Connected; }, 5000));
                peer.OpCustom(Operations.GetUserHumData(new HumInfo { sChrName = "道尘" }), true, 0, false);
                Assert.True(s.Until(() => !Game.isConnected));
                int fights = s.Received("FightWithMonsterIOS").Count;
                s.Wait(5);
                peer.Service();
                peer.Disconnect();
                Assert.Equal("道尘", other.Hum.sChrName);
                Assert.Equal("该角色已经在另外一台设备登陆，自动停止战斗！", s.Text("lblSystemMessage"));
                Assert.False(Game.isConnected);
                Assert.Equal(fights, s.Received("FightWithMonsterIOS").Count);
            }
        }

        [Fact]
        public void DroppedLinkIsReconnectedAndTheFightResumes()
        {
            using (var s = new Session())
            {
                s.Run("click btnStartFight");
                Assert.True(s.Until(() => s.Text("lblFightMessage") == "开始搜索新的怪物......"));
                int fights = s.Received("FightWithMonsterIOS").Count;
                s.Server.DropClients();
                // only the screen clears hasReConnected, when it resumes the fight after the reconnect
                Assert.True(s.Until(() => s.Received("FightWithMonsterIOS").Count > fights && !Game.hasReConnected));
                Assert.True(Game.isConnected);
                Assert.True(s.Until(() => s.Text("lblFightMessage").Contains("VS") || s.Text("lblFightMessage").Contains("攻击")));
            }
        }

        [Fact]
        public void DropByServerReconnectsButLocalDisconnectStaysDownAndDropsRequests()
        {
            using (var s = new Session())
            {
                s.Server.DropClients();
                Assert.True(s.Until(() => Game.hasReConnected));
                Assert.True(Game.isConnected);
                GameSettings.topLevelHumData = null;
                s.Run("click btnTopLevel");
                Assert.Single(s.Received("GetTopLevelHumData"));
                Assert.True(s.Until(() => GameSettings.topLevelHumData != null));

                Game.hasReConnected = false;
                Game.peer.Disconnect();
                s.Wait(2);
                Assert.False(Game.isConnected);
                Game.SendMessage(Operations.GetGuildList());
                s.Wait(2);
                Assert.False(Game.isConnected || Game.hasReConnected);
                Assert.Empty(s.Received("GetGuildList"));
            }
        }

        /// <summary>Each reply code, fed to the processor, lands in its GameSettings field and reaches its event's listener.</summary>
        [Fact]
        public void EveryReplyIsStoredAndDispatchedUnderItsName()
        {
            var listeners = (IDictionary)typeof(EventDispatcher).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(EventDispatcher.Instance());
            listeners.Clear();
            EventDispatcher.Instance().OnTick();
            var items = new List<HumItems> { new HumItems { Idx = "5" } };
            var hums = new List<HumData> { new HumData { sChrName = "甲" } };
            var monsters = new List<MonsterInMap> { new MonsterInMap { MonsterName = "鸡" } };
            var rows = new List<(ReplyCode code, object payload, Func<object> field)>
            {
                (ReplyCode.OnGetMainHumData, new HumData { sChrName = "乙" }, () => GameSettings.humData),
                (ReplyCode.OnGetUserDataResult, new Users { Userid = 3 }, () => GameSettings.User),
                (ReplyCode.OnGetHumDressList, items, () => GameSettings.humDressList),
                (ReplyCode.OnGetHumPackageList, items, () => GameSettings.humPackageList),
                (ReplyCode.OnGetHumStoreList, items, () => GameSettings.humStoreList),
                (ReplyCode.OnGetShopItems, items, () => GameSettings.shopItemsList),
                (ReplyCode.OnGetSkillList, new List<HumMagic> { new HumMagic { MagicID = 2 } }, () => GameSettings.humSkillList),
                (ReplyCode.OnGetMonsterInMap, monsters, () => GameSettings.monsterList),
                (ReplyCode.OnGetContinueFight, monsters, () => GameSettings.monsterList),
                (ReplyCode.OnGetTopLevelHum, hums, () => GameSettings.topLevelHumData),
                (ReplyCode.OnGetTopJJCHum, hums, () => GameSettings.topLevelHumData),
                (ReplyCode.OnGetOtherHumData, new HumData { sChrName = "丙" }, () => GameSettings.otherHumData),
                (ReplyCode.OnGetOtherHumDressList, items, () => GameSettings.otherHumDressList),
                (ReplyCode.OnGetHumPackageAndDressList, items, null),
                (ReplyCode.OnGetBroadCastMassage, "话", null),
                (ReplyCode.OnGetAutoFightResult, "挂机", null),
                (ReplyCode.OnGetDrawResult, "抽中", null),
                (ReplyCode.ReturnGetMonsterResult, new Monster { Name = "鹿" }, null),
                (ReplyCode.ReturnCheckFightResult, new FightMessage { Message = "打败了" }, null),
                (ReplyCode.OnGetFightMessage, new List<FightMessage> { new FightMessage { Message = "VS" } }, null),
                (ReplyCode.OnGetMineral, new Items { Name = "铁矿" }, null),
                (ReplyCode.OnGetMakeItemResult, new HumItems { Idx = "9" }, null),
                (ReplyCode.OnGetSaleListCountResult, 12, null),
                (ReplyCode.OnGetSaleListResult, new List<Sale> { new Sale { Id = 4 } }, null),
                (ReplyCode.OnGetGuildList, new List<Guild> { new Guild { GuildName = "会" } }, null),
                (ReplyCode.OnGetGuildApplyList, new List<GuildApplication> { new GuildApplication { PersonName = "丁" } }, null),
                (ReplyCode.OnGetGuildPersonListResult, new List<GuildPerson> { new GuildPerson { PersonName = "戊" } }, null),
                (ReplyCode.OnGetForceExits, null, null),
            };
            foreach (var name in new[] { "OnGetMakeFlyResult", "OnGetMakeBookResult", "OnGetMakeEquipResult", "OnChangeLuckResult",
                "OnPowerEquipItemResult", "OnGetCDKResult", "OnGetSignResult", "ReturnCreateNewGuildResult", "OnGetApplyJoinAGuildResult",
                "OnGetAllowGuildApplyResult", "OnGetGuildPersonDeleteResult", "OnGetGuildDonateResult" })
            {
                rows.Add((Enum.Parse<ReplyCode>(name), true, null));
            }
            Assert.Equal(Enum.GetValues<ReplyCode>().Length - 1, rows.Count);
            foreach (var row in rows)
            {
                var got = new List<EventBase>();
                EventDispatcher.Instance().RegistEventListener(row.code.ToString(), eb => got.Add(eb));
                ReplyProcessor.Process((byte)row.code, new Dictionary<byte, object> { [0] = Operations.Pack(row.payload) });
                EventDispatcher.Instance().OnTick();
                Assert.Single(got);
                Assert.Equal(Operations.Pack(row.payload), Operations.Pack(got[0].eventValue));
                if (row.field != null)
                    Assert.Same(got[0].eventValue, row.field());
            }
            var maps = new List<Map> { new Map { MapName = "比奇" } };
            EventDispatcher.Instance().RegistEventListener("OnGetMapList", eb => Assert.Fail("OnGetMapList dispatched"));
            ReplyProcessor.Process((byte)ReplyCode.OnGetMapList, new Dictionary<byte, object> { [0] = Operations.Pack(maps) });
            EventDispatcher.Instance().OnTick();
            Assert.Equal("比奇", GameSettings.mapList[0].MapName);
            listeners.Clear();
        }
    }

    static class Waiting
    {
        /// <summary>Lets the game run in small steps until the condition holds, at most maxSeconds of its clock.</summary>
        public static bool Until(this Session s, Func<bool> done, double maxSeconds = 40)
        {
            for (double t = 0; !done(); t += 0.1)
            {
                if (t >= maxSeconds)
                    return false;
                s.Wait(0.1);
            }
            return true;
        }
    }
}
