using System;
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.BaseClass
{
    /// <summary>
    /// A pooled coin on the table: its server id, its type (taken from its prefab's name, e.g.
    /// Prefab/Gold/Rainbow50) and whether it was shot at the crow.
    /// </summary>
    public class Coin : MonoBehaviour
    {
        // Par value of each CoinManager.CoinType, in enum order.
        private static readonly uint[] ParValues = { 1, 2, 3, 4, 5, 10, 1, 2, 3, 4, 5, 10, 50, 100, 300, 500 };

        public CoinManager.CoinType CoinType;

        private uint _goldCoinId;
        private bool _isBullet;

        void Awake()
        {
            CoinManager.CoinType type;
            if (Enum.TryParse(name.Replace("(Clone)", ""), out type))
            {
                CoinType = type;
            }
        }

        public void SetGoldCoinId(uint id)
        {
            _goldCoinId = id;
        }

        public uint GetGoldCoinId()
        {
            return _goldCoinId;
        }

        public void SetBullet(bool isBullet)
        {
            _isBullet = isBullet;
        }

        public bool GetBullet()
        {
            return _isBullet;
        }

        public void OnCleanUp()
        {
            _isBullet = false;
            Rigidbody rig = GetComponent<Rigidbody>();
            if (rig != null)
            {
                rig.velocity = Vector3.zero;
                rig.angularVelocity = Vector3.zero;
            }
        }

        // A par value with no gold coin gives ParValue1.
        public static CoinManager.CoinType GetCoinType(int parValue)
        {
            int index = Array.IndexOf(ParValues, (uint)parValue, 0, 6);
            return (CoinManager.CoinType)Math.Max(index, 0);
        }

        // A par value with no rainbow coin gives Rainbow1.
        public static CoinManager.CoinType GetRainbowType(int parValue)
        {
            int index = Array.IndexOf(ParValues, (uint)parValue, 6, 10);
            return index < 0 ? CoinManager.CoinType.Rainbow1 : (CoinManager.CoinType)index;
        }

        public static uint GetParValue(CoinManager.CoinType coinType)
        {
            return ParValues[(int)coinType];
        }
    }
}
