/*
 * Shows the achievement list as pooled, reused item rows under a scroll grid, and sends a claim
 * request when an item's confirm button is clicked. Start pre-builds 21 rows into AchItemQueue and
 * then calls RefreshAchievementPanel, which also runs on the OnAchievementRefresh notification.
 * Each refresh returns every displayed row to the queue, then takes rows back out with
 * GetAchievementItem and fills them with RefreshAchItem. Rows for achievements in the CanExcute
 * state are laid out after all the others. Rows left in the queue are hidden.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Manager;
using Assets.Script.Network;
using UnityEngine;

namespace Assets.Script.View
{
    public class AchievementPanel : MonoBehaviour
    {
        /// <summary>
        /// Grid object under the scroll view that every row is parented to; its parent carries the
        /// UIScrollView reset after each refresh.
        /// </summary>
        public GameObject Parent;
        /// <summary>
        /// Rows currently on screen, in display order; RefreshAchievementPanel moves all of them
        /// back into AchItemQueue before it rebuilds.
        /// </summary>
        public List<GameObject> ShowAchList = new List<GameObject>();
        /// <summary>
        /// Pool of idle rows; any row still here after a refresh is deactivated.
        /// </summary>
        public Queue<GameObject> AchItemQueue = new Queue<GameObject>();
        /// <summary>
        /// Maps display position k (0, 1, 2…) to the achievement drawn in that row, rebuilt on
        /// every refresh.
        /// </summary>
        public Dictionary<int, AchievementConf> ShowAchDictionary = new Dictionary<int, AchievementConf>();

        // Use this for initialization
        void Start()
        {
            Parent = transform.Find("Scroll View/Grid").gameObject;
            // Pre-creates 21 rows so that refreshes usually reuse pooled rows instead of
            // instantiating; these rows stay active until the first refresh hides the unused ones.
            for (var i = 1; i <= 21; i++)
            {
                var achievementItem = ResManager.GetInstance().CreateGameObject("Prefab/UI/Achievement/AchievementItem");
                achievementItem.transform.parent = Parent.transform;
                achievementItem.transform.localPosition = Vector3.zero;
                achievementItem.transform.localScale = Vector3.one;
                // The click handler is attached once, when a row is created, so a reused row keeps
                // it without rewiring.
                UIEventListener.Get(achievementItem.transform.Find("confirmBtn").gameObject).onClick =
                    OnAchievementBtnClick;
                AchItemQueue.Enqueue(achievementItem);
            }
            var closeBtn = transform.Find("CloseBtn").gameObject;
            UIEventListener.Get(closeBtn).onClick = OnCloseBtnClick;
            // Subscribes under the name OnAchievementRefresh, which matches the private handler
            // below that rebuilds the list.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnAchievementRefresh");
            RefreshAchievementPanel();
        }

        /// <summary>
        /// 成就领取按钮点击回调
        /// </summary>
        /// <param name="go"></param>
        private void OnAchievementBtnClick(GameObject go)
        {
            // The button's parent is the row root, which RefreshAchItem renames to ach.Index, so a
            // row named "7" sends a claim for achievement 7.
            var achievementId = int.Parse(go.transform.parent.gameObject.name);
            NetworkMgr.PSend.SEND_CG_REQ_FINISH_ACHIEVEMENT(achievementId);
            AudioHelper.GetInstance().PlayAudio(gameObject);
        }
        private void OnAchievementRefresh()
        {
            RefreshAchievementPanel();
        }
        public void OnCloseBtnClick(GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
        }

        /// <summary>
        /// Writes one achievement's text, icon, progress, button state and stripe color into a row,
        /// and places it at display slot index.
        /// </summary>
        public void RefreshAchItem(GameObject achItem, AchievementConf ach, int index)
        {
            string achName = ach.AchievementName;
            string achDesc = ach.AchievementDesc;
            string atlasName = ach.AtlasName;
            int rewardCount = ach.RewardCount;
            int showCount = ach.ShowCount;
            // Renaming the row is what lets OnAchievementBtnClick recover the achievement id from
            // the clicked button.
            achItem.name = ach.Index.ToString();
            achItem.transform.Find("RankingIcon").gameObject.GetComponent<UISprite>().spriteName = atlasName;
            achItem.transform.Find("achievementBg/achNameLabel").gameObject.GetComponent<UILabel>().text = achName;
            achItem.transform.Find("achievementBg/achDscLabel").gameObject.GetComponent<UILabel>().text = achDesc;
            achItem.transform.Find("Coin/rewardCountLabel").gameObject.GetComponent<UILabel>().text = rewardCount.ToString();
            achItem.transform.Find("achievementBg/achSlider/SliderLabel").gameObject.GetComponent<UILabel>().text = showCount + "/" + ach.TargetCount;
            // Progress fraction, e.g. ShowCount 3 with TargetCount 10 gives 0.3.
            achItem.transform.Find("achievementBg/achSlider").gameObject.GetComponent<UISlider>().value = (float)showCount / (float)ach.TargetCount;//设置成就Slider
            // Rows are stacked by slot, e.g. index 2 sits at local y = 330.
            achItem.transform.localPosition = new Vector3(0, 165 * index, 0);

            // Finished shows only finishBtn, UnComplete shows a disabled confirmBtn, and CanExcute
            // shows an enabled confirmBtn; any other state leaves both buttons as the row's
            // previous use set them.
            if (ach.State == (int)AchievementState.Finish)
            {
                achItem.transform.Find("confirmBtn").gameObject.SetActive(false);
                achItem.transform.Find("finishBtn").gameObject.SetActive(true);
            }
            else if (ach.State == (int)AchievementState.UnComplete)
            {
                achItem.transform.Find("finishBtn").gameObject.SetActive(false);
                achItem.transform.Find("confirmBtn").gameObject.SetActive(true);
                achItem.transform.Find("confirmBtn").gameObject.GetComponent<UIButton>().isEnabled = false;
            }
            else if (ach.State == (int)AchievementState.CanExcute)
            {
                achItem.transform.Find("confirmBtn").gameObject.GetComponent<UIButton>().isEnabled = true;
                achItem.transform.Find("confirmBtn").gameObject.SetActive(true);
                achItem.transform.Find("finishBtn").gameObject.SetActive(false);
            }

            // Alternates the background tint so odd slots differ from even (white) ones.
            if (index % 2 == 1)
            {
                achItem.transform.Find("achievementBg").gameObject.GetComponent<UISprite>().color = new Color(47.0f / 255.0f, 94.0f / 255.0f, 176.0f / 255.0f);
            }
            else
            {
                achItem.transform.Find("achievementBg").gameObject.GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f);
            }
        }

        /// <summary>
        /// 获取一个可复用的成就列表项目
        /// </summary>
        /// <returns></returns>
        public GameObject GetAchievementItem()
        {
            // Reuses a pooled row when one is available; otherwise it builds and wires a new row
            // the same way Start does.
            if (AchItemQueue.Count > 0)
            {
                var achItem = AchItemQueue.Dequeue();
                achItem.SetActive(true);
                return achItem;
            }
            var achievementItem = ResManager.GetInstance().CreateGameObject("Prefab/UI/Achievement/AchievementItem");
            achievementItem.transform.parent = Parent.transform;
            achievementItem.transform.localPosition = Vector3.zero;
            achievementItem.transform.localScale = Vector3.one;
            UIEventListener.Get(achievementItem.transform.Find("confirmBtn").gameObject).onClick =
                OnAchievementBtnClick;
            // A new row is not queued here; the caller adds it to ShowAchList, so it joins the
            // pool on the next refresh.
            return achievementItem;
        }

        /// <summary>
        /// 刷新成就面板
        /// </summary>
        public void RefreshAchievementPanel()
        {
            // Dictionary keyed by achievement type id, read for each id in the
            // Growth..GetDataBossMax range.
            var achDictionary = AchievementManager.GetInstance().GetShowDictionary();

            int k = 0;
            // Returning all shown rows to the pool first makes every row available for
            // reassignment in this pass.
            ShowAchDictionary.Clear();
            foreach (var item in ShowAchList)
            {
                AchItemQueue.Enqueue(item);
            }
            ShowAchList.Clear();

            // First pass lays out every achievement that is not in the CanExcute state, in type-id
            // order.
            for (var i = (int)AchievementType.Growth; i <= (int)AchievementType.GetDataBossMax; i++)
            {
                if (achDictionary.ContainsKey(i))
                {
                    var ach = achDictionary[i];

                    if (ach.State == (int)AchievementState.CanExcute)
                    {
                        continue;
                    }

                    ShowAchDictionary.Add(k, ach);

                    var achItem = GetAchievementItem();
                    ShowAchList.Add(achItem);
                    achItem.SetActive(true);
                    RefreshAchItem(achItem, ach, k);
                    k++;
                }
            }

            // Second pass continues k from where the first pass ended, so claimable achievements
            // follow all the others.
            for (var i = (int)AchievementType.Growth; i <= (int)AchievementType.GetDataBossMax; i++)
            {
                if (achDictionary.ContainsKey(i))
                {
                    var ach = achDictionary[i];

                    if (ach.State != (int)AchievementState.CanExcute)
                    {
                        continue;
                    }

                    ShowAchDictionary.Add(k, ach);

                    var achItem = GetAchievementItem();
                    ShowAchList.Add(achItem);
                    achItem.SetActive(true);
                    RefreshAchItem(achItem, ach, k);
                    k++;
                }
            }

            // Rows not taken during this refresh are still queued and are hidden here.
            foreach (var item in AchItemQueue)
            {
                item.SetActive(false);
            }
            // Resets the scroll view after the rows are rebuilt.
            Parent.transform.parent.gameObject.GetComponent<UIScrollView>().ResetPosition();

        }
    }
}
