/*
 * Shows a popup that previews one of three instances and lets the player enter it.
 * ShowInstancePreviewPanel stores the chosen type, fills the labels from MapManager data, scales
 * the background in from zero and starts a countdown coroutine that rewrites the time label once a
 * second. Play sends an enter-map request and then hides the panel, as the close button and the
 * touch-blocking layer also do. Hiding runs a scale-down tween whose completion callback
 * deactivates the panel's GameObject, and Unity stops the countdown coroutine when that happens.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Manager;
using Assets.Script.Common;
using Assets.Script.Network;

namespace Assets.Script.Instance
{
    public class InstancePreviewPanel : MonoBehaviour
    {
        /// <summary>
        /// The enum values are the instance ids passed to MapManager as int and to the enter-map
        /// request as uint.
        /// </summary>
        public enum InstanceType
        {
            Instance101=101,
            Instance102=102,
            Instance103=103
        }

        public UISprite Panelbg;
        public GameObject CloseBtn;
        public UILabel TimeLabel;
        public UILabel TimesLabel;
        public UILabel OutputLabel;
        public GameObject PlayBtn;

        /// <summary>
        /// Clicks on this layer close the panel, the same as the close button.
        /// </summary>
        public GameObject DisableTouchLayer;

        public UILabel TitleLabel;

        public InstanceType CurInstanceType=InstanceType.Instance101;

        private void Awake()
        {
            UIEventListener.Get(PlayBtn).onClick = OnPlayBtnClick;
            UIEventListener.Get(DisableTouchLayer).onClick = OnDisableTouchLayerClick;
            UIEventListener.Get(CloseBtn).onClick = OnDisableTouchLayerClick;
        }

        /// <summary>
        /// Loops until the GameObject is deactivated, reading the instance's refresh time against
        /// server time each second.
        /// </summary>
        IEnumerator ShowRemainTime()
        {
            while(true)
            {
                InstanceObject instance = MapManager.GetInstance().GetInstanceObject((int)CurInstanceType);
                int serverTime = TimeManager.GetInstance().GetServerTime();
                int refreshTime = (int)instance.FreshTime;
                int remain = refreshTime - serverTime;
                vp_TimeUtility.Units remainUnits = vp_TimeUtility.TimeToUnits(remain);

                // D2 pads each unit to two digits, so 5 seconds is shown as "05".
                string showStr=string.Format("{0:D2}:{1:D2}:{2:D2}",remainUnits.hours,remainUnits.minutes,remainUnits.seconds);

                TimeLabel.text=showStr;
                yield return new WaitForSeconds(1);
            }
        }

        void OnDisableTouchLayerClick(GameObject go)
        {
            HideInstancePreviewPanel();
        }

        void OnPlayBtnClick(GameObject go)
        {
            AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button);
            NetworkMgr.PSend.SEND_CG_REQ_ENTER_MAP((uint)this.CurInstanceType);
            HideInstancePreviewPanel();
        }

        
        public void ShowInstancePreviewPanel(InstanceType instanceType)
        {
            this.CurInstanceType = instanceType;
            RefreshInstancePreviewPanel();
            this.gameObject.SetActive(true);
            GameObject bg=Panelbg.gameObject;
            // Starting from zero scale lets the easeOutBack tween grow the background with a
            // slight overshoot.
            bg.transform.localScale=Vector3.zero;

            iTween.ScaleTo(bg, iTween.Hash("scale", Vector3.one, "time", 0.5,"easeType",iTween.EaseType.easeOutBack));
            // The countdown starts only after the labels and type are set, because it reads
            // CurInstanceType.
            StartCoroutine(ShowRemainTime());
        }

        public void HideInstancePreviewPanel()
        {
            GameObject bg=Panelbg.gameObject;
            // iTween calls PlayComplete on this GameObject when the tween ends and passes this
            // GameObject as the argument.
            iTween.ScaleTo(bg, iTween.Hash("scale", Vector3.zero, "time", 0.5,"easeType",iTween.EaseType.easeInBack,
                                           "oncomplete","PlayComplete","oncompletetarget",this.gameObject,"oncompleteparams",this.gameObject));
        }

        void PlayComplete(GameObject go)
        {
            // Deactivation happens only after the shrink animation, so the panel stays visible
            // while it closes.
            go.SetActive(false);
        }

        void RefreshInstancePreviewPanel()
        {
            InstanceObject instanceObject=MapManager.GetInstance().GetInstanceObject((int)CurInstanceType);
            InstanceConf conf =MapManager.GetInstance().GetInstanceConf((int) CurInstanceType);

            int curTimes=(int)instanceObject.Times;
            int maxTimes=MapManager.GetInstance().GetInstanceMaxTimes((int)CurInstanceType);

            // Shows used versus maximum entries, for example "2/5".
            TimesLabel.text=curTimes+"/"+maxTimes;

            switch(CurInstanceType)
            {
                case InstanceType.Instance101:
                    Panelbg.spriteName = "instance101";
                    // The NGUI colour tags [00ff00] and [-] draw the word between them in green.
                    OutputLabel.text = "output:[00ff00]Gold[-]";
                    TitleLabel.text = "Carousel";
                    break;
                case InstanceType.Instance102:
                    Panelbg.spriteName = "instance102";
                    OutputLabel.text = "output:[00ff00]clothes[-]";
                    TitleLabel.text = "Merchant ship";
                    break;
                case InstanceType.Instance103:
                    Panelbg.spriteName = "instance103";
                    OutputLabel.text = "output:[00ff00]pet[-]";
                    TitleLabel.text = "Circus";
                    break;

            }
        }
    }
}
