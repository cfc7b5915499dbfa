/*
 * Lets the player pull the lucky-draw lever by clicking it. Update turns a left click on the
 * LuckyDrawBar layer into StartLuckyDraw, but only when touch is enabled and the manager's status
 * check passes. StartLuckyDraw refuses below 40 coins. Otherwise it swings the lever down and back
 * through two chained iTween callbacks, marks LuckyDrawManager as rolling, sends the start request
 * and ends the Wizard4 step.
 */
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.Control
{
    /// <summary>
    /// 拉霸机脚本
    /// </summary>
    public class LuckyDrawFingerEvent : MonoBehaviour
    {
        void Update()
        {
            //检测鼠标左键按下
            if (!Input.GetMouseButtonDown(0))
            {
                return;
            }

            //检测UI遮挡
            if (UIManager.GetInstance().CheckTouchEnable())
            {
                //获取虚拟鼠标射线
                LayerMask mask = (LayerMask)(1 << LayerMask.NameToLayer("LuckyDrawBar"));
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The ray reaches 1200 units and tests only colliders on the LuckyDrawBar layer,
                // so clicks on anything else do nothing.
                if (Physics.Raycast(ray, out hit, 1200, mask.value))
                {
                    if (LuckyDrawManager.GetInstance().CheckLuckyDrawStatus())
                    {
                        StartLuckyDraw();
                    }
                }
            }
        }

        /// <summary>
        /// 开始抽取
        /// </summary>
        public void StartLuckyDraw()
        {
            int cost = 40;

            //判断魔法币不足
            int moneyCount = (int)PlayerManager.GetInstance().GetPlayUser().CurMoney;
            // This only compares against the balance and subtracts nothing. With CurMoney 35 the
            // tip is shown and the method stops.
            if (cost > moneyCount)
            {
                UIManager.GetInstance().ShowTips("Coin not enough", Color.white, 1);
                return;
            }

            //播放avatar动作
            AvatarManager.GetInstance().PlayAvatarAni(AvatarManager.AnimationType.PullingTheHandle);

            // Stops the idle animation so it does not fight the iTween rotation; LuckyDrawFinish
            // plays it again.
            gameObject.GetComponent<Animation>().Stop();
            //动作刷拉霸机动作
            iTween.RotateAdd(gameObject, iTween.Hash("z", -36f, "time", 0.4f, "easetype", iTween.EaseType.linear,
                "oncomplete", "LuckyDrawPushComplete", "oncompletetarget", gameObject));
            //网络
            LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawRoll);

            // Read before FinishWizard below, so the second argument is 20 only when Wizard4 is
            // the current step at click time.
            if (WizardManager.GetInstance().CurrentWizardType == WizardManager.WizardType.Wizard4)
            {
                NetworkMgr.PSend.SEND_CG_REQ_ROTATE_START(2, 20);
            }
            else
            {
                NetworkMgr.PSend.SEND_CG_REQ_ROTATE_START(2, 0);
            }

            WizardManager.GetInstance().FinishWizard(WizardManager.WizardType.Wizard4);
            //去除手指新手动画
            CoinManager.GetInstance().SetActiveState();
        }

        /// <summary>
        /// iTween calls this and LuckyDrawFinish by the names in the hash, so renaming either
        /// leaves the lever mid-swing.
        /// </summary>
        private void LuckyDrawPushComplete()
        {
            iTween.RotateAdd(gameObject, iTween.Hash("z", 36, "time", 0.4f,
                "oncomplete", "LuckyDrawFinish", "oncompletetarget", gameObject));
        }
        private void LuckyDrawFinish()
        {
            gameObject.GetComponent<Animation>().Play();
        }

    }
}
