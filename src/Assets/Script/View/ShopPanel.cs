/*
 * Runs the shop screen, which has two tabs: a recharge list of 13 purchasable packs and a paged
 * carousel describing VIP levels 1 to 6. Awake looks up the labels, slider and carousel, fills VIP
 * privilege texts and pack prices from PlayerManager configs, and wires the buttons and three
 * notifications. On enable and on VIP changes, RefreshRechargePanel decides which packs are
 * visible and stacks them, and RefreshCurVipInfo updates the level, the progress bar and the
 * remaining-spend text. Buying sends the pack index to the server, and closing returns to the play
 * panel or the start panel depending on the current scene.
 */
using Assets.Script.Manager;
using Assets.Script.Network;
using Msg;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Script.View
{
	public class ShopPanel:MonoBehaviour
	{
		/// <summary>
		/// 向前一页的箭头按钮
		/// </summary>
		public GameObject LastBtn;
		/// <summary>
		/// 向后一页的箭头按钮
		/// </summary>
		public GameObject NextBtn;
		/// <summary>
		/// Vip的中心点
		/// </summary>
		public UICenterOnChild Center;
		/// <summary>
		/// 当前Vip等级
		/// </summary>
		public UILabel VipLabel;
		/// <summary>
		/// 提示下一个vip等级
		/// </summary>
		public UILabel NextVipLabel;
		/// <summary>
		/// 还需充值文本提示
		/// </summary>
		public UILabel NoticeLabel;
		/// <summary>
		/// Vip提示条
		/// </summary>
		public UISlider VipSlider;
		/// <summary>
		/// Vip描述
		/// </summary>
		public UILabel VipInfo1;
		public UILabel VipInfo2;
		public UILabel VipInfo3;
		public UILabel VipInfo4;
		public UILabel VipInfo5;
		public UILabel VipInfo6;

		/// <summary>
		/// 充值的类型
		/// </summary>
		public enum RechargeType
		{
			/// <summary>
			/// Values 0 to 6 are normal packs and 7 to 12 are VIP packs; each value equals the grid
			/// child name and the item id sent when buying, and VIP pack n (value n+6) needs VIP
			/// level n or higher.
			/// </summary>
			Normal0Recharge = 0,
			Normal1Recharge = 1,
			Normal2Recharge = 2,
			Normal3Recharge = 3,
			Normal4Recharge = 4,
			Normal5Recharge = 5,
			Normal6Recharge = 6,
			Vip1Recharge = 7,
			Vip2Recharge = 8,
			Vip3Recharge = 9,
			Vip4Recharge = 10,
			Vip5Recharge = 11,
			Vip6Recharge = 12
		}

		/// <summary>
		/// Holds the row object for each pack type; Awake gives every value 0 to 12 an entry, even
		/// when that pack's shop config is missing.
		/// </summary>
		public Dictionary<RechargeType, GameObject> RechargeDictionary = new Dictionary<RechargeType, GameObject>();

		/// <summary>
		/// 充值的toggle
		/// </summary>
		public UIToggle RechargeToggle;
		/// <summary>
		/// Vip的toggle
		/// </summary>
		public UIToggle VipToggle;
		/// <summary>
		/// 当前的vip
		/// </summary>
		public List<Transform> VipContentList = new List<Transform>(); 
		// Use this for initialization
		void Awake ()
		{
			LastBtn = transform.Find("shopcotent/vipPanel/lastBtn").gameObject;
			NextBtn = transform.Find("shopcotent/vipPanel/nextBtn").gameObject;
			GameObject closeBtn = transform.Find("CloaseBtn").gameObject;
			for (int i = 1; i <= 6; i++)
			{
				Transform tran = transform.Find("shopcotent/vipPanel/Scroll View/Grid/"+i);
				VipContentList.Add(tran);
			}
			Center = transform.Find("shopcotent/vipPanel/Scroll View/Grid").gameObject.GetComponent<UICenterOnChild>();
			VipLabel = transform.Find ("shopcotent/sliderpanel/vip/vipLabel").gameObject.GetComponent<UILabel> ();
			NextVipLabel = transform.Find ("shopcotent/sliderpanel/vipIcon/vipLevel").gameObject.GetComponent<UILabel> ();
			NoticeLabel = transform.Find ("shopcotent/sliderpanel/NoticeLabel").gameObject.GetComponent<UILabel> ();
			VipSlider = transform.Find ("shopcotent/sliderpanel/vipSlider").gameObject.GetComponent<UISlider> ();

			VipInfo1 = transform.Find ("shopcotent/vipPanel/Scroll View/Grid/1/vipLabel1").gameObject.GetComponent<UILabel> ();
			VipInfo2 = transform.Find ("shopcotent/vipPanel/Scroll View/Grid/2/vipLabel1").gameObject.GetComponent<UILabel> ();
			VipInfo3 = transform.Find ("shopcotent/vipPanel/Scroll View/Grid/3/vipLabel1").gameObject.GetComponent<UILabel> ();
			VipInfo4 = transform.Find ("shopcotent/vipPanel/Scroll View/Grid/4/vipLabel1").gameObject.GetComponent<UILabel> ();
			VipInfo5 = transform.Find ("shopcotent/vipPanel/Scroll View/Grid/5/vipLabel1").gameObject.GetComponent<UILabel> ();
			VipInfo6 = transform.Find ("shopcotent/vipPanel/Scroll View/Grid/6/vipLabel1").gameObject.GetComponent<UILabel> ();

			// Configs for levels 1 to 6 are read here; their privilege text fills the six carousel
			// pages.
			VipConf vip1 = PlayerManager.GetInstance ().GetVipConf (1);
			VipConf vip2 = PlayerManager.GetInstance ().GetVipConf (2);
			VipConf vip3 = PlayerManager.GetInstance ().GetVipConf (3);
			VipConf vip4 = PlayerManager.GetInstance ().GetVipConf (4);
			VipConf vip5 = PlayerManager.GetInstance ().GetVipConf (5);
			VipConf vip6 = PlayerManager.GetInstance ().GetVipConf (6);

			VipInfo1.text = vip1.VipPrivileges;
			VipInfo2.text = vip2.VipPrivileges;
			VipInfo3.text = vip3.VipPrivileges;
			VipInfo4.text = vip4.VipPrivileges;
			VipInfo5.text = vip5.VipPrivileges;
			VipInfo6.text = vip6.VipPrivileges;

			for (int i = 0; i <= 12; i++)
			{
				GameObject go = transform.Find ("shopcotent/rechargePanel/Scroll View/Grid/"+i+"/buyBtn").gameObject;
				// The row (the parent of buyBtn) is stored, and its name is the index that
				// OnRechargeBtnClick later parses.
				RechargeDictionary.Add((RechargeType)i,go.transform.parent.gameObject);
				ShopConf shop = PlayerManager.GetInstance ().GetShopConf (i);
				// Without a config the row keeps its prefab texts, and its buy button gets no
				// click handler.
				if (shop == null)
					continue;
				transform.Find ("shopcotent/rechargePanel/Scroll View/Grid/"+i+"/rechargeCount").gameObject.GetComponent<UILabel> ().text = shop.ItemCount.ToString ();
				transform.Find ("shopcotent/rechargePanel/Scroll View/Grid/"+i+"/rainbowCount").gameObject.GetComponent<UILabel> ().text = shop.RainbowCount.ToString ();
				GameObject dis = transform.Find ("shopcotent/rechargePanel/Scroll View/Grid/"+i+"/discount").gameObject;
				// A discount of 0 hides the badge; a discount of 20 shows "20%off".
				if (shop.Discount == 0)
				{
					dis.SetActive (false);
				}
				else
				{
					dis.SetActive (true);
					transform.Find ("shopcotent/rechargePanel/Scroll View/Grid/"+i+"/discount/Label").gameObject.GetComponent<UILabel> ().text = shop.Discount + "%off";
				}
				// The price is shown with a trailing dollar sign, so 4.99 becomes "4.99$".
				go.transform.Find ("priceLabel").gameObject.GetComponent<UILabel> ().text = shop.Price + "$";
				UIEventListener.Get (go).onClick = OnRechargeBtnClick;
			}
			//注册事件
			UIEventListener.Get(LastBtn).onClick = OnLastBtnClick;
			UIEventListener.Get(NextBtn).onClick = OnNextBtnClick;
			UIEventListener.Get(closeBtn).onClick = OnCloseClick;
			// Using += keeps the toggles' existing click handlers and adds the sound and the
			// delayed carousel recenter.
			UIEventListener.Get(RechargeToggle.gameObject).onClick += PlayButtonSound;
			UIEventListener.Get(VipToggle.gameObject).onClick += PlayButtonSound;
			// The three name strings equal the handler methods OnVipLevelChange, OnVipExpChange
			// and OnRechargeVipChange in this class.
			NotificationCenter.DefaultCenter().AddObserver(this,"OnVipLevelChange");
			NotificationCenter.DefaultCenter ().AddObserver (this, "OnVipExpChange");
			NotificationCenter.DefaultCenter ().AddObserver (this, "OnRechargeVipChange");
		}

		void PlayButtonSound(GameObject go)
		{
			AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
            //toggle异常
            base.Invoke("RefreshVipCenter", 0.1f);
		}
		void OnVipLevelChange()
		{
			RefreshCurVipInfo ();
			RefreshRechargePanel ();
		}

		void OnRechargeVipChange()
		{
			RefreshRechargePanel ();
		}

		void OnVipExpChange()
		{
			RefreshCurVipInfo ();
		}

		void RefreshCurVipInfo()
		{
			int vipLv = (int)PlayerManager.GetInstance().GetPlayUser().VIPLevel;
			VipLabel.text = vipLv.ToString ();
			// The next-level label stops at 6: level 6 shows 6, and level 3 shows 4.
			NextVipLabel.text = vipLv < 6 ? (vipLv + 1).ToString() : vipLv.ToString();
			float remainRmb = PlayerManager.GetInstance ().GetRemainNextLevelRmb ();
		    string info = "to purchase [ffff00ff]{0:F2}$ [ffffffff]you can become";
			// F2 gives two decimals, so 12.5 becomes 12.50.
			info = string.Format(info, remainRmb);
			NoticeLabel.text = info;
			// Progress is the level out of 6: level 3 gives 0.5, and level 6 fills the bar.
			VipSlider.value = 1/6f*vipLv;
		}
		void RefreshRechargePanel()
		{
			Dictionary<RechargeType,bool> dic = PlayerManager.GetInstance ().GetVipRechargeList ();
			int vipLv = (int)PlayerManager.GetInstance().GetPlayUser().VIPLevel;
			int i = 0;
			// Rows are visited in the order the dictionary enumerates them, and the visible ones
			// are stacked downward from y = 0 in steps of 135.
			foreach (var key in dic)
			{
				// A pack shows when its flag is true and the player's level reaches key−6; at
				// level 2, Vip1 (7) and Vip2 (8) qualify but Vip3 (9) does not.
				if (vipLv >= (int)key.Key-6 && key.Value)
				{
					RechargeDictionary[key.Key].SetActive(true);
					RechargeDictionary[key.Key].transform.localPosition = new Vector3(0,i,0);
					i-=135;
				}
				else
				{
					RechargeDictionary [key.Key].SetActive(false);
				}
			}
			// Normal packs 0 to 6 are then placed below the stacked rows, whatever the first loop
			// did. With two rows shown, i is −270, so pack 0 goes to −270, pack 1 to −405 and pack
			// 6 to −1080.
			for (int j = 0;j<=6;j++)
			{
				RechargeDictionary [((RechargeType)j)].transform.localPosition = new Vector3(0,i-135*j,0);
			}
			// Scrolls back to the top after the layout changes.
			transform.Find("shopcotent/rechargePanel/Scroll View").gameObject.GetComponent<UIScrollView>().SetDragAmount(0,0,false);
		}
		void OnRechargeBtnClick(GameObject go)
		{
			AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
			// Row names are the pack index, so row "7" buys Vip1Recharge.
			int index = int.Parse (go.transform.parent.gameObject.name);
			NetworkMgr.PSend.SEND_CG_REQ_BUY_ITEM ((uint)index);
		}

		void OnCloseClick(GameObject go)
		{
			// Closing goes back to the play panel in the game scene and to the start panel in any
			// other scene.
			if (SceneManager.GetInstance ().GetCurrentScene () == SceneManager.Scene.GameScene)
			{
				UIManager.GetInstance().ShowUi(UIManager.Panel.PlayPanel);
			}
			else
			{
				UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
			}
		}
		/// <summary>
		/// Vip列表左按钮事件
		/// </summary>
		/// <param name="go"></param>
		void OnLastBtnClick(GameObject go)
		{
			AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
			// Page names run from 1 to 6, so the name minus one is the list index; stepping back
			// from the first page wraps to index 5 (page 6).
			int index = int.Parse (Center.centeredObject.name) - 1;
			index --;
			if (index < 0)
				index = 5;
			if (Center != null && Center.enabled)
			{
				Center.CenterOn (VipContentList [index]);
			}

		}

		void OnEnable()
		{
			// Each time the panel is shown it rebuilds the recharge layout and VIP info and starts
			// on the recharge tab.
			RefreshRechargePanel ();
			RefreshCurVipInfo ();
			RechargeToggle.Set (true);
		    VipToggle.Set(false);
		}
		/// <summary>
		/// 下一个Vip按钮事件
		/// </summary>
		/// <param name="go"></param>
		void OnNextBtnClick(GameObject go)
		{
			AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
			// Stepping forward from page 6 (index 5) wraps to index 0 (page 1).
			int index = int.Parse (Center.centeredObject.name) - 1;
			index ++;
			if (index > 5)
				index = 0;
			if (Center != null && Center.enabled)
			{
				Center.CenterOn (VipContentList [index]);
			}
		}

		void RefreshVipCenter()
		{
			// Levels 0 and 1 both center page 1; any other level n centers page n, which is at
			// index n−1.
			int vipLv = (int)PlayerManager.GetInstance().GetPlayUser().VIPLevel;
			if (vipLv > 0)
				vipLv--;
		    // Center is looked up again if it is not set when this delayed call runs.
		    if (Center == null)
		    {
		        Center = transform.Find("shopcotent/vipPanel/Scroll View/Grid").gameObject.GetComponent<UICenterOnChild>();
		    }
			Center.CenterOn(VipContentList[vipLv]);
		}

	}
}
