/*
 * Lets the user enter a gift code and send it to the server; every button on the panel, including
 * the background panelBtn, returns to the settings panel.
 */
using Assets.Script.Manager;
using Assets.Script.Network;
using UnityEngine;

namespace Assets.Script.View
{
    public class CdkeyPanel : MonoBehaviour
    {
        public UILabel CdkeyInput;
        public GameObject ConfirmBtn;
        public GameObject CancelBtn;
        public GameObject PanelBtn;

        /// <summary>
        /// Resets the input label to the prompt text each time the panel is shown; Awake runs
        /// first, so CdkeyInput is already assigned.
        /// </summary>
        void OnEnable()
        {
            CdkeyInput.text = "pls input cdkey";
        }

        // Use this for initialization
        void Awake()
        {
            {
                // These lookups overwrite whatever references were assigned to the public fields
                // in the inspector.
                CdkeyInput = transform.Find("panelbg/cdkeyInputbg/cdkeyInput").gameObject.GetComponent<UILabel>();
                ConfirmBtn = transform.Find("panelbg/confirmBtn").gameObject;
                PanelBtn = transform.Find("panelBtn").gameObject;
                CancelBtn = transform.Find("panelbg/cancelBtn").gameObject;
                UIEventListener.Get(PanelBtn).onClick = OnPanelBtnClick;
                UIEventListener.Get(ConfirmBtn).onClick = OnConfirmBtnClick;
                UIEventListener.Get(CancelBtn).onClick = OnCancelBtnClick;
            }
        }

        private void OnPanelBtnClick(GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.SettingPanel);

        }

        private void OnConfirmBtnClick(GameObject go)
        {
            // Sends the label's current text as is, then returns to settings without waiting for a
            // reply.
            var cdkeyStr = CdkeyInput.text;
            NetworkMgr.PSend.SEND_CG_REQ_GIFT_WORD(cdkeyStr);
            UIManager.GetInstance().ShowUi(UIManager.Panel.SettingPanel);
        }

        private void OnCancelBtnClick(GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.SettingPanel);
        }
    }
}
