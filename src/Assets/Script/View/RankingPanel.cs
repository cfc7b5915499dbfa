/*
 * Shows a leaderboard of up to 50 rows in a scroll grid. Awake builds all 50 row objects once,
 * styles the top three and alternate rows, wires the close button and four tab buttons, and
 * subscribes to a ranking-data notification. Each tab stores its ranking type in RankingType and
 * asks the server for that list. RefreshRankingPanel reads RankingType, takes the cached list from
 * PlayerManager, fills rows in list order, hides unused rows and updates the player's own slot and
 * value. OnEnable always resets to type 1 and redraws from cached data without sending a request.
 */
using Assets.Script.Manager;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 排行榜
/// </summary>
namespace Assets.Script.View
{
	public class RankingPanel : MonoBehaviour
	{
		/// <summary>
		/// 排行榜类型
		/// </summary>
		public uint RankingType;
		/// <summary>
		/// 排行榜牌的parent
		/// </summary>
		public GameObject Parent;
		/// <summary>
		/// 财富排行榜index
		/// </summary>
		public UIToggle Ranking1;
		/// <summary>
		/// 等级排行榜index
		/// </summary>
		public UIToggle Ranking2;
		/// <summary>
		/// 财富排行榜index
		/// </summary>
		public UIToggle Ranking3;
		/// <summary>
		/// 天虹数排行榜index
		/// </summary>
		public UIToggle Ranking4;
		/// <summary>
		/// 所有牌的字典
		/// </summary>
		public Dictionary<int,GameObject> RankingDictionary = new Dictionary<int, GameObject>(); 
		/// <summary>
		/// 排行榜的信息
		/// </summary>
		public Dictionary<int,global::Msg.Rank> RankDatas = new Dictionary<int, global::Msg.Rank>();  
		// Use this for initialization
		void Awake ()
		{
			// Rows are parented here; its parent must carry the UIScrollView that
			// RefreshRankingPanel resets.
			Parent = transform.Find("Scroll View/Grid").gameObject;
		    for (int j = 0; j < 50; j++)
		    {
			    GameObject rankingItem = ResManager.GetInstance().CreateGameObject("Prefab/UI/Ranking/RankingItem",true);
			    rankingItem.name = j.ToString();
			    rankingItem.transform.parent = Parent.transform;
			    rankingItem.transform.localPosition = Vector3.zero;
			    rankingItem.transform.localScale = Vector3.one;
                string atlasName = string.Empty;
			    // Positions 0, 1 and 2 get medal sprites; every row from position 3 on shares the
			    // plain place sprite.
			    if (j == 0)
				    atlasName = "FirstPlace";
			    else if(j == 1)
				    atlasName = "SecondPlace";
			    else if(j == 2)
				    atlasName = "ThirdPlace";
			    else
				    atlasName = "RankingPlace";
			    rankingItem.transform.Find ("RankingIcon").gameObject.GetComponent<UISprite> ().spriteName = atlasName;
			    // The label is one-based: row 0 reads 1 and row 49 reads 50.
			    rankingItem.transform.Find ("RankingIcon/rankingIndex").gameObject.GetComponent<UILabel> ().text = (j + 1).ToString();
			    // Odd positions (the 2nd, 4th and so on) get a blue background tint, which gives
			    // alternating stripes.
			    if (j % 2 == 1)
			    {
				    rankingItem.transform.Find ("Rankingbg").gameObject.GetComponent<UISprite> ().color = new Color (47/255f,94/255f,176/255f);
			    }
                RankingDictionary.Add(j, rankingItem);
		    }
			GameObject closeBtn = transform.Find ("CloseBtn").gameObject;
			UIEventListener.Get(closeBtn).onClick = OnCloseClick;
			UIEventListener.Get(Ranking1.gameObject).onClick = OnRanking1BtnClick;
			UIEventListener.Get(Ranking2.gameObject).onClick = OnRanking2BtnClick;
			UIEventListener.Get(Ranking3.gameObject).onClick = OnRanking3BtnClick;
		    UIEventListener.Get(Ranking4.gameObject).onClick = OnRanking4BtnClick;
			// The name string equals the handler method OnRankingDateRefresh below.
			NotificationCenter.DefaultCenter().AddObserver(this,"OnRankingDateRefresh");

		}

		void OnRanking1BtnClick(GameObject go)
		{
			// RankingType is set before the request because RefreshRankingPanel reads it to choose
			// both the cached list and the icons.
			RankingType = 1;
			global::Assets.Script.Network.NetworkMgr.PSend.SEND_CG_REQ_RANK_DATA(1);
		}

		void OnRanking2BtnClick(GameObject go)
		{
			RankingType = 2;
			global::Assets.Script.Network.NetworkMgr.PSend.SEND_CG_REQ_RANK_DATA(2);
		}

		void OnRanking3BtnClick(GameObject go)
		{
			// This tab uses type 5, shown with the Coin icon and the Gold value.
			RankingType = 5;
			global::Assets.Script.Network.NetworkMgr.PSend.SEND_CG_REQ_RANK_DATA(5);
		}

		void OnRanking4BtnClick(GameObject go)
		{
			// This tab uses type 3, shown with the rainBrow icon and the Coin value.
			RankingType = 3;
			global::Assets.Script.Network.NetworkMgr.PSend.SEND_CG_REQ_RANK_DATA(3);
		}

		void OnEnable()
		{
			// The first tab is forced on to match RankingType = 1 below.
			Ranking1.Set(true);
			Ranking2.Set(false);
			Ranking3.Set(false);
		    Ranking4.Set(false);
			RankingType = 1;
			RefreshRankingPanel ();
		}

		void OnRankingDateRefresh()
		{
			RefreshRankingPanel ();
		}

		void OnCloseClick(GameObject go)
		{
			UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
		}
		/// <summary>
		/// 刷排行榜
		/// </summary>
		public void RefreshRankingPanel()
		{
			// Scrolls the list back to the top before the rows are rewritten.
			Parent.transform.parent.gameObject.GetComponent<UIScrollView> ().SetDragAmount (0, 0, false);
			RankDatas.Clear ();
			RankingObject rankingObject = PlayerManager.GetInstance ().GetRankingObject (RankingType);
			// With no cached list the method returns after clearing RankDatas, so the rows and the
			// my-ranking labels keep whatever they showed before.
			if (rankingObject == null)
				return;
			for (int i = 0; i < rankingObject.RankingList.Count; i++)
			{
				RankDatas.Add(i,rankingObject.RankingList[i]);
			}

			int count = 0;

			foreach (var rankItem in RankDatas)
			{
				count = rankItem.Key;
				global::Msg.Rank data = rankItem.Value;
				string userId = data.PlayerId.ToString ();
				string name = data.Name;
				int head = (int)data.Head;
				int level = (int)data.Lv;
				int vip = (int)data.Vip;
				// Entries beyond position 49 have no row and are skipped; a list of 60 fills rows
				// 0 to 49 only.
				if (!RankingDictionary.ContainsKey (count))
				{
					continue;
				}
				GameObject go = RankingDictionary [count];
				// Rows hidden by an earlier, shorter list are turned back on here.
				go.SetActive (true);
				go.transform.Find ("nameLabel").gameObject.GetComponent<UILabel> ().text = name;
				go.transform.Find ("userIdLabel").gameObject.GetComponent<UILabel> ().text = "ID:" + userId;
				HeadConf headConf = PlayerManager.GetInstance ().GetHeadConf (head);
				go.transform.Find ("headIcon").gameObject.GetComponent<UISprite> ().spriteName = headConf.AtlasName;
				go.transform.Find ("headIcon/levelIcon/levelLabel").gameObject.GetComponent<UILabel> ().text = level.ToString();
				go.transform.Find ("headIcon/vip").gameObject.GetComponent<UISprite> ().spriteName = "Vip" + vip;
				// The highlight child is shown only on the row whose PlayerId equals the logged-in
				// user's id.
				go.transform.Find ("Sprite").gameObject.SetActive (data.PlayerId == PlayerManager.GetInstance ().GetPlayUser ().UserId);
				// The score column depends on the type: 1 shows ConsumeGold with Coin, 2 shows
				// level with starLevel, 5 shows Gold with Coin, and 3 shows Coin with rainBrow.
				if (RankingType == 1)
				{
					int gold = (int)data.ConsumeGold;
					go.transform.Find ("coin").gameObject.GetComponent<UISprite> ().spriteName = "Coin";
					go.transform.Find ("coin/coinCountLabel").gameObject.GetComponent<UILabel> ().text = gold.ToString();
				}
				else if(RankingType == 2)
				{
					int gold = (int)data.Lv;
					go.transform.Find ("coin").gameObject.GetComponent<UISprite> ().spriteName = "starLevel";
					go.transform.Find ("coin/coinCountLabel").gameObject.GetComponent<UILabel> ().text = gold.ToString();
				}
				else if (RankingType == 5)
				{
					int gold = (int)data.Gold;
					go.transform.Find("coin").gameObject.GetComponent<UISprite>().spriteName = "Coin";
					go.transform.Find("coin/coinCountLabel").gameObject.GetComponent<UILabel>().text = gold.ToString();
				}
			    else if (RankingType == 3)
			    {
			        int gold = (int) data.Coin;
			        go.transform.Find("coin").gameObject.GetComponent<UISprite>().spriteName = "rainBrow";
			        go.transform.Find("coin/coinCountLabel").gameObject.GetComponent<UILabel>().text = gold.ToString();
			    }
			}
			// Hides the rows past the end of the list; with 12 entries rows 12 to 49 are hidden,
			// and with 50 or more none are.
			for (int i = RankDatas.Count;i<50;i++)
				RankingDictionary[i].SetActive(false);
			// The player's own position and value come straight from the cached object for every
			// type; only the icon below depends on RankingType.
			transform.Find ("RankingBg/MyRankingInfo/rankingLabel").gameObject.GetComponent<UILabel> ().text = rankingObject.MySlot.ToString ();
			transform.Find ("RankingBg/MyRankingInfo/GoldIcon/goldCount").gameObject.GetComponent<UILabel> ().text = rankingObject.Value.ToString();
			if (RankingType == 1)
			{
				transform.Find ("RankingBg/MyRankingInfo/GoldIcon").gameObject.GetComponent<UISprite> ().spriteName = "Coin";
			}
			else if(RankingType == 2)
			{
				transform.Find ("RankingBg/MyRankingInfo/GoldIcon").gameObject.GetComponent<UISprite> ().spriteName = "starLevel";
			}
			else if(RankingType ==5)
			{
				transform.Find("RankingBg/MyRankingInfo/GoldIcon").gameObject.GetComponent<UISprite>().spriteName = "Coin";
			}
		    else if (RankingType == 3)
		    {
		        transform.Find("RankingBg/MyRankingInfo/GoldIcon").gameObject.GetComponent<UISprite>().spriteName = "rainBrow";
		    }
		}
        
	}
}
