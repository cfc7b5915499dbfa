using System;
using System.IO;
using System.Linq;
using Assets.Script.Manager;
using Example;
using GameServerStandIn;
using Msg;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The program as it joins for the jobs: the server stand-in on free loopback ports, its clock
    // following the game's, and the example's host started and waited into the lobby; the host's
    // commands and what the screen shows.
    internal sealed class Session : IDisposable
    {
        public const string Function = "UI Root/FunctionPanel/";
        public const string Panels = "UIMangerObj/";
        public const string Coins = Function + "topBg/CoinPanel/LabelCount";
        public const string Hud = Panels + "HUdPanel(Clone)/HudTips";
        public const string Wizard = "WizardManagerObject/WizardPanel";
        public const string Stages = "UI Root/MapPanel/Scroll View/Sprite/checkPoint/";
        public const string Bound = "collider/coinbound";

        public readonly string Device;
        public readonly StandInServer Server;
        public readonly StringWriter Output = new StringWriter();
        public Host Host;
        private readonly float _speed;

        // A new user, or with seed an account that has played before: signed in today, past the
        // tutorial, its time box due in TimeBoxConf's 600 s. Setup readies the server before it
        // starts; speed is the host's pace, above 0 as the sockets run in real time.
        public Session(string device, Action<Account> seed = null, Action<StandInServer> setup = null, float speed = 20, bool start = true)
        {
            Device = device;
            _speed = speed;
            Server = new StandInServer(Path.Combine(Host.FindSrc(), "Assets", "Config"));
            uint begin = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Server.Clock = () => begin + (uint)Time.time;
            setup?.Invoke(Server);
            Server.Start(0, 0);
            if (seed != null)
            {
                uint now = Server.Clock();
                Account a = new Account { Id = 1, Name = device, Nickname = "Bunny", SignDay = now / 86400, Guide = 10, FreeTime = now + 600 };
                seed(a);
                Server.Accounts.Add(device, a);
            }
            if (start)
            {
                Start(true);
            }
        }

        public Account Account
        {
            get { return Server.GetAccount(Device); }
        }

        // Starts the host for the device on the port, as a new installation when fresh.
        public static Host Launch(string device, int port, float speed, bool fresh, TextWriter output)
        {
            string persistent = Path.Combine(Path.GetTempPath(), "game-" + device);
            if (fresh && Directory.Exists(persistent))
            {
                Directory.Delete(persistent, true);
            }
            Host.Configure(Host.FindSrc(), persistent, device);
            Host host = new Host(output) { Speed = speed };
            host.Start("127.0.0.1", port);
            return host;
        }

        // A start of the program up to the lobby; unless fresh, as after a restart: PlayerPrefs stay
        // where they were kept. The bonus stages come after the items and pets sent on login.
        public Host Start(bool fresh = false)
        {
            Host = Launch(Device, Server.GatePort, _speed, fresh, Output);
            Assert.True(Until(() => InLobby() && MapManager.GetInstance().InstanceObjects.Count > 0));
            Host.Step();
            return Host;
        }

        public void Dispose()
        {
            Server.Stop();
            EngineHost.Reset();
        }

        // A new user's daily bonus, the first screen in the lobby: the wheel is spun and closed.
        public void DailyBonus()
        {
            const string bill = Panels + "DailyBounsSettlement(Clone)";
            Click(Panels + "DailyBounsPanel(Clone)/DailyBounsBtn");
            Assert.True(Until(() => UIManager.GetInstance().CurPanel == UIManager.Panel.DailyBounsSettlement && Shown(bill)));
            Click(bill + "/dailyBouns/dailyBounsBg/confirmBtn");
            Assert.True(Until(() => UIManager.GetInstance().CurPanel == UIManager.Panel.Begin && !Shown(bill)));
        }

        public void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Host.Execute(command);
            }
        }

        // A coin off the table, as the physics engine tells the bound.
        public void CoinOff(string coin = "ParValue1(Clone)")
        {
            Do("trigger exit " + Bound + " CoinManagerObject/" + coin);
        }

        public void Click(string path)
        {
            Host.Execute("click " + path);
            Assert.Equal("", Output.ToString());
        }

        public void Wait(float seconds)
        {
            Host.Wait(seconds);
        }

        // Game seconds at a pace of 4, for what must not happen: the server has real time to answer.
        public void WaitPaced(float seconds)
        {
            Host.Speed = 4;
            Host.Wait(seconds);
            Host.Speed = _speed;
        }

        public bool Until(Func<bool> condition, float seconds = 60)
        {
            return Host.WaitFor(condition, seconds);
        }

        public T Read<T>(Func<Account, T> read)
        {
            lock (Server.Sync)
            {
                return read(Account);
            }
        }

        public void Seed(Action<Account> change)
        {
            lock (Server.Sync)
            {
                change(Account);
            }
        }

        // Sends what the server pushes and lets it arrive before the next frame: game time stands
        // while the loopback delivers.
        public void Push(MsgId id, byte[] body)
        {
            Server.Push(Device, id, body);
            System.Threading.Thread.Sleep(100);
        }

        // The show command's lines for the path; "" when nothing is shown there.
        public string Show(string path)
        {
            string screen = Host.Show(path);
            return screen.StartsWith("nothing shown at ") ? "" : screen;
        }

        // The floating tips shown now.
        public string Tips()
        {
            return Show(Hud);
        }

        public static int TipCount(string text)
        {
            return EngineHost.FindObject(Hud).GetComponentsInChildren<UILabel>().Count(l => l.text == text);
        }

        // The lobby with the player's gold in its header.
        public static bool InLobby()
        {
            return EngineHost.CurrentScene == "RoomScene" && !string.IsNullOrEmpty(Label(Coins));
        }

        public static bool Shown(string path)
        {
            GameObject go = EngineHost.FindObject(path);
            return go != null && go.activeInHierarchy;
        }

        public static string Label(string path)
        {
            UILabel[] labels = Shown(path) ? EngineHost.FindObject(path).GetComponents<UILabel>() : new UILabel[0];
            return labels.Length > 0 ? labels[0].text : null;
        }

        public static string Sprite(string path)
        {
            return Shown(path) ? EngineHost.FindObject(path).GetComponents<UISprite>()[0].spriteName : null;
        }

        public static bool Enabled(string path)
        {
            return EngineHost.FindObject(path).GetComponent<UIButton>().isEnabled;
        }

        // Typing into the NGUI input whose label is at the path.
        public void Type(string labelPath, string text)
        {
            Host.Execute("type \"" + labelPath + "\" " + text);
            Assert.Equal("", Output.ToString());
        }
    }
}
