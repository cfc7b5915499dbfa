/*
 * Shows the share reward for the player's current level and lets the player collect it. The panel
 * opens and closes with a scale tween on ContentBg. Opening also refreshes the display, and the
 * OnFaceBookChange notification refreshes it again while the panel listens. Collecting sends
 * request 2 to the server and closes at once, without waiting for a reply.
 */
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View
{
    /// <summary>
    /// Social share reward panel. FaceBookState 0 means not yet shared, 1 means ready to collect, 2
    /// means collected: the progress stays and the collect button is disabled.
    /// </summary>
    public class FacebookPanel : MonoBehaviour
    {
        public UISlider ProgressSlider;
        public UILabel ProgressLabel;
        public UILabel GoldLabel;
        public UILabel RainbowLabel;
        public GameObject CloseBtn;
        public GameObject ShareBtn;
        public GameObject CollectBtn;

        public GameObject ContentBg;
        // Use this for initialization
        void Start()
        {
            UIEventListener.Get(CloseBtn).onClick = OnCloseBtnClick;
            UIEventListener.Get(ShareBtn).onClick = OnShareBtnClick;
            UIEventListener.Get(CollectBtn).onClick = OnCollectBtnClick;
            // Registered under the name of the handler below, which reads the state and rewards
            // again.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnFaceBookChange");
        }

        void OnCloseBtnClick(GameObject go)
        {
            PlayCloseAnim();
        }

        void OnShareBtnClick(GameObject go)
        {
            // Closes the panel only; no request is sent.
            PlayCloseAnim();
        }

        void OnCollectBtnClick(GameObject go)
        {
            NetworkMgr.PSend.SEND_CG_REQ_SHARE_FB(2);
            PlayCloseAnim();
        }

        public void PlayCloseAnim()
        {
            iTween.ScaleTo(ContentBg, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack,
                                                "oncomplete", "OnCloseAnimComplete", "oncompletetarget", gameObject));
        }

        public void PlayOpenAnim()
        {
            gameObject.SetActive(true);
            ContentBg.transform.localScale = Vector3.zero;
            iTween.ScaleTo(ContentBg, iTween.Hash("scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
            // Refreshes right away so that the state is current on open.
            OnFaceBookChange();
        }

        void OnFaceBookChange()
        {
            int state = (int)PlayerManager.GetInstance().GetPlayUser().FaceBookState;
            ExpConf expConf = PlayerManager.GetInstance().GetExpConf(PlayerManager.GetInstance().GetPlayUser().CurLevel);
            // Reward amounts come from the level's experience config, not from the state.
            GoldLabel.text = expConf.ShareGoldCount.ToString();
            RainbowLabel.text = expConf.ShareRainbowCount.ToString();
            // States outside 0 to 2 leave the slider, label and button as they were.
            switch (state)
            {
                case 0:
                    ProgressSlider.value = 0;
                    ProgressLabel.text = "0/1";
                    CollectBtn.GetComponent<UIButton>().isEnabled = false;
                    break;
                case 1:
                    ProgressSlider.value = 1;
                    ProgressLabel.text = "1/1";
                    CollectBtn.GetComponent<UIButton>().isEnabled = true;
                    break;
                case 2:
                    CollectBtn.GetComponent<UIButton>().isEnabled = false;
                    break;
            }
        }

        private void OnCloseAnimComplete()
        {
            // Deactivated only when the shrink tween completes.
            gameObject.SetActive(false);
        }
    }
}
