/*
 * Keeps the item configuration table loaded from a CSV file and the player's item instances keyed
 * by item index, and updates those instances from network messages. OnPreloadingResources must run
 * first: it fills ItemEntries and registers AnsNetWork with the network manager, and each
 * ItemObject copies its ItemEntry when it is constructed. AnsNetWork decodes each message by id
 * and passes item data through DeserializeItemObject, which updates counts and posts
 * notifications. Items in one index range also run a check that may set the clothes red point.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using Msg;
using Assets.Script.Network;

namespace Assets.Script.Manager
{
    /// <summary>
    /// 道具管理
    /// </summary>
    public class ItemManager : MonoBehaviour
    {
        /// <summary>
        /// Shared singleton reference, filled by GetInstance on first use.
        /// </summary>
        public static ItemManager Instance = null;

        /// <summary>
        /// Player item instances keyed by item index. GetItemObject creates entries on demand, so
        /// looking up an unknown index adds an entry with count zero.
        /// </summary>
        public Dictionary<int, ItemObject> ItemObjects = new Dictionary<int, ItemObject>();
        
        /// <summary>
        /// Static item rows from the config file, keyed by ItemIndex and filled once by
        /// InitItemConf.
        /// </summary>
        public Dictionary<int,ItemEntry> ItemEntries = new Dictionary<int, ItemEntry>(); 

        public static ItemManager GetInstance()
        {
            if (Instance == null)
            {
                // Creates a hidden host object that survives scene loads, so item state persists
                // from one scene to the next.
                GameObject obj = new GameObject("ItemManagerObject");
                Instance = obj.AddComponent<ItemManager>();
                DontDestroyOnLoad(obj);
                obj.hideFlags = HideFlags.HideAndDontSave;
            }
            return Instance;
        }

        public void OnPreloadingResources()
        {
            InitItemConf();
            // The handler is registered after the table is loaded, so objects built from incoming
            // messages can resolve their ItemEntry.
            NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
        }

        /// <summary>
        /// 初始化配置
        /// </summary>
        private void InitItemConf()
        {
            CSVReader reader = new CSVReader("Config/ItemConf.csv");

            int rowCount = reader.getRowCount();

            // Each row becomes one entry, with columns read by fixed position; the description
            // comes from column 8 and the sale price from column 7.
            for (int i = 0; i < rowCount; i++)
            {
                ItemEntry entry = new ItemEntry();
                entry.ItemIndex = reader.getInt(i, 0);
                entry.ItemName = reader.getString(i, 1);
                entry.ItemType = reader.getInt(i, 2);
                entry.OverlayCount = reader.getInt(i, 3);
                entry.AtlasName = reader.getString(i, 4);
                entry.PropertyType = reader.getInt(i, 5);
                entry.PropertyValue = reader.getInt(i, 6);
                entry.ItemDesc = reader.getString(i, 8);
                entry.SalePrice = reader.getInt(i, 7);
                // Dictionary.Add throws on a repeated ItemIndex, so the config must not contain
                // duplicate indices.
                ItemEntries.Add(entry.ItemIndex,entry);
            }
        }

        /// <summary>
        /// 获取物品静态表
        /// </summary>
        /// <param name="itemIndex"></param>
        /// <returns></returns>
        public ItemEntry GetItemEntry(int itemIndex)
        {
            if (ItemEntries.ContainsKey(itemIndex))
            {
                return ItemEntries[itemIndex];
            }
            // Returns null for an index that is absent from the table; ItemObject stores that null
            // in IEntry.
            return null;
        }

        /// <summary>
        /// 获取道具
        /// </summary>
        /// <returns></returns>
        public ItemObject GetItemObject(int itemIndex)
        {
            // Never returns null. A missing index gets a new object with count 0, which is stored
            // so later updates act on the same instance.
            if (!ItemObjects.ContainsKey(itemIndex))
            {
                ItemObject obj = new ItemObject(itemIndex, 0);
                ItemObjects.Add(itemIndex, obj);
                return obj;
            }
            return ItemObjects[itemIndex];
        }

        /// <summary>
        /// 道具相应
        /// </summary>
        /// <param name="id"></param>
        /// <param name="body"></param>
        public void AnsNetWork(int id, Stream body)
        {
            // The network manager calls this with the message id and its body stream; ids not
            // listed here are ignored.
            switch ((MsgId) id)
            {
                case MsgId.ID_Item: //道具
                    {
                        Item msg = new Item();
                        Item.Deserialize(body, msg);
                        DeserializeItemObject(msg);
                    }
                    break;
                case MsgId.ID_ItemData: //道具列表
                    {
                        ItemData msg = new ItemData();
                        ItemData.Deserialize(body, msg);
                        
                        // List and change messages reuse the single-item path, so each contained
                        // item may post its own notifications.
                        foreach (var item in msg.Items)
                        {
                            DeserializeItemObject(item);
                        }
                    }
                    break;
                case MsgId.ID_ItemChange: //道具改变
                    {
                        ItemChange msg = new ItemChange();
                        ItemChange.Deserialize(body, msg);
                        
                        foreach (var item in msg.Items)
                        {
                            DeserializeItemObject(item);
                        }
                    }
                    break;
                case MsgId.ID_DeleteItem: //删除道具
                    {
                        DeleteItem msg = new DeleteItem();
                        DeleteItem.Deserialize(body, msg);
                        int index = (int) msg.Id;
                        // Removal and the count notification happen only if the item is known; an
                        // unknown id is ignored.
                        if (ItemObjects.ContainsKey(index))
                        {
                            ItemObjects.Remove(index);
                            NotificationCenter.DefaultCenter()
                                              .PostNotification(null, "OnItemCountChange", index);
                        }
                    }
                    break;
                // Add-item messages are received but not decoded, and they change no state here.
                case MsgId.ID_AddItem: //增加道具
                    {
                    }
                    break;
                case MsgId.ID_UseItem: //使用道具
                    {
                        UseItem msg = new UseItem();
                        UseItem.Deserialize(body, msg);
                        // Success is reported only when the result field is present and equals 1;
                        // any other result posts nothing.
                        if (msg.hasResult && msg.Result == 1)
                        {
                            NotificationCenter.DefaultCenter()
                                              .PostNotification(null, "OnItemUserSuccess", (int)msg.Id);
                        }

                    }
                    break;
            }
        }

        #region Msg To DataObject

        /// <summary>
        /// 反序列化道具实体
        /// </summary>
        private void DeserializeItemObject(Item msg)
        {
            int itemIndex = (int)msg.Id;
            int itemCount = (int)msg.Num;
            int skillIndex = (int)msg.SkillId;
            int skillLv = (int)msg.Lv;

            // Fetches or creates the instance. A new one starts at count 0, so a first message
            // with Num 3 posts OnItemCountChange, while one with Num 0 posts nothing.
            ItemObject itemObject = GetItemObject(itemIndex);
            itemObject.SkillIndex = skillIndex;
            itemObject.SkillLv = skillLv;

            int beforeCount = itemObject.ItemCount;
            // The message carries the absolute count, which replaces the stored value instead of
            // adding to it.
            itemObject.ItemCount = itemCount;

            if (beforeCount != itemCount)
            {
                NotificationCenter.DefaultCenter().PostNotification(null, "OnItemCountChange", itemIndex);
            }
            //服装的处理
            if (itemIndex >= (int)ClothesManager.Clothes.Rabbit && itemIndex <= (int)ClothesManager.Clothes.Shaman)
            {
                // Indices from the Rabbit value to the Shaman value, inclusive, are treated as
                // clothes and announce a clothes change.
                NotificationCenter.DefaultCenter().PostNotification(null, "OnClothesChange", itemIndex);
            }
            //换肤卡
            if (itemIndex >= 6011 && itemIndex <= 6064)
            {
                // Indices 6011 through 6064 inclusive, the range the source comment labels as skin
                // cards, run the upgrade check.
                CheckClothesCompound(itemIndex);
            }



        }


        private void CheckClothesCompound(int itemIndex)
        {
            // Checks every clothes value; GetItemObject creates a count-0 entry for each clothes
            // id not yet owned.
            foreach (ClothesManager.Clothes clothes in Enum.GetValues(typeof(ClothesManager.Clothes)))
            {
                int clothesId = (int)clothes;
                ItemObject clothesObj = ItemManager.GetInstance().GetItemObject(clothesId);
                SkillConf sc = ClothesManager.GetInstance().GetSkillConf(clothesId);
                // Clothes whose current skill level has no upgrade row are skipped.
                if (!sc.SkillUpConfs.ContainsKey(clothesObj.SkillLv))
                {
                    continue;
                }
                ClothesUpConf upConf = sc.SkillUpConfs[clothesObj.SkillLv];
                bool can = true;
                bool isCardClothes=false;


                // Only the first four cost items are checked, so ItemList must hold at least four
                // entries or indexing throws. can stays true only if every cost is covered, and
                // isCardClothes becomes true if any cost item is the one just updated.
                for (int i = 0; i < 4; i++)
                {
                    ClothesElement ce = upConf.ItemList[i];
                    int costItemIndex = ce.ItemIndex;
                    int costItemCount = ce.ItemCount;
                    ItemObject haveItem = ItemManager.GetInstance().GetItemObject(costItemIndex);
                    can = can && costItemCount <= haveItem.ItemCount;
                    isCardClothes = isCardClothes || costItemIndex == itemIndex;
                }

                // The red point is set only when this card is a cost and all costs are met;
                // otherwise it is left unchanged. A later clothes in the loop that also qualifies
                // overwrites an earlier result.
                if (can && isCardClothes)
                {

                    int price = upConf.CostMoney;
                    int HaveRainBowCoin = (int)PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin;
                    // The red point turns on when the coins cover the price; a price of 500 with
                    // 300 coins turns it off.
                    RedPointManager.GetInstance().SetRedPoint(RedPointManager.RedPointType.Clothes, price <= HaveRainBowCoin);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 道具
    /// </summary>
    public class ItemObject
    {
        public int ItemIndex;

        public int ItemCount;

        public int SkillIndex;

        public int SkillLv;

        public ItemEntry IEntry;

        /// <summary>
        /// IEntry is looked up at construction, so ItemEntries must already be loaded or IEntry
        /// stays null.
        /// </summary>
        public ItemObject(int itemIndex,int itemCount=1)
        {
            ItemIndex = itemIndex;
            ItemCount = itemCount;
            IEntry = ItemManager.GetInstance().GetItemEntry(itemIndex);
        }
    }


    /// <summary>
    /// One row of the item config table, as read by InitItemConf.
    /// </summary>
    public class ItemEntry
    {
        public int ItemIndex;

        public string ItemName;

        public string ItemDesc;

        public int ItemType;

        public string AtlasName;

        public int PropertyType;

        public int PropertyValue;

        public int OverlayCount;

        public int SalePrice;
    }
}
