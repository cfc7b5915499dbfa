/*
 * Pushes this object along local z through one full sine cycle once PlayPushAll sets PushAllState,
 * then stops, resets the phase and calls InstanceRoller.FinishPushAll.
 */
using UnityEngine;

namespace Assets.Script.Instance
{
    public class InstancePusher : MonoBehaviour
    {
        public static InstancePusher Instance;

        float _time=0;
        float _offset = 0;

        public bool PushAllState = false;

        float PushOffset = 4.2f;
        float Speed = 0.6f;

        void Awake()
        {
            Instance = this;
        }
        void Start()
        {
            _offset = -21.6f;
            // A phase of 270 degrees gives sin = -1, so z begins at -4.2 - 21.6 = -25.8.
            _time = 270 * Mathf.Deg2Rad;
        }
        void Update()
        {
            if (!PushAllState)
                return;
            // This is true after one full 360-degree cycle; at 0.6 radians per second that takes
            // about 10.5 seconds.
            if (_time >= (270 + 360) * Mathf.Deg2Rad)
            {
                PushAllState = false;
                Vector3 a = this.transform.localPosition;
                a.z = -PushOffset;
                this.transform.localPosition = a;

                _time=270 * Mathf.Deg2Rad;
                InstanceRoller.Instance.FinishPushAll();
            }
            _time += Time.deltaTime * Speed;
            // z moves between -25.8 and -17.4.
            float z = PushOffset * Mathf.Sin(_time) + _offset;
            Vector3 b = this.transform.localPosition;
            b.z = z;
            this.transform.localPosition = b;


        }

        public void PlayPushAll()
        {
            PushAllState=true;
        }

    }
}
