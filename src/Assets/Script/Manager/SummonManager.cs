/*
 * Keeps the pet (summon) state sent by the server and the per-level summon settings read from a
 * CSV table, both behind a lazily created singleton. OnPreloadingResources must run first: it
 * fills SummonConfs from the table and hooks AnsNetWork into the network dispatcher. Pet and
 * PetData packets then go through DeserializeSummonObject, which creates or patches a SummonObject
 * keyed by pet id and posts "OnSummonRefresh". Other code reads pets through GetSummonObject and
 * settings through GetSummonConf.
 */
using Msg;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Network;

namespace Assets.Script.Manager
{
    public class SummonManager : MonoBehaviour
    {
        public enum SummonType
        {
            Panda = 9001,
            Cattle = 9002,
        }

        //单例引用
        private static SummonManager _instance;
        //召唤物配置列表
        public Dictionary<int, SummonConf> SummonConfs = new Dictionary<int, SummonConf>();
        //召唤物列表
        public Dictionary<int, SummonObject> SummonObjects = new Dictionary<int, SummonObject>();

        //根据操控物的索引获得其对象
        public SummonObject GetSummonObject(int summonIndex)
        {
            // Returns null, not a placeholder, while the server has not yet sent this pet, so
            // callers must check before reading fields.
            if (SummonObjects.ContainsKey(summonIndex))
            {
                return SummonObjects[summonIndex];
            }
            return null;
        }

        /// <summary>
        /// Creates the manager on first use on a new hidden GameObject kept across scene loads, so
        /// every later call returns the same component and dictionaries.
        /// </summary>
        public static SummonManager GetInstance()
        {
            if (_instance == null)
            {
                GameObject gameObject = new GameObject("summonManagerObject");
                _instance = gameObject.AddComponent<SummonManager>();
                DontDestroyOnLoad(gameObject);
                gameObject.hideFlags = HideFlags.HideInHierarchy;
            }
            return _instance;
        }

        //初始化
        public void OnPreloadingResources()
        {
            //初始化配置
            LoadSummonConf();
            // Run this only once: a second call reloads the table into the same dictionary, and
            // Dictionary.Add throws on the repeated summon indexes.
            NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
        }

        /// <summary>
        /// Ignores every id other than the two pet messages; both paths end in
        /// DeserializeSummonObject, which does the merging.
        /// </summary>
        public void AnsNetWork(int id, Stream body)
        {
            //响应网络协议
            switch ((MsgId)id)
            {
                case MsgId.ID_Pet:
                {
                    Msg.Pet petmsg = new Msg.Pet();
                    Msg.Pet.Deserialize(body, petmsg);
                    DeserializeSummonObject(petmsg);
                    break;
                }
                case MsgId.ID_PetData:
                {
                    Msg.PetData petdatamsg = new Msg.PetData();
                    Msg.PetData.Deserialize(body, petdatamsg);
                    // A bulk message is merged pet by pet, so it posts one "OnSummonRefresh" per
                    // pet; an empty Pets list changes nothing and posts nothing.
                    foreach (var petmsg in petdatamsg.Pets)
                        DeserializeSummonObject(petmsg);
                    break;
                }
            }
        }

        /// <summary>
        /// An unseen id gets a fresh SummonObject, then only fields whose has-flag is set are
        /// copied, so a message carrying just Lv updates the level and leaves LifeTime and
        /// TotalGold as they were.
        /// </summary>
        private void DeserializeSummonObject(Msg.Pet msg)
        {
            int summonIndex = (int)msg.PetId;
            //判断添加新的召唤物
            if (!SummonObjects.ContainsKey(summonIndex))
            {
                SummonObject newSummonObject = new SummonObject();
                SummonObjects.Add(summonIndex, newSummonObject);
            }
            //返回召唤物对象
            SummonObject summonObject = SummonObjects[summonIndex];

            //返回召唤物ID
            if (msg.hasPetId)
            {
                summonObject.PetId = msg.PetId;
            }
            //返回召唤物等级
            if (msg.hasLv)
            {
                summonObject.Lv = msg.Lv;
            }
            //返回召唤物生命时间
            if (msg.hasLifeTime)
            {
                summonObject.LifeTime = msg.LifeTime;
            }
            //返回召唤物每秒钟生成金币数
            if (msg.hasOnGold)
            {
                summonObject.OnGold = msg.OnGold;
            }
            //返回召唤物总生成金币数
            if (msg.hasTotalGold)
            {
                summonObject.TotalGold = msg.TotalGold;
            }
            //返回召唤物恢复时间
            if (msg.hasResetTime)
            {
                summonObject.ResetTime = msg.ResetTime;
            }
            // Posted with a null sender after every merge, even one that changed no field.
            NotificationCenter.DefaultCenter().PostNotification(null, "OnSummonRefresh");

        }

        /// <summary>
        /// A row with a non-zero index in column 0 starts a new summon, and following rows with 0
        /// there add more levels to the most recent one. Column 1 is the 1-based level, column 3
        /// selects an upgrade entry from ClothesManager, and columns 4 to 8 fill the gold and
        /// reset-time values; column 2 is not read.
        /// </summary>
        private void LoadSummonConf()
        {
            CSVReader model = new CSVReader("Config/SummonConf.csv");
            int dataCount = model.getRowCount();
            // Catches level rows that come before any non-zero index; those rows land in this
            // object and never reach SummonConfs.
            SummonConf curSummonConf = new SummonConf();
            for (int i = 0; i < dataCount; ++i)
            {
                int summonIndex;
                summonIndex = model.getInt(i, 0);
                if (summonIndex != 0)
                {
                    SummonConf newSummonConf = new SummonConf();
                    newSummonConf.SummonIndex = summonIndex;
                    SummonConfs.Add(summonIndex, newSummonConf);
                    curSummonConf = newSummonConf;
                }

                int level;
                // Stored 0-based: rows "5,1,…" and "0,2,…" give summon 5 level keys 0 and 1. A
                // repeated summon index, or a repeated level within one summon, makes Add throw.
                level = model.getInt(i, 1) - 1;

                int upLevelIndex;
                upLevelIndex = model.getInt(i, 3);
                //得到升级配置
                ClothesUpConf upConf = ClothesManager.GetInstance().GetClothesUpConf(upLevelIndex);

                SummonLevelConf summonLevelConf = new SummonLevelConf();
                summonLevelConf.SummonUpConf = upConf;
                summonLevelConf.Level = level;
                summonLevelConf.OnlinePerMinCount = model.getInt(i, 4);
                summonLevelConf.OnlineMaxCount = model.getInt(i, 5);
                summonLevelConf.OffLinePerCount = model.getInt(i, 6);
                summonLevelConf.OffLineMaxCount = model.getInt(i, 7);
                summonLevelConf.ResetTime = model.getInt(i, 8);
                curSummonConf.SummonUpConfs.Add(level, summonLevelConf);
            }
        }

        /// <summary>
        /// 得到召唤物的配置
        /// </summary>
        /// <param name="summonIndex">Summon index.</param>
        public SummonConf GetSummonConf(int summonIndex)
        {
            // An unknown index gets a new, unstored SummonConf with no levels, so callers never
            // see null but must handle an empty SummonUpConfs.
            if (SummonConfs.ContainsKey(summonIndex))
            {
                return SummonConfs[summonIndex];
            }
            return new SummonConf();
        }
    }

    /// <summary>
    /// Holds one pet's server state as unsigned values; SummonManager's merge is the only writer in
    /// this code.
    /// </summary>
    public class SummonObject
    {

        /// <summary>
        /// Gets or sets the pet id.
        /// </summary>
        /// <value>The pet id.</value>
        public uint PetId { get; set; }

        /// <summary>
        /// Gets or sets the lv.
        /// </summary>
        /// <value>The lv.</value>
        public uint Lv { get; set; }

        /// <summary>
        /// Gets or sets the on gold.
        /// </summary>
        /// <value>The on gold.</value>
        public uint OnGold { get; set; }

        /// <summary>
        /// Gets or sets the reset time.
        /// </summary>
        /// <value>The reset time.</value>
        public uint ResetTime { get; set; }

        /// <summary>
        /// Gets or sets the life time.
        /// </summary>
        /// <value>The life time.</value>
        public uint LifeTime { get; set; }

        /// <summary>
        /// Gets or sets the total gold.
        /// </summary>
        /// <value>The total gold.</value>
        public uint TotalGold { get; set; }

    }

    /// <summary>
    /// 召唤物配置
    /// </summary>
    public class SummonConf
    {
        //招募物索引
        public int SummonIndex;
        //招募物名称
        public string SummonName;
        //招募物升级配置列表
        public Dictionary<int, SummonLevelConf> SummonUpConfs = new Dictionary<int, SummonLevelConf>();
    }

    /// <summary>
    /// 招募物等级配置
    /// </summary>
    public class SummonLevelConf
    {
        // 等级
        public int Level;
        //招募升级配置
        public ClothesUpConf SummonUpConf;
        //每个召唤物每分钟在线收益金币数
        public int OnlinePerMinCount;
        //每个召唤物在线收益最大金币数
        public int OnlineMaxCount;
        //每个召唤物离线收益金币数
        public int OffLinePerCount;
        //每个召唤物离线收益最大金币数
        public int OffLineMaxCount;
        //召唤物重置时间
        public int ResetTime;
    }

}
