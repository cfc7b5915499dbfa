/*
 * Gates the clothes button for the seventh tutorial step. The button is disabled on each enable; 1
 * s later the talk label shows, and 2.5 s after that the tip animation shows and the button is
 * enabled. A click marks Wizard7 finished and enters the clothes scene.
 */
using UnityEngine;
using System.Collections;

using Assets.Script.Manager;

namespace Assets.Script.View.Wizard
{
    public class WizardPanel7 : MonoBehaviour 
    {
        /// <summary>
        /// These three fields are never assigned in this class, so they must be set on the
        /// component in the scene.
        /// </summary>
        public GameObject TalkLabel = null;
        public GameObject ClothesBtn = null;
        public GameObject TipsAnim = null;

        void Start()
        {
            UIEventListener.Get(ClothesBtn).onClick = OnClothesBtnClick;
        }

        void OnClothesBtnClick(GameObject go)
        {
            WizardManager.GetInstance().FinishWizard(WizardManager.WizardType.Wizard7);

            SceneManager.GetInstance().EnterScene(SceneManager.Scene.ClothesScene);
        }

        void OnEnable()
        {
            ClothesBtn.GetComponent<UIButton>().isEnabled = false;

            StartCoroutine(PlayTalkBox());
        }

        IEnumerator PlayTalkBox()
        {
            yield return new WaitForSeconds(1f);
            TalkLabel.SetActive(true);

            yield return new WaitForSeconds(2.5f);
            TipsAnim.SetActive(true);
            ClothesBtn.GetComponent<UIButton>().isEnabled = true;
        }
    }
}
