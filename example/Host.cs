// Stands in for what Unity does for the game: settings, the first scene, the frames, the player's input and the screen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using Assets.Script.Network;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Drives the game without Unity. Configure points the engine host at the data, the persistent
    /// folder and the device id. Start clears the engine, gives NetworkMgr fresh sockets, registers
    /// the scenes, loads the first one and restarts the frame clock. Step runs one fixed frame,
    /// paced to real time by Speed. Execute turns each command line into input events on
    /// EngineHost, followed by frames, or into text on the output; Show prints the active objects
    /// as one line each.
    /// </summary>
    public class Host
    {
        public const string FirstScene = "LoadScene";

        // Game seconds per real second; 0 steps frames as fast as they run.
        public float Speed = 1f;

        private readonly TextWriter _output;
        private readonly Stopwatch _clock = new Stopwatch();
        /// <summary>
        /// Real time, by the stopwatch, at which the next frame is due. Step adds one frame's share
        /// to it and Start sets it back to zero.
        /// </summary>
        private double _due;

        public Host(TextWriter output)
        {
            _output = output;
        }

        // What the device gives: where the game's data is, where PlayerPrefs are kept, its id.
        public static void Configure(string dataPath, string persistentPath, string deviceId)
        {
            EngineHost.DataPath = dataPath;
            EngineHost.PersistentDataPath = persistentPath;
            EngineHost.DeviceId = deviceId;
            // Made here so the folder exists before anything is written under it.
            Directory.CreateDirectory(persistentPath);
        }

        // The src folder of the repository the program runs from: the data path.
        public static string FindSrc()
        {
            // Climbs from the program's folder towards the root. The first ancestor whose src
            // folder holds Assets/Config is taken, so the nearest one wins.
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string src = Path.Combine(dir.FullName, "src");
                if (Directory.Exists(Path.Combine(src, "Assets", "Config")))
                {
                    return src;
                }
            }
            throw new DirectoryNotFoundException("no src/Assets/Config above " + AppContext.BaseDirectory);
        }

        public bool Ended
        {
            // WaitFor stops stepping once this holds, as it does after the quit command.
            get { return EngineHost.QuitRequested; }
        }

        // Clears the world and opens the first scene, with the gateway address the inspector gives
        // NetworkMgr.
        public void Start(string gateIp, int gatePort)
        {
            // Registering, loading and setting the gateway happen only after this reset, so a
            // second Start in the same process begins from an empty world.
            EngineHost.Reset();
            // Sockets as a new process has them: NetworkMgr adds to their events on each start.
            NetworkMgr.GateSocket = new PackageSocket();
            NetworkMgr.GameSocket = new PackageSocket();
            Scenes.Register();
            EngineHost.LoadScene(FirstScene);
            NetworkMgr.GetInstance().GateIp = gateIp;
            NetworkMgr.GetInstance().GatePort = gatePort;
            // Pacing counts from this moment, not from an earlier run.
            _clock.Restart();
            _due = 0;
        }

        public void Step()
        {
            if (Speed > 0)
            {
                // Real seconds per frame are fixedDeltaTime divided by Speed. With 0.02 s frames,
                // Speed 2 gives 0.01 s per frame and Speed 0.5 gives 0.04 s.
                _due += Time.fixedDeltaTime / Speed;
                double ahead = _due - _clock.Elapsed.TotalSeconds;
                // When ahead of the clock, it sleeps the gap. When more than a second behind, it
                // moves the due time up to now, so the lost time is not made up by a burst of
                // frames run without sleeping.
                if (ahead > 0)
                {
                    System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
                else if (ahead < -1)
                {
                    _due = _clock.Elapsed.TotalSeconds;
                }
            }
            // The frame always runs; with Speed 0 it runs at once, with no sleep.
            EngineHost.Step();
        }

        public void Wait(float seconds)
        {
            // The condition never holds, so this steps through the full time, or until the game
            // ends, and returns false.
            WaitFor(() => false, seconds);
        }

        // Steps frames until the condition holds, at most the given game seconds or until the end.
        public bool WaitFor(Func<bool> condition, float seconds)
        {
            // t counts game time in fixed frames: 1 second at 0.02 s frames is about 50 frames,
            // give or take one from float sums. The condition is checked before each frame and
            // once after the loop. With zero seconds, only that last check runs.
            for (float t = 0; t < seconds && !Ended; t += Time.fixedDeltaTime)
            {
                if (condition())
                {
                    return true;
                }
                Step();
            }
            return condition();
        }

        // Runs one command line.
        public void Execute(string line)
        {
            List<string> words = Split(line);
            if (words.Count == 0)
            {
                return;
            }
            // The words after the first are joined again with single spaces, so the quote marks
            // are gone. For example, click "UI Root/A B" gives "UI Root/A B".
            string rest = words.Count > 1 ? string.Join(" ", words.GetRange(1, words.Count - 1)) : "";
            switch (words[0])
            {
                case "click":
                    // A tap comes in a frame after the one that showed its button.
                    Step();
                    if (!EngineHost.SendClick(rest))
                    {
                        _output.WriteLine("nothing to click at " + rest);
                    }
                    break;
                case "key":
                    KeyCode key;
                    if (!Enum.TryParse(rest, true, out key))
                    {
                        _output.WriteLine("no key " + rest);
                        break;
                    }
                    // The key is held for one frame and released in the next, so scripts see both
                    // its down and its up.
                    EngineHost.KeyDown(key);
                    Step();
                    EngineHost.KeyUp(key);
                    Step();
                    break;
                case "tap":
                    // Number gives 0 for a missing or unreadable coordinate, so a bare "tap"
                    // presses at (0, 0).
                    EngineHost.SetMousePosition(Number(words, 1), Number(words, 2));
                    EngineHost.MouseDown(0);
                    Step();
                    EngineHost.MouseUp(0);
                    Step();
                    break;
                case "wait":
                    Wait(Number(words, 1));
                    break;
                case "show":
                    _output.Write(Show(rest));
                    break;
                case "type":
                    Type(words);
                    break;
                case "trigger":
                case "collide":
                    Touch(words);
                    Step();
                    break;
                case "quit":
                    Application.Quit();
                    Step();
                    break;
                default:
                    _output.WriteLine("commands: click PATH | key NAME | tap X Y | wait SECONDS | show [PATH] | type PATH TEXT | trigger|collide enter|exit PATH PATH | quit");
                    break;
            }
        }

        // The active objects under the path (all roots without one), one a line with its labels'
        // text, its sprites' names, its sliders' values (the load bar) and the child that a
        // centre-on-child centres.
        public string Show(string path)
        {
            StringBuilder screen = new StringBuilder();
            // An empty path prints every root, each named by its own name. The private Show leaves
            // out inactive roots.
            if (path == "")
            {
                foreach (GameObject root in EngineHost.Roots)
                {
                    Show(root, root.name, screen);
                }
                return screen.ToString();
            }
            GameObject go = EngineHost.FindObject(path);
            // The path must be active in the hierarchy. Below it, checking activeSelf is enough,
            // because children are only reached through parents that were shown.
            if (go == null || !go.activeInHierarchy)
            {
                return "nothing shown at " + path + "\n";
            }
            Show(go, path, screen);
            return screen.ToString();
        }

        private static void Show(GameObject go, string path, StringBuilder screen)
        {
            // An inactive object hides its whole subtree.
            if (!go.activeSelf)
            {
                return;
            }
            screen.Append(path);
            foreach (UILabel label in go.GetComponents<UILabel>())
            {
                screen.Append(" label \"").Append(label.text).Append('"');
            }
            foreach (UISprite sprite in go.GetComponents<UISprite>())
            {
                screen.Append(" sprite ").Append(sprite.spriteName);
            }
            foreach (UISlider slider in go.GetComponents<UISlider>())
            {
                // The invariant culture with two decimals prints 0.5 as "0.50" whatever the
                // machine's locale.
                screen.Append(" slider ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
            }
            foreach (UICenterOnChild center in go.GetComponents<UICenterOnChild>())
            {
                screen.Append(" centred ").Append(center.centeredObject != null ? center.centeredObject.name : "none");
            }
            screen.Append('\n');
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                // A child's path is its parent's path, a slash and its name, for example "UI
                // Root/LoadPanel".
                Show(child, path + "/" + child.name, screen);
            }
        }

        // type PATH TEXT: what the user types into the NGUI input whose label is at the path; the
        // input writes it into that label.
        private void Type(List<string> words)
        {
            // Needs a path that exists and is active; otherwise only the usage line is written.
            GameObject go = words.Count > 1 ? EngineHost.FindObject(words[1]) : null;
            if (go == null || !go.activeInHierarchy)
            {
                _output.WriteLine("usage: type PATH TEXT, PATH an input's label on screen (quote a path with spaces)");
                return;
            }
            // The text is the words from the third one on, joined by spaces. A path with no text
            // gives GetRange(2, 0), which sets the label empty.
            go.GetComponent<UILabel>().text = string.Join(" ", words.GetRange(2, words.Count - 2));
        }

        // trigger|collide enter|exit PATH PATH
        private void Touch(List<string> words)
        {
            // Exactly four words are needed: the command, enter or exit, and two paths. Any other
            // count, or an unknown path, gets the usage line.
            GameObject a = words.Count == 4 ? EngineHost.FindObject(words[2]) : null;
            GameObject b = words.Count == 4 ? EngineHost.FindObject(words[3]) : null;
            if (a == null || b == null || (words[1] != "enter" && words[1] != "exit"))
            {
                _output.WriteLine("usage: " + words[0] + " enter|exit PATH PATH (quote a path with spaces)");
                return;
            }
            // The command chooses between the trigger and the collision events, and the second
            // word chooses enter or exit.
            bool enter = words[1] == "enter";
            if (words[0] == "trigger")
            {
                if (enter)
                {
                    EngineHost.TriggerEnter(a, b);
                }
                else
                {
                    EngineHost.TriggerExit(a, b);
                }
            }
            else if (enter)
            {
                EngineHost.CollisionEnter(a, b);
            }
            else
            {
                EngineHost.CollisionExit(a, b);
            }
        }

        private static float Number(List<string> words, int index)
        {
            float value;
            // The invariant culture reads "1.5" with a dot everywhere. A missing or bad word gives
            // 0 rather than an error.
            return index < words.Count && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        // Words split at spaces; a double-quoted word may hold spaces.
        private static List<string> Split(string line)
        {
            List<string> words = new List<string>();
            StringBuilder word = null;
            bool quoted = false;
            // Leading and trailing spaces are trimmed first. Runs of spaces outside quotes end at
            // most one word, so they leave no empty words. A quote that is never closed runs to
            // the end of the line.
            foreach (char c in line.Trim())
            {
                if (c == '"')
                {
                    // A quote mark toggles the quoted state and is not kept. Starting a word here
                    // makes "" an empty word instead of nothing.
                    quoted = !quoted;
                    word = word ?? new StringBuilder();
                }
                else if (c == ' ' && !quoted)
                {
                    if (word != null)
                    {
                        words.Add(word.ToString());
                        word = null;
                    }
                }
                else
                {
                    (word = word ?? new StringBuilder()).Append(c);
                }
            }
            // The last word has no space after it, so it is added here.
            if (word != null)
            {
                words.Add(word.ToString());
            }
            return words;
        }
    }
}
