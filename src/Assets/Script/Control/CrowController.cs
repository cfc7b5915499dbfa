using UnityEngine;
using Assets.Script.BaseClass;
using Assets.Script.Manager;

namespace Assets.Script.Control
{
    /// <summary>
    /// The crow of the lucky box (Prefab/Crow/LuckyBox): each time the box is shown it
    /// takes CoinCount shot coins; when the last one hits, the box goes away, the game is back in
    /// basket mode and the draw that gave the box is over.
    /// </summary>
    public class CrowController : MonoBehaviour
    {
        public int CoinCount = 10;

        private int _coinCount;

        public void SetCoinCount()
        {
            _coinCount = CoinCount;
            // The box's prize stopped the pusher; shooting takes taps again.
            CoinManager.GetInstance().SetPushCoinStatus(true);
        }

        void OnCollisionEnter(Collision collision)
        {
            Coin coin = collision.gameObject.GetComponent<Coin>();
            if (coin == null || !coin.GetBullet())
            {
                return;
            }
            coin.SetBullet(false);
            _coinCount--;
            if (_coinCount <= 0)
            {
                CoinManager.GetInstance().SwitchGameModel(false);
                LuckyDrawManager.GetInstance().SetLuckyDrawStatus(LuckyDrawManager.LuckyDrawState.LuckyDrawFinish);
                // The box is the object under "Dynamic" that holds the crow.
                Transform box = transform;
                while (box.parent.name != "Dynamic")
                {
                    box = box.parent;
                }
                box.gameObject.SetActive(false);
            }
        }
    }
}
