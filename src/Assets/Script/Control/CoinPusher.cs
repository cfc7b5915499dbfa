using Assets.Script.Manager;
using Assets.Script.Network;
using UnityEngine;

namespace Assets.Script.Control
{
    /// <summary>
    /// The main pusher: sweeps its local z back and forth without pause, faster while the speed-up
    /// skill is on; PlayPushAll makes one deep, slow stroke (as InstancePusher's) that pushes the
    /// coins over the edge and closes the prize, then the sweep goes on.
    /// </summary>
    public class CoinPusher : MonoBehaviour
    {
        float _time = 0;
        float _offset = 0;
        bool _accelerate = false;
        bool _pushAll = false;

        float PushOffset = 1.5f;
        float Speed = 1.2f;
        float AccelerateRate = 2f;
        float PushAllOffset = 4.2f;
        float PushAllSpeed = 0.6f;

        void Start()
        {
            _offset = transform.localPosition.z;
        }

        void Update()
        {
            _time += Time.deltaTime * (_pushAll ? PushAllSpeed : _accelerate ? Speed * AccelerateRate : Speed);
            // One full cycle of the deep stroke ends it, and with it the push-all prize, as the
            // wall's end does in SkillManager.
            if (_pushAll && _time >= 2 * Mathf.PI)
            {
                _pushAll = false;
                _time = 0;
                CoinManager.GetInstance().SetPushCoinStatus(true);
                NetworkMgr.PSend.SEND_CG_REQ_LUCKY_DRAW_COMPLETE();
                LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawFinish);
            }
            Vector3 a = transform.localPosition;
            a.z = (_pushAll ? PushAllOffset : PushOffset) * Mathf.Sin(_time) + _offset;
            transform.localPosition = a;
        }

        public void SetAccelerateRate(bool on)
        {
            _accelerate = on;
        }

        public void PlayPushAll()
        {
            _pushAll = true;
            _time = 0;
        }
    }
}
