/*
 * Shows the talk label 0.5 s after each enable and, whatever the player does, marks Wizard5
 * finished 5 s after enable. Both coroutines start together, so the label is up for about 4.5 s
 * before the finish call.
 */
using UnityEngine;
using System.Collections;

using Assets.Script.Manager;

namespace Assets.Script.View.Wizard 
{
    public class WizardPanel5 : MonoBehaviour 
    {
        public GameObject TalkLabel = null;

        void Start()
        {
            TalkLabel = transform.Find("talkBox/wizardLabel").gameObject;
        }

        void OnEnable()
        {
            StartCoroutine(DelayClose());

            StartCoroutine(PlayTalkBox());
        }

        IEnumerator PlayTalkBox()
        {
            yield return new WaitForSeconds(0.5f);
            TalkLabel.SetActive(true);
        }

        IEnumerator DelayClose()
        {
            yield return new WaitForSeconds(5f);

            WizardManager.GetInstance().FinishWizard(WizardManager.WizardType.Wizard5);
        }
    }
}
