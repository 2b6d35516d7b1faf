/*
 * Tests gift codes, daily sign-in, chat and its broadcast list, the lucky draw and the link
 * buttons. OtherClient logs a second character in on its own PhotonPeer, so chat and login notices
 * from another player reach the session under test. Its constructor calls Service repeatedly until
 * the Connect status arrives, and only then sends its requests. Lines splits the broadcast label
 * into its non-empty lines.
 */
using System;
using Components.Entities;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using Xunit;

namespace GameTests
{
    /// <summary>Gift code, daily sign-in, chat and broadcasts, lucky draw and links.</summary>
    public class SocialTests
    {
        const string SystemMessage = "【系统】：欢迎来到服务器替身的测试世界，祝你游戏愉快！";

        static string[] Lines(Session s)
        {
            return s.Text("lblBroadCastMessage").Split('\n', StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>Every refusal, a wrong password too, reads "already used".</summary>
        [Fact]
        public void GiftCodeIsRedeemedOnceWithItsPassword()
        {
            // The code is added before login and is worth 10000 gold, so the balance goes from
            // 500000 to 510000.
            using (var s = new Session(setup: w => w.GiftCodes.Add(new GameServer.GiftCode { Code = "GIFT2024", Pwd = "8888", Gold = 10000 })))
            {
                s.Run("click btnCDk");
                Assert.True(s.Active("PanelCDK"));
                s.Run("type txtCDK GIFT2024");
                s.Run("type txtPwd 1234");
                s.Run("click btnSubmitCDK");
                Assert.Equal("充值卡已经使用过了！", s.Text("txtCKDMessage"));
                // A null UsedBy shows that the wrong password did not use up the code.
                Assert.Null(s.Server.World.GiftCodes[0].UsedBy);
                s.Run("type txtPwd 8888");
                s.Run("click btnSubmitCDK");
                Assert.Equal("礼包领取成功！", s.Text("txtCKDMessage"));
                Assert.Contains("510000", s.Text("lblGoldNum"));
                Assert.Equal("道尘", s.Server.World.GiftCodes[0].UsedBy);
                s.Run("click btnSubmitCDK");
                Assert.Equal("充值卡已经使用过了！", s.Text("txtCKDMessage"));
                Assert.Equal(510000, s.Server.World.Characters[0].Hum.nGold);
                s.Run("click btnCloseCDK");
                Assert.False(s.Active("PanelCDK"));
            }
        }

        [Fact]
        public void SignInPaysOnceADay()
        {
            using (var s = new Session())
            {
                s.Run("click btnHumSign");
                Assert.Equal("签到成功！", s.Text("lblBroadCastMessage"));
                // Signing in pays 10000 gold, the same rise as the gift code.
                Assert.Contains("510000", s.Text("lblGoldNum"));
                s.Run("click btnHumSign");
                Assert.Equal("每天只能签到一次！", s.Text("lblBroadCastMessage"));
                Assert.Equal(510000, s.Server.World.Characters[0].Hum.nGold);
            }
        }

        /// <summary>
        /// The throttle counts real time: Wait(12) after the login, or after the last send, passes 2 s.
        /// A broadcast naming the player is not shown.
        /// </summary>
        [Fact]
        public void ChatIsSentAtMostOnceEachTwoSecondsAndBroadcastsKeepFourLines()
        {
            using (var s = new Session())
            using (var other = new OtherClient(s, "战神"))
            {
                s.Wait(2);
                // Before anything is said, the label holds the greeting and the other player's
                // login notice.
                Assert.Equal(new[] { SystemMessage, "【系统】：玩家【战神】上线了！" }, Lines(s));
                s.Wait(12);
                s.Run("type txtTalkContent 你好");
                s.Run("click btnTalkSubmit");
                s.Run("type txtTalkContent 再见");
                s.Run("click btnTalkSubmit");
                // The second send comes within 2 s of the first, so it is held back and its text
                // stays in the input field.
                Assert.Equal("再见", s.Find("txtTalkContent").GetComponent<InputField>().text);
                Assert.Single(s.Received("SpeakBroadCast"), l => l.Contains("【道尘】：你好"));
                other.Say("<color=yellow>【战神】：欢迎</color>");
                other.Say("<color=yellow>【战神】：道尘在吗</color>");
                s.Wait(2);
                // The broadcast that names this player is left out, so four lines are shown.
                Assert.Equal(new[] { SystemMessage, "【系统】：玩家【战神】上线了！", "<color=yellow>【道尘】：你好</color>", "<color=yellow>【战神】：欢迎</color>" }, Lines(s));
                s.Wait(12);
                s.Run("click btnTalkSubmit");
                // With four lines already held, the next line replaces all of them instead of
                // scrolling.
                Assert.Equal(new[] { "<color=yellow>【道尘】：再见</color>" }, Lines(s));
                Assert.Equal(2, s.Received("SpeakBroadCast").FindAll(l => l.Contains("【道尘】")).Count);
            }
        }

        [Fact]
        public void DrawShowsThePrize()
        {
            using (var s = new Session())
            {
                s.Run("click btnDraw");
                s.Run("click btnStartDraw");
                Assert.Equal("恭喜你抽中了【金创药(小量)】！", s.Text("lblDrawMessage"));
                // The start button becomes active again once the prize is shown.
                Assert.True(s.Active("btnStartDraw"));
                s.Run("click btnCloseDraw");
                Assert.False(s.Active("PanelDraw"));
            }
        }

        [Fact]
        public void LinksOpenTheirPages()
        {
            using (var s = new Session())
            {
                // Run returns the logged output, and each link button logs one OpenURL line; the
                // referral link carries the character's id.
                Assert.Equal("[OpenURL] http://game.example/Help.html", s.Run("click btnHelp").Trim());
                Assert.Equal("[OpenURL] http://game.example/Vip.html", s.Run("click btnVIP").Trim());
                Assert.Equal("[OpenURL] http://shop.example/vip.html", s.Run("click btnBuyVIP").Trim());
                Assert.Equal("[OpenURL] http://referral.example/tuijian.html?id=0007", s.Run("click btnTuijian").Trim());
            }
        }
    }

    /// <summary>A second player logged in on its own raw PhotonPeer.</summary>
    sealed class OtherClient : IPhotonPeerListener, IDisposable
    {
        readonly PhotonPeer peer;
        /// <summary>
        /// Set by OnStatusChanged, which runs inside peer.Service.
        /// </summary>
        bool connected;

        public OtherClient(Session s, string name)
        {
            peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
            peer.Connect(Game.serverAddress, "GameServer");
            // This allows up to 50 rounds of 0.1 s, about 5 s; Service dispatches the status
            // callbacks that set connected.
            for (int i = 0; i < 50 && !connected; i++)
            {
                s.Wait(0.1);
                peer.Service();
            }
            // The character's data is requested first, and then its login is announced; that
            // announcement is what the session shows as the online notice.
            Send(Operations.GetUserHumData(new HumInfo { sChrName = name }));
            Send(Operations.BroadCoastUserLogin(name));
        }

        public void Say(string line)
        {
            Send(Operations.SpeakBroadCast(new Speak { SpeakContent = line }));
        }

        void Send(OperationRequest request)
        {
            // The request is sent reliably on channel 0 without encryption; OpCustom returns false
            // if it cannot be queued.
            Assert.True(peer.OpCustom(request, true, 0, false));
        }

        public void Dispose()
        {
            peer.Disconnect();
        }


        public void OnOperationResponse(OperationResponse operationResponse) { }

        public void OnStatusChanged(StatusCode statusCode)
        {
            // The |= keeps connected true once Connect has been seen, even if later statuses
            // differ.
            connected |= statusCode == StatusCode.Connect;
        }

        public void OnEvent(EventData eventData) { }
    }
}
