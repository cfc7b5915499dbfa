/*
 * Shows the talk label 1 s after each enable. PlayStep moves the tip animation to
 * NextTipsTransform's local position and types a new sentence into the label.
 */
using UnityEngine;
using System.Collections;

using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View.Wizard
{
    public class WizardPanel8 : MonoBehaviour 
    {
        /// <summary>
        /// TipsAnim and NextTipsTransform are never assigned in this class, so they must be set on
        /// the component in the scene.
        /// </summary>
        public GameObject TipsAnim = null;
        public GameObject TalkLabel = null;
        public Transform NextTipsTransform = null;

        // Use this for initialization
        void Start()
        {
            TalkLabel = transform.Find("talkBox/wizardLabel").gameObject;
        }

        public void PlayStep()
        {
            TipsAnim.transform.localPosition = NextTipsTransform.localPosition;

            TalkLabel.SetActive(false);
            TalkLabel.GetComponent<UILabel>().text = "You can use it now!";

            TalkLabel.SetActive(true);
            TalkLabel.GetComponent<TypewriterEffect>().ResetToBeginning();
        }

        void OnEnable()
        {
            StartCoroutine(PlayTalkBox());
        }

        IEnumerator PlayTalkBox()
        {
            yield return new WaitForSeconds(1f);
            TalkLabel.SetActive(true);
        }
    }
}
