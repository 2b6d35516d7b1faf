/*
 * Checks what the main screen shows right after login and what its Update keeps showing: labels,
 * worn-gear sprites, bars, boost icons and the pet bar. The first test waits one game second on
 * top of the Session's own wait. The second test compares a Taoist character with a warrior
 * character and reads UI components through FightTests.Get.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;
using static GameTests.FightTests;

namespace GameTests
{
    /// <summary>The main screen as it opens and as Update keeps it.</summary>
    public class MainScreenTests
    {
        [Fact]
        public void OpeningTheScreenShowsTheCharacterAndFillsDressAndBag()
        {
            using (var s = new Session())
            {
                s.Wait(1);
                Assert.Equal("道尘", s.Text("lblCharName"));
                Assert.Equal("等级：35  荣誉点：150", s.Text("lblLevel"));
                Assert.Equal(("职业：道士", "道术：12-25"), (s.Text("lblJob"), s.Text("lblDC")));
                Assert.Equal(("防御：8-15", "魔防：5-10"), (s.Text("lblAC"), s.Text("lblMC")));
                Assert.Equal(("500000", "200"), (s.Text("lblGoldNum"), s.Text("lblDiamondNum")));
                Assert.Equal("VIP0 (0/10)", s.Text("lblVip"));
                // worn: weapon (luck 2: yellow), helmet, bracelet (AC 1: blue); slot 2 is empty
                Assert.Equal(("UI/ui_goldItem_014", "Items/21"), (ScreenItems.Sprite(s, "Dress8"), ScreenItems.Sprite(s, "DressMask8")));
                Assert.Equal(("Items/32", "UI/tx_item_blue_014"), (ScreenItems.Sprite(s, "DressMask1"), ScreenItems.Sprite(s, "Dress5")));
                Assert.Equal("UI/UIMask", ScreenItems.Sprite(s, "DressMask2"));
                // Thirteen bag entries are loaded into GameSettings.humPackageList, which Session
                // resets to an empty list before each run.
                Assert.Equal(13, GameSettings.humPackageList.Count);
                Assert.Equal("【系统】：上次离线挂机在比奇城外战斗了30分钟，获得经验3000，金币500。", s.Text("lblSystemMessage"));
                Assert.Equal("【系统】：欢迎来到服务器替身的测试世界，祝你游戏愉快！\n", s.Text("lblBroadCastMessage"));
            }
        }

        [Fact]
        public void LiveStatusShowsBarsBuffsAndThePetBarOnlyForTaoists()
        {
            using (var s = new Session())
            {
                Assert.Equal(("420/420", "380/380", "12000/50000"), (s.Text("lblHumLife"), s.Text("lblHumMp"), s.Text("lblHumExp")));
                // Slider values are percentages. 12000 of 50000 exp gives 24, and full life and
                // mana give 100.
                Assert.Equal((100f, 100f, 24f), (Get<Slider>(s, "SliderHumLife").value, Get<Slider>(s, "SliderHumMp").value, Get<Slider>(s, "SliderExp").value));
                Assert.Equal("剩余战斗秒数:3600秒，攻击力增效还剩89分钟,道术增效还剩29分钟,2倍还剩59分钟", s.Text("lblTotalFightSeconds"));
                // Three icons are on, matching the three boosts that the line above reports time
                // left for.
                Assert.Equal(new[] { true, false, true, false, false, true }, new[] { "imgDC", "imgMC", "imgSC", "imgHP", "imgMP", "imgDouble" }.Select(i => Get<Image>(s, i).enabled));
                // With no pet, the Taoist's pet bar reads 0/0 but keeps a y-scale of 1. The
                // warrior below gets 0, which hides the bar.
                Assert.Equal(("0/0", 1f), (s.Text("lblPetLife"), s.Find("SliderPetLife").transform.localScale.y));

                // the exp of the first kill, once the server has counted it
                s.Run("click btnStartFight");
                Assert.True(s.Until(() => s.Text("lblHumExp") != "12000/50000", 20));
                // The kill adds either 10 or 20 exp, and the test accepts both.
                Assert.Contains(s.Text("lblHumExp"), new[] { "12010/50000", "12020/50000" });
            }
            using (var s = new Session("战神"))
            {
                // With no fight seconds and no boosts, the line ends right after the seconds
                // count.
                Assert.Equal("剩余战斗秒数:0秒，", s.Text("lblTotalFightSeconds"));
                Assert.False(Get<Image>(s, "imgDouble").enabled);
                Assert.Equal(0f, s.Find("SliderPetLife").transform.localScale.y);
            }
        }
    }
}
