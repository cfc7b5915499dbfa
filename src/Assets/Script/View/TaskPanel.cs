/*
 * Shows the current task with its progress, reward and refresh cost, and lets the player claim the
 * reward or pay to refresh the task. The claim and refresh buttons only send requests to the
 * server. The labels are redrawn by RefreshTaskPanel when the panel opens and whenever
 * OnTaskChange runs. Opening locks other UI touches and scales the content up. A click on the
 * touch-blocking layer scales it down and deactivates the panel when that animation ends.
 */
using UnityEngine;

using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View
{
    /// <summary>
    /// 任务面板
    /// </summary>
    public class TaskPanel : MonoBehaviour {
        //面板数据
        public UILabel TaskContentLabel;
        public UISlider TaskSlider;
        public UILabel TaskProgressLabel;

        public GameObject CollectBtn;		//领取奖励按钮
        public GameObject ResetBtn;			//刷新任务按钮
        public UISprite RewardSprite;		//奖励图标
        public UILabel RewardCount;			//奖励数量

        public GameObject RefreshPanel;
        public UILabel RefreshLabel;
        public GameObject RefreshCancel;
        public GameObject RefreshConfirm;
        public GameObject ContentBg;
        public GameObject DisableTouchLayer;
        private void Awake()
        {
            UIEventListener.Get(CollectBtn).onClick = OnCollectBtnClick;
            UIEventListener.Get(ResetBtn).onClick = OnResetBtnClick;
            UIEventListener.Get(DisableTouchLayer).onClick = OnDisableTouchLayerClick;
            UIEventListener.Get(RefreshCancel).onClick = OnRefreshCancelBtnClick;
            UIEventListener.Get(RefreshConfirm).onClick = OnRefreshConfirmBtnClick;
            // The observer is added with the string OnTaskChange, which matches the private method
            // below that redraws the panel.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnTaskChange");
        }

        private void OnRefreshCancelBtnClick(GameObject go)
        {
            RefreshPanel.SetActive(false);
        }

        private void OnRefreshConfirmBtnClick(GameObject go)
        {
            //发送服务器请求任务刷新
            NetworkMgr.PSend.SEND_CG_REQ_MSGID(Msg.MsgId.ID_FreshTask);
            RefreshPanel.SetActive(false);
        }

        private void OnCollectBtnClick(GameObject go)
        {
            NetworkMgr.PSend.SEND_CG_REQ_MSGID(Msg.MsgId.ID_FinishTask);
        }

        private void OnResetBtnClick(GameObject go)
        {
            RefreshPanel.SetActive(true);
        }

        private void OnTaskChange()
        {
            RefreshTaskPanel();
        }
        /// <summary>
        /// 任务按钮点击后
        /// </summary>
        public void OnTaskBtnClick()
        {
            PlayOpenAnim();
            RefreshTaskPanel();
        }

        private void OnDisableTouchLayerClick(GameObject go)
        {
            PlayCloseAnim();
        }
        /// <summary>
        /// 刷新任务面板
        /// </summary>
        public void RefreshTaskPanel()
        {
            var curTaskObject = TaskManager.GetInstance().GetCurTaskObject();
            // A task index of 0 leaves every label as it was and skips the button updates.
            if (curTaskObject.Entry.TaskIndex == 0)
            {
                return;
            }
            //设置面板数据
            TaskContentLabel.text = curTaskObject.Entry.TaskContent;
            var targetCount = curTaskObject.Entry.TargetCount;
            var curNum = (int)curTaskObject.Num;

            // For example, Num 3 with TargetCount 10 gives a slider value of 0.3, the text 3/10
            // and a disabled collect button.
            var progress = (float)curNum / (float)targetCount;
            TaskSlider.value = progress;
            TaskProgressLabel.text = curNum + "/" + targetCount;
            RewardSprite.spriteName = curTaskObject.Entry.RewardSprite;
            RewardCount.text = curTaskObject.Entry.RewardCount.ToString();

            var cost = TaskManager.GetInstance().GetTaskRefreshCost();
            var curCoin = (int)PlayerManager.GetInstance().GetPlayUser().CurMoney;
            RefreshLabel.text = cost.ToString();
            // Claiming is enabled only once progress reaches or passes the target.
            CollectBtn.GetComponent<UIButton>().isEnabled = curNum >= targetCount;
            // Refreshing needs a nonzero cost that the player's current coins cover, so a cost of
            // 0 keeps the button disabled.
            ResetBtn.GetComponent<UIButton>().isEnabled = cost != 0 && curCoin >= cost;
        }
        /// <summary>
        /// 播放面板关闭动画
        /// </summary>
        public void PlayCloseAnim()
        {
            // The refresh prompt is hidden so it does not stay open over the shrinking content.
            RefreshPanel.SetActive(false);
            iTween.ScaleTo(ContentBg, iTween.Hash(
                "scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack
                , "oncomplete", "OnCloseAnimComplete", "oncompletetarget", gameObject));
            // Touches are unlocked as the close animation starts, not when it ends.
            UIManager.GetInstance().SetNguiTouchLock(false);
        }
        /// <summary>
        /// 播放面板开启动画
        /// </summary>
        public void PlayOpenAnim()
        {
            // The touch lock comes first and activation second, so other panels can't be clicked
            // while this one grows in.
            UIManager.GetInstance().SetNguiTouchLock(true);
            gameObject.SetActive(true);
            // The scale starts at zero so the grow tween plays from nothing, even if a close tween
            // left it partway.
            ContentBg.transform.localScale = Vector3.zero;
            iTween.ScaleTo(ContentBg, iTween.Hash(
                "scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
        }
        /// <summary>
        /// iTween calls this when the close scale ends, so the panel is deactivated only after it
        /// has shrunk.
        /// </summary>
        private void OnCloseAnimComplete()
        {
            gameObject.SetActive(false);
        }
    }
}
