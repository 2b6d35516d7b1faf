/*
 * Tests that the skill panel shows each skill's name, level and training progress, and that each
 * toggle click sends a UseSkill request whose in-use flag the server stores. Clicking Toggle2
 * twice turns skill 13 on and then off again. That makes three requests in all, but only skill 6
 * ends up in use.
 */
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>The skill panel.</summary>
    public class SkillTests
    {
        [Fact]
        public void TheSkillPanelListsLevelAndTrainingAndSendsEachSwitch()
        {
            using (var s = new Session())
            {
                s.Run("click btnSKill");
                s.Wait(1);
                Assert.Equal("技能：召唤骷髅", s.Text("PanelSkillItemList/#0/SkillName"));
                // "2 (30/400)" means level 2, with 30 of the 400 training points needed.
                Assert.Equal("等级：2 (30/400)", s.Text("PanelSkillItemList/#0/SkillLevel"));
                Assert.Equal("等级：1 (40/100)", s.Text("PanelSkillItemList/#3/SkillLevel"));
                Assert.False(s.Find("PanelSkillItemList/#3/Toggle").GetComponent<Toggle>().isOn);
                s.Run("click PanelSkillItemList/#3/Toggle");
                s.Wait(1);
                Assert.True(s.Find("PanelSkillItemList/#3/Toggle").GetComponent<Toggle>().isOn);
                s.Run("click Toggle2");
                s.Run("click Toggle2");
                s.Wait(1);
                var skills = s.Server.World.Skills;
                Assert.Equal(1, skills.Find(m => m.HumIdx == 7 && m.MagicID == 6).IsInUse);
                Assert.Equal(0, skills.Find(m => m.HumIdx == 7 && m.MagicID == 13).IsInUse);
                Assert.Equal(3, s.Received("UseSkill").Count);
                s.Run("click btnCloseSkill");
                Assert.False(s.Active("PanelSkillList"));
            }
        }
    }
}
