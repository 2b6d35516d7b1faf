/*
 * Plays fights from the screen through a Session and follows them through the fight log label, the
 * system message label, the visibility of the buttons and the requests the server received. Until
 * is polled with a limit in seconds for steps that depend on timing: the fight replay, the kill
 * check and the next search. Wait lets time pass to show that nothing further happens. Monster
 * fights loop through searching a map, fighting, replaying and checking the kill. A tower run
 * sends one EnterTower per floor and no kill check.
 */
using System;
using System.Linq;
using Xunit;

namespace GameTests
{
    /// <summary>Fighting from the screen: maps, monster fights and the tower.</summary>
    public class FightTests
    {
        /// <summary>
        /// Counts non-empty lines in the fight log, for example "a\nb\n" gives 2.
        /// </summary>
        static int Lines(Session s)
        {
            return s.Text("lblFightMessage").Split('\n', StringSplitOptions.RemoveEmptyEntries).Length;
        }

        internal static T Get<T>(Session s, string path) where T : UnityEngine.Component
        {
            return s.Find(path).GetComponent<T>();
        }

        [Fact]
        public void ChoosingAMapHighlightsItAndTheNextFightIsThere()
        {
            using (var s = new Session())
            {
                // The chosen map's button gets a sprite different from the other map buttons.
                s.Run("click btnScene3");
                Assert.Equal(("UI/btnBgNormal", "UI/00161"), (ScreenItems.Sprite(s, "btnScene3"), ScreenItems.Sprite(s, "btnScene1")));

                // the 14-17 clones follow btnTowerFight; the second is map 15
                Assert.Equal("黑度宫", s.Text("PanelSelectSences/#15/Text"));
                s.Run("click PanelSelectSences/#15");
                // Choosing another map gives btnScene3 back the sprite the unchosen buttons carry.
                Assert.Equal("UI/00161", ScreenItems.Sprite(s, "btnScene3"));
                s.Run("click btnStartFight");
                Assert.True(s.Until(() => s.Text("lblFightMessage").Contains("VS"), 5));
                // Exactly one monster search was sent, and it was for the newly chosen map 15.
                Assert.Contains("\"MapCode\":\"15\"", s.Received("GetMonsterInMap").Single());
                Assert.Contains("\"MonsterName\":\"祖玛卫士\"", s.Received("FightWithMonsterIOS").Single());
                Assert.StartsWith("道尘<color=red>VS</color>祖玛卫士", s.Text("lblFightMessage"));
            }
        }

        [Fact]
        public void FightingReplaysEachFightChecksTheKillAndGoesOnUntilStoppedBetweenFights()
        {
            using (var s = new Session())
            {
                s.Run("click btnStartFight");
                Assert.Equal("开始战斗.....", s.Text("lblSystemMessage"));
                Assert.Equal((false, true), (s.Active("btnStartFight"), s.Active("btnEndFight")));
                Assert.True(s.Until(() => Lines(s) > 0, 5));
                // The monster is drawn at random from two, so the test reads which one from the
                // fight request.
                string monster = s.Received("FightWithMonsterIOS").Single().Contains("\"鸡\"") ? "鸡" : "鹿";
                Assert.Equal("道尘<color=red>VS</color>" + monster, s.Text("lblFightMessage").TrimEnd('\n'));
                s.Wait(1);
                // One second later the replay has added a second line to the log.
                Assert.Equal(2, Lines(s));

                // The kill check is sent only once the replay ends, so up to 20 seconds are
                // allowed.
                Assert.True(s.Until(() => s.Received("CheckFightResult").Count == 1, 20));
                Assert.Contains("\"MonsterName\":\"" + monster + "\"", s.Received("CheckFightResult")[0]);
                Assert.True(s.Until(() => s.Text("lblFightMessage").Contains("道尘<color=red>打败了</color>" + monster + "\n【系统】：打败了"), 3));

                // A second kill check, together with a second fight request, shows the loop went
                // on by itself.
                Assert.True(s.Until(() => s.Received("CheckFightResult").Count == 2, 30));
                Assert.Equal(2, s.Received("FightWithMonsterIOS").Count);
                // Stopping is only accepted between fights, so the test waits for the search
                // message before clicking End.
                Assert.True(s.Until(() => s.Text("lblFightMessage") == "开始搜索新的怪物......", 10));
                s.Run("click btnEndFight");
                Assert.Equal((true, false), (s.Active("btnStartFight"), s.Active("btnEndFight")));
                // Six seconds with no new fight request show the loop really stopped, and both
                // life sliders are reset to 0.
                s.Wait(6);
                Assert.Equal((0f, 0f), (Get<UnityEngine.UI.Slider>(s, "SliderMonsterLife").value, Get<UnityEngine.UI.Slider>(s, "SliderPetLife").value));
                Assert.Equal(2, s.Received("FightWithMonsterIOS").Count);
            }
        }

        [Fact]
        public void StoppingIsRefusedWhileAFightIsReplayed()
        {
            using (var s = new Session())
            {
                s.Run("click btnStartFight");
                Assert.True(s.Until(() => Lines(s) > 0, 5));
                s.Run("click btnEndFight");
                // The refusal leaves both buttons as they were, and fighting goes on to a second
                // fight.
                Assert.Equal("<color=green>战斗未结束！不能停止战斗！</color>", s.Text("lblSystemMessage"));
                Assert.Equal((false, true), (s.Active("btnStartFight"), s.Active("btnEndFight")));
                Assert.True(s.Until(() => s.Received("FightWithMonsterIOS").Count == 2, 30));
            }
        }

        [Fact]
        public void NoFightsLeftStopsFighting()
        {
            using (var s = new Session("战神"))
            {
                s.Run("click btnStartFight");
                Assert.Equal("今天战斗次数已经用完！", s.Text("lblSystemMessage"));
                // With no fights left, both buttons are hidden and no monster search is sent.
                Assert.Equal((false, false), (s.Active("btnStartFight"), s.Active("btnEndFight")));
                Assert.Empty(s.Received("GetMonsterInMap"));
            }
            using (var s = new Session())
            {
                s.Run("click btnStartFight");
                Assert.True(s.Until(() => Lines(s) > 0, 5));
                // Spending the count on the server mid-fight stops the loop at the next round, so
                // only the first fight request is ever sent.
                s.Server.World.Characters.Find(c => c.Hum.sChrName == "道尘").Hum.TotalFightCount = 0;
                Assert.True(s.Until(() => s.Text("lblSystemMessage") == "今天战斗次数已经用完！", 30));
                Assert.Equal((false, false), (s.Active("btnStartFight"), s.Active("btnEndFight")));
                s.Wait(3);
                Assert.Single(s.Received("FightWithMonsterIOS"));
            }
        }

        [Fact]
        public void TowerReplaysEachFloorAndEndsWhenTheTowerCountIsSpent()
        {
            // Two tower fights allowed, so the run should climb two floors, with Ids 1 and 2.
            using (var s = new Session(setup: w => w.Characters.Find(c => c.Hum.sChrName == "道尘").Hum.TowerFightCount = 2))
            {
                s.Run("click btnTowerFight");
                Assert.Equal("进入通天塔.....", s.Text("lblSystemMessage"));
                // During a tower run all three fight buttons are hidden.
                Assert.Equal((false, false, false), (s.Active("btnTowerFight"), s.Active("btnStartFight"), s.Active("btnEndFight")));
                Assert.True(s.Until(() => s.Text("lblFightMessage").Contains("通天塔第1层：道尘 VS 鸡"), 5));
                Assert.True(s.Until(() => s.Text("lblFightMessage").Contains("通天塔第2层：道尘 VS 鹿"), 20));
                Assert.Collection(s.Received("EnterTower"), l => Assert.Contains("\"Id\":1,", l), l => Assert.Contains("\"Id\":2,", l));
                Assert.True(s.Until(() => s.Text("lblSystemMessage") == "通天塔战斗已经失败！", 20));
                // When the run fails, Start shows again and End stays hidden.
                Assert.Equal((true, false), (s.Active("btnStartFight"), s.Active("btnEndFight")));
                s.Wait(4);
                Assert.Equal(2, s.Received("EnterTower").Count);
                // Four more seconds bring no third floor, and tower floors send no kill check.
                Assert.Empty(s.Received("CheckFightResult"));

                // after the run, a fight is a monster fight again: its kill is checked and the next one follows
                s.Run("click btnStartFight");
                Assert.True(s.Until(() => s.Received("FightWithMonsterIOS").Count == 2, 40));
                // Tower floors sent no kill check, so this single one belongs to the first monster
                // fight and was sent before the second fight began.
                Assert.Single(s.Received("CheckFightResult"));
            }
        }
    }
}
