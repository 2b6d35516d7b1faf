/*
 * Runs a second Photon client beside the session to log the same character in again, and has the
 * server drop its clients. It then checks how the screen's connection flags, messages and fight
 * requests react. Waiting.Until steps the game clock until a condition holds and is used as an
 * extension on Session.
 */
using System;
using System.Threading;
using Components.Entities;
using ExitGames.Client.Photon;
using Xunit;

namespace GameTests
{
    /// <summary>Server pushes: a second login of the same character, and a dropped link.</summary>
    public class NetworkTests
    {
        /// <summary>A second client: records its link status and the character it logged in.</summary>
        class Listener : IPhotonPeerListener
        {
            public bool Connected;
            public HumData Hum;
            /// <summary>
            /// Takes the first parameter of any response as the logged-in character's data.
            /// </summary>
            public void OnOperationResponse(OperationResponse r) { Hum = Operations.Unpack<HumData>(r.Parameters[0]); }
            /// <summary>
            /// True only while the last status was Connect; any other status clears it.
            /// </summary>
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
                // The peer handles its link only inside Service, so the spin loop calls it until
                // Connect arrives or 5000 ms pass.
                Assert.True(SpinWait.SpinUntil(() => { peer.Service(); return other.Connected; }, 5000));
                peer.OpCustom(Operations.GetUserHumData(new HumInfo { sChrName = "道尘" }), true, 0, false);
                // The second login makes the server cut the first client, and the screen's flag
                // shows this.
                Assert.True(s.Until(() => !Game.isConnected));
                int fights = s.Received("FightWithMonsterIOS").Count;
                s.Wait(5);
                // One more Service lets the second client take in the login reply that sets
                // other.Hum.
                peer.Service();
                peer.Disconnect();
                Assert.Equal("道尘", other.Hum.sChrName);
                Assert.Equal("该角色已经在另外一台设备登陆，自动停止战斗！", s.Text("lblSystemMessage"));
                Assert.False(Game.isConnected);
                // No fight request arrives after the cut, even after five more game seconds.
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
    }

    static class Waiting
    {
        /// <summary>Lets the game run in small steps until the condition holds, at most maxSeconds of its clock.</summary>
        public static bool Until(this Session s, Func<bool> done, double maxSeconds = 40)
        {
            // The condition is tested before each step, so a condition that already holds returns
            // at once. With the default of 40 seconds this allows up to 400 steps of 0.1 s.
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
