/*
 * Swings a basket along its local x axis on a sine wave during each physics step and feeds the
 * phase to animator parameters. A static instance lets other code pause or resume the swing and
 * trigger the score effect.
 */
using UnityEngine;

namespace Assets.Script.Control
{
    public class BasketController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so if there are several instances, the last one to wake is kept.
        /// </summary>
        public static BasketController instance;

        public GameObject basket;

        public Animator basketController;

        public ParticleSystem basketPs;

        private float time;

        public float speed;

        float _speedNormal = 1.8f;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            time = 0;
            speed = _speedNormal;
        }

        void Update()
        {
        }

        void FixedUpdate()
        {
            time += Time.fixedDeltaTime * speed;
            // x runs from -4 to 0: at time π/2 the sine is 1, giving -4, and at 3π/2 it gives 0.
            float dis = -(Mathf.Sin(time) + 1) * 2;

            Vector3 baPos = basket.transform.localPosition;
            baPos.x = dis;
            basket.transform.localPosition = baPos;
            basketController.SetFloat("left", -Mathf.Cos(time));
            basketController.SetFloat("right", Mathf.Cos(time));
        }

        public void playBasketEffect()
        {
            basketPs.gameObject.SetActive(true);
            basketController.SetTrigger("basket");
            basketPs.Play();
        }

        /// <summary>
        /// 停止篮筐移动
        /// </summary>
        public void PauseBasketMove()
        {
            Manager.EffectsManager.Instance.ShowBasketPs();
            // With speed zero, time stops advancing, so the position and the animator values hold
            // still.
            speed = 0;
        }

        /// <summary>
        /// 回复篮筐移动
        /// </summary>
        public void ResumeBasketMove()
        {
            Manager.EffectsManager.Instance.HideBasketPs();
            speed = _speedNormal;
        }
    }
}
