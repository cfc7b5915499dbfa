using UnityEngine;

namespace Assets.Script.Control
{
    /// <summary>
    /// The gun of the gun-mode stages ("Dynamic/Gun"): sweeps from side to side; CoinManager fires
    /// each put coin from where it sits.
    /// </summary>
    public class GunController : MonoBehaviour
    {
        public static GunController Instance;

        float _time = 0;
        float Speed = 1.5f;
        float Range = 2f;

        void Awake()
        {
            Instance = this;
        }

        void FixedUpdate()
        {
            _time += Time.fixedDeltaTime * Speed;
            Vector3 pos = transform.localPosition;
            pos.x = Range * Mathf.Sin(_time);
            transform.localPosition = pos;
        }
    }
}
