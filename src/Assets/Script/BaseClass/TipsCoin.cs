using System.Collections;
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.BaseClass
{
    /// <summary>
    /// A coin icon that flies from where it was placed to the game panel's coin (or rainbow coin)
    /// counter, shrinking to desSize, then goes back to TipsManager's pool.
    /// </summary>
    public class TipsCoin : MonoBehaviour
    {
        private const float FlyTime = 0.8f;

        public void ResetCoinTips(float desSize)
        {
            StartCoroutine(Fly("UI Root/GamePanel/topBg/CoinPanel/SpriteCountBg", desSize));
        }

        public void ResetRainbowCoinTips(float desSize)
        {
            StartCoroutine(Fly("UI Root/GamePanel/topBg/CoinPanel/RainbowBg", desSize));
        }

        private IEnumerator Fly(string targetPath, float desSize)
        {
            Vector3 start = transform.position;
            Vector3 startScale = transform.localScale;
            Vector3 end = GameObject.Find(targetPath).transform.position;
            for (float t = 0; t < FlyTime; t += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(start, end, t / FlyTime);
                transform.localScale = Vector3.Lerp(startScale, Vector3.one * desSize, t / FlyTime);
                yield return null;
            }
            TipsManager.GetInstance().RecycleTips(gameObject);
        }
    }
}
