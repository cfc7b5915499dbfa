/*
 * Quits the application when the confirm button is clicked; Start wires the click handler through
 * the UI event listener.
 */
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Network;
using Assets.Script.Manager;
namespace Assets.Script.Load
{
    public class QuitGamePanel : MonoBehaviour
    {
        public GameObject ConfirmBtn;
       

        void Start()
        {
            UIEventListener.Get(ConfirmBtn).onClick = this.OnConfirmBtnClick;
        }
        void Update()
        {
            
        }
        public void OnConfirmBtnClick(GameObject go)
        {

            Application.Quit();
        }
    }
}
