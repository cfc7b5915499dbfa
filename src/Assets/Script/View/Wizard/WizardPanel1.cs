/*
 * Runs the first tutorial step. On each enable the button is disabled, the talk label appears
 * after 1 s, and 2.5 s later the hand animation shows and the button is enabled. Clicking marks
 * Wizard1 finished and asks the server to enter map 1.
 */
using UnityEngine;
using System.Collections;

using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View.Wizard
{
    public class WizardPanel1 : MonoBehaviour 
    {
        public GameObject WizardBtn = null;
        public GameObject TalkLabel = null;
        public GameObject HandAnim = null;
	    // Use this for initialization
	    void Awake() 
        {
            // Resolved in Awake because OnEnable, which runs right after it, already needs
            // WizardBtn.
            TalkLabel = transform.Find("talkBox/wizardLabel").gameObject;
            HandAnim = transform.Find("shou").gameObject;
            WizardBtn = transform.Find("wizardBtn").gameObject;
        }

        void Start()
        {
            UIEventListener.Get(WizardBtn).onClick = OnWizardClick;
        }

        void OnEnable()
        {
            StartCoroutine(PlayTalkBox());
            WizardBtn.GetComponent<UIButton>().isEnabled = false;
        }

        IEnumerator PlayTalkBox()
        {
            yield return new WaitForSeconds(1f);
            TalkLabel.SetActive(true);

            yield return new WaitForSeconds(2.5f);
            HandAnim.SetActive(true);
            WizardBtn.GetComponent<UIButton>().isEnabled = true;
        }

        void OnWizardClick(GameObject go)
        {
            WizardManager.GetInstance().FinishWizard(WizardManager.WizardType.Wizard1);

            NetworkMgr.PSend.SEND_CG_REQ_ENTER_MAP(1);
        }
	}
}
