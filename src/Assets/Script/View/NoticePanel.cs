/*
 * Runs one reusable confirmation dialog with two buttons for four situations: quitting the game,
 * buying clothes, leaving a play session and reconnecting after a network failure.
 * RefreshNoticePanel stores the notice type and an optional parameter, then fills the title,
 * message and button texts for that type. Later clicks on either button branch on the stored type,
 * so the panel must be refreshed before it is shown. Button 1 is the confirming action in each
 * case, and button 2 backs out or, for reconnecting, quits.
 */
namespace Assets.Script.View
{
    using Assets.Script.Manager;
    using Assets.Script.Network;

    using UnityEngine;

    /// <summary>
    /// The notice panel.
    /// </summary>
    public class NoticePanel : MonoBehaviour
    {
        /// <summary>
        /// The _notice parameter.
        /// </summary>
        private object _noticeParameter;

        /// <summary>
        /// The _notice type.
        /// </summary>
        private UIManager.NoticeType _noticeType;

        /// <summary>
        /// The button 1.
        /// </summary>
        public GameObject Button1;

        /// <summary>
        /// The button 2.
        /// </summary>
        public GameObject Button2;

        /// <summary>
        /// The button 1 label.
        /// </summary>
        public UILabel Button1Label;

        /// <summary>
        /// The button 2 label.
        /// </summary>
        public UILabel Button2Label;

        /// <summary>
        /// The title label.
        /// </summary>
        public UILabel TitleLabel;

        /// <summary>
        /// The content label.
        /// </summary>
        public UILabel ContentLabel;

        /// <summary>
        /// The awake.
        /// </summary>
        private void Awake()
        {
            // Awake replaces whatever the inspector put in these public fields with children found
            // by fixed paths, so the hierarchy must keep these names.
            this.TitleLabel = this.transform.Find("panelbg/titleLabel").gameObject.GetComponent<UILabel>();
            this.ContentLabel = this.transform.Find("panelbg/contentBg/noticeLabel").gameObject.GetComponent<UILabel>();
            
            this.Button1 = this.transform.Find("panelbg/button1").gameObject;
            this.Button2 = this.transform.Find("panelbg/button2").gameObject;
            UIEventListener.Get(this.Button1).onClick = this.OnBtn1Click;
            UIEventListener.Get(this.Button2).onClick = this.OnBtn2Click;
            this.Button1Label = this.Button1.transform.Find("Label").gameObject.GetComponent<UILabel>();
            this.Button2Label = this.Button2.transform.Find("Label").gameObject.GetComponent<UILabel>();
        }

        /// <summary>
        /// The on btn 1 click.
        /// </summary>
        /// <param name="go">
        /// The object.
        /// </param>
        private void OnBtn1Click(GameObject go)
        {
            AudioHelper.GetInstance().PlayAudio(
               this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1f, "Sounds/");
            // Any notice type outside these four branches plays only the click sound and does
            // nothing else.
            if (this._noticeType == UIManager.NoticeType.ExitGameNotice)
            {
                Application.Quit();
            }
            else if (this._noticeType == UIManager.NoticeType.BuyClothesNotice)
            {
                // Unboxing only succeeds when the caller passed a boxed uint; a boxed int or a
                // null parameter would throw here.
                uint itemId = (uint)this._noticeParameter;
                NetworkMgr.PSend.SEND_CG_REQ_BUY_ITEM(itemId);
                // The purchase request is sent and the dialog is left right away, without waiting
                // for the server to reply.
                UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
            }
            else if (this._noticeType == UIManager.NoticeType.ExitPlayNotice)
            {
                // Confirming "Back to lobby" switches scenes instead of panels.
                SceneManager.GetInstance().EnterScene(SceneManager.Scene.RoomScene);
            }
            else if (this._noticeType == UIManager.NoticeType.ReconnectNotice)
            {
                // The reconnect attempt is started before the panel is swapped, and the panel
                // chosen depends only on the current scene, not on whether the connection
                // succeeds.
                NetworkMgr.GetInstance().ConnectGameServer();

                // In the game scene this returns to the play panel, and in any other scene to the
                // begin panel.
                UIManager.GetInstance().ShowUi(SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.GameScene ? UIManager.Panel.PlayPanel : UIManager.Panel.Begin);
            }
        }

        /// <summary>
        /// The on btn 2 click.
        /// </summary>
        /// <param name="go">
        /// The object.
        /// </param>
        private void OnBtn2Click(GameObject go)
        {
            AudioHelper.GetInstance().PlayAudio(
               this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1f, "Sounds/");
            // Declining a quit or a purchase both return to the begin panel, while declining to
            // leave play goes back to the play panel.
            if (this._noticeType == UIManager.NoticeType.ExitGameNotice)
            {
                UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
            }
            else if (this._noticeType == UIManager.NoticeType.BuyClothesNotice)
            {
                UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
            }
            else if (this._noticeType == UIManager.NoticeType.ExitPlayNotice)
            {
                UIManager.GetInstance().ShowUi(UIManager.Panel.PlayPanel);
            }
            else if (this._noticeType == UIManager.NoticeType.ReconnectNotice)
            {
                // On a reconnect notice button 2 is labelled "Quit", so declining to retry closes
                // the application.
                Application.Quit();
            }
        }

        /// <summary>
        /// The refresh notice panel.
        /// </summary>
        /// <param name="noticeType">
        /// The notice type.
        /// </param>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        public void RefreshNoticePanel(UIManager.NoticeType noticeType, object parameter)
        {
            // Both values are stored before the labels change, because the click handlers read
            // them later; a parameter is only used for purchase notices.
            this._noticeParameter = parameter;
            this._noticeType = noticeType;
            // The notice type chooses which text set to apply, and an unrecognised type leaves the
            // previous texts in place.
            if (noticeType == UIManager.NoticeType.ExitGameNotice)
            {
                this.RefreshExitGamePanel();
            }
            else if (noticeType == UIManager.NoticeType.BuyClothesNotice)
            {
                this.RefreshBuyClothesPanel();
            }
            else if (noticeType == UIManager.NoticeType.ExitPlayNotice)
            {
                this.RefreshExitPlayPanel();
            }
            else if (noticeType == UIManager.NoticeType.ReconnectNotice)
            {
                this.RefreshReconnectPanel();
            }
        }

        /// <summary>
        /// The refresh exit game panel.
        /// </summary>
        private void RefreshExitGamePanel()
        {
            // Every refresh method sets all four labels, so no text from an earlier notice
            // survives the switch.
            this.ContentLabel.text = "Do you want to quit Bunny Dozer?";
            this.TitleLabel.text = "quit game";
            this.Button1Label.text = "Yes";
            this.Button2Label.text = "No";
        }

        /// <summary>
        /// The refresh exit play panel.
        /// </summary>
        private void RefreshExitPlayPanel()
        {
            this.ContentLabel.text = "Back to lobby?";
            this.TitleLabel.text = "confirm";
            this.Button1Label.text = "Yes";
            this.Button2Label.text = "No";
        }

        /// <summary>
        /// The refresh reconnect panel.
        /// </summary>
        private void RefreshReconnectPanel()
        {
            // The button texts here are "Retry" and "Quit", matching the reconnect and quit
            // actions in the click handlers.
            this.ContentLabel.text = "Fail to communicate with the server. Please check your network connection.";
            this.TitleLabel.text = "confirm";
            this.Button1Label.text = "Retry";
            this.Button2Label.text = "Quit";
        }

        /// <summary>
        /// The refresh buy clothes panel.
        /// </summary>
        private void RefreshBuyClothesPanel()
        {
            this.ContentLabel.text = "Please confirm your purchase？";
            this.TitleLabel.text = "confirm";
            this.Button1Label.text = "Yes";
            this.Button2Label.text = "No";
        }
    }
}
