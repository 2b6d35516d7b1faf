/*
 * Tests that auto-sell choices made in the settings panel are saved, sent to the server as a
 * comma-separated code string, applied when the bag is cleared, and read back from Settings.xml on
 * the next start. GameSettings keeps the four sell flags in static fields shared by every test.
 * Dispose deletes the settings file and clears those flags, and the constructor calls it as well,
 * so each test starts and ends with nothing saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>Auto-sell settings and the code string they send; each test starts and ends with none saved.</summary>
    public class SettingsTests : IDisposable
    {
        public SettingsTests()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Session).TypeHandle);
            Directory.CreateDirectory(Application.persistentDataPath);
            // Calling Dispose here stops a file or flags left by an earlier test from leaking into
            // this one.
            Dispose();
        }

        public void Dispose()
        {
            File.Delete(Path.Combine(Application.persistentDataPath, "Settings.xml"));
            GameSettings.sellWhite = GameSettings.sellBlue = GameSettings.sellYellow = GameSettings.sellBook = false;
        }

        /// <summary>Runs GameSettings' static constructor again, as a new process would (reflection's Invoke skips it once run).</summary>
        static void RerunStaticConstructor()
        {
            // The DynamicMethod is attached to GameSettings' module with skipVisibility set to
            // true, so its IL may call the type initializer directly; running that call reloads
            // the settings as a fresh start would.
            var cctor = new DynamicMethod("cctor", null, Type.EmptyTypes, typeof(GameSettings).Module, true);
            ILGenerator il = cctor.GetILGenerator();
            il.Emit(OpCodes.Call, typeof(GameSettings).TypeInitializer);
            il.Emit(OpCodes.Ret);
            ((Action)cctor.CreateDelegate(typeof(Action)))();
        }

        [Fact]
        public void SavedSettingsAreSentAppliedAndShownAgainAtTheNextStart()
        {
            using (var s = new Session())
            {
                s.Run("click checkWhite");
                s.Run("type txtLevel 30");
                s.Run("click btnSave");
                s.Run("click btnClearPackage");
                s.Wait(1);
                Assert.Equal("设置保存成功！", s.Text("lblSettingsMessage"));
                // With the white box ticked and level 30 typed, the saved string is "0": white
                // maps to 0, and the level becomes "LV30", joined by a comma.
                Assert.Equal("0,LV30", s.Server.World.Characters[0].ClearSettings);
                Assert.DoesNotContain(s.Server.World.HumItems, i => i.Idx == "5" || i.Idx == "11");
                Assert.Contains("600800", s.Text("lblGoldNum"));
            }
            // Clearing the flag first means the isOn check below can only pass if the rerun static
            // constructor reads the ticked box back from the file.
            GameSettings.sellWhite = false;
            RerunStaticConstructor();
            using (var s = new Session())
            {
                Assert.True(s.Find("checkWhite").GetComponent<Toggle>().isOn);
                Assert.False(s.Find("checkblue").GetComponent<Toggle>().isOn);
            }
        }

        [Fact]
        public void TheCodeStringSkipsABadLevelAndIsEmptyWithNothingTicked()
        {
            using (var s = new Session())
            {
                s.Run("click checkblue");
                s.Run("click checkbook");
                s.Run("type txtLevel abc");
                s.Run("click btnSave");
                s.Run("click checkblue");
                s.Run("click checkbook");
                s.Run("click btnSave");
                s.Run("click btnClearPackage");
                s.Wait(1);
                var saved = s.Received("SaveItemClearSettings");
                // The text "abc" is not a level, so no LV part is added; blue and book alone give
                // "1,-4", and unticking both makes the second save send an empty string.
                Assert.EndsWith("\"Settings\":\"1,-4\"}", saved[0]);
                Assert.EndsWith("\"Settings\":\"\"}", saved[1]);
                // With nothing ticked, the auto-sell request carries -1 and all 13 bag items of
                // character 7 stay in place.
                Assert.EndsWith("\"sChrName\":\"-1\"}", s.Received("AutoSellItems").Single());
                Assert.Equal(13, s.Server.World.HumItems.Count(i => i.HumIdx == 7 && i.StoreWhere == 0));
            }
        }
    }
}
