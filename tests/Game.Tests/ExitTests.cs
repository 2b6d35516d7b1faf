/*
 * Checks leaving the game from the screen: exit with offline fighting, its refusal when no fights
 * are left, going back to the character list, and quitting. Each test reads the printed output of
 * a click, the broadcast label and the server world. Server-side results are polled with
 * SpinWait.SpinUntil for up to five seconds, because the world may not hold them yet when the
 * click returns.
 */
using System;
using System.Threading;
using GameServer;
using Xunit;

namespace GameTests
{
    /// <summary>Leaving the game: offline fight and exit, back to the character list, quit.</summary>
    public class ExitTests
    {
        static Character Hum(Session s, string name)
        {
            return s.Server.World.Characters.Find(c => c.Hum.sChrName == name);
        }

        [Fact]
        public void ExitGameSendsTheOfflineFightWithMapAndTimeThenQuits()
        {
            using (var s = new Session())
            {
                // Choosing map 3 first is what makes MapCode 3 the expected value in the stored
                // offline fight.
                s.Run("click btnScene3");
                // Taken before the click, so OffLineTime can be checked to fall between a second
                // before this moment and the end of the check.
                DateTime before = DateTime.Now;
                string printed = s.Run("click btnExitGame");
                Assert.Contains("[Quit]", printed);
                Assert.True(s.Player.Stopped);
                Assert.Equal("你已经设定离线挂机，可以放心关闭游戏！", s.Text("lblBroadCastMessage"));
                Assert.True(SpinWait.SpinUntil(() => Hum(s, "道尘").AutoFight != null, 5000));
                Assert.Equal(3, Hum(s, "道尘").AutoFight.MapCode);
                Assert.InRange(Hum(s, "道尘").AutoFight.OffLineTime, before.AddSeconds(-1), DateTime.Now);
            }
        }

        [Fact]
        public void OfflineFightAndExitAreRefusedWithNoFightsLeft()
        {
            // The character 战神 is the one these tests use for a spent fight count.
            using (var s = new Session("战神"))
            {
                string printed = s.Run("click btnAutoFight") + s.Run("click btnExitGame");
                Assert.DoesNotContain("[Quit]", printed);
                Assert.False(s.Player.Stopped);
                Assert.Equal("今天战斗次数用完，请晚上12点后再离线挂机！", s.Text("lblBroadCastMessage"));
                Assert.Empty(s.Received("AutoFight"));
            }
        }

        [Fact]
        public void ReturnHumListLoadsLevelOne()
        {
            using (var s = new Session())
            {
                Assert.Contains("[LoadLevelAsync] 1", s.Run("click btnReturnHumList"));
            }
        }

        [Fact]
        public void QuitSendsTheSkillTrainingThenDisconnects()
        {
            using (var s = new Session())
            {
                var skill = GameSettings.humSkillList[0];
                // The training value is changed locally only, so finding 777 in the server's
                // stored skill row shows that quitting sent it.
                skill.TrainPoint = 777;
                s.Run("quit");
                var stored = s.Server.World.Skills.Find(m => m.HumIdx == 7 && m.MagicID == skill.MagicID);
                Assert.True(SpinWait.SpinUntil(() => stored.TrainPoint == 777, 5000));
                // After the quit, sending another operation through Game.peer returns false.
                Assert.False(Game.peer.OpCustom(Operations.GetGuildList(), true, 0, false));
            }
        }
    }
}
