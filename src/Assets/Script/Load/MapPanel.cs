/*
 * Drives the stage map screen. It binds stage buttons 1 to 17 and instance buttons 101 to 103 from
 * children of the checkPoint node, shows each stage's lock, reward icon and enabled state, and
 * sets the scroll position from the player's unlock level. Start must fill LevelDictionary and
 * InstanceDictionary before the refresh methods run, because those methods only walk the
 * dictionaries. A click is routed by the button's numeric name to entering a stage, opening the
 * unlock panel or opening the instance preview. Pending unlocks from MapManager play one at a
 * time, and each one advances UnlockLevelCache, which RefreshMapInfo reads instead of UnlockLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Network;
using Assets.Script.Manager;

namespace Assets.Script.Load
{
    public class MapPanel : MonoBehaviour
    {
        /// <summary>
        /// Maps each stage number to its button object and is filled once by InitLevelList.
        /// RefreshMapInfo and the unlock coroutines look stages up here, so a missing key just
        /// skips that stage's effects.
        /// </summary>
        public Dictionary<int, GameObject> LevelDictionary = new Dictionary<int, GameObject>();
        /// <summary>
        /// Maps each instance number (101 to 103) to its button; RefreshInstanceInfo uses it to
        /// show or hide each instance.
        /// </summary>
        public Dictionary<int, GameObject> InstanceDictionary = new Dictionary<int, GameObject>();
        public GameObject InstancePreviewPanel;

        /// <summary>
        /// Holds the drag amount for each unlock level, read by RefreshMapCenter. The index is
        /// clamped to the last entry, so unlock levels 11 and above all give 0.
        /// </summary>
        public List<float> FactorFloats = new List<float>() { 1, 1, 1, 1, 0.8f, 0.6f, 0.5f, 0.3f, 0.1f, 0f, 0, 0 };

        /// <summary>
        /// Each stage child must exist and be named by its number. A missing child makes Find
        /// return null and the gameObject access throw, and a second call throws on the duplicate
        /// dictionary keys.
        /// </summary>
        void InitLevelList()
        {
            for (int level = 1; level <= 17; level++)
            {
                string levelPath = "Scroll View/Sprite/checkPoint/" + level;
                GameObject go = transform.Find(levelPath).gameObject;
                LevelDictionary.Add(level, go);
            }

            foreach (KeyValuePair<int, GameObject> kvp in LevelDictionary)
            {
                // Every stage button shares ButtonClick, which tells them apart only by the
                // object's name.
                UIEventListener.Get(kvp.Value).onClick = ButtonClick;
            }
        }

        void InitInstanceMap()
        {
            // Each instance label shows used and maximum runs; Times 2 with MaxTimes 5 gives
            // "2/5". OnInstanceChange rebuilds the same text later.
            for (int index = 101; index <= 103; index++)
            {
                string levelPath = "Scroll View/Sprite/checkPoint/" + index;
                GameObject go = transform.Find(levelPath).gameObject;
                InstanceDictionary.Add(index, go);
                InstanceConf conf = MapManager.GetInstance().GetInstanceConf(index);
                InstanceObject io = MapManager.GetInstance().GetInstanceObject(index);
                int Times = (int)io.Times;
                int MaxTimes = MapManager.GetInstance().GetInstanceMaxTimes(index);
                go.transform.Find("Sprite/Label").gameObject.GetComponent<UILabel>().text = (Times + "/" + MaxTimes);
            }
            foreach (KeyValuePair<int, GameObject> kvp in InstanceDictionary)
            {
                UIEventListener.Get(kvp.Value).onClick = ButtonClick;
            }
        }

        void ButtonClick(GameObject button)
        {
            // The object name is the stage or instance number, so a non-numeric name throws
            // FormatException here. Names below 100 are stages and 101 to 103 are instances; any
            // other number does nothing.
            int accessLevel = int.Parse(button.name);
            if(accessLevel < 100)
            {
                // Stages beyond UnlockLevel are refused: with UnlockLevel 6, clicking stage 7 only
                // shows the tip.
                if (accessLevel > (int)PlayerManager.GetInstance().GetPlayUser().UnlockLevel)
                {
                    Manager.UIManager.GetInstance().ShowTips("Your level is too low \n to unlock this stage", Color.white, 1.0f);
                    return;
                }

                MapObject info = MapManager.GetInstance().GetMapInfo(accessLevel);
                MapConf conf = MapManager.GetInstance().GetMapConf(accessLevel);
                // A stage with UnlockType 0, or whose reward is already taken (Reward 1), is
                // entered directly by a server request. Otherwise the stage is stored in
                // RewardMapIndex and the unlock panel opens.
                if (conf.UnlockType == 0 || info.Reward == 1)
                {
                    AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button);
                    NetworkMgr.PSend.SEND_CG_REQ_ENTER_MAP((uint)accessLevel);
                }
                else
                {
                    MapManager.GetInstance().RewardMapIndex = accessLevel;
                    UIManager.GetInstance().ShowUi(Manager.UIManager.Panel.UnlockPanel);
                }
            }
            else if (accessLevel >= 101 && accessLevel <= 103)
            {
                InstanceConf conf = MapManager.GetInstance().GetInstanceConf(accessLevel);
                int CurLevel = (int)PlayerManager.GetInstance().GetPlayUser().CurLevel;
                // An instance opens its preview only once CurLevel reaches the configured
                // UnlockLevel. The instance number itself is cast to the preview's InstanceType.
                if (CurLevel >= conf.UnlockLevel)
                {
                    InstancePreviewPanel.GetComponent<Instance.InstancePreviewPanel>().ShowInstancePreviewPanel((Instance.InstancePreviewPanel.InstanceType)accessLevel);
                }

                // The ninth wizard step is finished on every instance click, whether or not the
                // preview opened.
                Manager.WizardManager.GetInstance().FinishWizard(Manager.WizardManager.WizardType.Wizard9);
            }
        }
        /// <summary>
        /// Order matters here: the two Init calls fill the dictionaries that the refreshes and the
        /// unlock animation read. The observer names match OnUnlockRewardFinish and
        /// OnInstanceChange below.
        /// </summary>
        void Start()
        {
            InitLevelList();
            InitInstanceMap();

            RefreshMapInfo();
            RefreshInstanceInfo();
            CheckUnlockAnimation();

            NotificationCenter.DefaultCenter().AddObserver(this, "OnUnlockRewardFinish");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnInstanceChange");

            AudioHelper.GetInstance().PlayMusic(transform.Find("Music").gameObject, AudioHelper.MusicTypeBg.Lodingmusic);
            RefreshMapCenter();
        }

        /// <summary>
        /// Sets the horizontal drag position from the unlock level. With UnlockLevel 5, index 5
        /// gives 0.6; with UnlockLevel 20, the index clamps to 11 and gives 0.
        /// </summary>
        private void RefreshMapCenter()
        {
            int curUnlockLevel = (int)PlayerManager.GetInstance().GetPlayUser().UnlockLevel;
            int factorIndex = Mathf.Min(curUnlockLevel, FactorFloats.Count - 1);
            transform.Find("Scroll View").gameObject.GetComponent<UIScrollView>().SetDragAmount(0,FactorFloats[factorIndex],false);
        }

        /// <summary>
        /// Rebuilds the Times/MaxTimes labels of instances 101 to 103, finding the children again
        /// rather than using InstanceDictionary.
        /// </summary>
        private void OnInstanceChange()
        {
            for (int index = 101; index <= 103; index++)
            {
                string levelPath = "Scroll View/Sprite/checkPoint/" + index;
                GameObject go = transform.Find(levelPath).gameObject;
                
                InstanceObject io = MapManager.GetInstance().GetInstanceObject(index);
                int Times = (int)io.Times;
                int MaxTimes = MapManager.GetInstance().GetInstanceMaxTimes(index);
                go.transform.Find("Sprite/Label").gameObject.GetComponent<UILabel>().text = (Times + "/" + MaxTimes);
            }
        }

        /// <summary>
        /// Shows an instance only when its UnlockLevel is at most CurLevel; for example,
        /// UnlockLevel 20 with CurLevel 19 hides it.
        /// </summary>
        private void RefreshInstanceInfo()
        {
            int CurLevel = (int)PlayerManager.GetInstance().GetPlayUser().CurLevel;
            foreach (KeyValuePair<int, GameObject> kvp in InstanceDictionary)
            {
                int accessLevel = kvp.Key;
                GameObject go = kvp.Value;
                InstanceConf conf = MapManager.GetInstance().GetInstanceConf(accessLevel);
                if (conf.UnlockLevel <= CurLevel)
                {
                    go.SetActive(true);
                }
                else
                {
                    go.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Redraws every stage, so a stage's reward icon hides once its Reward is no longer 0.
        /// </summary>
        void OnUnlockRewardFinish()
        {
            RefreshMapInfo();
        }
        void CheckUnlockAnimation()
        {
            if (MapManager.GetInstance().GetUnlockAnimationList().Count > 0)
            {
                PlayUnlockAnimation();
            }
        }
        /// <summary>
        /// Takes the first queued level and removes it from the list MapManager returned. It then
        /// sets UnlockLevelCache to that level, so later RefreshMapInfo calls treat it as the
        /// latest unlock. Last, it centers the scroll view on that stage when a UICenterOnChild is
        /// present.
        /// </summary>
        void PlayUnlockAnimation()
        {
            List<int> levelList = MapManager.GetInstance().GetUnlockAnimationList();
            int level = levelList[0];
            levelList.Remove(level);
            PlayerManager.GetInstance().GetPlayUser().UnlockLevelCache = (uint)level;
            StartCoroutine(UnlockCheckPoint(level));

            UICenterOnChild centerOnChild = transform.Find("Scroll View/Sprite/checkPoint").gameObject.GetComponent<UICenterOnChild>();
            string levelPath = "Scroll View/Sprite/checkPoint/" + level;
            GameObject go = transform.Find(levelPath).gameObject;
            if(centerOnChild)
            {
                centerOnChild.CenterOn(go.transform);
            }
        }
        /// <summary>
        /// Runs on a timeline from its start. At 1s the stage's kaisuo and xuanguan effects play,
        /// and 0.3s later its Lock hides; the previous stage's xuanguan is turned off. If stage
        /// level+1 exists, at 2s its dianliang plays and its button is enabled, at 2.3s its Lock
        /// shows, and at 3.3s the next queued unlock is checked. With no stage level+1, as for
        /// stage 17, no next unlock is started from here.
        /// </summary>
        IEnumerator UnlockCheckPoint(int level)
        {
            yield return new WaitForSeconds(1);
            if (LevelDictionary.ContainsKey(level))
            {
                GameObject go = LevelDictionary[level];
                go.transform.Find("effect/kaisuo").gameObject.SetActive(true);
                go.transform.Find("effect/kaisuo").gameObject.GetComponent<ParticleSystem>().Play();

                go.transform.Find("effect/xuanguan").gameObject.SetActive(true);
                go.transform.Find("effect/xuanguan").gameObject.GetComponent<ParticleSystem>().Play();

                GameObject icon = go.transform.Find("Lock").gameObject;
                StartCoroutine(UnlockLockIcon(icon));
            }
            if (LevelDictionary.ContainsKey(level - 1))
            {
                GameObject go = LevelDictionary[level - 1];
                go.transform.Find("effect/xuanguan").gameObject.SetActive(false);
            }
            if (LevelDictionary.ContainsKey(level + 1))
            {
                yield return new WaitForSeconds(1);
                GameObject go = LevelDictionary[level + 1];
                go.transform.Find("effect/dianliang").gameObject.SetActive(true);
                go.transform.Find("effect/dianliang").gameObject.GetComponent<ParticleSystem>().Play();

                go.GetComponent<UIButton>().isEnabled = true;

                GameObject icon = go.transform.Find("Lock").gameObject;
                StartCoroutine(LockLockIcon(icon));
            }
        }

        IEnumerator UnlockLockIcon(GameObject go)
        {
            yield return new WaitForSeconds(0.3f);
            go.SetActive(false);
        }
        /// <summary>
        /// CheckUnlockAnimation runs only after the second wait, so successive unlocks play one
        /// after another rather than together.
        /// </summary>
        IEnumerator LockLockIcon(GameObject go)
        {
            yield return new WaitForSeconds(0.3f);
            go.SetActive(true);
            yield return new WaitForSeconds(1.0f);
            CheckUnlockAnimation();
        }

        /// <summary>
        /// 刷新Map界面解锁信息
        /// </summary>
        public void RefreshMapInfo()
        {

            // Reads UnlockLevelCache, which PlayUnlockAnimation advances one level at a time,
            // rather than UnlockLevel. With a cache of 5, stages 1 to 6 are enabled, and only
            // stage 6 shows its Lock; that Lock's label shows the stage's UnlockLevel from config.
            int cacheUnlockLevel = (int)PlayerManager.GetInstance().GetPlayUser().UnlockLevelCache;
            foreach (KeyValuePair<int, GameObject> kvp in LevelDictionary)
            {
                GameObject go = kvp.Value;
                GameObject LockIcon = go.transform.Find("Lock").gameObject;
                GameObject RewardIcon = go.transform.Find("reward").gameObject;
                UILabel NumLabel = go.transform.Find("Label").gameObject.GetComponent<UILabel>();

                int level = kvp.Key;
                NumLabel.text = level.ToString();

                go.GetComponent<UIButton>().isEnabled = (cacheUnlockLevel + 1 >= level);
                MapConf conf = MapManager.GetInstance().GetMapConf(level);
                MapObject info = MapManager.GetInstance().GetMapInfo(level);

                LockIcon.transform.Find("Label").gameObject.GetComponent<UILabel>().text = conf.UnlockLevel.ToString();

                // Reachable stages get the sprites ending in 1 and the others get those ending in
                // 2. Only UnlockType 1 and 2 change the sprite; any other type leaves it as it is.
                if (cacheUnlockLevel + 1 >= level)
                {
                    switch (conf.UnlockType)
                    {
                        case 1:
                            RewardIcon.GetComponent<UISprite>().spriteName = "reward1";
                            break;
                        case 2:
                            RewardIcon.GetComponent<UISprite>().spriteName = "gift1";
                            break;

                    }
                }
                else
                {
                    switch (conf.UnlockType)
                    {
                        case 1:
                            RewardIcon.GetComponent<UISprite>().spriteName = "reward2";
                            break;
                        case 2:
                            RewardIcon.GetComponent<UISprite>().spriteName = "gift2";
                            break;
                    }
                }
                // The icon shows only for stages that have an unlock type and whose Reward is
                // still 0 in the map info.
                if (conf.UnlockType != 0 && info.Reward == 0)
                {
                    RewardIcon.SetActive(true);
                }
                else
                {
                    RewardIcon.SetActive(false);
                }

                LockIcon.SetActive(cacheUnlockLevel + 1 == level);

            }
            // Only switches xuanguan on; removing it from earlier stages happens in
            // UnlockCheckPoint.
            if (LevelDictionary.ContainsKey(cacheUnlockLevel))
            {
                GameObject go = LevelDictionary[cacheUnlockLevel];
                GameObject xuanguan = go.transform.Find("effect/xuanguan").gameObject;
                xuanguan.SetActive(true);
            }
        }
    }
}
