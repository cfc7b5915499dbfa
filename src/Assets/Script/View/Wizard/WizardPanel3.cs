/*
 * Runs the third tutorial step. An arrow is kept horizontally above the basket, and the step
 * advances when PlayStep is called. On enable the talk label appears after 1 s, and 3 s later
 * WizardState opens the step. PlayStep then acts once: it hides the arrow, shows the lucky-draw
 * bar, retypes the talk text and calls FinishWizard(Wizard3) 5 s later.
 */
using UnityEngine;
using System.Collections;

using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View.Wizard
{
    public class WizardPanel3 : MonoBehaviour 
    {

        /// <summary>
        /// One-shot guard: PlayStep does nothing after its first accepted call.
        /// </summary>
        public bool StepState = false;

        public Camera MainCamera = null;
        public Camera UiCamera = null;

        public Transform Basket = null;

        public GameObject Jiantou = null;
        public GameObject LuckyDrawBar = null;

        public GameObject TalkLabel = null;

        /// <summary>
        /// Stays false until 4 s after enable (1 s plus 3 s in PlayTalkBox). PlayStep is ignored
        /// before then.
        /// </summary>
        public bool WizardState = false;

        /// <summary>
        /// Each missing scene object leaves its field null instead of throwing, so Update can call
        /// this again next frame.
        /// </summary>
        void OnPreInit()
        {
            GameObject mainCamera = GameObject.Find("Main Camera");
            GameObject uiCamera = GameObject.Find("UI Root/Camera");
            GameObject basket = GameObject.Find("Dynamic/basket/lankuang");
            MainCamera = mainCamera ? mainCamera.GetComponent<Camera>() : null;
            UiCamera = uiCamera ? uiCamera.GetComponent<Camera>() : null;
            Basket = basket ? basket.transform : null;
        }

        public void PlayStep()
        {
            if (!WizardState)
            {
                return;
            }

            if (StepState)
            {
                return;
            }

            StepState = true;

            // These lookups cover a PlayStep call that arrives before Start has filled the fields.
            if (!Jiantou)
            {
                Jiantou = transform.Find("jiantou").gameObject;
            }
                
            Jiantou.SetActive(false);

            if (!LuckyDrawBar)
            {
                LuckyDrawBar = transform.Find("luckydrawBar").gameObject;
            }

            LuckyDrawBar.SetActive(true);

            StartCoroutine(DelayClose());

            if (!TalkLabel)
            {
                TalkLabel = transform.Find("talkBox/wizardLabel").gameObject;
            }
  
            // Toggling the label around the text change and rewinding the TypewriterEffect makes
            // the new sentence type out from its first letter.
            TalkLabel.SetActive(false);
            TalkLabel.GetComponent<UILabel>().text = "Machine spins when the meter is full.";

            TalkLabel.SetActive(true);
            TalkLabel.GetComponent<TypewriterEffect>().ResetToBeginning();
        }

        IEnumerator DelayClose()
        {
            yield return new WaitForSeconds(5);

            WizardManager.GetInstance().FinishWizard(WizardManager.WizardType.Wizard3);
        }

        void OnEnable()
        {
            StartCoroutine(PlayTalkBox());
        }

        IEnumerator PlayTalkBox()
        {
            yield return new WaitForSeconds(1f);
            TalkLabel.SetActive(true);

            yield return new WaitForSeconds(3f);
            WizardState = true;
        }

        void Start() 
        {
            Jiantou = transform.Find("jiantou").gameObject;
            TalkLabel = transform.Find("talkBox/wizardLabel").gameObject;
            LuckyDrawBar = transform.Find("luckydrawBar").gameObject;
        }

        void Update ()
        {
            if (MainCamera == null || UiCamera == null || Basket == null)
            {
                OnPreInit();
                // Not all in the scene yet: tried again next frame.
                if (MainCamera == null || UiCamera == null || Basket == null)
                {
                    return;
                }
            }

            Vector3 PointA = Basket.position;
            // Projects the basket through the main camera to screen space, then back into the UI
            // camera's world space. Only x is copied, so the arrow keeps its own height and depth.
            Vector3 screenPosA = MainCamera.WorldToScreenPoint(PointA);
            Vector3 desA = UiCamera.ScreenToWorldPoint(screenPosA);

            Vector3 tempV = Jiantou.transform.position;
            tempV.x = desA.x;
            Jiantou.transform.position = tempV;
        }
	}
}
