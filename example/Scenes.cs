// Stands in for the game's Unity scenes: the scripts each scene holds and the paths of their objects.
using System;
using Assets.Script.Collider;
using Assets.Script.Control;
using Assets.Script.Instance;
using Assets.Script.Load;
using Assets.Script.Manager;
using Assets.Script.View;
using Assets.Script.View.element;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Example
{
    public static class Scenes
    {
        // A scene script whose field names an object is placed so that the field's placeholder
        // child is that object; where it cannot be, Setup points the field at it.
        public static void Register()
        {
            EngineHost.RegisterScene("LoadScene",
                On("UI Root"),
                On("UI Root/LoadPanel", typeof(Load)),
                Hidden("UI Root/LoadPanel/QuitGamePanel", typeof(QuitGamePanel)));

            EngineHost.RegisterScene("RoomScene",
                On("UI Root", typeof(DisableTouchLayer)),
                On("UI Root/CameraScene", typeof(Camera), typeof(Blur)),
                Hidden("UI Root/FunctionPanel/FacebookPanel", typeof(FacebookPanel)),
                Hidden("UI Root/FunctionPanel/LimitSalePanel", typeof(LimitShopPanel)),
                With<FunctionPanel>("UI Root/FunctionPanel", p => p.LimitSaleBtn = p.transform.Find("topBg/LimitSale/LimitSaleBtn").gameObject),
                On("UI Root/FunctionPanel/topBg/ExpProgress", typeof(ExpProgress)),
                Hidden("UI Root/MapPanel/InstancePreviewPanel", typeof(InstancePreviewPanel)),
                On("UI Root/MapPanel", typeof(MapPanel)));

            EngineHost.RegisterScene("GameScene",
                With<Camera>("Main Camera", c => c.gameObject.tag = "MainCamera"),
                With<DisableTouchLayer>("UI Root", d => d.DefalutPanel = UIManager.Panel.PlayPanel),
                On("UI Root/Camera", typeof(Camera)),
                On("UI Root/TipsPanel", typeof(TipsManager)),
                On("UI Root/AchievementTips", typeof(AchievementController)),
                Hidden("UI Root/AchievementTips/AchievementAnimation"),
                Hidden("UI Root/GamePanel/TaskPanel", typeof(TaskPanel)),
                Hidden("UI Root/GamePanel/TaskPanel/RefreshPanel"),
                With<GamePanel>("UI Root/GamePanel", TagSwitchItems),
                On("UI Root/GamePanel/topBg/ExpProgress", typeof(ExpProgress)),
                On("UI Root/GamePanel/BuffPanel", typeof(BuffManager)),
                With<Skill>("UI Root/GamePanel/SkillPanel/FreezeSkill", s => { s.Type = CollectionManager.CollectionType.FreezeCollection; OnClick(s, s.OnSkillButton1Click); }),
                With<Skill>("UI Root/GamePanel/SkillPanel/AccelerateSkill", s => { s.Type = CollectionManager.CollectionType.AccelerateCollection; OnClick(s, s.OnSkillButton2Click); }),
                With<Skill>("UI Root/GamePanel/SkillPanel/SharkSkill", s => { s.Type = CollectionManager.CollectionType.SharkCollection; OnClick(s, s.OnSkillButton3Click); }),
                With<UIButton>("UI Root/GamePanel/BackBtn", b => OnClick(b, GameObject.Find("UI Root/GamePanel").GetComponent<GamePanel>().onBackClick)),
                With<UIButton>("UI Root/GamePanel/HeadPanel/SpriteHeadBg", b => OnClick(b, GameObject.Find("UI Root/GamePanel").GetComponent<GamePanel>().HeadIconClick)),
                On("UI Root3D/winningsPanel", typeof(LedManager)),
                On("UI Root3D/winningsPanel/winningsLabel", typeof(WinningsEventNotify)),
                With<AvatarManager>("Avatar", AvatarBoxes),
                new SceneObject("Avatar/SummonSpawnCoin", typeof(SummonSpawnCoin)) { Setup = AfterAvatar },
                On("Avatar/AvatarCamera", typeof(Camera), typeof(Blur)),
                On("Stationary", typeof(PlatformManager)),
                Hidden("Stationary/platformIce"),
                With<SceneTexture>("Stationary/SceneTexture", FillTextures),
                On("Dynamic", typeof(SkillManager)),
                On("Dynamic/Pusher", typeof(CoinPusher)),
                On("Dynamic/Gun", typeof(GunController)),
                On("Dynamic/Roller", typeof(LuckyDrawManager)),
                On("Dynamic/Roller/Lever", typeof(LuckyDrawFingerEvent)),
                Box("Dynamic/Roller/Lever", "LuckyDrawBar", 5, 0),
                Box("UI Root/TouchArea", "TouchLayer", 0, 0, 6, 4),
                Box("collider/touchcollider", "MouseTouchLayer", 0, 0, 6, 4),
                Box("Avatar/SummonList/Panda", "Summon", -8, 0),
                Box("Avatar/SummonList/Cattle", "Summon", -8, 0),
                On("Dynamic/progress", typeof(LuckyProgress)),
                On("Dynamic/basket", typeof(BasketController)),
                With<Balloon>("Dynamic/balloon", TagBalloons),
                With<Boxmount>("collider/pushercollider", b => b.Mount = GameObject.Find("Dynamic/Pusher")),
                On("collider/platformcollider/GameObject", typeof(BoxCollider)),
                On("collider/coinbound", typeof(BoxCollider), typeof(CoinBound)),
                On("Effects", typeof(EffectsManager)));

            // The lucky box prefab's crow takes the shot coins.
            Resources.Load<GameObject>("Prefab/Crow/LuckyBox").transform.Find("Crow").gameObject.AddComponent<CrowController>();

            // The name input is saved hidden; ChangeNameBtn shows it.
            Resources.Load<GameObject>("Prefab/UI/Profile/ProfilePanel").GetComponent<ProfilePanel>().InputUserName.SetActive(false);

            // The tutorial's panels are saved hidden; WizardManager shows each in its turn.
            for (int i = 1; i <= 9; i++)
            {
                Resources.Load<GameObject>("Prefab/Wizard/WizardPanel" + i).SetActive(false);
            }

            EngineHost.RegisterScene("ClothesScene",
                On("UI Root", typeof(DisableTouchLayer)),
                Hidden("UI Root/ClothesPanel/ShopPanel", typeof(ClothesShop)),
                On("UI Root/ClothesPanel", typeof(ClothesPanel)));

            EngineHost.RegisterScene("InstanceScene",
                With<Camera>("Main Camera", c => c.gameObject.tag = "MainCamera"),
                On("UI Root", typeof(DisableTouchLayer)),
                On("UI Root/Camera", typeof(Camera)),
                On("UI Root/InstancePanel", typeof(InstancePanel)),
                On("UI Root/InstanceSettlement", typeof(InstanceSettlement)),
                With<InstanceRoller>("Dynamic/Roller", r => r.SettlementPanel = GameObject.Find("UI Root/InstanceSettlement")),
                new SceneObject("Dynamic", typeof(InstanceLuckyDrawEvent), typeof(BoxCollider)) { Setup = go => go.layer = LayerMask.NameToLayer("LuckyDrawBar") },
                On("Dynamic/Pusher", typeof(InstancePusher)),
                With<InstanceSkin>("Stationary", FillTextures),
                On("collider/coinbound", typeof(BoxCollider), typeof(InstanceBound)));
        }

        static SceneObject On(string path, params Type[] components)
        {
            return new SceneObject(path, components);
        }

        // Placed inactive, as a panel that its script opens later.
        static SceneObject Hidden(string path, params Type[] components)
        {
            return new SceneObject(path, components) { Setup = go => go.SetActive(false) };
        }

        // The inspector's values for a script.
        static SceneObject With<T>(string path, Action<T> setup) where T : Component
        {
            return new SceneObject(path, typeof(T)) { Setup = go => setup(go.GetComponent<T>()) };
        }

        // The pet's coin effect starts after the avatar, which holds the pet it plays on; it takes
        // the place of the bare copy that the avatar's field was given.
        static void AfterAvatar(GameObject go)
        {
            SummonSpawnCoin[] scripts = go.GetComponents<SummonSpawnCoin>();
            UnityEngine.Object.DestroyImmediate(scripts[0]);
            go.transform.parent.GetComponent<AvatarManager>().SummonSpawnCoin = scripts[1];
        }

        // A button whose click the inspector points at a script's method.
        static void OnClick(Component button, Action method)
        {
            UIEventListener.Get(button.gameObject).onClick = go => method();
        }

        // GamePanel reads the slot number of a coin or costume switch button from its tag. The worn
        // costume's skill button and the diamonds button are part of the costume switch area.
        static void TagSwitchItems(GamePanel panel)
        {
            panel.SkillBtn.transform.parent = panel.transform.Find("skillbg");
            panel.DiamonsBtn.transform.parent = panel.transform.Find("skillbg");
            for (int i = 1; i <= 5; i++)
            {
                panel.transform.Find("CoinSwitch/switchBg3/switchItem" + i + "/GoldIcon").gameObject.tag = i.ToString();
                panel.transform.Find("skillbg/switchBg/switchItem" + i + "/clothesIcon").gameObject.tag = i.ToString();
            }
        }

        // A tap on the Balloon layer breaks the balloon named by the hit object's tag; none is up
        // before the first comes.
        static void TagBalloons(Balloon balloon)
        {
            for (int i = 1; i <= 3; i++)
            {
                GameObject go = balloon.transform.Find("balloon" + i + "/balloon").gameObject;
                go.tag = "balloon" + i;
                go.layer = LayerMask.NameToLayer("Balloon");
                Box(go, -5, i);
                go.SetActive(false);
            }
        }

        // Each costume's head, body and foot: boxes on their layers, left of the pet (-8, 0).
        static void AvatarBoxes(AvatarManager avatar)
        {
            string[] parts = { "AvatarHead", "AvatarBody", "AvatarFoot" };
            for (ClothesManager.Clothes costume = ClothesManager.Clothes.Rabbit; costume <= ClothesManager.Clothes.Shaman; costume++)
            {
                for (int i = 0; i < parts.Length; i++)
                {
                    GameObject part = avatar.transform.Find("AvatarList/" + costume + "/" + parts[i]).gameObject;
                    part.layer = LayerMask.NameToLayer(parts[i]);
                    Box(part, -10, 1 - i);
                }
            }
        }

        // A collider that taps hit: the cameras sit at the origin and look along +z, so screen point
        // (x, y) meets the box around world (x, y, 10).
        static SceneObject Box(string path, string layer, float x, float y, float width = 1, float height = 1)
        {
            return new SceneObject(path, typeof(BoxCollider)) { Setup = go => { go.layer = LayerMask.NameToLayer(layer); Box(go, x, y, width, height); } };
        }

        static void Box(GameObject go, float x, float y, float width = 1, float height = 1)
        {
            go.transform.localPosition = new Vector3(x, y, 10);
            go.GetComponent<BoxCollider>().size = new Vector3(width, height, 1);
        }

        // One texture per stage (17) or per instance map (3) in each list.
        static void FillTextures(SceneTexture s)
        {
            s.SceneTextureList = Textures(17);
            s.Balloon_a_List = Textures(17);
            s.Balloon_b_List = Textures(17);
            s.Balloon_c_List = Textures(17);
        }

        static void FillTextures(InstanceSkin s)
        {
            s.SceneTextureList = Textures(3);
            s.BalloonAList = Textures(3);
            s.BalloonBList = Textures(3);
            s.BalloonCList = Textures(3);
            s.RollerTextureList = Textures(3);
        }

        static Texture[] Textures(int count)
        {
            Texture[] list = new Texture[count];
            for (int i = 0; i < count; i++)
            {
                list[i] = new Texture2D();
            }
            return list;
        }
    }
}
