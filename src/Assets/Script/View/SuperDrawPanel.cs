/*
 * Runs a prize wheel that keeps spinning while it waits for the server to pick a slot, then slows
 * to a stop on that slot and returns to the play panel. A click sends the rotate request and
 * starts a fast spin. When each tween ends, SpinAccessComplete checks Result, which AnsNetWork
 * fills from the server reply, and either adds more whole turns or plays the final stopping turn.
 * After the stop, a coroutine waits, switches panels and tells the server the rotation is over.
 * OnEnable resets the wheel angle, Result and the click guard so the panel can be shown again.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Script.View
{
    /// <summary>
    /// 超级抽奖面板
    /// </summary>
    public class SuperDrawPanel : MonoBehaviour
    {
        /// <summary>
        /// Every iTween rotation is added onto this object's current angle. OnEnable resets the
        /// angle to zero so the stop-angle math starts from a known point.
        /// </summary>
        public GameObject SpinGameObject;
        public GameObject SpinBtn;
        public ParticleSystem SpinPs;
        public UILabel PoolPrizeLabel;
        /// <summary>
        /// Stays Unreturn until the server reply arrives, and SpinAccessComplete keeps the wheel
        /// turning for as long as it holds that value.
        /// </summary>
        public SuperDrawResult Result = SuperDrawResult.Unreturn;
        /// <summary>
        /// Click guard that is set true in Awake and OnEnable and cleared on the first click, so
        /// later clicks do nothing until the panel is enabled again.
        /// </summary>
        private bool _isCold;
        #region Mono

        private void OnEnable()
        {
            _isCold = true;
            Result = SuperDrawResult.Unreturn;
            if (SpinGameObject)
            {
                SpinGameObject.transform.localEulerAngles = Vector3.zero;
            }
            SpinPs.gameObject.SetActive(false);
            SpinBtn.GetComponent<UIButton>().isEnabled = true;
            var data = Manager.PlayerManager.GetInstance().GetPoolData();
            // Without pool data the prize label keeps whatever text it had before.
            if (data == null)
            {
                return;
            }
            PoolPrizeLabel.text = data.CurPool.ToString();
        }

        private void Awake ()
        {
            _isCold = true;
            UIEventListener.Get(SpinBtn).onClick = OnSpinBtnClick;
            // Server replies for this panel reach AnsNetWork through this handler, which is
            // registered once.
            Network.NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
            RefreshSuperDrawPanel();
        }

        private void RefreshSuperDrawPanel()
        {
            // Row i of the config fills the label under slot reward(i+1), so row 0 goes to
            // reward1, and column 1 is shown with a percent sign. A matching slot path must exist
            // for every row.
            var wReader = new CSVReader("Config/SuperDrawConf.csv");
            var nCount = wReader.getRowCount();
            for (var i = 0; i < nCount; i++)
            {
                var tr = transform.Find("SpinSprite/reward" + (i + 1) + "/rewardLabel");
                var tLabel = tr.gameObject.GetComponent<UILabel>();
                tLabel.text = wReader.getInt(i, 1) + "%";
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// 开始转动
        /// </summary>
        public void StartSpin()
        {
            SpinPs.gameObject.SetActive(true);
            SpinPs.Play();
            Manager.AudioHelper.GetInstance().PlayAudio(
                gameObject,
                Manager.AudioHelper.MusicTypeEffect.Dial,
                false, true, true);
            // The request is sent as the wheel starts, so the answer can arrive during the first
            // spin.
            Network.NetworkMgr.PSend.SEND_CG_REQ_MSGID(Msg.MsgId.ID_PoolRotate);
            var ht = new Hashtable();
            // 1800 degrees is five whole turns, so this tween ends at the same angle it started
            // from.
            ht.Add("amount", new Vector3(0, 0, 1800));
            ht.Add("time", 2f);
            ht.Add("easeType", iTween.EaseType.easeInQuad);
            ht.Add("oncomplete", "SpinAccessComplete");
            ht.Add("oncompletetarget", gameObject);
            iTween.RotateAdd(SpinGameObject, ht);
        }
        /// <summary>
        /// 服务器返回
        /// </summary>
        public void AnsNetWork(int id, System.IO.Stream body)
        {
            switch ((Msg.MsgId)id)
            {
                case Msg.MsgId.ID_PoolRotate:
                    {
                        var superDraw = new Msg.PoolRotate();
                        Msg.PoolRotate.Deserialize(body, superDraw);
                        // The server id is cast straight to the enum, so ids 1 to 8 map to
                        // JackPot1 to JackPot8.
                        Result = (SuperDrawResult)superDraw.Id;
                    }
                    break;
                case Msg.MsgId.ID_PoolRotateOver:
                    break;
            }
        }
        private void SpinAccessComplete()
        {
            // With no reply yet, the wheel adds two more whole turns (720 degrees) in one second
            // at constant speed and checks again when they end. This loop repeats until AnsNetWork
            // sets Result.
            if (Result == SuperDrawResult.Unreturn)
            {
                var ht = new Hashtable();
                ht.Add("amount", new Vector3(0, 0, 720));
                ht.Add("time", 1f);
                ht.Add("easeType", iTween.EaseType.linear);
                ht.Add("oncomplete", "SpinAccessComplete");
                ht.Add("oncompletetarget", gameObject);
                iTween.RotateAdd(SpinGameObject, ht);
                return;
            }
            // Each of the eight slots spans 45 degrees, and the extra 22.5 aims at the slot's
            // middle. For example, JackPot1 gives 67.5 and JackPot8 gives 382.5. Since every
            // earlier tween added whole turns, the wheel stops at this angle mod 360 past zero.
            var prizeAngle = 45 * (int)Result + 22.5f;
            var ht2 = new Hashtable();
            // The 1080 degrees add three more full turns so the five-second slowdown has room
            // before it lands.
            ht2.Add("amount", new Vector3(0, 0, 1080f + prizeAngle));
            ht2.Add("time", 5f);
            ht2.Add("easeType", iTween.EaseType.easeOutExpo);
            ht2.Add("oncomplete", "SpinEnd");
            ht2.Add("oncompletetarget", gameObject);
            iTween.RotateAdd(SpinGameObject, ht2);
        }

        private void SpinEnd()
        {
            StartCoroutine(CloseSuperDrawPanel());
        }

        private System.Collections.IEnumerator CloseSuperDrawPanel()
        {
            // The three-second pause keeps the landed result visible before the panel is replaced.
            yield return new WaitForSeconds(3);
            Manager.UIManager.GetInstance().ShowUi(Manager.UIManager.Panel.PlayPanel);
            Network.NetworkMgr.PSend.SEND_CG_REQ_MSGID(Msg.MsgId.ID_PoolRotateOver);
        }

        #endregion

        #region Button Event

        /// <summary>
        /// spin按钮点击
        /// </summary>
        /// <param name="go"></param>
        public void OnSpinBtnClick(GameObject go)
        {
            if (!_isCold)
            {
                return;
            }
            _isCold = false;
            // The button is greyed out along with the _isCold guard so the player sees that only
            // one spin is allowed.
            SpinBtn.GetComponent<UIButton>().isEnabled = false;
            StartSpin();
        }

        #endregion

        #region Enum
        public enum SuperDrawResult
        {
            /// <summary>
            /// Values start at 1 to match the server ids. Unreturn follows as 9 and only marks
            /// locally that no reply has come yet.
            /// </summary>
            JackPot1 = 1,
            JackPot2,
            JackPot3,
            JackPot4,
            JackPot5,
            JackPot6,
            JackPot7,
            JackPot8,
            Unreturn
        }
        #endregion
    }
}
