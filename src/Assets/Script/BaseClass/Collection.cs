using System;
using UnityEngine;
using Assets.Script.Manager;

namespace Assets.Script.BaseClass
{
    /// <summary>
    /// A collectible on the table: its server id and its type, the type first taken from its
    /// prefab's name (Prefab/Collection/BearsCollection).
    /// </summary>
    public class Collection : MonoBehaviour
    {
        public uint Id;
        public CollectionManager.CollectionType Type;

        void Awake()
        {
            CollectionManager.CollectionType type;
            if (Enum.TryParse(name.Replace("(Clone)", ""), out type))
            {
                Type = type;
            }
        }
    }
}
