using System.Collections;
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.BaseClass
{
    /// <summary>
    /// A label such as "cake +1" over the platform where a collectible fell: it stays a second,
    /// rises, then goes back to TipsManager's pool.
    /// </summary>
    public class TipsCollect : MonoBehaviour
    {
        private const float StayTime = 1f;
        private const float FloatTime = 0.5f;
        private const float Rise = 60f;

        public void ResetCollectTips(string text)
        {
            GetComponent<UILabel>().text = text;
            StartCoroutine(Float());
        }

        private IEnumerator Float()
        {
            yield return new WaitForSeconds(StayTime);
            Vector3 start = transform.localPosition;
            for (float t = 0; t < FloatTime; t += Time.deltaTime)
            {
                transform.localPosition = start + Vector3.up * (Rise * t / FloatTime);
                yield return null;
            }
            TipsManager.GetInstance().RecycleTipsCollect(gameObject);
        }
    }
}
