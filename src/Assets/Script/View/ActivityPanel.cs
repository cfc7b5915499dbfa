/*
 * Displays the current activity's name, description, icon and progress, and sends a reward request
 * from the winner button. Start caches the label and sprite references, then marks the panel
 * initialized. RefreshInfo runs from Start, from the OnActivityInfoChange notification and from
 * each later OnEnable. The close button returns to the play panel in the game scene, and to the
 * begin panel anywhere else.
 */
using System;
using Assets.Script.Manager;
using Assets.Script.Network;
using UnityEngine;

namespace Assets.Script.View
{
    // 活动界面
    public class ActivityPanel : MonoBehaviour
    {
        private UILabel _titleLabel;
        private UILabel _contentLabel;
        private UILabel _paceLabel;
        private UISprite _activityIconSprite;
        private GameObject _winnerBtn;
        /// <summary>
        /// Set at the end of Start. It keeps OnEnable, which Unity runs before Start on first
        /// activation, from refreshing before the label references are cached.
        /// </summary>
        private bool isInitial;
        private UISprite _activityIcon;
        // Use this for initialization
        void Start()
        {
            {
                var closeBtn = transform.Find("activityBg/closeBtn").gameObject;
                UIEventListener.Get(closeBtn).onClick = OnCloseBtnClick;
            }

            _winnerBtn = transform.Find("activityBg/winnerBtn").gameObject;
            UIEventListener.Get(_winnerBtn).onClick = OnWinnerBtnClick;

            _titleLabel = transform.Find("activityBg/title/titleLabel").gameObject.GetComponent<UILabel>();
            _contentLabel = transform.Find("activityBg/content/contentLabel").gameObject.GetComponent<UILabel>();
            _paceLabel = transform.Find("activityBg/activityPace/paceLabel").gameObject.GetComponent<UILabel>();
            _activityIconSprite = transform.Find("activityBg/activityPace/activityIcon").gameObject.GetComponent<UISprite>();
            _activityIcon = transform.Find("activityBg/title/titilebg/activityIcon").gameObject.GetComponent<UISprite>();

            isInitial = true;
            NotificationCenter.DefaultCenter().AddObserver(this, "OnActivityInfoChange");
            RefreshInfo();
        }

        private void OnCloseBtnClick(GameObject go)
        {
            // The close target depends on the scene that is currently loaded.
            if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.GameScene)
            {
                UIManager.GetInstance().ShowUi(UIManager.Panel.PlayPanel);
            }
            else
            {
                UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
            }
        }

        void OnEnable()
        {
            if (isInitial)
                RefreshInfo();
        }

        private void OnWinnerBtnClick(GameObject go)
        {
            AudioHelper.GetInstance().PlayAudio(gameObject);

            NetworkMgr.PSend.SEND_CG_REQ_GET_ACTIVITY_REWARD();
        }

        private void OnActivityInfoChange()
        {
            RefreshInfo();
        }

        private void RefreshInfo()
        {
            var activity = ActivityManager.GetInstance().getCurActivityInfo();
            ActivityConf conf = null;
            if (activity != null)
            {
                conf = ActivityManager.GetInstance().getActivityConf(activity.Id);
            }

            // With no current activity or no matching config, the method returns and the labels
            // keep their earlier contents.
            if (activity == null || conf == null)
            {
                return;
            }

            _titleLabel.text = conf.Name;
            // Turns literal backslash-n and backslash-r sequences in the config text into real
            // line breaks.
            var desc = conf.Desc.Replace("\\n","\n");
            desc = desc.Replace("\\r","\r");
            _contentLabel.text = desc;
            _activityIconSprite.spriteName = conf.Icon;
            _activityIcon.spriteName = conf.Icon;

            // While progress is short of the target, the [610404] color tag comes after the count,
            // so only "/target" is tinted, e.g. "3[610404]/5". Once the target is reached, the
            // whole text is tinted.
            if (activity.Num < conf.Num)
            {
                _paceLabel.text = string.Format("{0}[610404]/{1}",activity.Num,conf.Num);
            }
            else
            {
                _paceLabel.text = string.Format("[610404]{0}/{1}",activity.Num,conf.Num);
            }
            

            // State 0 shows the button disabled, state 1 shows it enabled, and any other state
            // hides it.
            if (activity.State == 0)
            {
                _winnerBtn.SetActive(true);
                _winnerBtn.GetComponent<UIButton>().isEnabled = false;
            }
            else if (activity.State == 1)
            {   
                _winnerBtn.SetActive(true);
                _winnerBtn.GetComponent<UIButton>().isEnabled = true;
            }
            else
            {
                _winnerBtn.SetActive(false);
            }
        }
    }
}
