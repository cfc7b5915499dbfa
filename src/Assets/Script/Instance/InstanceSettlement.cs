/*
 * Shows the end-of-run settlement popup for maps 101, 102 and 103, filled from InstanceRoller's
 * gold count or reward item list. InstanceRoller calls RefreshInstancePanel, which turns on the
 * matching sub-panel, fills it and scales the content in. The confirm button scales it out, hides
 * the object when the tween ends and hands control back through FinishSettlementPanel.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Manager;

namespace Assets.Script.Instance
{
	public class InstanceSettlement : MonoBehaviour {
		
		public GameObject CarouselPanel = null;//玩具木马面板
		public GameObject CircusPanel = null;//马戏团面板
		public GameObject MerchantShipPanel = null;//商船面板
		public GameObject ContentPanel;
		public GameObject ConfirmBtn;

		public Dictionary<int,GameObject> ClothesDictionary = new Dictionary<int, GameObject>();
		public Dictionary<int,GameObject> SummonDictionary = new Dictionary<int, GameObject>();
		public UILabel GoldCount = null;
		private void Awake() {
			// Caches the four slot objects item1..item4 of each item panel under keys 1..4; a
			// missing child makes Find return null and the .gameObject access throw.
			for(int i=1;i<=4;i++){
				string itemName = "item"+i;
				GameObject item = MerchantShipPanel.transform.Find(itemName).gameObject;
				ClothesDictionary.Add(i,item);
			}
			
			for(int i=1;i<=4;i++){
				string itemName = "item"+i;
				GameObject item = CircusPanel.transform.Find(itemName).gameObject;
				SummonDictionary.Add(i,item);
			}
			
			UIEventListener.Get(ConfirmBtn).onClick = OnConfirmBtn;
			// Stays hidden until PlayOpenAnim activates it.
			gameObject.SetActive(false);
		}
		
		//点击确认按钮
		private void OnConfirmBtn(GameObject go){
			// The close tween and the roller's camera and state reset start in the same frame.
			PlayCloseAnim();
			InstanceRoller.Instance.FinishSettlementPanel();
		}
		
		//刷新副本面板（玩具木马）
		private void RefreshCarouselPanel() {
			int InstanceDiamond = InstanceRoller.Instance.GetInstanceGoldCount();
			GoldCount.text = InstanceDiamond.ToString();
		}
		
		//刷新副本面板（商船）
		private void RefreshMerchantShipPanel() {
			Dictionary<int,int> ItemList = InstanceRoller.Instance.GetInstanceRewardItemList();
			// Stays 6011..6014 when the first reward id falls in no other group, including when
			// the list is empty.
			int LoopStart = 6011;
			int LoopEnd = 6014;
			int ROLE_Catalogue = 0;
			// Only the first key of the reward list picks which group of four ids is shown.
			foreach(KeyValuePair<int, int> kv in ItemList){
				ROLE_Catalogue = kv.Key;
				break;
			}
			
			if(ROLE_Catalogue >= 6021 && ROLE_Catalogue <= 6024){
				LoopStart = 6021;
				LoopEnd = 6024;
			}
			if(ROLE_Catalogue >= 6031 && ROLE_Catalogue <= 6034){
				LoopStart = 6031;
				LoopEnd = 6034;
			}
			if(ROLE_Catalogue >= 6041 && ROLE_Catalogue <= 6044){
				LoopStart = 6041;
				LoopEnd = 6044;
			}
			if(ROLE_Catalogue >= 6051 && ROLE_Catalogue <= 6054){
				LoopStart = 6051;
				LoopEnd = 6054;
			}
			if(ROLE_Catalogue >= 6061 && ROLE_Catalogue <= 6064){
				LoopStart = 6061;
				LoopEnd = 6064;
			}
			int index = 1;
			// Fills slots 1..4 with the group's four ids in order, and an id missing from the
			// rewards shows +0; a first key of 6033 shows 6031..6034.
			for(int itemRes = LoopStart;itemRes <= LoopEnd; itemRes++){
				GameObject item = ClothesDictionary[index];
				ItemEntry itemEntry = ItemManager.GetInstance().GetItemEntry(itemRes);
				int itemCount = 0;
				if(ItemList.ContainsKey(itemRes)){
					itemCount = ItemList[itemRes];
				}
				item.transform.Find("Sprite").gameObject.GetComponent<UISprite>().spriteName = itemEntry.AtlasName;
				item.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "+"+itemCount;
				index ++;
			}
		}
		
		//刷新副本面板（马戏团）
		private void RefreshCircusPanel() {
			Dictionary<int,int> ItemList = InstanceRoller.Instance.GetInstanceRewardItemList();
			int LoopStart = 9011;
			int LoopEnd = 9014;
			int ROLE_Catalogue = 0;
			foreach(KeyValuePair<int, int> kv in ItemList){
				ROLE_Catalogue = kv.Key;
				break;
			}
			// Any other first key keeps the 9011..9014 group.
			if(ROLE_Catalogue >= 9021 && ROLE_Catalogue <= 9024){
				LoopStart = 9021;
				LoopEnd = 9024;
			}
			int index = 1;
			for(int itemRes = LoopStart;itemRes <= LoopEnd; itemRes++){
				GameObject item = SummonDictionary[index];
				ItemEntry itemEntry = ItemManager.GetInstance().GetItemEntry(itemRes);
				int itemCount = 0;
				if(ItemList.ContainsKey(itemRes)){
					itemCount = ItemList[itemRes];
				}
				item.transform.Find("Sprite").gameObject.GetComponent<UISprite>().spriteName = itemEntry.AtlasName;
				item.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "+"+itemCount;
				index ++;
			}
		}
		
		//刷新副本面板
		public void RefreshInstancePanel() {
			// Map indices other than 101 to 103 leave the panels as they were but still open the
			// popup.
			int InstanceMapIndex = MapManager.GetInstance().GetMapIndex();
			if(InstanceMapIndex == 101){
				CarouselPanel.SetActive(true);
				CircusPanel.SetActive(false);
				MerchantShipPanel.SetActive(false);
				RefreshCarouselPanel();
			}
			if(InstanceMapIndex == 102){
				CarouselPanel.SetActive(false);
				CircusPanel.SetActive(false);
				MerchantShipPanel.SetActive(true);
				RefreshMerchantShipPanel();
			}
			if(InstanceMapIndex == 103){
				CarouselPanel.SetActive(false);
				CircusPanel.SetActive(true);
				MerchantShipPanel.SetActive(false);
				RefreshCircusPanel();
			}
			PlayOpenAnim();
		}
		
		public void PlayCloseAnim(){
			// The oncomplete callback is found by name on this gameObject, so OnCloseAnimComplete
			// must keep its name.
			iTween.ScaleTo(ContentPanel,
				iTween.Hash("scale",Vector3.zero,
					"time",0.5f,
					"easeType",iTween.EaseType.easeInBack,
					"oncomplete","OnCloseAnimComplete",
					"oncompletetarget",gameObject
				)
			);
		}
		
		public void PlayOpenAnim(){
			gameObject.SetActive(true);
			// Starts from zero so every opening grows in, even if an earlier close was cut short.
			ContentPanel.transform.localScale = Vector3.zero;
			iTween.ScaleTo(ContentPanel,
				iTween.Hash("scale",Vector3.one,
					"time",0.5f,
					"easeType",iTween.EaseType.easeOutBack
				)
			);
		}
		
		private void OnCloseAnimComplete(){
			gameObject.SetActive(false);
		}
		
	}
}
