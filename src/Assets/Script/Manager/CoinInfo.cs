/*
 * Plain data holder for one coin: an Id, a Gold value, a Type code and an X, Y, Z position.
 */
using System;

namespace Assets.Script.Manager
{
    public class CoinInfo
    {
        public uint Id { get; set; }
        public uint Gold { get; set; }
        public uint Type { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public CoinInfo()
        {

        }
    }
}
