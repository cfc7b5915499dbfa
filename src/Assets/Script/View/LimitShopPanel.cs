namespace Assets.Script.View
{
    using Assets.Script.Manager;
    using Assets.Script.Network;

    using UnityEngine;

    /// <summary>
    /// The limit shop panel.
    /// </summary>
    public class LimitShopPanel : MonoBehaviour
    {
        /// <summary>
        /// The disable touch layer.
        /// </summary>
        public GameObject DisableTouchLayer;

        /// <summary>
        /// The buy btn.
        /// </summary>
        public GameObject BuyBtn;

        /// <summary>
        /// The content panel.
        /// </summary>
        public GameObject ContentPanel;

        /// <summary>
        /// The close btn.
        /// </summary>
        public GameObject CloseBtn;

        /// <summary>
        /// The start.
        /// </summary>
        private void Start()
        {
            UIEventListener.Get(this.DisableTouchLayer).onClick = this.OnDisableTouchLayerClick;
            UIEventListener.Get(this.BuyBtn).onClick = this.OnBuyBtnClick;
            UIEventListener.Get(this.CloseBtn).onClick = this.OnCloseBtnClick;
        }

        /// <summary>
        /// The on buy btn click.
        /// </summary>
        /// <param name="go">
        /// The go.
        /// </param>
        private void OnBuyBtnClick(GameObject go)
        {
            // The panel starts hiding before the buy request is sent, and it is not reopened
            // whatever the server replies.
            AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1f, "Sounds/");
            this.HideLimitShopPanel();
            // Item id 13 is the fixed product that this limited offer sells.
            int itemId = 13;
            NetworkMgr.PSend.SEND_CG_REQ_BUY_ITEM((uint)itemId);
        }

        /// <summary>
        /// The on close btn click.
        /// </summary>
        /// <param name="go">
        /// The go.
        /// </param>
        private void OnCloseBtnClick(GameObject go)
        {
            this.HideLimitShopPanel();
        }

        /// <summary>
        /// The on disable touch layer click.
        /// </summary>
        /// <param name="go">
        /// The go.
        /// </param>
        private void OnDisableTouchLayerClick(GameObject go)
        {
            this.HideLimitShopPanel();
        }

        /// <summary>
        /// The show limit shop panel.
        /// </summary>
        public void ShowLimitShopPanel()
        {
            // The panel has to be active before iTween can run a tween on its child.
            this.gameObject.SetActive(true);
            // Scale starts at zero so the content pops in with an overshoot.
            this.ContentPanel.transform.localScale = Vector3.zero;

            iTween.ScaleTo(this.ContentPanel, iTween.Hash("scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
        }

        /// <summary>
        /// The hide limit shop panel.
        /// </summary>
        public void HideLimitShopPanel()
        {
            // After the shrink tween, PlayComplete on this object deactivates it. Deactivating at
            // once would cut the animation short.
            iTween.ScaleTo(this.ContentPanel, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack, "oncomplete", "PlayComplete", "oncompletetarget", this.gameObject, "oncompleteparams", this.gameObject));
        }

        /// <summary>
        /// The play complete.
        /// </summary>
        /// <param name="go">
        /// The go.
        /// </param>
        private void PlayComplete(GameObject go)
        {
            // go is this panel's own gameObject, passed in as oncompleteparams.
            go.SetActive(false);
        }
    }
}
