/*
 * Drives moves between the game's Unity scenes through a GDGeek FSM whose states are named after
 * the Scene enum and switched by posting those same names as events. Each state's onStart loads
 * its Unity scene, records _curScene and does per-scene setup or server requests, and the game and
 * instance states' onOver callbacks tear down the managers used during play and send ExitMap.
 * OnPreloadingResources is the startup entry that builds the FSM and then preloads every other
 * manager in a fixed order. Callers switch scenes only through EnterScene, and only the
 * transitions added with addEvent in each state are defined.
 */
using UnityEngine;
using UnityEngine.UI;
using GDGeek;
using Assets.Script.Common;
using Assets.Script.Instance;

namespace Assets.Script.Manager
{
    public class SceneManager : MonoBehaviour
    {
        public void OnPreloadingResources()
        {
            // The FSM is built before any manager preload, then each manager's preload runs in
            // this order, with RedPointManager's flags set up here and UIManager last.
            InitSceneManager();
            CoinManager.GetInstance().OnPreloadingResources();
            TimeManager.GetInstance().OnPreloadingResources();
            ItemManager.GetInstance().OnPreloadingResources();
            EmailManager.GetInstance().OnPreloadingResources();
            PlayerManager.GetInstance().OnPreloadingResources();
            MapManager.GetInstance().OnPreloadingResources();
            CollectionManager.GetInstance().OnPreloadingResources();
            AchievementManager.GetInstance().OnPreloadingResources();
            ClothesManager.GetInstance().OnPreloadingResources();
            ActivityManager.GetInstance().OnPreloadingResources();
            WizardManager.GetInstance().OnPreloadingResources();
            UnitTestManager.GetInstance().OnPreloadingResources();
            TaskManager.GetInstance().OnPreloadingResources();
            RedPointManager.GetInstance().OnPreloadingResources();
            SummonManager.GetInstance().OnPreloadingResources();
            UIManager.GetInstance().OnPreloadingResources();
        }

        private static SceneManager _instance;

        private FSM _fsm;
        private Scene _curScene;

        public enum Scene
        {
            LoadScene,
            RoomScene,
            GameScene,
            ClothesScene,
            InstanceScene
        }

        public static SceneManager GetInstance()
        {
            // Unity's overloaded bool conversion treats a destroyed component as false, so a
            // destroyed instance is replaced by a new hidden, persistent object.
            if(_instance)
            {
                return _instance;
            }
            GameObject obj = new GameObject("SceneManagerObject");
            _instance = obj.AddComponent<SceneManager>();
            DontDestroyOnLoad(obj);
            obj.hideFlags = HideFlags.HideInHierarchy;
            return _instance;
        }

        public void InitSceneManager()
        {
            // The guard makes repeated calls harmless, which lets both OnPreloadingResources and
            // EnterScene call this.
            if (this._fsm != null) return;

            this._fsm = new FSM();

            this._fsm.addState(Scene.LoadScene.ToString(), this._LoadSceneState());
            this._fsm.addState(Scene.RoomScene.ToString(), this._RoomSceneState());
            this._fsm.addState(Scene.GameScene.ToString(), this._GameSceneState());
            this._fsm.addState(Scene.ClothesScene.ToString(), this._ClothesSceneState());
            this._fsm.addState(Scene.InstanceScene.ToString(), this._InstanceSceneState());

            // LoadScene is the starting state; its event map leads only to RoomScene or GameScene.
            this._fsm.init(Scene.LoadScene.ToString());
        }

        public void EnterScene(Scene scene)
        {
            if(this._fsm == null ) 
            {
                this.InitSceneManager();
            }
            // The scene name is posted as an FSM event, and each state's addEvent calls map that
            // name to the state of the same name, so RoomScene can move to GameScene, ClothesScene
            // or InstanceScene, while those three lead back only to RoomScene.
            this._fsm.post(scene.ToString());
        }

        private State _LoadSceneState()
        {
            StateWithEventMap state = new StateWithEventMap();

            state.onStart += () =>
            {
                _curScene = Scene.LoadScene;
            };

            state.onOver += () =>
            {
                return;
            };

            state.addEvent(Scene.RoomScene.ToString(), Scene.RoomScene.ToString());
            state.addEvent(Scene.GameScene.ToString(), Scene.GameScene.ToString());
            return state;
        }

        private State _RoomSceneState()
        {
            StateWithEventMap state = new StateWithEventMap();

            state.onStart += () =>
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("RoomScene");

                // After the Room scene load is requested, the unlock level is checked and
                // achievement and rank data are requested from the server on every entry to the
                // room.
                MapManager.GetInstance().CheckUnlockLevel();
                _curScene = Scene.RoomScene;

                Network.NetworkMgr.PSend.SEND_CG_REQ_MSGID(Msg.MsgId.ID_AchievementData);
                Network.NetworkMgr.PSend.SEND_CG_REQ_RANK_DATA(1);
            };

            state.onOver += () =>
            {
                return;
            };

            state.addEvent(Scene.GameScene.ToString(), Scene.GameScene.ToString());
            state.addEvent(Scene.ClothesScene.ToString(), Scene.ClothesScene.ToString());
            state.addEvent(Scene.InstanceScene.ToString(), Scene.InstanceScene.ToString());
            return state;
        }

        private State _GameSceneState()
        {
            StateWithEventMap state = new StateWithEventMap();

            state.onStart += () =>
            {
                // Snapshot of UnlockLevel taken before play starts, so the value at entry survives
                // any change made during the game.
                PlayerManager.GetInstance().GetPlayUser().UnlockLevelCache = PlayerManager.GetInstance().GetPlayUser().UnlockLevel;
                UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
                UIManager.GetInstance().ShowTips("initialize...", Color.white, 1f);
                CoinManager.GetInstance().SetPushCoinStatus(false);
                _curScene = Scene.GameScene;

            };

            state.onOver += () =>
            {
                // Leaving the game scene cleans up each manager used during play, shows the Begin
                // panel and tells the server the map was exited.
                SkillManager.GetInstance().OnExitGameSence();
                CoinManager.GetInstance().OnExitGameSence();
                CollectionManager.GetInstance().OnExitGameSence();
                LuckyDrawManager.GetInstance().OnExitGameSence();
                MapManager.GetInstance().OnExitGameSence();
                WizardManager.GetInstance().OnExitGameSence();
                UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);

                Network.NetworkMgr.PSend.SEND_CG_REQ_MSGID(Msg.MsgId.ID_ExitMap);
            };

            state.addEvent(Scene.RoomScene.ToString(), Scene.RoomScene.ToString());

            return state;
        }

        private State _ClothesSceneState()
        {
            StateWithEventMap state = new StateWithEventMap();

            state.onStart += () =>
            {
                // Entering ClothesScene clears the Clothes red point, which posts
                // OnRedPointRefresh if it was set.
                RedPointManager.GetInstance().SetRedPoint(RedPointManager.RedPointType.Clothes, false);

                UnityEngine.SceneManagement.SceneManager.LoadScene("ClothesScene");
                _curScene = Scene.ClothesScene;
            };

            state.onOver += () =>
            {
                return;
            };

            state.addEvent(Scene.RoomScene.ToString(), Scene.RoomScene.ToString());
            return state;
        }

        private State _InstanceSceneState()
        {
            StateWithEventMap state = new StateWithEventMap();

            state.onStart += () =>
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("InstanceScene");
                _curScene = Scene.InstanceScene;
            };

            state.onOver += () =>
            {
                // Instance exit sends ExitMap first, then cleans up only the coin, collection and
                // InstanceRoller state; unlike the game scene it does not reset skills, draws, map
                // or wizard, nor show the Begin panel.
                Network.NetworkMgr.PSend.SEND_CG_REQ_MSGID(Msg.MsgId.ID_ExitMap);
                CoinManager.GetInstance().OnExitGameSence();
                CollectionManager.GetInstance().OnExitGameSence();
                InstanceRoller.Instance.OnExitGameSence();
            };

            state.addEvent(Scene.RoomScene.ToString(), Scene.RoomScene.ToString());
            return state;
        }

        public Scene GetCurrentScene()
        {
            // Updated in each state's onStart; until one has run, the field holds LoadScene, the
            // enum's default value.
            return _curScene;
        }
    }
}
