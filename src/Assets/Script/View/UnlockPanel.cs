/*
 * Runs the map-unlock reward panel: three gift boxes spin open, reveal the rewards set for
 * MapManager's current RewardMapIndex, then fly to the head panel before the reward is requested
 * from the server. OnEnable rewinds every tween and transform, hides each gift's four reward
 * widgets, fills their contents through RefreshUnlockPanel and starts a timed sound sequence. When
 * each gift's first TweenRotation ends, it calls OnFinished1, 2 or 3, which shows the widget for
 * unlock entry 0, 1 or 2 and swaps that box's sprite. The confirm button starts
 * PlayCollectAnimation, which sends SEND_CG_REQ_GET_MAP_REWARD and returns to the Begin panel.
 * OnEnable relies on Awake having already found the gifts, and Unity runs Awake first on
 * activation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View
{
	public class UnlockPanel : MonoBehaviour {

        /// <summary>
        /// Gift1 to Gift3 are replaced in Awake by the children under unlockBg, so values set in
        /// the inspector are overwritten.
        /// </summary>
        public GameObject Gift1 = null;
        public GameObject Gift2 = null;
        public GameObject Gift3 = null;
        /// <summary>
        /// Destination of the collect animation. Its world position is read when that animation
        /// starts.
        /// </summary>
        public Transform TargetTransform = null;

        /// <summary>
        /// Order matters here. RefreshUnlockPanel pairs GiftList[j] with unlock entry j, which
        /// matches the fixed indices 0 to 2 used by OnFinished1 to 3.
        /// </summary>
        public List<GameObject> GiftList = null;

		// Use this for initialization
		void Awake()
        {
            Gift1 = transform.Find("unlockBg/gift1").gameObject;
            Gift2 = transform.Find("unlockBg/gift2").gameObject;
            Gift3 = transform.Find("unlockBg/gift3").gameObject;
            GiftList = new List<GameObject>() { Gift1, Gift2, Gift3 };

            // GetComponent returns a single TweenRotation, so only the first one on each gift gets
            // the callback, while OnEnable plays all of them. The reveal fires when that first
            // tween ends.
            EventDelegate.Add(Gift1.GetComponent<TweenRotation>().onFinished, OnFinished1);
            EventDelegate.Add(Gift2.GetComponent<TweenRotation>().onFinished, OnFinished2);
            EventDelegate.Add(Gift3.GetComponent<TweenRotation>().onFinished, OnFinished3);

            // Assigning onClick replaces any earlier handler on the button rather than adding
            // another one.
            UIEventListener.Get(transform.Find("unlockBg/confirmBtn").gameObject).onClick = ButtonClick;

            // Looked up outside this panel, under the scene's "UI Root". PlayCollectAnimation
            // repeats this lookup if the reference has become null or destroyed.
            TargetTransform = GameObject.Find("UI Root").gameObject.transform.Find("FunctionPanel/HeadPanel/SpriteHeadBg");
        }

        void OnEnable() 
        {
            // Full alpha undoes the near-transparent tint that ButtonClick applies, so a reopened
            // panel shows its background again.
            transform.Find("unlockBg/unlockBg").gameObject.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);

            //礼盒打开第一步
            TweenRotation[] tweenRotationList1 = Gift1.GetComponents<TweenRotation>();
            TweenRotation[] tweenRotationList2 = Gift2.GetComponents<TweenRotation>();
            TweenRotation[] tweenRotationList3 = Gift3.GetComponents<TweenRotation>();
   
            // ResetToBeginning before PlayForward rewinds tweens that finished on an earlier
            // showing, so every opening replays from the start.
            foreach(TweenRotation x in tweenRotationList1)
            {
                x.ResetToBeginning();
                x.PlayForward();
            }
            foreach (TweenRotation x in tweenRotationList2)
            {
                x.ResetToBeginning();
                x.PlayForward();
            }
            foreach (TweenRotation x in tweenRotationList3)
            {
                x.ResetToBeginning();
                x.PlayForward();
            }

            //礼盒摆放位置
            TweenPosition TP1 = transform.Find("unlockBg/gift1").gameObject.GetComponent<TweenPosition>();
            // Resets to the closed-box sprite, replacing the opened sprite that an OnFinished
            // callback set last time.
            Gift1.GetComponent<UISprite>().spriteName = "giftBack";
            // Position, rotation and scale are restored by hand because PlayCollectAnimation's
            // iTween moved each gift onto the target and shrank it to 0.2 scale.
            Gift1.transform.localPosition = TP1.from;
            Gift1.transform.localEulerAngles = Vector3.zero;
            Gift1.transform.localScale = Vector3.one;
            TP1.ResetToBeginning();
            TP1.PlayForward();

            TweenPosition TP2 = transform.Find("unlockBg/gift2").gameObject.GetComponent<TweenPosition>();
            Gift2.GetComponent<UISprite>().spriteName = "giftBack";
            Gift2.transform.localPosition = TP2.from;
            Gift2.transform.localEulerAngles = Vector3.zero;
            Gift2.transform.localScale = Vector3.one;
            TP2.ResetToBeginning();
            TP2.PlayForward();

            TweenPosition TP3 = transform.Find("unlockBg/gift3").gameObject.GetComponent<TweenPosition>();
            Gift3.GetComponent<UISprite>().spriteName = "giftBack";
            Gift3.transform.localPosition = TP3.from;
            Gift3.transform.localEulerAngles = Vector3.zero;
            Gift3.transform.localScale = Vector3.one;
            TP3.ResetToBeginning();
            TP3.PlayForward();

            // Re-shown here because ButtonClick deactivates the button.
            transform.Find("unlockBg/confirmBtn").gameObject.SetActive(true);
            transform.Find("unlockBg/confirmBtn").gameObject.GetComponent<TweenPosition>().ResetToBeginning();
            transform.Find("unlockBg/confirmBtn").gameObject.GetComponent<TweenPosition>().PlayForward();

            // giftCup is hidden by ButtonClick too, so it is reactivated here, and its scale and
            // position tweens rewind and replay.
            transform.Find("unlockBg/giftCup").gameObject.SetActive(true);
            transform.Find("unlockBg/giftCup").gameObject.GetComponent<TweenScale>().ResetToBeginning();
            transform.Find("unlockBg/giftCup").gameObject.GetComponent<TweenScale>().PlayForward();
            transform.Find("unlockBg/giftCup").gameObject.GetComponent<TweenPosition>().ResetToBeginning();
            transform.Find("unlockBg/giftCup").gameObject.GetComponent<TweenPosition>().PlayForward();

            // Every gift starts with all four reward widgets hidden. Only the OnFinished callbacks
            // show one, after the box has spun.
            foreach (GameObject x in GiftList)
            {
                x.transform.Find("rewardUnlockParValue").gameObject.SetActive(false);
                x.transform.Find("rewardUnlockMultPower").gameObject.SetActive(false);
                x.transform.Find("rewardRewardGold").gameObject.SetActive(false);
                x.transform.Find("rewardRewardItem").gameObject.SetActive(false);
            }

            // Fills the hidden widgets' icons and counts now, so they already hold the right
            // content when a callback shows them.
            RefreshUnlockPanel();
            // Unity stops this coroutine if the panel's GameObject is deactivated before it ends.
            StartCoroutine(PlayAudioEffect());
        }

        /// <summary>
        /// Plays sound cues on a fixed schedule counted from OnEnable, each wait adding to the one
        /// before: Star at 0.1 s, Message at 1.9, 2.2 and 2.5 s, then Booked at 3.0, 3.5 and 4.0 s.
        /// The schedule is not tied to the tweens' own durations.
        /// </summary>
        IEnumerator PlayAudioEffect() 
        {
            yield return new WaitForSeconds(0.1f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Star, false, false, true);

            yield return new WaitForSeconds(1.8f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Message, false, false, true);

            yield return new WaitForSeconds(0.3f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Message, false, false, true);

            yield return new WaitForSeconds(0.3f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Message, false, false, true);

            yield return new WaitForSeconds(0.5f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Booked, false, false, true);

            yield return new WaitForSeconds(0.5f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Booked, false, false, true);

            yield return new WaitForSeconds(0.5f);
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Booked, false, false, true);
        }

        /// <summary>
        /// Writes each gift's reward content from the current reward map's unlock list. Example
        /// with two entries: gift1 and gift2 are filled, and gift3 meets the Count &lt;= j check
        /// with j = 2 and is skipped. OnFinished3 likewise returns, so that box stays closed.
        /// </summary>
        private void RefreshUnlockPanel()
        {
            int MapIndex = MapManager.GetInstance().RewardMapIndex;
        	UnlockConf unlockConf = MapManager.GetInstance().GetUnlockConf(MapIndex);

            // With an empty list every widget is left untouched. The OnFinished callbacks also
            // return early in that case.
            if (unlockConf.unlockList.Count == 0) return;
            int j = 0;
			foreach (GameObject x in GiftList)
			{
				GameObject rewardUnlockParValue = x.transform.Find("rewardUnlockParValue").gameObject;
				GameObject rewardUnlockMultPower = x.transform.Find("rewardUnlockMultPower").gameObject;
				GameObject rewardRewardGold = x.transform.Find("rewardRewardGold").gameObject;
				GameObject rewardRewardItem = x.transform.Find("rewardRewardItem").gameObject;

                // continue skips j++, but once j reaches Count every later gift is skipped as
                // well.
                if (unlockConf.unlockList.Count <= j)
                {
                    continue;
                }
                UnlockObject unlockObject = unlockConf.unlockList[j];

				x.GetComponent<UISprite>().spriteName = "giftBack";

				// ItemType selects the widget to fill. Type 1 sets only the icon on
				// rewardUnlockParValue. Type 2 sets the icon and "X"+count on rewardRewardItem.
				// Type 3 sets "X"+count on rewardUnlockMultPower. Type 4 sets the plain count on
				// rewardRewardGold. Any other type writes nothing but still advances j.
				switch (unlockObject.ItemType)
				{
					case 1:
					{
						int itemID = unlockObject.ItemIndex;
						ItemEntry itemEntry = ItemManager.GetInstance().GetItemEntry(itemID);
						// An unknown item ID leaves that widget's icon as it was. j still
						// advances, so later gifts keep their pairing.
						if (itemEntry == null)
						{
							break;
						}
						
						rewardUnlockParValue.transform.Find("unlockIcon").gameObject.GetComponent<UISprite>().spriteName = itemEntry.AtlasName;
						break;
					}
					case 2:
					{
						int itemID = unlockObject.ItemIndex;
						ItemEntry itemEntry = ItemManager.GetInstance().GetItemEntry(itemID);
						if (itemEntry == null)
						{
							break;
						}

						rewardRewardItem.transform.Find("Icon").gameObject.GetComponent<UISprite>().spriteName = itemEntry.AtlasName;
						rewardRewardItem.transform.Find("Count").gameObject.GetComponent<UILabel>().text = "X" + unlockObject.ItemCount;
						break;
					}
					case 3:
					{
						rewardUnlockMultPower.transform.Find("doubleLabel").gameObject.GetComponent<UILabel>().text = "X" + unlockObject.ItemCount;
						break;
					}
					case 4:
					{
						rewardRewardGold.transform.Find("coinCountLabel").gameObject.GetComponent<UILabel>().text = unlockObject.ItemCount.ToString();
						break;
					}
				}
                j++;
			}
        }

        /// <summary>
        /// Flies the three gifts to TargetTransform, 0.2 s apart, each shrinking to 0.2 scale over
        /// 1 s. Gift3 starts at 0.4 s and lands at 1.4 s. The final 1.05 s wait ends at 1.45 s,
        /// just after that, and only then is the reward request sent and the Begin panel shown.
        /// </summary>
        IEnumerator PlayCollectAnimation()
        {
            // Both Hashtables are shared by all three gifts, so changing an entry affects every
            // gift.
            Hashtable scaleArgs = new Hashtable();
            Hashtable moveArgs = new Hashtable();

            if (!TargetTransform)
            {
                TargetTransform = GameObject.Find("UI Root").gameObject.transform.Find("FunctionPanel/HeadPanel/SpriteHeadBg");
            }

            if (!TargetTransform)
            {
                TargetTransform = GameObject.Find("UI Root").gameObject.transform.Find("FunctionPanel/HeadPanel/SpriteHeadBg");
            }

            // The target's world position is captured once here. Later movement of the target is
            // not followed.
            moveArgs.Add("position", TargetTransform.position);
            moveArgs.Add("time", 1f);
            moveArgs.Add("easeType", iTween.EaseType.linear);

            scaleArgs.Add("scale", Vector3.one * 0.2f);
            scaleArgs.Add("time", 1f);
            scaleArgs.Add("easeType", iTween.EaseType.easeInQuad);

            iTween.ScaleTo(Gift1, scaleArgs);
            iTween.MoveTo(Gift1, moveArgs);

            yield return new WaitForSeconds(0.2f);

            iTween.ScaleTo(Gift2, scaleArgs);
            iTween.MoveTo(Gift2, moveArgs);

            yield return new WaitForSeconds(0.2f);

            iTween.ScaleTo(Gift3, scaleArgs);
            iTween.MoveTo(Gift3, moveArgs);

            yield return new WaitForSeconds(1.05f);

            // The map index is read again at send time and cast to uint for the request.
            NetworkMgr.PSend.SEND_CG_REQ_GET_MAP_REWARD((uint)MapManager.GetInstance().RewardMapIndex);

            UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
        }

        /// <summary>
        /// Hides the cup, nearly hides the background and deactivates the button before the collect
        /// animation starts. OnEnable undoes all three. With the button inactive, a second press
        /// cannot start another animation.
        /// </summary>
        void ButtonClick(GameObject button)
        {
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Button, false, false, true);
            transform.Find("unlockBg/giftCup").gameObject.SetActive(false);
            transform.Find("unlockBg/unlockBg").gameObject.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.01f);
            button.SetActive(false);
            
            StartCoroutine(PlayCollectAnimation());

        }

		/// <summary>
		/// Reveal for box 1, from entry 0; an empty unlock list leaves the box empty.
		/// </summary>
		public void OnFinished1() 
		{
            // The config is fetched on each callback rather than cached, so it reflects
            // RewardMapIndex at the moment the tween ends.
            int MapIndex = MapManager.GetInstance().RewardMapIndex;
            UnlockConf unlockConf = MapManager.GetInstance().GetUnlockConf(MapIndex);
            if (unlockConf.unlockList.Count <= 0)
            {
                return;
            }

            UnlockObject unlockObject = unlockConf.unlockList[0];
            // Same object as Gift1, found again by path.
            UISprite sprite = transform.Find("unlockBg/gift1").gameObject.GetComponent<UISprite>();

			GameObject rewardUnlockParValue = Gift1.transform.Find("rewardUnlockParValue").gameObject;
			GameObject rewardUnlockMultPower = Gift1.transform.Find("rewardUnlockMultPower").gameObject;
			GameObject rewardRewardGold = Gift1.transform.Find("rewardRewardGold").gameObject;
			GameObject rewardRewardItem = Gift1.transform.Find("rewardRewardItem").gameObject;

			// Types 1 and 3 switch the box to "GiftGoldUnlock" and types 2 and 4 to "giftGold",
			// each showing the widget RefreshUnlockPanel filled. Any other type leaves the box on
			// "giftBack" with nothing shown.
			switch (unlockObject.ItemType)
			{
				case 1:
				{
                    rewardUnlockParValue.SetActive(true);
					sprite.spriteName = "GiftGoldUnlock";
					break;
				}
				case 2:
				{
                    rewardRewardItem.SetActive(true);
					sprite.spriteName = "giftGold";
					break;
				}
				case 3:
				{
                    rewardUnlockMultPower.SetActive(true);
					sprite.spriteName = "GiftGoldUnlock";
					break;
				}
				case 4:
				{
                    rewardRewardGold.SetActive(true);
					sprite.spriteName = "giftGold";
					break;
				}
			}
		}

		/// <summary>
		/// Reveal for box 2; with fewer than two entries in the unlock list the box stays empty.
		/// </summary>
		public void OnFinished2() 
		{
            // Same steps as OnFinished1, using entry 1 and Gift2.
            int MapIndex = MapManager.GetInstance().RewardMapIndex;
            UnlockConf unlockConf = MapManager.GetInstance().GetUnlockConf(MapIndex);
            if (unlockConf.unlockList.Count <= 1)
            {
                return;
            }

            UnlockObject unlockObject = unlockConf.unlockList[1];
            UISprite sprite = transform.Find("unlockBg/gift2").gameObject.GetComponent<UISprite>();

			GameObject rewardUnlockParValue = Gift2.transform.Find("rewardUnlockParValue").gameObject;
			GameObject rewardUnlockMultPower = Gift2.transform.Find("rewardUnlockMultPower").gameObject;
			GameObject rewardRewardGold = Gift2.transform.Find("rewardRewardGold").gameObject;
			GameObject rewardRewardItem = Gift2.transform.Find("rewardRewardItem").gameObject;

			switch (unlockObject.ItemType)
			{
				case 1:
				{
                    rewardUnlockParValue.SetActive(true);
					sprite.spriteName = "GiftGoldUnlock";
					break;
				}
				case 2:
				{
                    rewardRewardItem.SetActive(true);
					sprite.spriteName = "giftGold";
					break;
				}
				case 3:
				{
                    rewardUnlockMultPower.SetActive(true);
					sprite.spriteName = "GiftGoldUnlock";
					break;
				}
				case 4:
				{
                    rewardRewardGold.SetActive(true);
					sprite.spriteName = "giftGold";
					break;
				}
			}
		}

		/// <summary>
		/// Reveal for box 3; with fewer than three entries in the unlock list the box stays empty.
		/// </summary>
		public void OnFinished3() 
		{
            // Same steps as OnFinished1, using entry 2 and Gift3.
            int MapIndex = MapManager.GetInstance().RewardMapIndex;
            UnlockConf unlockConf = MapManager.GetInstance().GetUnlockConf(MapIndex);
            if (unlockConf.unlockList.Count <= 2)
            {
                return;
            }

            UnlockObject unlockObject = unlockConf.unlockList[2];
            UISprite sprite = transform.Find("unlockBg/gift3").gameObject.GetComponent<UISprite>();

			GameObject rewardUnlockParValue = Gift3.transform.Find("rewardUnlockParValue").gameObject;
			GameObject rewardUnlockMultPower = Gift3.transform.Find("rewardUnlockMultPower").gameObject;
			GameObject rewardRewardGold = Gift3.transform.Find("rewardRewardGold").gameObject;
			GameObject rewardRewardItem = Gift3.transform.Find("rewardRewardItem").gameObject;

			switch (unlockObject.ItemType)
			{
				case 1:
				{
                    rewardUnlockParValue.SetActive(true);
					sprite.spriteName = "GiftGoldUnlock";
					break;
				}
				case 2:
				{
                    rewardRewardItem.SetActive(true);
					sprite.spriteName = "giftGold";
					break;
				}
				case 3:
				{
                    rewardUnlockMultPower.SetActive(true);
					sprite.spriteName = "GiftGoldUnlock";
					break;
				}
				case 4:
				{
                    rewardRewardGold.SetActive(true);
					sprite.spriteName = "giftGold";
					break;
				}
			}
		}
	}
}
