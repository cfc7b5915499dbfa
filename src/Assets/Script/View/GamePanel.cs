/*
 * Runs the main game screen's HUD. Start finds the child widgets by path and fills them from
 * PlayerManager's current user. It also wires the click handlers and registers for notifications
 * whose names match the handler methods below, so each notification refreshes its own widget. Two
 * pop-out menus, one for the coin denomination and one for clothes, share the fromList/toList slot
 * positions. Opening a menu tweens five icons out and runs a highlight sweep coroutine, and a busy
 * flag blocks clicks until the sweep ends. Update drains two radial fills each frame: the timed
 * gold countdown and the skill cooldown.
 */
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View
{
    public class GamePanel : MonoBehaviour
    {
        private float _initOffsetX = 68.9f;
        private UISprite _timer;
        private UILabel _coinCount;
        private UILabel _rainbowCount;
        private UILabel _levelLabel;
        private UILabel _expLabel;
        private TweenAlpha _expTweenAlpha;
        private UISlider _expSlider;
        /// <summary>
        /// Seconds left at the moment OnTimeGoldChange last ran. Update divides by it to get a
        /// steady per-second drain, so a value of 120 empties the fill in 120 seconds.
        /// </summary>
        private float _coldTime = 0f;
        private UISprite _headIcon;
        private UIButton _headBtn;
        GameObject _music;
        /// <summary>
        /// True only when _coldTime is positive, so Update never divides by zero or by a negative
        /// countdown.
        /// </summary>
        bool _isColding = false;
        /// <summary>
        /// Exp fraction last shown. OnCurExpChange compares the new fraction with it to choose the
        /// progress animation type.
        /// </summary>
        private float rate;
        /// <summary>
        /// Coin menu busy flag: set when an open or close starts, and cleared by the matching sweep
        /// coroutine.
        /// </summary>
        bool _isSwitchState = false;
        /// <summary>
        /// Whether the coin menu is open. Each click on the coin icon flips between opening and
        /// closing.
        /// </summary>
        bool _isOpenSwitch = false;
        /// <summary>
        /// Local positions the five menu icons move back to on close. Entry i-1 belongs to
        /// switchItem i, and both menus use this list.
        /// </summary>
        System.Collections.Generic.List<Vector3> fromList = new System.Collections.Generic.List<Vector3>();
        /// <summary>
        /// Fanned-out local positions for the five menu icons when a menu opens, indexed the same
        /// way as fromList.
        /// </summary>
        System.Collections.Generic.List<Vector3> toList = new System.Collections.Generic.List<Vector3>();
        /// <summary>
        /// Sprite names indexed by coin type 0 to 5. Start fills all six to show the current coin.
        /// OnSwitchCoinClick drops the current type so entry i-1 lines up with menu slot i.
        /// </summary>
        System.Collections.Generic.List<string> spriteNameList = new System.Collections.Generic.List<string>();

        private UISlider _energySlider;
        private UILabel _energyLabel;
        private GameObject _activityBtn;
        private UILabel _paceLabel;
        private GameObject _taskBtn;
        private UISprite _taskSprite;
        private UILabel _taskProgressLabel;
        private GameObject _taskPs;
        public UISprite VipSprite;
        public GameObject ActivityPs;
        public GameObject TaskPanel;
        /// <summary>
        /// Rebuilt on each clothes menu click: it maps item ids 2001–2006 to icon sprite names,
        /// minus the outfit being worn.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string> ClothesNameDictionary = new System.Collections.Generic.Dictionary<int, string>();
        public GameObject SkillBtn;
        private GameObject _disableTouchLayer;
        private GameObject _disableTouchLayerForClothes;
        public GameObject DiamonsBtn;
        /// <summary>
        /// Clothes menu busy flag, cleared by PlayClothesSwitchAnim or its reverse.
        /// </summary>
        private bool _isSwitchClothesState = false;
        /// <summary>
        /// Whether the clothes menu is open. OnDiamonsBtnClick toggles on it.
        /// </summary>
        private bool _isOpenClothesSwitch = false;
        public GameObject SwithGameModeBtn;
        public GameObject SkillPs;
        public UISprite Skillsprite;
        /// <summary>
        /// Seconds the skill fill takes to drain from 1 to 0. Update subtracts deltaTime/3 from the
        /// fill each frame.
        /// </summary>
        private float _skillColdDownTime = 3f;
        private bool _isSkillColding = false;


        /// <summary>
        /// Order matters here: every widget lookup comes before the first refresh that writes to
        /// it, and the menu wiring needs the touch layers found first.
        /// </summary>
        void Start()
        {
            // Closed slot positions, slot 1 first.
            fromList.Add(new Vector3(78, -61, 0));
            fromList.Add(new Vector3(105, -40, 0));
            fromList.Add(new Vector3(90, -71, 0));
            fromList.Add(new Vector3(54, -89, 0));
            fromList.Add(new Vector3(-10, -85, 0));

            // Open slot positions, slot 1 first.
            toList.Add(new Vector3(-82, -77, 0));
            toList.Add(new Vector3(-44, 6, 0));
            toList.Add(new Vector3(-21, 25, 0));
            toList.Add(new Vector3(0, 44, 0));
            toList.Add(new Vector3(-1, 51, 0));
            //timer＋goldBg
            _coinCount = transform.Find("topBg/CoinPanel/SpriteCountBg/LabelCount").gameObject.GetComponent<UILabel>();
            _timer = transform.Find("topBg/CoinPanel/SpriteCountBg/SpriteTimerColdDown").gameObject.GetComponent<UISprite>();
            //rainbowBg
            _rainbowCount = transform.Find("topBg/CoinPanel/RainbowBg/LabelCount").gameObject.GetComponent<UILabel>();

            //clothes
            _energySlider = transform.Find("skillbg/energySlider").gameObject.GetComponent<UISlider>();
            _energyLabel = transform.Find("skillbg/diamondsBg/Label").gameObject.GetComponent<UILabel>();
            //expBg
            _expSlider = transform.Find("topBg/ExpProgress").gameObject.GetComponent<UISlider>();
            _expLabel = transform.Find("topBg/ExpProgress/expLabel").gameObject.GetComponent<UILabel>();
            _levelLabel = transform.Find("topBg/ExpProgress/levelLabel").gameObject.GetComponent<UILabel>();
            _expTweenAlpha = transform.Find("topBg/ExpProgress/Sprite").gameObject.GetComponent<TweenAlpha>();
            //activity
            _activityBtn = transform.Find("topBg/activityBtn").gameObject;
            _paceLabel = transform.Find("topBg/activityBtn/paceLabel").gameObject.GetComponent<UILabel>();

            _taskBtn = transform.Find("topBg/taskBtn").gameObject;
            _taskProgressLabel = transform.Find("topBg/taskBtn/paceLabel").gameObject.GetComponent<UILabel>();
            _taskSprite = transform.Find("topBg/taskBtn/taskIcon").gameObject.GetComponent<UISprite>();
            _taskPs = transform.Find("topBg/taskBtn/TaskPs").gameObject;
            // Task and skill buttons get their handlers from code. The skill button is an
            // inspector reference, not a path lookup.
            UIEventListener.Get(_taskBtn).onClick = this.OnTaskBtnClick;
            UIEventListener.Get(SkillBtn).onClick = this.OnSkillBtnClick;
            GameObject shopBtn = transform.Find("topBg/SpriteIcon").gameObject;
            GameObject goldBg = transform.Find("topBg/CoinPanel/SpriteCountBg/LabelCount").gameObject;
            UIEventListener.Get(shopBtn).onClick = this.OnShopBtnClick;
            // Both the shop icon and the gold count label open the shop.
            UIEventListener.Get(goldBg).onClick = this.OnShopBtnClick;
            UIEventListener.Get(DiamonsBtn).onClick = OnDiamonsBtnClick;
            // Needs _activityBtn and _paceLabel, which are found just above.
            RefreshActivityStatus();
            UIEventListener.Get(_activityBtn).onClick = this.OnActivityBtnClick;

            // Seeds rate so the first OnCurExpChange can tell whether the bar went down.
            rate = PlayerManager.GetInstance().GetPlayUser().CurExp / PlayerManager.GetInstance().GetExpMax();
            _expSlider.value = rate;
            _expLabel.text = PlayerManager.GetInstance().GetPlayUser().CurExp + "/" + PlayerManager.GetInstance().GetExpMax();
            _levelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();

            GameObject headIcon = transform.Find("HeadPanel/SpriteHeadBg").gameObject;
            VipSprite = transform.Find("HeadPanel/VipIcon").gameObject.GetComponent<UISprite>();
            _headIcon = headIcon.GetComponent<UISprite>();
            _headBtn = headIcon.GetComponent<UIButton>();
            //refersh
            int energy = (int)PlayerManager.GetInstance().GetPlayUser().Energy;
            // Start shows the slider as energy/10. The later OnClothesIndexChange call runs
            // OnEnergyChange, which replaces this with curEnergy/maxEnergy unless the worn
            // outfit's item count is zero. For example, 4 energy gives 0.4 here.
            _energySlider.value = energy/10f;
            _energyLabel.text = energy.ToString();
            _coinCount.text = PlayerManager.GetInstance().GetPlayUser().CurMoney.ToString();
            _rainbowCount.text = PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin.ToString();

            // Needs _headIcon and _headBtn, which are set on the lines above.
            OnHeadIndexChange();
            //event
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurMoneyChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurRainbowCoinChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnHeadIndexChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurExpChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurLevelChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnTimeGoldChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnActivityInfoChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnVipLevelChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnEnergyChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnTaskChange");
            // OnClothesIndexChange is registered here and also called directly near the end of
            // Start.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnClothesIndexChange");
            //music
            AudioHelper.GetInstance().PlayMusic(this.gameObject.transform.Find("Music").gameObject, AudioHelper.MusicTypeBg.Music1);

            //计算程序启动后定时元宝收取
            OnTimeGoldChange();
            //coin switch

            _disableTouchLayer = transform.Find("CoinSwitch/disableTouchLayer").gameObject;
            // Each menu has a full-screen layer that is shown while the menu is open. Clicking it
            // closes the menu.
            _disableTouchLayerForClothes = transform.Find("skillbg/disableTouchLayer").gameObject;
            UIEventListener.Get(transform.Find("CoinSwitch/GoldTypeIcon").gameObject).onClick = this.OnSwitchCoinClick;
            UIEventListener.Get(_disableTouchLayer).onClick = this.OnDisableTouchLayerClick;
            UIEventListener.Get(_disableTouchLayerForClothes).onClick = this.OnDisableTouchLayerForClothesClick;
            GameObject switchParent = transform.Find("CoinSwitch/switchBg3").gameObject;
            // All five coin slots share one handler, which reads the slot number from the clicked
            // object's tag.
            for (int i = 1; i <= 5; i++)
            {
                string useName = "switchItem" + i + "/GoldIcon";
                GameObject nameBtn = switchParent.transform.Find(useName).gameObject;
                UIEventListener.Get(nameBtn).onClick = this.OnCoinSwitchClick;
            }

            GameObject switchParentForClothes = transform.Find("skillbg/switchBg").gameObject;
            // Clothes slots also share one handler, keyed by tag.
            for (int i = 1; i <= 5; i++)
            {
                string useName = "switchItem" + i + "/clothesIcon";
                GameObject nameBtn = switchParentForClothes.transform.Find(useName).gameObject;
                UIEventListener.Get(nameBtn).onClick = this.OnRainbowSwitchClick;
            }
            //sprite name list
            spriteNameList.Clear();
            // Position equals coin type: type 0 uses parValue1 and type 5 uses parValue10.
            spriteNameList.Add("parValue1");
            spriteNameList.Add("parValue2");
            spriteNameList.Add("parValue3");
            spriteNameList.Add("parValue4");
            spriteNameList.Add("parValue5");
            spriteNameList.Add("parValue10");
            //根据当前关卡的金种切换主界面货币类型
            int mapIndex = MapManager.GetInstance().GetMapIndex();
            // When the current map has a config, its coin type overwrites the saved setting before
            // the icon is chosen.
            var mapConf = MapManager.GetInstance().GetMapConf(mapIndex);

            if (mapConf != null)
            {
                PlayerManager.GetInstance().GetUserSetting().CurCoinType = (int)mapConf.CoinType;
            }

            // The coin type indexes the full six-entry list. For example, type 5 shows parValue10.
            int coinType = PlayerManager.GetInstance().GetCurCoinType();
            transform.Find("CoinSwitch/GoldTypeIcon").gameObject.GetComponent<UISprite>().spriteName = spriteNameList[coinType];
            transform.Find("CoinSwitch/GoldTypeIcon").gameObject.GetComponent<UIButton>().normalSprite = spriteNameList[coinType];

            WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard2);
            OnVipLevelChange();
            RefreshTaskPanel();
            // Also refreshes the energy display, because the skill cost depends on the worn
            // outfit.
            OnClothesIndexChange();
            UIEventListener.Get(SwithGameModeBtn).onClick = this.OnSwithGameModeBtnClick;

            // A clothes index of 0 hides the whole skill bar, the parent of the clothes menu,
            // along with its slider and button.
            int clothesIndex = (int)(PlayerManager.GetInstance().GetPlayUser().ClothesIndex);
            if (clothesIndex == 0)
            {
                switchParentForClothes.transform.parent.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Sends an add-item request with fixed item id and count arguments. No local state
        /// changes.
        /// </summary>
        private void OnSwithGameModeBtnClick(GameObject go)
        {
            NetworkMgr.PSend.SEND_CG_REQ_ADD_ITEM(7001, 10);
        }
        /// <summary>
        /// The tag gives slot 1–5, which maps onto the six outfit ids minus the worn one, in the
        /// same order OnDiamonsBtnClick fills the icons. For example, when wearing 2003, slot 3
        /// picks from [2001, 2002, 2004, 2005, 2006] and gets 2004.
        /// </summary>
        private void OnRainbowSwitchClick(GameObject go)
        {
            AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button);
            int index = int.Parse(go.tag);
            System.Collections.Generic.List<int> itemIndexList = new System.Collections.Generic.List<int>();
            itemIndexList.Add(2001);
            itemIndexList.Add(2002);
            itemIndexList.Add(2003);
            itemIndexList.Add(2004);
            itemIndexList.Add(2005);
            itemIndexList.Add(2006);

            int clothesIndex = (int)(PlayerManager.GetInstance().GetPlayUser().ClothesIndex);
            // If the worn id is not in the list, nothing is removed and slot i picks the i-th of
            // all six ids.
            itemIndexList.Remove(clothesIndex);

            int itemIndex = itemIndexList[index - 1];
            ItemObject itemObject = ItemManager.GetInstance().GetItemObject(itemIndex);
            // A locked outfit shows a tip and leaves the menu open.
            if (itemObject.ItemCount <= 0)
            {
                UIManager.GetInstance().ShowTips("It's locked", Color.white, 1.0f);
                return;
            }
            // The menu closes before the use-item request goes out. The outfit display changes
            // only when OnClothesIndexChange runs.
            CloseClothesSwitch();
            NetworkMgr.PSend.SEND_CG_REQ_USE_ITEM((uint)itemIndex, 1);
        }

        /// <summary>
        /// The skill button sprite is named by the outfit id as text. The energy display is
        /// refreshed because its cost comes from this outfit's skill level.
        /// </summary>
        private void OnClothesIndexChange()
        {
            int curIndex =(int)(PlayerManager.GetInstance().GetPlayUser().ClothesIndex);
            SkillBtn.GetComponent<UISprite>().spriteName = curIndex.ToString();
            SkillBtn.GetComponent<UIButton>().normalSprite = curIndex.ToString();
            OnEnergyChange();
        }

        /// <summary>
        /// Toggles the clothes menu. Slot icons and lock marks are refreshed on every click,
        /// whether the menu is about to open or close.
        /// </summary>
        private void OnDiamonsBtnClick(GameObject go)
        {
            // Clicks are ignored while an open or close animation runs. PlayClothesSwitchAnim
            // clears the flag after about 0.6 s (five 0.1 s steps plus a final 0.1 s), its reverse
            // after 0.7 s.
            if (_isSwitchClothesState)
            {
                return;
            }
            AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button);
            _isSwitchClothesState = true;

            GameObject switchParentForClothes = transform.Find("skillbg/switchBg").gameObject;
            // Slot i must show the id that OnRainbowSwitchClick picks for tag i, so these entries
            // follow the same order as its list.
            ClothesNameDictionary.Clear();
            ClothesNameDictionary.Add(2001, "RabbitIcon");
            ClothesNameDictionary.Add(2002, "MaidIcon");
            ClothesNameDictionary.Add(2003, "CatwomanIcon");
            ClothesNameDictionary.Add(2004, "NurseIcon");
            ClothesNameDictionary.Add(2005, "PoliceIcon");
            ClothesNameDictionary.Add(2006, "ShamanIcon");

            int clothesIndex = (int)(PlayerManager.GetInstance().GetPlayUser().ClothesIndex);
            // Removing the worn outfit leaves five entries for the five slots.
            ClothesNameDictionary.Remove(clothesIndex);
            int index = 1;
            foreach (System.Collections.Generic.KeyValuePair<int, string> anItem in ClothesNameDictionary)
            {
                string useName = "switchItem" + index.ToString() + "/clothesIcon";
                GameObject nameBtn = switchParentForClothes.transform.Find(useName).gameObject;
                int itemIndex = anItem.Key;
                ItemObject itemObject = ItemManager.GetInstance().GetItemObject(itemIndex);
                // The lock mark shows only when the player holds none of that item.
                nameBtn.transform.Find("lockIcon") .gameObject.SetActive(itemObject.ItemCount == 0);
                nameBtn.GetComponent<UISprite>().spriteName = anItem.Value;
                nameBtn.GetComponent<UIButton>().normalSprite = anItem.Value;
                index++;
            }

            // When the menu is already open, the same button closes it.
            if (_isOpenClothesSwitch)
            {
                CloseClothesSwitch();
            }
            else
            {
                // The touch layer turns on first, so clicks outside the menu close it.
                _disableTouchLayerForClothes.SetActive(true);
                switchParentForClothes.SetActive(true);
                StartCoroutine(PlayClothesSwitchAnim());
                for (int i = 1; i <= 5; i++)
                {
                    string useName = "switchItem" + i + "/clothesIcon";
                    GameObject nameBtn = switchParentForClothes.transform.Find(useName).gameObject;
                    System.Collections.Hashtable aHash = new System.Collections.Hashtable();
                    aHash.Add("position", toList[i - 1]);
                    aHash.Add("time", 0.3f);
                    aHash.Add("easetype", iTween.EaseType.easeOutCubic);
                    aHash.Add("islocal", true);
                    // The stagger is 0.05 s per slot: slot 1 leaves at 0 s and slot 5 at 0.2 s,
                    // and each move lasts 0.3 s, so the fan finishes at 0.5 s.
                    aHash.Add("delay", 0.05f * (i - 1));
                    iTween.MoveTo(nameBtn, aHash);
                }
                // Marked open right away, not when the tweens end. The busy flag is what keeps
                // clicks out meanwhile.
                _isOpenClothesSwitch = true;
            }
        }

        /// <summary>
        /// Icons return in reverse order with a 0.1 s stagger. Slot 5 starts at 0 s and slot 1 at
        /// 0.4 s, so all land by 0.7 s. That matches the reverse sweep's 5×0.1 + 0.2 s before it
        /// hides the menu.
        /// </summary>
        private void CloseClothesSwitch()
        {
            // Busy until the reverse sweep hides the menu, so a click cannot reopen it first.
            _isSwitchClothesState = true;
            // The touch layer goes off at once, while the icons are still moving.
            _disableTouchLayerForClothes.SetActive(false);
            GameObject switchParentForClothes = transform.Find("skillbg/switchBg").gameObject;
            StartCoroutine(PlayClothesSwitchAnimReverse());
            for (int i = 1; i <= 5; i++)
            {
                string useName = "switchItem" + i + "/clothesIcon";
                GameObject nameBtn = switchParentForClothes.transform.Find(useName).gameObject;
                System.Collections.Hashtable aHash = new System.Collections.Hashtable();
                aHash.Add("position", fromList[i - 1]);
                aHash.Add("time", 0.3f);
                aHash.Add("easetype", iTween.EaseType.easeOutCubic);
                aHash.Add("islocal", true);
                aHash.Add("delay", 0.1f * (5 - i));
                iTween.MoveTo(nameBtn, aHash);
            }

            _isOpenClothesSwitch = false;
        }

        /// <summary>
        /// Lights each slot's switchbg highlight for 0.1 s in turn, from slot 1 to slot 5,
        /// switching off the previous one. It then clears the last highlight and waits another 0.1
        /// s before releasing the busy flag.
        /// </summary>
        System.Collections.IEnumerator PlayClothesSwitchAnim()
        {
            GameObject switchParent = transform.Find("skillbg/switchBg").gameObject;
            GameObject curAnim = null;
            for (int i = 1; i <= 5; i++)
            {
                string name1 = "switchItem" + i + "/switchbg";
                // Unity object truthiness: false for null or destroyed objects, so the first pass
                // skips this step.
                if (curAnim)
                {
                    curAnim.SetActive(false);
                }
                curAnim = switchParent.transform.Find(name1).gameObject;
                switchParent.transform.Find(name1).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.1f);
            }
            if (curAnim != null)
            {
                curAnim.SetActive(false);
            }
            yield return new WaitForSeconds(0.1f);
            _isSwitchClothesState = false;
        }


        /// <summary>
        /// Runs the same sweep from slot 5 down to slot 1. Only after an extra 0.2 s does it hide
        /// the menu, so the parent stays visible until the icons have returned.
        /// </summary>
        System.Collections.IEnumerator PlayClothesSwitchAnimReverse()
        {
            GameObject switchParent = transform.Find("skillbg/switchBg").gameObject;
            GameObject curAnim = null;
            for (int i = 5; i >= 1; i--)
            {
                string name1 = "switchItem" + i + "/switchbg";
                if (curAnim)
                {
                    curAnim.SetActive(false);
                }
                curAnim = switchParent.transform.Find(name1).gameObject;
                switchParent.transform.Find(name1).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.1f);
            }
            if (curAnim != null)
            {
                curAnim.SetActive(false);
            }
            yield return new WaitForSeconds(0.2f);
            _isSwitchClothesState = false;
            // Hiding the parent last also hides every slot, ready for the next open.
            switchParent.SetActive(false);
        }


        private void OnTaskBtnClick(GameObject go)
        {
            // Delegates to the TaskPanel component on the inspector-linked object.
            this.TaskPanel.GetComponent<TaskPanel>().OnTaskBtnClick();
        }

        /// <summary>
        /// The request is sent only after these checks pass: no cooldown running, enough energy for
        /// the current skill level, and the Maid rule.
        /// </summary>
        private void OnSkillBtnClick(GameObject go)
        {
            if (_isSkillColding) return;
            //发起技能使用请求
            int energy = (int)(PlayerManager.GetInstance().GetPlayUser().Energy);
            uint clothesIndex = PlayerManager.GetInstance().GetPlayUser().ClothesIndex;
            var itemObject = ItemManager.GetInstance().GetItemObject((int)clothesIndex);
            int lv = itemObject.SkillLv;
            SkillConf skillConf = ClothesManager.GetInstance().GetSkillConf((int)clothesIndex);
            // SkillUpConfs is indexed by skill level minus one, so level 1 reads element 0.
            ClothesUpConf clothesUpConf = skillConf.SkillUpConfs[lv - 1];
            // For example, a cost of 5 with 3 energy shows the tip and sends nothing.
            if (clothesUpConf.SkillEnergy > energy)
            {
                UIManager.GetInstance().ShowTips("DIAMONDS ARE NOT ENOUGH", Color.white, 1.0f);
                return;
            }

            // The Maid outfit's skill also needs LuckyDrawManager's status check to pass.
            if (clothesIndex == (uint)ClothesManager.Clothes.Maid && !LuckyDrawManager.GetInstance().CheckLuckyDrawStatus())
            {
                UIManager.GetInstance().ShowTips("You can't use this skill currently.", Color.white, 1.0f);
                return;
            }

            // Cooldown starts here, when the request is sent. Update then drains the fill over
            // _skillColdDownTime seconds.
            Skillsprite.fillAmount = 1;
            _isSkillColding = true;

            // The cooldown fill has already started, whatever the server answers.
            NetworkMgr.PSend.SEND_CG_REQ_USE_SKILL(clothesIndex);

        }

        private void OnTaskChange()
        {
            RefreshTaskPanel();
        }

        /// <summary>
        /// Leaves the widgets unchanged when there is no current entry or its TaskIndex is 0.
        /// </summary>
        private void RefreshTaskPanel()
        {
            TaskObject taskObject = TaskManager.GetInstance().GetCurTaskObject();

            if (taskObject.Entry == null||taskObject.Entry.TaskIndex==0)
                return;

            int target = taskObject.Entry.TargetCount;
            int count = (int)taskObject.Num;
            // An NGUI colour tag marks unfinished progress. For example, 3 of 10 gives
            // "3[610404]/10", and 10 of 10 gives "10/10".
            string useStr = count < target ? "{0}[610404]/{1}" : "{0}/{1}";//"0/10"
            // The task effect object shows once the count reaches the target.
            _taskPs.SetActive(count >= target);

            _taskProgressLabel.text = string.Format(useStr, count, target);
            _taskSprite.spriteName = taskObject.Entry.TaskSprite;
        }

        private void OnVipLevelChange()
        {
            uint vipLevel = PlayerManager.GetInstance().GetPlayUser().VIPLevel;
            // For example, VIP level 3 uses sprite "Vip3".
            string vipSpriteName = "Vip" + vipLevel;

            VipSprite.spriteName = vipSpriteName;
        }

        private void OnShopBtnClick(GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.ShopPanel);
        }

        private void OnDisableTouchLayerClick(GameObject go)
        {
            // Clicking outside the open coin menu closes it.
            CloseSwitchCoinType();
        }

        private void OnDisableTouchLayerForClothesClick(GameObject go)
        {
            // Clicking outside the open clothes menu closes it.
            CloseClothesSwitch();
        }


        private void OnActivityBtnClick(GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.ActivityPanel);
        }

        private void OnActivityInfoChange()
        {
            // Redraws the activity button from the current activity data.
            RefreshActivityStatus();
        }

        /// <summary>
        /// Returns without touching the widgets when the worn outfit's item count is 0. For
        /// example, with 3 energy, a max of 10 and a cost of 5, the slider shows 0.3, the label
        /// reads "[ff0000]3[ffffff]/5", and SkillPs is hidden.
        /// </summary>
        private void OnEnergyChange()
        {
            int clothesIndex = (int)(PlayerManager.GetInstance().GetPlayUser().ClothesIndex);
            SkillConf skillConf = ClothesManager.GetInstance().GetSkillConf(clothesIndex);
            ItemObject itemObject = ItemManager.GetInstance().GetItemObject(clothesIndex);
            if (itemObject.ItemCount==0)
            {
                return;
            }
            int curEnergy = (int)PlayerManager.GetInstance().GetPlayUser().Energy;
            int maxEnergy = PlayerManager.GetInstance().GetMaxEnergy();
            // The cost comes from the worn outfit's skill level, so it changes when the outfit or
            // its level changes.
            int skillCost = skillConf.SkillUpConfs[itemObject.SkillLv-1].SkillEnergy;
            _energySlider.value = ((float)curEnergy) / maxEnergy;
            // Only the current energy gets a warning colour when it is below the cost. The slash
            // and the cost always use the second tag.
            string colorString = skillCost > curEnergy ? "[ff0000]" : "[ffffff]";
            _energyLabel.text = colorString + curEnergy+"[ffffff]"+"/" + skillCost;
            SkillPs.SetActive(curEnergy>=skillCost);
        }

        /// <summary>
        /// Hides the button when there is no current activity or no config for its id. Otherwise it
        /// shows the icon and progress, and shows ActivityPs once Num reaches the config's Num.
        /// </summary>
        private void RefreshActivityStatus()
        {
            CurActivityInfo curActivity = ActivityManager.GetInstance().getCurActivityInfo();
            ActivityConf curActivityConf = null;
            if (curActivity != null)
            {
                curActivityConf = ActivityManager.GetInstance().getActivityConf(curActivity.Id);
            }
            if (curActivity == null || curActivityConf == null)
            {
                _activityBtn.SetActive(false);
            }
            else
            {
                _activityBtn.SetActive(true);
                _activityBtn.transform.Find("activityIcon").gameObject.GetComponent<UISprite>().spriteName = curActivityConf.Icon;
                if (curActivity.Num < curActivityConf.Num)
                {
                    ActivityPs.SetActive(false);
                    // For example, 2 of 5 reads "2[610404]/5", with the colour tag marking that it
                    // is unfinished.
                    _paceLabel.text = string.Format("{0}[610404]/{1}", curActivity.Num, curActivityConf.Num);
                }
                else
                {
                    ActivityPs.SetActive(true);
                    _paceLabel.text = string.Format("{0}/{1}", curActivity.Num, curActivityConf.Num);
                }
            }
        }



        //切换主界面的金币种类
        private void OnCoinSwitchClick(GameObject go)
        {
            // The tag gives slot 1–5, which maps onto coin types 0–5 minus the current one. For
            // example, with current type 2, slot 3 picks from [0, 1, 3, 4, 5] and gets type 3.
            AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button);
            int index = int.Parse(go.tag);
            System.Collections.Generic.List<int> itemIndexList = new System.Collections.Generic.List<int>();
            itemIndexList.Add(0);
            itemIndexList.Add(1);
            itemIndexList.Add(2);
            itemIndexList.Add(3);
            itemIndexList.Add(4);
            itemIndexList.Add(5);

            int curCoinType = PlayerManager.GetInstance().GetCurCoinType();
            itemIndexList.Remove(curCoinType);

            System.Collections.Generic.List<int> unlockCoinTypeList = PlayerManager.GetInstance().GetUnlockCoinTypeList();
            // The slot's coin type must be in the unlock list, or a tip shows and the menu stays
            // open.
            int itemIndex = itemIndexList[index - 1];
            if (!unlockCoinTypeList.Contains(itemIndex))
            {
                UIManager.GetInstance().ShowTips("It's locked", Color.white, 1.0f);
                return;
            }

            // Relies on spriteNameList still holding the five-entry list OnSwitchCoinClick built,
            // so entry index-1 is the sprite that slot shows.
            transform.Find("CoinSwitch/GoldTypeIcon").gameObject.GetComponent<UISprite>().spriteName = spriteNameList[index - 1];
            transform.Find("CoinSwitch/GoldTypeIcon").gameObject.GetComponent<UIButton>().normalSprite = spriteNameList[index - 1];

            // The coin type is stored only in the local user settings. No request is sent.
            PlayerManager.GetInstance().GetUserSetting().CurCoinType = itemIndexList[index - 1];
            CloseSwitchCoinType();
        }

        //点击切换主界面的金币种类
        private void OnSwitchCoinClick(GameObject go)
        {
            // Ignores clicks while a sweep is running.
            if (_isSwitchState) return;
            AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button);
            _isSwitchState = true;
            GameObject switchParent = transform.Find("CoinSwitch/switchBg3").gameObject;
            // The full list is rebuilt each time, because a previous open already removed an
            // entry.
            spriteNameList.Clear();
            spriteNameList.Add("parValue1");
            spriteNameList.Add("parValue2");
            spriteNameList.Add("parValue3");
            spriteNameList.Add("parValue4");
            spriteNameList.Add("parValue5");
            spriteNameList.Add("parValue10");

            System.Collections.Generic.List<int> itemIndexList = new System.Collections.Generic.List<int>();
            itemIndexList.Add(0);
            itemIndexList.Add(1);
            itemIndexList.Add(2);
            itemIndexList.Add(3);
            itemIndexList.Add(4);
            itemIndexList.Add(5);

            int curCoinType = PlayerManager.GetInstance().GetCurCoinType();
            // RemoveAt by position and Remove by value drop the same coin type, because position
            // equals type in both lists. For example, type 0 leaves parValue2…parValue10 and ids
            // 1–5.
            spriteNameList.RemoveAt(curCoinType);
            itemIndexList.Remove(curCoinType);

            System.Collections.Generic.List<int> unlockCoinTypeList = PlayerManager.GetInstance().GetUnlockCoinTypeList();
            for (int i = 1; i <= 5; i++)
            {
                string useName = "switchItem" + i + "/GoldIcon";
                GameObject nameBtn = switchParent.transform.Find(useName).gameObject;
                int itemIndex = itemIndexList[i - 1];
                // The lock mark shows for any coin type missing from the unlock list.
                nameBtn.transform.Find("lockIcon").gameObject.SetActive(!unlockCoinTypeList.Contains(itemIndex));
                nameBtn.GetComponent<UISprite>().spriteName = spriteNameList[i - 1];
                nameBtn.GetComponent<UIButton>().normalSprite = spriteNameList[i - 1];
                // Every button state uses the same sprite, so the icon does not change on hover,
                // press or disable.
                nameBtn.GetComponent<UIButton>().hoverSprite = spriteNameList[i - 1];
                nameBtn.GetComponent<UIButton>().pressedSprite = spriteNameList[i - 1];
                nameBtn.GetComponent<UIButton>().disabledSprite = spriteNameList[i - 1];
            }

            // When the menu is already open, the same icon closes it.
            if (_isOpenSwitch)
            {
                CloseSwitchCoinType();
            }
            else
            {
                _disableTouchLayer.SetActive(true);
                switchParent.SetActive(true);
                StartCoroutine(PlayCoinSwitchAnim());
                for (int i = 1; i <= 5; i++)
                {
                    string useName = "switchItem" + i + "/GoldIcon";
                    GameObject nameBtn = switchParent.transform.Find(useName).gameObject;
                    System.Collections.Hashtable aHash = new System.Collections.Hashtable();
                    aHash.Add("position", toList[i - 1]);
                    aHash.Add("time", 0.3f);
                    aHash.Add("easetype", iTween.EaseType.easeOutCubic);
                    aHash.Add("islocal", true);
                    // Same 0.05 s stagger as the clothes menu: the fan finishes 0.5 s after the
                    // click.
                    aHash.Add("delay", 0.05f * (i - 1));
                    iTween.MoveTo(nameBtn, aHash);
                }
                _isOpenSwitch = true;
            }
        }

        /// <summary>
        /// Sends the coin icons back with slot 5 first and slot 1 last. They land by 0.7 s,
        /// matching the reverse sweep, which then hides the menu.
        /// </summary>
        private void CloseSwitchCoinType()
        {
            // Busy until the reverse sweep hides the menu, so a click cannot reopen it first.
            _isSwitchState = true;
            // The touch layer goes off at once, while the icons are still moving.
            _disableTouchLayer.SetActive(false);
            GameObject switchParent = transform.Find("CoinSwitch/switchBg3").gameObject;
            StartCoroutine(PlayCoinSwitchAnimReverse());
            for (int i = 1; i <= 5; i++)
            {
                string useName = "switchItem" + i + "/GoldIcon";
                GameObject nameBtn = switchParent.transform.Find(useName).gameObject;
                System.Collections.Hashtable aHash = new System.Collections.Hashtable();
                aHash.Add("position", fromList[i - 1]);
                aHash.Add("time", 0.3f);
                aHash.Add("easetype", iTween.EaseType.easeOutCubic);
                aHash.Add("islocal", true);
                aHash.Add("delay", 0.1f * (5 - i));
                iTween.MoveTo(nameBtn, aHash);
            }

            _isOpenSwitch = false;
        }

        /// <summary>
        /// Highlights slots 5 down to 1 for 0.1 s each, waits 0.2 s, then clears the busy flag and
        /// hides the coin menu.
        /// </summary>
        System.Collections.IEnumerator PlayCoinSwitchAnimReverse()
        {
            GameObject switchParent = transform.Find("CoinSwitch/switchBg3").gameObject;
            GameObject curAnim = null;
            for (int i = 5; i >= 1; i--)
            {
                string name1 = "switchItem" + i + "/switchbg";
                if (curAnim)
                {
                    curAnim.SetActive(false);
                }
                curAnim = switchParent.transform.Find(name1).gameObject;
                switchParent.transform.Find(name1).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.1f);
            }
            if (curAnim != null)
            {
                curAnim.SetActive(false);
            }
            yield return new WaitForSeconds(0.2f);
            _isSwitchState = false;
            switchParent.SetActive(false);
        }

        /// <summary>
        /// Highlights slots 1 up to 5 for 0.1 s each, waits 0.1 s, then clears the busy flag. The
        /// menu stays visible.
        /// </summary>
        System.Collections.IEnumerator PlayCoinSwitchAnim()
        {
            GameObject switchParent = transform.Find("CoinSwitch/switchBg3").gameObject;
            GameObject curAnim = null;
            for (int i = 1; i <= 5; i++)
            {
                string name1 = "switchItem" + i + "/switchbg";
                if (curAnim)
                {
                    curAnim.SetActive(false);
                }
                curAnim = switchParent.transform.Find(name1).gameObject;
                switchParent.transform.Find(name1).gameObject.SetActive(true);
                yield return new WaitForSeconds(0.1f);
            }
            if (curAnim != null)
            {
                curAnim.SetActive(false);
            }
            yield return new WaitForSeconds(0.1f);
            _isSwitchState = false;
        }

        /// <summary>
        /// The previous amount is read back from the label, so the label must always hold a plain
        /// integer. The scale pop plays only when the amount goes up.
        /// </summary>
        private void OnCurMoneyChange()
        {
            int oldMoney = int.Parse(_coinCount.text);
            // Shows ShowMoney, not CurMoney, which Start wrote.
            _coinCount.text = PlayerManager.GetInstance().GetPlayUser().ShowMoney.ToString();
            int newMoney = int.Parse(_coinCount.text);

            if (oldMoney < newMoney)
            {
                _coinCount.gameObject.GetComponent<TweenScale>().ResetToBeginning();
                _coinCount.gameObject.GetComponent<TweenScale>().PlayForward();
            }
        }

        private void OnCurRainbowCoinChange()
        {
            // Same rule as the gold label: it parses the old text and pops only on an increase.
            int oldRainbowCount = int.Parse(_rainbowCount.text);
            _rainbowCount.text = PlayerManager.GetInstance().GetPlayUser().ShowRainbowCoin.ToString();
            int newRainbowCount = int.Parse(_rainbowCount.text);
            if (oldRainbowCount < newRainbowCount)
            {
                _rainbowCount.gameObject.GetComponent<TweenScale>().ResetToBeginning();
                _rainbowCount.gameObject.GetComponent<TweenScale>().PlayForward();
            }
        }

        private void OnHeadIndexChange()
        {
            System.Int32 curHeadIndex = (System.Int32)PlayerManager.GetInstance().GetPlayUser().HeadIndex;
            HeadConf headConf = PlayerManager.GetInstance().GetHeadConf(curHeadIndex);
            // A missing head config leaves the current icon in place.
            if (headConf == null)
            {
                return;
            }
            _headIcon.spriteName = headConf.AtlasName;
            _headBtn.normalSprite = headConf.AtlasName;
        }

        //Exit game
        public void onBackClick()
        {
            // Finishes the Wizard6 step when it is active, before the exit notice appears.
            if (WizardManager.GetInstance().CurrentWizardType == WizardManager.WizardType.Wizard6)
            {
                WizardManager.GetInstance().FinishWizard(WizardManager.WizardType.Wizard6);
            }
            UIManager.GetInstance().ShowNotice(UIManager.NoticeType.ExitPlayNotice, null);
        }

        public void OnAutoBtnClick()
        {
            // Opens the super draw panel.
            UIManager.GetInstance().ShowUi(UIManager.Panel.SuperDrawPanel);
        }

        /// <summary>
        /// For example, a TimeGold of 1000 with server time 880 gives 120 s. The fill is set to 1,
        /// and Update drains 1/120 of it per second.
        /// </summary>
        private void OnTimeGoldChange()
        {
            // Seconds left until the timed gold is ready, taken from the server clock. The fill
            // restarts from full, or stays empty when the gold is already due.
            _coldTime = PlayerManager.GetInstance().GetPlayUser().TimeGold - TimeManager.GetInstance().GetServerTime();
            _timer.fillAmount = _coldTime > 0 ? 1 : 0;
            _isColding = _coldTime > 0;
        }

        /// <summary>
        /// Both fills drain linearly and snap to exactly 0 once they fall below 0.0001, which also
        /// stops the countdown. For example, the 3 s skill cooldown at 60 frames per second loses
        /// about 0.0056 per frame, which is about 180 frames.
        /// </summary>
        void Update()
        {
            if (_isColding)
            {
                // _coldTime stays fixed during the countdown, so the drain rate is constant.
                _timer.fillAmount -= 1 / _coldTime * Time.deltaTime;
                if (_timer.fillAmount <= 0.0001f)
                {
                    _isColding = false;
                    _timer.fillAmount = 0;
                }
            }
            if(_isSkillColding)
            {
                // Starts from the fill of 1 set by OnSkillBtnClick.
                Skillsprite.fillAmount -= 1 / _skillColdDownTime * Time.deltaTime;
                if (Skillsprite.fillAmount <= 0.0001f)
                {
                    _isSkillColding = false;
                    Skillsprite.fillAmount = 0;
                }
            }
        }
        /// <summary>
        /// Flashes the exp sprite, then animates the bar to the new fraction. When the new fraction
        /// is lower than the last one, for example 0.9 then 0.2, type 2 is passed; otherwise type
        /// 1.
        /// </summary>
        private void OnCurExpChange()
        {
            _expTweenAlpha.enabled = true;
            _expTweenAlpha.ResetToBeginning();
            _expTweenAlpha.PlayForward();

            float tempRate = PlayerManager.GetInstance().GetPlayUser().CurExp / PlayerManager.GetInstance().GetExpMax();
            int quickType = 1;
            if (rate > tempRate)
            {
                quickType = 2;
            }
            // Saved for the comparison on the next change.
            rate = tempRate;
            _expSlider.gameObject.GetComponent<ExpProgress>().Play(quickType, tempRate);
            _expLabel.text = PlayerManager.GetInstance().GetPlayUser().CurExp + "/" + PlayerManager.GetInstance().GetExpMax();
        }

        /// <summary>
        /// The notification data must be a boxed uint. The cast unboxes it and then converts it to
        /// int, and any other boxed type throws InvalidCastException.
        /// </summary>
        public void OnCurLevelChange(Notification notifyParams)
        {
            _levelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();

            int upgradeLevel = (int)(System.UInt32)notifyParams.data;
            // The new level is cached on the user object for other code to read.
            PlayerManager.GetInstance().GetPlayUser().UpgradeLevelCache = upgradeLevel;
        }

        public void HeadIconClick()
        {
            // Plays the button sound, then opens the profile panel.
            AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button);
            UIManager.GetInstance().ShowUi(UIManager.Panel.ProfilePanel);
        }
    }

}
