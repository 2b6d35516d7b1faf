/*
 * Checks the level ranking, another player's detail panel, the arena ladder and the VIP levels,
 * using the screen against the in-process server. Rows reduces each list row to its two texts
 * joined by " | ", so one string per row checks both texts. The VIP test adds characters in setup
 * and reads their VIP numbers out of the ranking rows. The arena tests start a challenge and check
 * the request the server logs and the refusals the client shows.
 */
using System.Linq;
using Components.Entities;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>The level ranking with another player's view, the arena ladder, and the VIP levels they show.</summary>
    public class RankingTests
    {
        /// <summary>Each row's name line and second line.</summary>
        static string[] Rows(Session s, string list) => s.Find(list).transform.Cast<Transform>()
            .Select(r => r.FindChild("HumName").GetComponent<Text>().text + " | " + r.FindChild("HumPKPoint").GetComponent<Text>().text).ToArray();

        [Fact]
        public void RankingsListPlayersAndShowAnotherPlayersStatsAndGear()
        {
            using (var s = new Session())
            {
                Assert.False(s.Active("PanelOtherHumData"));
                s.Run("click btnTopLevel");
                Assert.Equal(new[] { "战神 VIP 0 | 等级：45", "道尘 VIP 0 | 等级：35" }, Rows(s, "PanelTopLevelItemList"));
                // The viewer's own row hides the button that opens another player's data.
                Assert.False(s.Find("PanelTopLevelItemList/#1/btnPK").activeSelf);

                s.Run("click PanelTopLevelItemList/#0/btnPK");
                Assert.True(s.Active("PanelOtherHumData"));
                Assert.Equal(("战神", "等级：45", "职业：战士"), (s.Text("lblOtherCharName"), s.Text("lblOtherLevel"), s.Text("lblOtherJob")));
                Assert.Equal(("攻击：25-50", "防御：20-35", "魔防：8-15"), (s.Text("lblOtherDC"), s.Text("lblOtherAC"), s.Text("lblOtherMC")));
                // The mask sprites show the other player's worn items in slots 8 and 4.
                Assert.Equal(("Items/23", "Items/31"), (ScreenItems.Sprite(s, "OtherDressMask8"), ScreenItems.Sprite(s, "OtherDressMask4")));

                s.Run("click btnCloseTopLevel");
                Assert.False(s.Active("PanelTopLevel") || s.Active("PanelOtherHumData"));
                s.Run("click btnTopLevel");
                s.Run("click PanelTopLevelItemList/#0/btnPK");
                s.Run("click btnCloseOtherHumData");
                Assert.False(s.Active("PanelOtherHumData"));
            }
        }

        [Fact]
        public void VipLevelsFollowTheVipMoneyThresholds()
        {
            var money = new[] { 0, 9, 10, 99, 100, 999, 4999, 5000 };
            using (var s = new Session(setup: w =>
            {
                // 499 leaves the character one short of the next threshold, which shows as VIP6
                // (499/500).
                w.Characters[0].Hum.nBindGold = 499;
                w.Characters.AddRange(money.Select(m => new Character { Hum = new HumData { sChrName = "玩家" + m, nBindGold = m, ablility = new Ability() } }));
            }))
            {
                Assert.Equal("VIP6 (499/500)", s.Text("lblVip"));
                s.Run("click btnTopLevel");
                // Skip(2) drops the two original characters, which rank first, and leaves the
                // added ones in setup order. Word 2 of "name VIP n | ..." is the level. So 9 stays
                // at VIP 0, 10 gives 1, 100 gives 5, 999 gives 7, 4999 gives 9 and 5000 gives 10.
                var levels = Rows(s, "PanelTopLevelItemList").Skip(2).Select(r => r.Split(' ')[2]);
                Assert.Equal(new[] { "0", "0", "1", "4", "5", "7", "9", "10" }, levels);

                s.Run("click btnStore");
                Assert.Equal(40, s.Find("PanelStoreItemList").transform.childCount);
            }
        }

        [Fact]
        public void ArenaListsLadderPointsAndReplaysTheChallenge()
        {
            using (var s = new Session("战神"))
            {
                s.Run("click btnJJC(Clone)");
                Assert.Equal(new[] { "战神 等级:45 | 天梯分：300", "道尘 等级:35 | 天梯分：120" }, Rows(s, "PanelJJCItemList"));
                // The viewer's own ladder row has no challenge button.
                Assert.False(s.Find("PanelJJCItemList/#0/btnPK").activeSelf);

                s.Run("click PanelJJCItemList/#1/btnPK");
                // The challenge request names the opponent in its JSON body, and the arena list
                // closes.
                Assert.Contains("\"OtherHumName\":\"道尘\"", s.Received("FightWithHum").Single());
                Assert.False(s.Active("PanelJJCList"));
                s.Wait(4);
                Assert.Contains("战神打败了道尘", s.Text("lblFightMessage"));

                s.Run("click btnJJC(Clone)");
                s.Run("click btnCloseJJC");
                Assert.False(s.Active("PanelJJCList"));
            }
        }

        [Fact]
        public void ArenaChallengeIsRefusedBelowLevel40AndDuringAFight()
        {
            // Level 39 is below the level the arena requires.
            using (var s = new Session(setup: w => w.Characters[0].Hum.ablility.Level = 39))
            {
                s.Run("click btnJJC(Clone)");
                s.Run("click PanelJJCItemList/#0/btnPK");
                Assert.Equal("等级大于40级才可以进入竞技场！", s.Text("lblSystemMessage"));
                Assert.True(s.Active("PanelJJCList"));

                // at level 40 (a bag refresh reloads the character) only the running fight stands in the way
                ScreenItems.Hum(s, "道尘").ablility.Level = 40;
                s.Run("click btnPackage");
                s.Run("click btnStartFight");
                s.Wait(1.5);
                // With the fight running, the client refuses the challenge, so no request reaches
                // the server.
                s.Run("click PanelJJCItemList/#0/btnPK");
                Assert.Equal("战斗未结束，不能进入竞技场", s.Text("lblSystemMessage"));
                Assert.Empty(s.Received("FightWithHum"));
            }
        }
    }
}
