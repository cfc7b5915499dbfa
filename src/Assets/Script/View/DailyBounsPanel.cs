/*
 * Runs the daily bonus wheel. Twelve segments are labelled from the reward config, and a spin
 * button requests a result from the server. The wheel keeps rotating until the reply arrives, then
 * lands on the returned segment. AnsNetWork stores the reply in _result and in the player's
 * DailyBouns field, which the settlement panel shown afterwards reads. The spin steps are chained
 * through iTween oncomplete callbacks named by string.
 */
using Assets.Script.Manager;
using Assets.Script.Network;
using Msg;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Assets.Script.View
{
    public class DailyBounsPanel : MonoBehaviour
    {
        public GameObject DailyBouns;
        /// <summary>
        /// Set on the first spin click; nothing in this class clears it, so later clicks return
        /// early.
        /// </summary>
        private bool _dailyBounsStatus;
        /// <summary>
        /// Segment number from the server; zero means no reply yet.
        /// </summary>
        private uint _result;
        public GameObject Rabbit;

        void Start()
        {
            Rabbit = transform.Find("Avatar/Avatar/Rabbit").gameObject;
            DailyBouns = transform.Find("DailyBouns").gameObject;
            GameObject dailyBounsBtn = transform.Find("DailyBounsBtn").gameObject;
            UIEventListener.Get(dailyBounsBtn).onClick = OnDailyBounsClick;
            NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork); 
            RefreshDailyBounsPanel();
        }

        void RefreshDailyBounsPanel()
        {
            // Config ids run 1 to 12, matching the child nodes DailyBouns/1 to DailyBouns/12.
            for(int i = 1; i <= 12; i++)
            {
                DailyBounsConf dailyBounsConf = PlayerManager.GetInstance().GetDailyBounsConf(i);
                GameObject label = transform.Find("DailyBouns/" + i + "/Label").gameObject;
                label.GetComponent<UILabel>().text = dailyBounsConf.RewardCount.ToString();
            }
        }

        public void AnsNetWork(int id, Stream body)
        {
            MsgId opcode = (MsgId)id;
            switch (opcode)
            {
                case MsgId.ID_Rotate:
                    {
                        Rotate rotate = new Rotate();
                        Rotate.Deserialize(body, rotate);
                        _result = rotate.Id;
                        PlayerManager.GetInstance().GetPlayUser().DailyBouns = _result;
                        break;
                    }
                default:
                    break;
            }
        }

        private void OnEnable()
        {
            GameObject dailyBounsBtn = transform.Find("DailyBounsBtn").gameObject;
            dailyBounsBtn.GetComponent<UIButton>().isEnabled = true;
        }

        // Update is called once per frame
        void Update()
        {
            // Pins the rabbit to its parent's origin every frame.
            Rabbit.transform.localPosition = Vector3.zero;
        }

        void OnDailyBounsClick(GameObject go)
        {
            if (_dailyBounsStatus)
            {
                return;
            }
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Dial, false, true);
            go.GetComponent<UIButton>().isEnabled = false;
            _dailyBounsStatus = true;
            NetworkMgr.PSend.SEND_CG_REQ_MSGID(MsgId.ID_Rotate);
            // Zero marks the result as pending for DailyBounsChcek.
            _result = 0;
            DailyBouns.transform.eulerAngles = Vector3.zero;
            Hashtable hash = new Hashtable();
            // Five full turns in two seconds, easing in, before the first result check.
            hash.Add("amount", new Vector3(0, 0, 360 * 5));
            hash.Add("time", 2.0f);
            hash.Add("easeType", iTween.EaseType.easeInQuad);
            hash.Add("oncomplete", "DailyBounsChcek");
            hash.Add("oncompletetarget", gameObject);
            iTween.RotateAdd(DailyBouns, hash);
        }

        void DailyBounsChcek()
        {
            // Still pending: two more whole turns at constant speed, then check again, so the loop
            // repeats until AnsNetWork sets _result.
            if (_result == 0)
            {
                Hashtable hash = new Hashtable();
                hash.Add("amount", new Vector3(0, 0, 360 * 2));
                hash.Add("time", 1.0f);
                hash.Add("easeType", iTween.EaseType.linear);
                hash.Add("oncomplete", "DailyBounsChcek");
                hash.Add("oncompletetarget", gameObject);
                iTween.RotateAdd(DailyBouns, hash);
            }
            else
            {
                Hashtable hash = new Hashtable();
                // Only reached for a non-zero result, so the uint subtraction stays positive. The
                // wheel starts at zero and every earlier spin is whole turns, so it stops at
                // 30*result-15 degrees, the middle of a 30-degree segment. Result 3 gives 75
                // degrees, added to 720 for 795 in all.
                float amount = 30 * _result - 15;
                hash.Add("amount", new Vector3(0, 0, 360 * 2 + amount));
                hash.Add("time", 4.0f);
                hash.Add("easeType", iTween.EaseType.easeOutExpo);
                hash.Add("oncomplete", "DailyBounsComplete");
                hash.Add("oncompletetarget", gameObject);
                iTween.RotateAdd(DailyBouns, hash);
            }
        }

        void DailyBounsComplete()
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.DailyBounsSettlement);
        }
    }
}
