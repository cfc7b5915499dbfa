namespace Assets.Script.View
{
    using Assets.Script.Manager;

    using UnityEngine;

    /// <summary>
    /// The manual panel.
    /// </summary>
    public class ManualPanel : MonoBehaviour
    {
        /// <summary>
        /// The scroll view.
        /// </summary>
        public UIScrollView ScrollView;

        /// <summary>
        /// The start.
        /// </summary>
        private void Start()
        {
            GameObject closeBtn = this.transform.Find("CloseBtn").gameObject;
            UIEventListener.Get(closeBtn).onClick = this.OnCloseClick;
        }

        /// <summary>
        /// The on close click.
        /// </summary>
        /// <param name="go">
        /// The object.
        /// </param>
        private void OnCloseClick(GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
        }

        /// <summary>
        /// The on enable.
        /// </summary>
        private void OnEnable()
        {
            // Scrolling is reset to the top every time the manual is opened.
            this.ScrollView.SetDragAmount(0, 0, false);
        }
    }
}
