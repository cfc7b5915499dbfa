/*
 * Drives a dressing-room screen where the player browses clothes and summons, sees the items and
 * rainbow coins needed to unlock or upgrade the shown entry, and sends unlock, upgrade, dress and
 * change requests to the server. Start builds lookup tables from the scene hierarchy and then
 * picks the worn clothes and summon. It then fills both halves of the panel and subscribes to
 * notifications. Each notification, and each previous/next click, re-runs RefreshClothesPanel or
 * RefreshSummonPanel. Those methods rebuild the avatar, lock overlay, required items, cost,
 * buttons and level labels from the item, summon and config managers. Results of server requests
 * arrive only through the notifications.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Manager;
using Assets.Script.Network;


namespace Assets.Script.View
{
	public class ClothesPanel : MonoBehaviour {
		/// <summary>
		/// The clothes entry being displayed, not necessarily the one worn; RefreshClothesPanel is
		/// the only place it changes after Start, and every clothes helper reads it rather than its
		/// own argument in places.
		/// </summary>
		public ClothesManager.Clothes CurClothes;
		/// <summary>
		/// The summon entry being displayed; set by RefreshCurrentPanel and RefreshSummonPanel and
		/// read by the unlock, dress and property helpers.
		/// </summary>
		public SummonManager.SummonType CurSummon;

		public GameObject CloseBtn;
		public ParticleSystem SwitchClothesPs;

		public GameObject AvatarGameObject;
		public GameObject SummonGameObject;

		public GameObject ShopPanel;
		public UILabel RainbowCountLabel;

		public GameObject ClothesGridPanel;
		public GameObject SummonGridPanel;

		public GameObject ClothesPsParent;
		
		public GameObject ClotheNextBtn;
		public GameObject ClothesPreBtn;
		public GameObject SummonNextBtn;
		public GameObject SummonPreBtn;
		
		public UISprite ClothesSkillSprite;
		
		public UILabel ClothesLevelLabel;
		public UILabel ClothesCusumeLabel1;
		public UILabel ClothesCusumeLabel2;
		public UILabel ClothesSkillNameLabel;
		public UILabel ClothesSkillDescLabel;
		public UILabel ClothesSkillUpLabel;
		public UILabel ClothesCostMoneyLabel;

		public UILabel SummonLevelLabel;
		public UILabel OnlineCountLabel1;
		public UILabel OnlineCountLabel2;
		public UILabel OfflineCountLabel1;
		public UILabel OfflineCountLabel2;
		public UILabel SummonDescLabel;
		public UILabel SummonCostMoneyLabel;

		public GameObject ClothesLock;
		public GameObject SummonLock;

		/// <summary>
		/// Keys 1 to 4 map to grid children named "0" to "3"; the child's name, not the key, is
		/// what the click handlers parse as an ItemList index.
		/// </summary>
		public Dictionary<int,GameObject> ClothesElementDictionary = new Dictionary<int, GameObject>();
		public Dictionary<int,GameObject> SummonElementDictionary = new Dictionary<int, GameObject>();
		/// <summary>
		/// Keys 2 to 7 are clothes levels; RefreshClothesPs shows only the entry whose key equals
		/// the current level, so levels below 2 show none.
		/// </summary>
		public Dictionary<int,GameObject> ClothesPsDictionary = new Dictionary<int, GameObject>();
		/// <summary>
		/// Filled by InitAvatar with one child per summon from Panda to Cattle, looked up by the
		/// enum name.
		/// </summary>
		public Dictionary<SummonManager.SummonType,GameObject> SummonDictionary = new Dictionary<SummonManager.SummonType, GameObject>();
		/// <summary>
		/// Filled by InitAvatar with one child per clothes value from Rabbit to Shaman; each child
		/// must be named exactly as the enum value.
		/// </summary>
		public Dictionary<ClothesManager.Clothes,GameObject> AvatarDictionary = new Dictionary<ClothesManager.Clothes, GameObject>();
		
		/// <summary>
		/// The order matters: both Init methods must fill the dictionaries before
		/// RefreshCurrentPanel toggles models and the refresh methods index the element grids.
		/// </summary>
		void Start () {
			InitClothesPanel();
			InitAvatar();
			RefreshCurrentPanel();
			// CurClothes was just set by RefreshCurrentPanel, so previous and target are the same
			// entry and the call only fills in labels and buttons.
			RefreshClothesPanel(CurClothes);
			RefreshSummonPanel(CurSummon);
			// Observers are registered by name; the handlers below with the same names refresh the
			// view when items, summons, coins or tutorial state change.
			NotificationCenter.DefaultCenter().AddObserver(this, "OnClothesChange");
			NotificationCenter.DefaultCenter().AddObserver(this, "OnSummonRefresh");
			NotificationCenter.DefaultCenter().AddObserver(this, "OnItemCountChange");
			NotificationCenter.DefaultCenter().AddObserver(this, "OnCurRainbowCoinChange");
			NotificationCenter.DefaultCenter().AddObserver(this, "OnWizardChange");
			RainbowCountLabel.text = PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin.ToString();
			// Looks up a child named "Music" under this panel as the audio source, so the panel
			// must contain one.
			AudioHelper.GetInstance().PlayMusic(transform.Find("Music").gameObject, AudioHelper.MusicTypeBg.Music3,true,true);

			// A ClothesIndex of 0 means nothing is worn yet. In that case the Wizard8 tutorial is
			// shown, and it steps forward at once if the player already owns the Rabbit item.
			int clothes = (int)PlayerManager.GetInstance().GetPlayUser().ClothesIndex;
			if(clothes == 0 )
			{
				WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard8);
				var item = ItemManager.GetInstance().GetItemObject((int)ClothesManager.Clothes.Rabbit);
				if(item.ItemCount > 0 )
				{
					WizardManager.GetInstance().StepWizard8();
				}
			}else
			{
				// With clothes already worn, arriving while Wizard7 is current closes Wizard8 so
				// that tutorial step is not shown.
				if(WizardManager.GetInstance().CurrentWizardType == WizardManager.WizardType.Wizard7)
				{
					WizardManager.GetInstance().FinishWizard(WizardManager.WizardType.Wizard8);
				}
			}
			
		}
		
		/// <summary>
		/// Repeats the tutorial check from Start whenever the tutorial state changes, so Wizard8
		/// can advance once the Rabbit item has been obtained.
		/// </summary>
		void OnWizardChange()
		{
			int clothes = (int)PlayerManager.GetInstance().GetPlayUser().ClothesIndex;
			if(clothes == 0 )
			{
				WizardManager.GetInstance().CheckWizardPanel(WizardManager.WizardType.Wizard8);
				var item = ItemManager.GetInstance().GetItemObject((int)ClothesManager.Clothes.Rabbit);
				if(item.ItemCount > 0 )
				{
					WizardManager.GetInstance().StepWizard8();
				}
			}else
			{
				if(WizardManager.GetInstance().CurrentWizardType == WizardManager.WizardType.Wizard7)
				{
					WizardManager.GetInstance().FinishWizard(WizardManager.WizardType.Wizard8);
				}
			}
		}
	
		/// <summary>
		/// Item counts decide lock state, required-item labels and button enabling on both halves,
		/// so both are rebuilt.
		/// </summary>
		void OnItemCountChange()
		{
			RefreshClothesPanel(CurClothes);
			RefreshSummonPanel(CurSummon);
		}
		void OnClothesChange()
		{
			RefreshClothesPanel(CurClothes);
		}
		void OnSummonRefresh()
		{
			RefreshSummonPanel(CurSummon);
		}
		
		void OnCurRainbowCoinChange()
		{
			RainbowCountLabel.text = PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin.ToString();
		}
		
		/// <summary>
		/// An index of 0 from the player means nothing is worn or summoned. The view then falls
		/// back to Rabbit and Panda so that there is always something to show.
		/// </summary>
		void RefreshCurrentPanel()
		{
			int index = (int)PlayerManager.GetInstance().GetPlayUser().ClothesIndex;
			CurClothes =  index == 0 ? ClothesManager.Clothes.Rabbit: (ClothesManager.Clothes)index;
			
			int summonIndex = (int)PlayerManager.GetInstance().GetPlayUser().SummonIndex;
			CurSummon =  summonIndex == 0 ? SummonManager.SummonType.Panda: (SummonManager.SummonType)summonIndex;

			// Shows only the model for the chosen summon; with the fallback, Panda is visible even
			// when nothing is summoned.
			foreach(var pair in SummonDictionary)
			{
				pair.Value.SetActive(CurSummon == pair.Key);
			}
			
			foreach(var pair in AvatarDictionary)
			{
				pair.Value.SetActive(CurClothes == pair.Key);
			}
		}

	
		void InitAvatar()
		{
			// Walks the enum values from Rabbit to Shaman and assumes they are consecutive
			// integers; the previous/next buttons wrap over the same range.
			for(int i = (int)ClothesManager.Clothes.Rabbit; i <= (int)ClothesManager.Clothes.Shaman; i++)
			{
				ClothesManager.Clothes clothes = (ClothesManager.Clothes)i;
				// Transform.Find returns null for a missing child, so a child named after each
				// enum value must exist or reading gameObject throws.
				GameObject clothesGameObject = AvatarGameObject.transform.Find(clothes.ToString()).gameObject;
				AvatarDictionary.Add(clothes,clothesGameObject);
			}
			for(int i = (int)SummonManager.SummonType.Panda ; i <= (int)SummonManager.SummonType.Cattle; i ++)
			{
				SummonManager.SummonType summon = (SummonManager.SummonType)i;
				GameObject summonGameObject = SummonGameObject.transform.Find(summon.ToString()).gameObject;
				SummonDictionary.Add(summon,summonGameObject);
			}
		}


		
		void InitClothesPanel()
		{
			// Binds the four required-item slots of each grid; both grids must have children named
			// "0" to "3".
			for(int i = 1; i <= 4; i++)
			{
				var index = (i-1).ToString();
				var panelObject = ClothesGridPanel.transform.Find(index).gameObject;
				var summonPanelObject = SummonGridPanel.transform.Find(index).gameObject;
				
				ClothesElementDictionary.Add(i,panelObject);
				SummonElementDictionary.Add(i,summonPanelObject);
				UIEventListener.Get (panelObject).onClick = OnClothesElementBtnClick;
				UIEventListener.Get (summonPanelObject).onClick = OnSummonElementBtnClick;
			}
			
			// Collects the level effects named "level2" to "level7" under ClothesPsParent.
			for(int i = 2; i <= 7;i ++)
			{
				string levelStr = "level" + i;
				var ps = ClothesPsParent.transform.Find(levelStr).gameObject;
				ClothesPsDictionary.Add(i,ps);
			}
			var clothesUnlockBtn = ClothesGridPanel.transform.Find("unlockBtn").gameObject;
			var clothesDressBtn = ClothesGridPanel.transform.Find("dressBtn").gameObject;
			var summonUnlockBtn = SummonGridPanel.transform.Find("unlockBtn").gameObject;
			var summonDressBtn = SummonGridPanel.transform.Find("dressBtn").gameObject;
			UIEventListener.Get (clothesUnlockBtn).onClick = OnUnlockClothesBtnClick;
			UIEventListener.Get (clothesDressBtn).onClick = OnDressClothesBtnClick;
			UIEventListener.Get (summonUnlockBtn).onClick = OnUnlockSummonBtnClick;
			UIEventListener.Get (summonDressBtn).onClick = OnDressSummonBtnClick;
			UIEventListener.Get (ClothesPreBtn).onClick = OnClothesPreBtnClick;
			UIEventListener.Get (ClotheNextBtn).onClick = OnClothesNextBtnClick;
			UIEventListener.Get (SummonPreBtn).onClick = OnSummonPreBtnClick;
			UIEventListener.Get (SummonNextBtn).onClick = OnSummonNextBtnClick;
			UIEventListener.Get (CloseBtn ).onClick = OnCloseClick;
		}
		
		/// <summary>
		/// Chooses the request from the item count: with none owned the item is compounded
		/// (unlocked); otherwise it is upgraded. The switch effect plays at once, without waiting
		/// for the reply.
		/// </summary>
		void OnUnlockClothesBtnClick(GameObject go)
		{
			ItemObject clothesItem = ItemManager.GetInstance().GetItemObject((int)CurClothes);
			var index = (int)CurClothes;
			if(clothesItem.ItemCount == 0)
			{
				NetworkMgr.PSend.SEND_CG_REQ_COMPOUND_ITEM((uint)index);
			}
			else
			{
				NetworkMgr.PSend.SEND_CG_REQ_CLOTHESUP((uint)index);
			}
			SwitchClothesPs.gameObject.SetActive(true);
			SwitchClothesPs.Play();

			// Clicking unlock during Wizard8 moves that tutorial one step forward.
			if(WizardManager.GetInstance().CurrentWizardType == WizardManager.WizardType.Wizard8)
			{
				WizardManager.GetInstance().StepWizard8();
			}
		}
		
		/// <summary>
		/// Sends a use request for the shown clothes with a count of 1 and ends the Wizard8
		/// tutorial regardless of the reply.
		/// </summary>
		void OnDressClothesBtnClick(GameObject go)
		{
			int index = (int)CurClothes;
			NetworkMgr.PSend.SEND_CG_REQ_USE_ITEM((uint)index,1);
			WizardManager.GetInstance().FinishWizard(WizardManager.WizardType.Wizard8);
		}
		
		
		void OnUnlockSummonBtnClick(GameObject go)
		{
			int index = (int)CurSummon;
			SummonObject summonObject = SummonManager.GetInstance().GetSummonObject(index);
			
			// A summon with no SummonObject has not been obtained, so it is compounded; an owned
			// one is upgraded.
			if(summonObject == null)
			{
				NetworkMgr.PSend.SEND_CG_REQ_COMPOUND_PET((uint)index);
			}
			else
			{
				NetworkMgr.PSend.SEND_CG_REQ_PET_UP((uint)index);
			}
		}
		
		void OnDressSummonBtnClick(GameObject go)
		{
			int index = (int)CurSummon;
			NetworkMgr.PSend.SEND_CG_REQ_CHANGE_PET ((uint)index);
		}
		
		/// <summary>
		/// The clicked slot's name ("0" to "3") indexes ItemList. The list always comes from the
		/// level-0 upgrade entry, whatever the current level, and the item found there is opened in
		/// the shop panel.
		/// </summary>
		void OnClothesElementBtnClick(GameObject go)
		{
			int index = int.Parse(go.name);
			int clothesIndex = (int)CurClothes;
			SkillConf skillConf = ClothesManager.GetInstance().GetSkillConf(clothesIndex);
			ClothesUpConf cUpConf = skillConf.SkillUpConfs[0];
			ClothesElement element = cUpConf.ItemList[index];
			int targetItem = element.ItemIndex;
			ShopPanel.GetComponent<ClothesShop>().RefreshShopPanel(targetItem);
		}
		
		void OnSummonElementBtnClick(GameObject go)
		{
			int index = int.Parse(go.name);
			int summonIndex = (int)CurSummon;
			SummonConf summonConf = SummonManager.GetInstance().GetSummonConf(summonIndex);
			// Like the clothes version, this always reads the first upgrade entry's item list to
			// decide which item the shop shows.
			ClothesUpConf sUpConf = summonConf.SummonUpConfs[0].SummonUpConf;
			ClothesElement element = sUpConf.ItemList[index];
			int targetItem = element.ItemIndex;
			ShopPanel.GetComponent<ClothesShop>().RefreshShopPanel(targetItem);		
		}

		/// <summary>
		/// Hides the model for the old CurClothes and shows the new one. The ContainsKey checks
		/// skip values outside the avatar table. Then the level effects, required items, lock
		/// overlay and the unlock or upgrade button layout are rebuilt.
		/// </summary>
		void RefreshClothesPanel(ClothesManager.Clothes targetClothes)
		{
			var previousClothes = CurClothes;
			CurClothes = targetClothes;
			if(AvatarDictionary.ContainsKey(previousClothes))
			{
				AvatarDictionary[previousClothes].SetActive(false);
			}
			
			if(AvatarDictionary.ContainsKey(CurClothes))
			{
				AvatarDictionary[CurClothes].SetActive(true);
			}
			ItemObject itemObject = ItemManager.GetInstance().GetItemObject((int)CurClothes);
			int clothesLevel = itemObject.SkillLv;
			
			RefreshClothesPs(clothesLevel);
			RefreshElementPanel((int)targetClothes);
			// An item count of 0 means the clothes are not owned yet, so the lock overlay and
			// unlock layout are shown.
			if(itemObject.ItemCount == 0)
			{
				ClothesLock.SetActive(true);
				RefreshUnlockPanel((int)targetClothes);
			}
			else
			{
				ClothesLock.SetActive(false);
				RefreshUpgradePanel((int)targetClothes);
			}
		}
		/// <summary>
		/// Dressing is impossible before unlocking, so the dress button is disabled. The properties
		/// shown are for the level the unlock would reach, SkillLv + 1.
		/// </summary>
		void RefreshUnlockPanel(int targetClothes)
		{
			ItemObject itemObject = ItemManager.GetInstance().GetItemObject((int)CurClothes);
			GameObject unlockBtn = ClothesGridPanel.transform.Find("unlockBtn").gameObject;
			GameObject dressBtn = ClothesGridPanel.transform.Find("dressBtn").gameObject;
			dressBtn.GetComponent<UIButton>().isEnabled = false;
			unlockBtn.transform.Find("btnLabel").gameObject.GetComponent<UILabel>().text = "unlock";
			int clothesLevel = itemObject.SkillLv;
			RefreshClothesProperty(clothesLevel + 1);
		}
		
		void RefreshUpgradePanel(int targetClothes)
		{
			ItemObject itemObject = ItemManager.GetInstance().GetItemObject((int)CurClothes);
			int targetIndex = targetClothes;
			GameObject unlockBtn = ClothesGridPanel.transform.Find("unlockBtn").gameObject;
			GameObject dressBtn = ClothesGridPanel.transform.Find("dressBtn").gameObject;
			int curClothes= (int)PlayerManager.GetInstance().GetPlayUser().ClothesIndex;
			// The dress button is disabled when the shown clothes are the ones the player already
			// wears.
			dressBtn.GetComponent<UIButton>().isEnabled = curClothes == targetIndex ? false:true;
			unlockBtn.transform.Find("btnLabel").gameObject.GetComponent<UILabel>().text = "upgrade";
			int clothesLevel = itemObject.SkillLv;
			RefreshClothesProperty(clothesLevel);
		}
		
		/// <summary>
		/// SkillUpConfs is keyed by level minus one; for example level 3 reads key 2. A level with
		/// no entry leaves all labels unchanged.
		/// </summary>
		void RefreshClothesProperty(int clothesLevel)
		{
			SkillConf skillConf = ClothesManager.GetInstance().GetSkillConf((int)CurClothes);
			if(skillConf.SkillUpConfs.ContainsKey(clothesLevel-1))
			{
				ClothesSkillSprite.spriteName = ((int)CurClothes).ToString();
				ClothesUpConf cUpConf = skillConf.SkillUpConfs[clothesLevel-1];
				ClothesLevelLabel.text = "lv" + clothesLevel;
				ClothesCusumeLabel1.text = cUpConf.SkillEnergy.ToString();
				ClothesCusumeLabel2.text = cUpConf.NextSkillEnergy.ToString();
				ClothesSkillNameLabel.text = skillConf.SkillName;
				ClothesSkillDescLabel.text = cUpConf.SkillDesc;
				ClothesSkillUpLabel.text = cUpConf.NextSkillProperty.ToString();
			}
		}
		
		void RefreshClothesPs(int clothesLevel)
		{
			// Each avatar model needs this exact bone path; the wing object is shown only at level
			// 7.
			GameObject wing = AvatarDictionary[CurClothes].transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/transform2/Grad2/locator2/chibang_ani2").gameObject;
			wing.SetActive(clothesLevel == 7 ? true:false);
			foreach(var pair in ClothesPsDictionary)
			{
				pair.Value.SetActive(pair.Key == clothesLevel);
			}
		}
		
		/// <summary>
		/// SkillUpConfs[SkillLv] holds the requirements for the next step. For example, at SkillLv
		/// 2 key 2 is read, and each of the four slots is compared with the held item count. If
		/// that key is missing the item is at its top level, and the previous entry is used only to
		/// show icons and counts.
		/// </summary>
		void RefreshElementPanel(int clothesIndex)
		{
			ItemObject itemObject = ItemManager.GetInstance().GetItemObject(clothesIndex);
			SkillConf skillConf = ClothesManager.GetInstance().GetSkillConf(clothesIndex);
			var unlockBtn = ClothesGridPanel.transform.Find("unlockBtn").gameObject;
			// On this branch the unlock/upgrade button is always disabled and the cost shown is 0.
			if(!skillConf.SkillUpConfs.ContainsKey(itemObject.SkillLv))
			{
				unlockBtn.GetComponent<UIButton>().isEnabled = false;
				ClothesUpConf clothesUpConf = skillConf.SkillUpConfs[itemObject.SkillLv - 1];
				for (int i = 0 ; i < 4 ; i++)
				{
					GameObject go = ClothesElementDictionary[i+1];
					ClothesElement clothesElement = clothesUpConf.ItemList[i];
					UISprite sprite = go.transform.Find("Sprite").GetComponent<UISprite>();
					UILabel countLabel = go.transform.Find("Label").gameObject.GetComponent<UILabel>();
					
					int index = clothesElement.ItemIndex;
					// needCount is fixed at 0 here, so curCount >= needCount always holds and
					// every slot reads "count/MAX".
					int needCount = 0;
					
					ItemObject targetItemObject = ItemManager.GetInstance().GetItemObject(index);
					int curCount = targetItemObject.ItemCount;
					// The bracketed hex codes are NGUI colour tags, one colour for enough and
					// another for too few; "[-]" ends the colour before the required count.
					countLabel.text = curCount >= needCount ? "[01d2ff]" + curCount +"/MAX" : "[ff732e]" + curCount + "[-]/" + needCount;
					sprite.spriteName = targetItemObject.IEntry.AtlasName;
					ClothesCostMoneyLabel.text = 0.ToString();
				}	
				return;
			}
			
			// Becomes false if any of the four items is short or the cost is above the player's
			// rainbow coins; it then decides whether the button is enabled.
			bool active = true;
			ClothesUpConf clothesUpConf2 = skillConf.SkillUpConfs[itemObject.SkillLv];
			for (int i = 0; i < 4; i++) {
				GameObject go = ClothesElementDictionary[i + 1];
				ClothesElement clothesElement = clothesUpConf2.ItemList[i];
				UISprite sprite = go.transform.Find("Sprite").GetComponent<UISprite>();
				UILabel countLabel = go.transform.Find("Label").gameObject.GetComponent<UILabel>();
				
				int index = clothesElement.ItemIndex;
				int needCount = clothesElement.ItemCount;

				ItemObject targetItemObject = ItemManager.GetInstance().GetItemObject(index);
				int curCount = targetItemObject.ItemCount;
				if (curCount < needCount) {
					active = false;
				}
				// For example, holding 3 of a required 5 gives the shortage colour with "3[-]/5";
				// holding 5 or more gives "5/5" in the other colour.
				countLabel.text = curCount >= needCount ? "[01d2ff]" + curCount + "/" + needCount : "[ff732e]" + curCount + "[-]/" + needCount;
				sprite.spriteName = targetItemObject.IEntry.AtlasName;	
			}
			// Cost is checked against rainbow coins; a cost equal to the balance still leaves the
			// button enabled.
			int curMoney = (int)PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin;
			if(clothesUpConf2.CostMoney > curMoney)
			{
				active = false;
			}
			ClothesCostMoneyLabel.text = clothesUpConf2.CostMoney.ToString();
			unlockBtn.GetComponent<UIButton>().isEnabled = active;
		}
		
		/// <summary>
		/// Mirrors RefreshClothesPanel for summons, except that ownership comes from a null
		/// SummonObject instead of an item count of 0. RefreshSummonItem runs before the unlock or
		/// upgrade layout is chosen.
		/// </summary>
		void RefreshSummonPanel(SummonManager.SummonType summonType)
		{
			var previousSummon = CurSummon;
			CurSummon = summonType;
			
			if(SummonDictionary.ContainsKey(previousSummon))
			{
				SummonDictionary[previousSummon].SetActive(false);
			}
			
			if(SummonDictionary.ContainsKey(CurSummon))
			{
				SummonDictionary[CurSummon].SetActive(true);
			}
			
			int summonIndex = (int)CurSummon;
			SummonObject summonObject = SummonManager.GetInstance().GetSummonObject(summonIndex);
			RefreshSummonItem((int)CurSummon);
			if(summonObject == null)
			{
				RefreshSummonUnlockPanel((int)CurSummon);
				SummonLock.SetActive(true);
			}
			else
			{
				RefreshSummonUpgradePanel((int)CurSummon);
				SummonLock.SetActive(false);
			}
			
		}
		
		void RefreshSummonUnlockPanel(int summonIndex)
		{
			var summonObject = SummonManager.GetInstance().GetSummonObject(summonIndex);
			GameObject unlockBtn = SummonGridPanel.transform.Find("unlockBtn").gameObject;
			GameObject dressBtn = SummonGridPanel.transform.Find("dressBtn").gameObject;
			dressBtn.GetComponent<UIButton>().isEnabled = false;
			unlockBtn.transform.Find("btnLabel").gameObject.GetComponent<UILabel>().text = "unlock";
			// An unowned summon always shows level 1 properties.
			RefreshSummonProperty(1);
		}
		
		void RefreshSummonUpgradePanel(int summonIndex)
		{
			var summonObject = SummonManager.GetInstance().GetSummonObject(summonIndex);
			GameObject unlockBtn = SummonGridPanel.transform.Find("unlockBtn").gameObject;
			GameObject dressBtn = SummonGridPanel.transform.Find("dressBtn").gameObject;
			int curSummonIndex= (int)PlayerManager.GetInstance().GetPlayUser().SummonIndex;
			// Changing to the summon already in use is disabled.
			dressBtn.GetComponent<UIButton>().isEnabled = curSummonIndex == summonIndex ? false:true;
			unlockBtn.transform.Find("btnLabel").gameObject.GetComponent<UILabel>().text = "upgrade";
			int summonLevel = (int)summonObject.Lv;
			RefreshSummonProperty(summonLevel);
		}
		
		/// <summary>
		/// Shows the current level's online and offline rates beside the next level's.
		/// SummonUpConfs is keyed by level minus one, so the next level's entry is at key
		/// summonLevel.
		/// </summary>
		void RefreshSummonProperty(int summonLevel)
		{
			SummonConf summonConf = SummonManager.GetInstance().GetSummonConf((int)CurSummon);
			if(summonConf.SummonUpConfs.ContainsKey(summonLevel-1))
			{
				// At the top level there is no next entry, and the new SummonLevelConf supplies
				// whatever defaults its constructor gives.
				SummonLevelConf nextConf = new SummonLevelConf();
				if(summonConf.SummonUpConfs.ContainsKey(summonLevel))
				{
					nextConf = summonConf.SummonUpConfs[summonLevel];
				}
				SummonLevelConf sUpConf = summonConf.SummonUpConfs[summonLevel-1];
				SummonLevelLabel.text = "Lv" + summonLevel;
				OnlineCountLabel1.text = sUpConf.OnlinePerMinCount.ToString();
				OnlineCountLabel2.text = nextConf.OnlinePerMinCount.ToString();
				OfflineCountLabel1.text = sUpConf.OffLinePerCount.ToString();
				OfflineCountLabel2.text = nextConf.OffLinePerCount.ToString();
			}
		}
		
		/// <summary>
		/// Same required-item logic as RefreshElementPanel, using the summon level to pick the
		/// entry and the summon grid and cost label.
		/// </summary>
		void RefreshSummonItem(int summonIndex)
		{
			var summon = SummonManager.GetInstance().GetSummonObject(summonIndex);
			SummonConf summonConf = SummonManager.GetInstance().GetSummonConf(summonIndex);
			var unlockBtn = SummonGridPanel.transform.Find("unlockBtn").gameObject;
			if(summon == null)
			{
				// An unowned summon gets a new SummonObject so that its Lv can still pick a level
				// entry.
				summon = new SummonObject();
			}
			
			if(!summonConf.SummonUpConfs.ContainsKey((int)summon.Lv))
			{
				unlockBtn.GetComponent<UIButton>().isEnabled = false;
				// As with clothes, a missing entry for the current level means the summon is at
				// its top level; the previous entry only supplies icons, with every slot shown as
				// "count/MAX".
				SummonLevelConf summonLevelConf = summonConf.SummonUpConfs[(int)summon.Lv - 1];
				ClothesUpConf clothesUpConf = summonLevelConf.SummonUpConf;
				for (int i = 0 ; i < 4 ; i++)
				{
					GameObject go = SummonElementDictionary[i+1];
					ClothesElement clothesElement = clothesUpConf.ItemList[i];
					UISprite sprite = go.transform.Find("Sprite").GetComponent<UISprite>();
					UILabel countLabel = go.transform.Find("Label").gameObject.GetComponent<UILabel>();
					
					int index = clothesElement.ItemIndex;
					int needCount = 0;
					
					ItemObject targetItemObject = ItemManager.GetInstance().GetItemObject(index);
					int curCount = targetItemObject.ItemCount;
					countLabel.text = curCount >= needCount ? "[01d2ff]" + curCount +"/MAX" : "[ff732e]" + curCount + "[-]/" + needCount;
					sprite.spriteName = targetItemObject.IEntry.AtlasName;
					SummonCostMoneyLabel.text = 0.ToString();
				}	
				return;
			}
			bool active = true;
			// The entry at the current level holds the items and cost for the next unlock or
			// upgrade.
			SummonLevelConf summonLevelConf2 = summonConf.SummonUpConfs[(int)summon.Lv];
			ClothesUpConf clothesUpConf2 = summonLevelConf2.SummonUpConf;
			for (int i = 0 ; i < 4 ; i++)
			{
				GameObject go = SummonElementDictionary[i+1];
				ClothesElement clothesElement = clothesUpConf2.ItemList[i];
				UISprite sprite = go.transform.Find("Sprite").GetComponent<UISprite>();
				UILabel countLabel = go.transform.Find("Label").gameObject.GetComponent<UILabel>();
				
				int index = clothesElement.ItemIndex;
				int needCount = clothesElement.ItemCount;
				
				ItemObject targetItemObject = ItemManager.GetInstance().GetItemObject(index);
				int curCount = targetItemObject.ItemCount;
				if(curCount < needCount) 
				{
					active = false;
				}
				countLabel.text = curCount >= needCount ? "[01d2ff]" + curCount +"/" + needCount : "[ff732e]" + curCount + "[-]/" + needCount;
				sprite.spriteName = targetItemObject.IEntry.AtlasName;	
			}
			int curMoney = (int)PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin;
			if(clothesUpConf2.CostMoney > curMoney)
			{
				active = false;
			}
			SummonCostMoneyLabel.text = clothesUpConf2.CostMoney.ToString();
			unlockBtn.GetComponent<UIButton>().isEnabled = active;
		}
		
		
		
		
		/// <summary>
		/// Steps back one clothes value and wraps from Rabbit to Shaman; for example, one below
		/// Rabbit becomes Shaman.
		/// </summary>
		public void OnClothesPreBtnClick(GameObject go)
		{
			int curIndex = (int)CurClothes;
			curIndex --;
			if(curIndex < (int)ClothesManager.Clothes.Rabbit)
			{
				curIndex = (int)ClothesManager.Clothes.Shaman;
			}
			RefreshClothesPanel((ClothesManager.Clothes)curIndex);
		}
		
		/// <summary>
		/// Steps forward and wraps from Shaman back to Rabbit.
		/// </summary>
		public void OnClothesNextBtnClick(GameObject go)
		{
			int curIndex = (int)CurClothes;
			curIndex ++;
			if(curIndex > (int)ClothesManager.Clothes.Shaman)
			{
				curIndex = (int)ClothesManager.Clothes.Rabbit;
			}
			RefreshClothesPanel((ClothesManager.Clothes)curIndex);
		}
		
		/// <summary>
		/// Steps back one summon and wraps from Panda to Cattle.
		/// </summary>
		public void OnSummonPreBtnClick(GameObject go)
		{
			int curIndex = (int)CurSummon;
			curIndex --;
			if(curIndex < (int)SummonManager.SummonType.Panda)
			{
				curIndex = (int)SummonManager.SummonType.Cattle;
			}
			RefreshSummonPanel((SummonManager.SummonType)(curIndex));
		}
		
		/// <summary>
		/// Steps forward and wraps from Cattle back to Panda.
		/// </summary>
		public void OnSummonNextBtnClick(GameObject go)
		{
			int curIndex = (int)CurSummon;
			curIndex ++;
			if(curIndex > (int)SummonManager.SummonType.Cattle)
			{
				curIndex = (int)SummonManager.SummonType.Panda;
			}
			RefreshSummonPanel((SummonManager.SummonType)(curIndex));
		}


		/// <summary>
		/// Posts the Begin state name to the tutorial state machine before leaving for the room
		/// scene.
		/// </summary>
		void OnCloseClick (GameObject go)
		{
			WizardManager.GetInstance().FsmPost(WizardManager.WizardType.Begin.ToString());
			SceneManager.GetInstance().EnterScene(SceneManager.Scene.RoomScene);
		}
	}
}
