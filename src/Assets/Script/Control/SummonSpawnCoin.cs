/*
 * Shows one of four coin-drop effects to match how much gold the player's current summon holds,
 * plus a rest indicator. It refreshes at start and again whenever an OnSummonRefresh notification
 * arrives.
 */
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.Control
{
    public class SummonSpawnCoin : MonoBehaviour
    {
        public GameObject SpawnCoinType1;
        public GameObject SpawnCoinType2;
        public GameObject SpawnCoinType3;
        public GameObject SpawnCoinType4;
        public GameObject RestGameObject;

        void Start()
        {
            RefreshSpawnCoinAnimation();
            // Registered with the same string as the handler method's name, so the two must be
            // renamed together.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnSummonRefresh");
        }

        void OnSummonRefresh()
        {
            RefreshSpawnCoinAnimation();
        }

        /// <summary>
        /// 清除掉落动画
        /// </summary>
        public void CleanCoinAnimation()
        {
            // Hides only the four effects; RestGameObject and the avatar spawner are left as they
            // are.
            SpawnCoinType1.SetActive(false);
            SpawnCoinType2.SetActive(false);
            SpawnCoinType3.SetActive(false);
            SpawnCoinType4.SetActive(false);
        }

        private void RefreshSpawnCoinAnimation()
        {
            int summonIndex = (int)PlayerManager.GetInstance().GetPlayUser().SummonIndex;
            SummonObject summonData = SummonManager.GetInstance().GetSummonObject(summonIndex);

            // With no summon object for the index, every effect is hidden and the method returns
            // before RestGameObject is touched, so that object keeps its previous state.
            if (summonData == null)
            {
                SpawnCoinType1.SetActive(false);
                SpawnCoinType2.SetActive(false);
                SpawnCoinType3.SetActive(false);
                SpawnCoinType4.SetActive(false);
                return;
            }

            //根据召唤中的金币总数显示动画
            if (summonData.TotalGold > 100)
            {
                // Tiers are tested from the top with strict greater-than. TotalGold 60 shows type
                // 4's neighbour, type 3; exactly 50 falls to type 2; 1 to 20 gives type 1; zero or
                // less shows none. Only the four positive tiers start the avatar's auto spawner.
                SpawnCoinType1.SetActive(false);
                SpawnCoinType2.SetActive(false);
                SpawnCoinType3.SetActive(false);
                SpawnCoinType4.SetActive(true);
                AvatarManager.GetInstance().PlayAutoSpawner();
            }
            else if (summonData.TotalGold > 50)
            {
                SpawnCoinType1.SetActive(false);
                SpawnCoinType2.SetActive(false);
                SpawnCoinType3.SetActive(true);
                SpawnCoinType4.SetActive(false);
                AvatarManager.GetInstance().PlayAutoSpawner();
            }
            else if (summonData.TotalGold > 20)
            {
                SpawnCoinType1.SetActive(false);
                SpawnCoinType2.SetActive(true);
                SpawnCoinType3.SetActive(false);
                SpawnCoinType4.SetActive(false);
                AvatarManager.GetInstance().PlayAutoSpawner();
            }
            else if (summonData.TotalGold > 0)
            {
               SpawnCoinType1.SetActive(true);
                SpawnCoinType2.SetActive(false);
                SpawnCoinType3.SetActive(false);
                SpawnCoinType4.SetActive(false);
                AvatarManager.GetInstance().PlayAutoSpawner();
            }
            else
            {
                SpawnCoinType1.SetActive(false);
                SpawnCoinType2.SetActive(false);
                SpawnCoinType3.SetActive(false);
                SpawnCoinType4.SetActive(false);
            }

            // A nonzero ResetTime shows the rest object whatever the gold tier.
            if (summonData.ResetTime == 0)
            {
                RestGameObject.SetActive(false);
            }
            else
            {
                RestGameObject.SetActive(true);
            }
        }

    }
}
