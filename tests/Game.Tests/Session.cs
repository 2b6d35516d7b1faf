using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    /// <summary>
    /// One player's run: the server stand-in in-process on a free loopback port, and the host's
    /// machinery logged in as a character of its world, with the screen started.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public readonly Server Server;
        public readonly Player Player;

        static Session()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Starts a session; <paramref name="setup"/> may change the world before the login.
        /// </summary>
        public Session(string name = "道尘", bool phone = false, Action<World> setup = null)
        {
            ResetProcess();
            Server = new Server(Path.Combine(AppContext.BaseDirectory, "world.json"));
            setup?.Invoke(Server.World);
            int port = Server.Start(0);
            Player = Player.Start("127.0.0.1:" + port, name, phone);
            // The screen asks for dress, auto-fight result, skills and bag 0.1 to 3.2 s after Start.
            Wait(4);
        }

        /// <summary>
        /// The screen's singletons outlive a run in one process: drop the last run's connection,
        /// listeners and replies.
        /// </summary>
        static void ResetProcess()
        {
            Game.peer?.Disconnect();
            var listeners = typeof(EventDispatcher).GetField("listeners", BindingFlags.NonPublic | BindingFlags.Instance);
            ((System.Collections.IDictionary)listeners.GetValue(EventDispatcher.Instance())).Clear();
            foreach (var field in typeof(GameSettings).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (!field.IsLiteral && !field.FieldType.IsValueType)
                    field.SetValue(null, null);
            }
            GameSettings.humPackageList = new List<Components.Entities.HumItems>();
        }

        /// <summary>Runs one host command and returns what it printed.</summary>
        public string Run(string command)
        {
            return Player.Run(command);
        }

        /// <summary>Lets the game run this many seconds of its own clock, ten times faster than real time.</summary>
        public void Wait(double seconds)
        {
            Player.Frames(seconds, 10);
        }

        public GameObject Find(string path)
        {
            return Player.Resolve(path);
        }

        /// <summary>The text of the object's Text component.</summary>
        public string Text(string path)
        {
            return Find(path).GetComponent<Text>().text;
        }

        public bool Active(string path)
        {
            GameObject go = Find(path);
            return go != null && go.activeInHierarchy;
        }

        /// <summary>The server's log lines of one request kind.</summary>
        public List<string> Received(string operation)
        {
            lock (Server.Log)
            {
                return Server.Log.Where(l => l.StartsWith("[server] " + operation + " ") || l == "[server] " + operation).ToList();
            }
        }

        public void Dispose()
        {
            Game.peer?.Disconnect();
            Server.Stop();
            EngineLoop.Reset();
        }
    }
}
