/*
 * Shows the tutorial talk label 1 s after each enable. On first activation, Start finds TalkLabel
 * before that wait ends.
 */
using UnityEngine;
using System.Collections;

using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View.Wizard 
{
    public class WizardPanel4 : MonoBehaviour 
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
            yield return new WaitForSeconds(1f);
            TalkLabel.SetActive(true);
        }
	}
}
