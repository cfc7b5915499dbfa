/*
 * Recycles coins and collection items when they leave this trigger volume. The two checks are
 * independent, so an object carrying both components goes to both managers.
 */
using UnityEngine;
using Assets.Script.BaseClass;
using Assets.Script.Manager;

namespace Assets.Script.Instance
{
    public class InstanceBound : MonoBehaviour
    {
        void OnTriggerExit(UnityEngine.Collider other)
        {
            Coin coin = other.GetComponent<Coin>();
            Collection collection = other.GetComponent<Collection>();
            if (coin != null)
            {
                CoinManager.GetInstance().RecycleCoin(coin);
            }

            if (collection != null)
            {
                CollectionManager.GetInstance().RecycleCollect(collection);
            }

        }
    }
}
