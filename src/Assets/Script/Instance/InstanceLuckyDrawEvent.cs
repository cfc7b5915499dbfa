/*
 * Runs the instance-map lever and keeps the cost label and particle object in step with the
 * current map's roller cost. A left click on the LuckyDrawBar layer is checked against the
 * roller's status, the remaining cost and the player's rainbow chips. If all pass, StartLuckyDraw
 * swings the lever, marks the roller as rolling and sends the start request.
 */
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.Instance
{
    public class InstanceLuckyDrawEvent : MonoBehaviour
    {
        public InstanceRoller Roller;
        public UILabel CostMoney;
        public GameObject RollerPs;

        void Start()
        {
            OnInstanceChange();
            // OnInstanceChange runs once before registering, so the label is filled even if no
            // notification ever arrives.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnInstanceChange");
        }

        private void OnInstanceChange()
        {
            int mapIndex = MapManager.GetInstance().GetMapIndex();
            int rollerCost = MapManager.GetInstance().GetInstanceCostCount(mapIndex);
            CostMoney.text = rollerCost.ToString();
            // RollerPs is shown only while a draw still costs something; a cost of 0 hides it.
            if (rollerCost > 0)
            {
                RollerPs.SetActive(true);
            }
            else
            {
                RollerPs.SetActive(false);
            }
        }

        void Update()
        {
            //检测鼠标左键按下
            if (!Input.GetMouseButtonDown(0) || !UIManager.GetInstance().CheckTouchEnable())
            {
                return;
            }
            //获取虚拟鼠标射线
            LayerMask mask = (LayerMask)(1 << LayerMask.NameToLayer("LuckyDrawBar"));
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1200, mask.value))
            {
                if (Roller.CheckLuckyDrawStatus())
                {
                    int mapIndex = MapManager.GetInstance().GetMapIndex();
                    int rollerCost = MapManager.GetInstance().GetInstanceCostCount(mapIndex);

                    // A cost of 0 is treated as no draws left, not as a free draw.
                    if (rollerCost == 0)
                    {
                        UIManager.GetInstance().ShowTips("Times is over", Color.white, 1);
                        return;
                    }

                    int rainBowCoin = (int)PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin;
                    // With a cost of 3 and 2 chips the tip appears, while 3 chips is enough.
                    // Nothing is deducted here.
                    if (rainBowCoin < rollerCost)
                    {
                        UIManager.GetInstance().ShowTips("Rainbow chip not enough", Color.white, 1);
                        return;
                    }

                    StartLuckyDraw();
                }
            }
        }

        /// <summary>
        /// 开始抽取
        /// </summary>
        public void StartLuckyDraw()
        {
            // StartLuckyDraw checks nothing itself, so a caller other than Update skips the cost
            // and chip tests.
            gameObject.GetComponent<Animation>().Stop();
            //动作刷拉霸机动作
            iTween.RotateAdd(gameObject, iTween.Hash("z", -36f, "time", 0.4f, "easetype", iTween.EaseType.linear,
                "oncomplete", "LuckyDrawPushComplete", "oncompletetarget", gameObject));

            Roller.RollerState = InstanceRoller.InstanceRollerState.LuckyDrawRoll;

            //网络
            NetworkMgr.PSend.SEND_CG_REQ_INSTANCE_ROTATE_START(4);
        }

        /// <summary>
        /// Called by iTween through the name in the hash. It returns the lever 36 degrees and hands
        /// off to LuckyDrawFinish, which resumes the idle animation.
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
