/*
 * Handles objects leaving this trigger volume: a departing Coin or Collection is recycled through
 * its manager and reported to the server as a reduce-gold request carrying its id. Coins are
 * recycled before the request is sent, collections after.
 */
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.BaseClass;
using Assets.Script.Network;
using Msg;
using Coin = Assets.Script.BaseClass.Coin;

namespace Assets.Script.Collider
{
    public class CoinBound : MonoBehaviour
    {
        /// <summary>
        /// 碰撞退出，回收对象并发送同步协议
        /// </summary>
        void OnTriggerExit(UnityEngine.Collider other)
        {
            // Both components are checked independently, so an object carrying both produces two
            // requests.
            Coin coin = other.GetComponent<Coin>();
            Collection collect = other.GetComponent<Collection>();
            if (null != coin)
            {
                //回收到对象池
                CoinManager.GetInstance().RecycleCoin(coin);
                //发送同步协议
                RGold bufdata = new RGold();
                // Slot and Power are always sent as zero; only the id varies.
                bufdata.Slot = 0;
                bufdata.Power = 0;
                bufdata.Id = coin.GetGoldCoinId();
                NetworkMgr.PSend.SEND_CG_REQ_REDUCE_GOLD(bufdata);
            }
            if (null != collect)
            {
                //发送同步协议
                RGold bufdata = new RGold();
                bufdata.Slot = 0;
                bufdata.Power = 0;
                // The id is read and sent before the collection is recycled.
                bufdata.Id = collect.Id;
                NetworkMgr.PSend.SEND_CG_REQ_REDUCE_GOLD(bufdata);
                //回收资源
                CollectionManager.GetInstance().RecycleCollect(collect);
            }

        }
    }
}
