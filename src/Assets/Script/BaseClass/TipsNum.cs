using System.Collections;
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.BaseClass
{
    /// <summary>
    /// A floating "+N" styled by the GoldShows row for N: it stays StayTime, rises for DelayTime,
    /// then goes back to TipsManager's pool.
    /// </summary>
    public class TipsNum : MonoBehaviour
    {
        private const float Rise = 60f;

        public void ResetCoinTips(int count)
        {
            TipsData data = TipsManager.GetInstance().GetTipsConf(count);
            UILabel label = GetComponent<UILabel>();
            label.text = "+" + count;
            label.color = data.MColor;
            transform.localScale = Vector3.one * data.NumSize;
            StartCoroutine(Float(data.StayTime, data.DelayTime));
        }

        private IEnumerator Float(float stayTime, float floatTime)
        {
            yield return new WaitForSeconds(stayTime);
            Vector3 start = transform.localPosition;
            for (float t = 0; t < floatTime; t += Time.deltaTime)
            {
                transform.localPosition = start + Vector3.up * (Rise * t / floatTime);
                yield return null;
            }
            TipsManager.GetInstance().RecycleTipsNum(gameObject);
        }
    }
}
