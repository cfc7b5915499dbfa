using System;
using System.IO;
using Example;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The program as it joins for the lobby's jobs: the server stand-in on free loopback ports, its
    // clock following the game's, and the example's host started and waited into the lobby.
    internal sealed class Lobby : IDisposable
    {
        public const string Device = "lobby-test-device";
        public const string Function = "UI Root/FunctionPanel/";
        public const string Panels = "UIMangerObj/";
        public const string Coins = Function + "topBg/CoinPanel/LabelCount";

        public readonly StandInServer Server;
        public readonly StringWriter Output = new StringWriter();
        public Host Host;
        private readonly string _persistent = Path.Combine(Path.GetTempPath(), "game-lobby-test");

        // A new user, or with setup an account that has played before: signed in today, past the
        // tutorial, its time box due in TimeBoxConf's 600 s.
        public Lobby(Action<Account> setup = null)
        {
            Server = new StandInServer(Path.Combine(Host.FindSrc(), "Assets", "Config"));
            uint start = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Server.Clock = () => start + (uint)Time.time;
            Server.Start(0, 0);
            if (setup != null)
            {
                Account a = new Account { Id = 1, Name = Device, Nickname = "Bunny", SignDay = start / 86400, Guide = 10, FreeTime = start + 600 };
                setup(a);
                Server.Accounts.Add(Device, a);
            }
            if (Directory.Exists(_persistent))
            {
                Directory.Delete(_persistent, true);
            }
            Start();
        }

        public Account Account
        {
            get { return Server.GetAccount(Device); }
        }

        // A start of the program, as after a restart: PlayerPrefs stay where they were kept.
        public void Start()
        {
            Host.Configure(Host.FindSrc(), _persistent, Device);
            Host = new Host(Output) { Speed = 4 };
            Host.Start("127.0.0.1", Server.GatePort);
            Assert.True(Host.WaitFor(() => EngineHost.CurrentScene == "RoomScene" && Label(Coins) != null, 20));
            Host.Step();
        }

        public void Dispose()
        {
            Server.Stop();
            EngineHost.Reset();
        }

        public void Click(string path)
        {
            Host.Execute("click " + path);
            Assert.DoesNotContain("nothing to click", Output.ToString());
        }

        public void Wait(float seconds)
        {
            Host.Execute("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        // The show command's lines for the path; "" when nothing is shown there.
        public string Show(string path)
        {
            string screen = Host.Show(path);
            return screen.StartsWith("nothing shown at ") ? "" : screen;
        }

        public bool Shown(string path)
        {
            return Show(path) != "";
        }

        public static string Label(string path)
        {
            GameObject go = EngineHost.FindObject(path);
            return go != null && go.activeInHierarchy ? go.GetComponents<UILabel>()[0].text : null;
        }

        public static string Sprite(string path)
        {
            GameObject go = EngineHost.FindObject(path);
            return go != null && go.activeInHierarchy ? go.GetComponents<UISprite>()[0].spriteName : null;
        }

        // The floating tips shown now.
        public string Tips()
        {
            return Show(Panels + "HUdPanel(Clone)/HudTips");
        }

        // Stands in for typing into an NGUI input field, which writes what is typed into its label;
        // the host has no text entry.
        public static void Type(string labelPath, string text)
        {
            EngineHost.FindObject(labelPath).GetComponent<UILabel>().text = text;
        }
    }
}
