/*
 * Shows the tutorial talk label 0.5 s after each enable. On first activation, Start finds
 * TalkLabel before that wait ends.
 */
using UnityEngine;
using System.Collections;

using Assets.Script.Manager;

namespace Assets.Script.View.Wizard
{
    public class WizardPanel2 : MonoBehaviour 
    {
	    public GameObject TalkLabel = null;

        void Start() 
        {
            TalkLabel = transform.Find("talkBox/wizardLabel").gameObject;
        }

        void OnEnable()
        {
            StartCoroutine(PlayTalkBox());
        }

        IEnumerator PlayTalkBox()
        {
            yield return new WaitForSeconds(0.5f);
            TalkLabel.SetActive(true);
        }
	}
}
