/*
 * Checks the phone layout. Its panels start closed and open or close from their buttons, the guild
 * panel is reached through a tool row found by its label, and the scene-entry button is
 * rate-limited. The rate limit is tested by moving the screen's private lastEnterScenesTime back
 * through reflection instead of waiting ten seconds.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>The phone layout's buttons and panels.</summary>
    public class PhoneTests
    {
        [Fact]
        public void PhonePanelsOpenAndClose()
        {
            using (var s = new Session(phone: true))
            {
                Assert.False(s.Active("PanelCity") || s.Active("PanelScenes") || s.Active("PanelStore"));
                s.Run("click btnHum");
                Assert.True(s.Active("PanelHumData"));
                s.Run("click btnCity");
                Assert.True(s.Active("PanelCity"));
                s.Run("click btnOpenStore");
                Assert.True(s.Active("PanelStore"));
                // Opening the store sends exactly one store-info request.
                Assert.Single(s.Received("GetUserStoreInfo"));
                s.Run("click btnCloseStore");
                Assert.False(s.Active("PanelStore"));
                s.Run("click btnScene");
                Assert.True(s.Active("PanelScenes"));
                s.Run("click btnCloseScene");
                Assert.False(s.Active("PanelScenes"));

                s.Run("click btnCloseGuild");
                Assert.False(s.Active("PanelGuild"));
                Transform tools = s.Find("PanelRightTools").transform;
                int guild = 0;
                // Walks the tool children until one's Text reads as the guild entry. Children
                // without a Text give null and are passed over.
                while (tools.GetChild(guild).GetComponentInChildren<Text>()?.text != "公会")
                    guild++;
                s.Run("click PanelRightTools/#" + guild);
                Assert.True(s.Active("PanelGuild"));
            }
        }

        /// <summary>btnEnterSecen opens the scene panel at most once in 10 s of real time, counted from the screen's start.</summary>
        [Fact]
        public void EnterScenesOpensAtMostOnceInTenSeconds()
        {
            using (var s = new Session(phone: true))
            {
                s.Run("click btnEnterSecen");
                // The first click comes within ten seconds of the screen's start, so nothing
                // opens.
                Assert.False(s.Active("PanelScenes"));
                FieldInfo last = typeof(GameMainControl).GetField("lastEnterScenesTime", BindingFlags.NonPublic | BindingFlags.Instance);
                // Setting the time eleven seconds back puts the last opening outside the
                // ten-second gap.
                last.SetValue(s.Find("GameLogic").GetComponent<GameMainControl>(), DateTime.Now.AddSeconds(-11));
                s.Run("click btnEnterSecen");
                Assert.True(s.Active("PanelScenes"));
                s.Run("click btnCloseScene");
                // The opening just made restarts the gap, so a click right after it does nothing.
                s.Run("click btnEnterSecen");
                Assert.False(s.Active("PanelScenes"));
            }
        }
    }
}
