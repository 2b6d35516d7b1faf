/*
 * Drives the game headlessly for one character. Start resets the engine loop, connects, waits for
 * the character's data and opens the main screen. Command lines then go through Run, which
 * captures printed output while Execute parses and dispatches them. Time advances only through
 * Frames, which steps the engine in 1/40 s ticks paced against a stopwatch, and FramesUntil polls
 * a condition between single ticks with a 10 s limit. Resolve turns slash paths into GameObjects
 * for the click, hover, leave, type, pick and show commands. Once Quit sets Stopped, Frames runs
 * no more ticks and the Program loop ends.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using Components.Entities;
using SimpleFramework;
using SimpleFramework.Manager;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Plays the Unity player's part (and the missing login scene's): starts the game for one character,
    /// runs the player loop and carries out the player's commands. Program and the tests both use it.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// One tick of loop time, 0.025 s; Frames and FramesUntil both count time in these ticks.
        /// </summary>
        const float Step = 1f / 40;

        /// <summary>True once the application has quit (the quit command or the game's Application.Quit).</summary>
        public bool Stopped { get; private set; }

        /// <summary>Connects to the server, logs the character in and opens the main screen (its Start run).</summary>
        public static Player Start(string server, string name, bool phone)
        {
            var player = new Player();
            // The reset and the assignments below happen before any game component is added to the
            // scene.
            EngineLoop.Reset();
            // Clearing humData matters: the wait below ends as soon as it is non-null, so data
            // left from an earlier Start would end it before the server answered.
            GameSettings.humData = null;
            AppConst.IsPhoneClient = phone;
            Application.platform = phone ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
            GameSettings.sCharName = name;

            var logic = new GameObject("GameLogic");
            Game.serverAddress = server;
            logic.AddComponent<Game>();
            logic.AddComponent<ResourceManager>();
            logic.AddComponent<PanelManager>();
            // Ticks frames until the connection flag is set, giving up after 10 s of real time;
            // the exception is caught by Program, which exits with 1.
            if (!player.FramesUntil(() => Game.isConnected))
                throw new Exception("could not connect to the server at " + server + " within 10 s");

            // Asks the server for the character by name; the next wait polls GameSettings.humData
            // for the result.
            Game.SendMessage(Operations.GetUserHumData(new HumInfo { sChrName = name }));
            if (!player.FramesUntil(() => GameSettings.humData != null))
                throw new Exception("the server sent no character named " + name + " within 10 s (unknown character?)");

            // The main screen is instantiated from the Main resource only after the character data
            // has arrived, and GameMainControl is added after it.
            Object.Instantiate(Resources.Load<GameObject>("Main"));
            logic.AddComponent<GameMainControl>();
            // 0.3 s is 12 ticks, letting the new screen run before the caller gets the player.
            player.Frames(0.3);
            return player;
        }

        /// <summary>Executes one command line and returns what was printed meanwhile.</summary>
        public string Run(string commandLine)
        {
            var output = new StringBuilder();
            var print = EngineLoop.Print;
            // The wrapper both records each line and passes it to the previous printer, so output
            // still appears while it is being captured.
            EngineLoop.Print = line => { output.AppendLine(line); print(line); };
            try
            {
                Execute(commandLine.Trim());
            }
            finally
            {
                // Restored in finally so a throwing command does not leave later output going into
                // this call's buffer.
                EngineLoop.Print = print;
            }
            return output.ToString();
        }

        /// <summary>
        /// Runs frames of 1/40 s of loop time for the given loop seconds: in real time at speed 1, speed
        /// times faster otherwise (still sleeping a little each frame so network replies keep up).
        /// </summary>
        public void Frames(double seconds, double speed = 1)
        {
            // The stopwatch measures real time from the first tick, so each tick's sleep corrects
            // for drift left by earlier ones.
            var clock = Stopwatch.StartNew();
            // Rounds seconds to whole ticks with at least one: 0.3 s gives 12, and 0 s still gives
            // 1.
            int count = Math.Max(1, (int)Math.Round(seconds / Step));
            for (int i = 1; i <= count && !Stopped; i++)
            {
                // A quit requested by the game during an earlier tick becomes Quit here, before
                // another frame runs.
                if (EngineLoop.quitRequested)
                {
                    Quit();
                    return;
                }
                EngineLoop.Frame(Step);
                // How far the schedule for tick i is ahead of real time: at speed 1, tick 3 is due
                // at 75 ms, so if 60 ms have passed it sleeps 15 ms; at speed 4 tick 3 is due at
                // 18.75 ms.
                double late = i * Step * 1000 / speed - clock.Elapsed.TotalMilliseconds;
                // A negative value sleeps 0 at speed 1, but above speed 1 every tick sleeps at
                // least 1 ms so network replies can keep up.
                Thread.Sleep(Math.Max((int)late, speed > 1 ? 1 : 0));
            }
        }

        /// <summary>PATH: a name as GameObject.Find takes it, then "/child" (by name) or "/#n" (n-th child) steps.</summary>
        public GameObject Resolve(string path)
        {
            // Example: "Canvas/Panel/#2/Label" finds Canvas with GameObject.Find, then its child
            // Panel by name, Panel's third child (index 2), then Label under that.
            string[] steps = path.Split('/');
            GameObject found = GameObject.Find(steps[0]);
            // A step that finds nothing sets found to null and ends the loop, so any missing link
            // returns null.
            for (int i = 1; i < steps.Length && found != null; i++)
            {
                Transform parent = found.transform;
                Transform child = null;
                int n;
                // "#n" counts as an index only when n parses; "#x" is looked up as a child
                // literally named "#x", and an out-of-range index such as "#-1" gives null.
                if (steps[i].StartsWith("#") && int.TryParse(steps[i].Substring(1), out n))
                    child = n >= 0 && n < parent.childCount ? parent.GetChild(n) : null;
                else
                    child = parent.FindChild(steps[i]);
                found = child == null ? null : child.gameObject;
            }
            return found;
        }

        bool FramesUntil(Func<bool> done)
        {
            // The 10 s limit is real time, whatever the number of ticks run.
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds > 10)
                    return false;
                // Frames(Step) runs exactly one tick, since (1/40)/(1/40) rounds to 1, so the
                // condition is checked after every frame.
                Frames(Step);
            }
            return true;
        }

        /// <summary>
        /// Sets Stopped after telling the engine to quit; Frames and Program's loop both stop on
        /// this flag.
        /// </summary>
        void Quit()
        {
            EngineLoop.Quit();
            Stopped = true;
        }

        void Execute(string line)
        {
            // Splits into at most three parts, keeping the rest of the line whole, so "type
            // Login/Name big bob" gives rest "big bob"; an empty line gives command "" and falls
            // to the unknown-command message.
            string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            string path = words.Length > 1 ? words[1] : "";
            string rest = words.Length > 2 ? words[2] : "";
            if (command == "quit")
            {
                Quit();
                return;
            }
            if (command == "wait")
            {
                double seconds;
                // Invariant culture makes "0.5" mean half a second under any system locale.
                if (double.TryParse(path, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    Frames(seconds);
                else
                    EngineLoop.Print("usage: wait SECONDS");
                return;
            }
            // Only the six path commands get past here; quit and wait have already returned.
            if (command != "click" && command != "hover" && command != "leave" && command != "type"
                && command != "pick" && command != "show")
            {
                EngineLoop.Print("unknown command: " + line + " (click, hover, leave, type, pick, wait, show, quit)");
                return;
            }
            GameObject target = Resolve(path);
            if (target == null)
                EngineLoop.Print("no object: " + path);
            else
                Act(command, path, rest, target);
            // Every path command, even one whose object was not found, is followed by 0.3 s (12
            // ticks) so the UI can react before Run returns the output.
            Frames(0.3);
        }

        void Act(string command, string path, string rest, GameObject target)
        {
            // Only click, hover and leave need an object active in the hierarchy; type, pick and
            // show also work on inactive objects.
            if ((command == "click" || command == "hover" || command == "leave") && !target.activeInHierarchy)
            {
                EngineLoop.Print("not active: " + path);
                return;
            }
            if (command == "click")
                EngineLoop.Click(target);
            else if (command == "hover")
                EngineLoop.Enter(target);
            else if (command == "leave")
                EngineLoop.Exit(target);
            else if (command == "show")
                Show(target);
            else if (command == "type")
            {
                // type replaces the whole field text with rest, which may be empty.
                InputField input = target.GetComponent<InputField>();
                if (input == null)
                    EngineLoop.Print("no InputField: " + path);
                else
                    input.text = rest;
            }
            else
            {
                // The last branch is pick, the only command left after the checks above.
                Dropdown dropdown = target.GetComponent<Dropdown>();
                int n;
                if (dropdown == null)
                    EngineLoop.Print("no Dropdown: " + path);
                else if (!int.TryParse(rest, out n))
                    EngineLoop.Print("usage: pick PATH N");
                else
                    dropdown.value = n;
            }
        }

        /// <summary>Prints the object, whether it is active, and the texts under it (hidden children left out).</summary>
        void Show(GameObject target)
        {
            // The target itself is printed even when inactive; ShowTexts filters only its
            // descendants.
            EngineLoop.Print(target.name + (target.activeInHierarchy ? " [active]" : " [inactive]"));
            ShowTexts(target.transform);
        }

        /// <summary>
        /// Recurses depth first, printing the non-empty Text and InputField contents of each node
        /// indented by two spaces; a child whose activeSelf is false is skipped with its whole
        /// subtree.
        /// </summary>
        void ShowTexts(Transform t)
        {
            Text text = t.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text))
                EngineLoop.Print("  " + t.name + ": " + OneLine(text.text));
            InputField input = t.GetComponent<InputField>();
            if (input != null && !string.IsNullOrEmpty(input.text))
                EngineLoop.Print("  " + t.name + ": " + OneLine(input.text));
            foreach (Transform child in t)
            {
                if (child.gameObject.activeSelf)
                    ShowTexts(child);
            }
        }

        static string OneLine(string s)
        {
            // Trailing newlines are dropped and inner ones become " | ", so "HP\n100\n" prints as
            // "HP | 100".
            return s.TrimEnd('\n').Replace("\n", " | ");
        }
    }
}
