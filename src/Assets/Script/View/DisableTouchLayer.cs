/*
 * A tap on the child named disableTouchLayer switches the UI to DefalutPanel, chosen per instance
 * in the inspector.
 */
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.View
{
    public class DisableTouchLayer : MonoBehaviour
    {
        public UIManager.Panel DefalutPanel;
        public GameObject DisableTouchLayerBtn;
        // Use this for initialization
        void Start()
        {
            // Overrides any inspector value with the child found by name.
            DisableTouchLayerBtn = transform.Find("disableTouchLayer").gameObject;
            UIEventListener.Get(DisableTouchLayerBtn).onClick = OnDisableTouchLayerBtnClick;
        }

        void OnDisableTouchLayerBtnClick(GameObject go)
        {
            UIManager.GetInstance().ShowUi(DefalutPanel);
        }
    }
}
