/*
 * Keeps achievement data in two dictionaries. OnPreloadingResources loads every row of
 * Config/Achievement.csv into AchievementDirectory, keyed by its Index, and then registers
 * AnsNetWork with the network manager. Server messages copy progress into those same config
 * objects and add them to ShowDictionary, so both dictionaries share the objects and their
 * ShowCount and State. After each change, handlers post "OnAchievementRefresh" and update the
 * achievement red point.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Network;
using Assets.Script.Common;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Holds one CSV row plus live progress. ShowCount and State are never read from the CSV; only
    /// DeserializeAchievement sets them.
    /// </summary>
    public class AchievementConf
    {
        public int Index;                       // 编号
        public string AchievementName;         // 成就名称
        public string AchievementDesc;          // 成就描述
        public bool Root;                       // 根结点
        public int NextIndex;                   // 下个成就Index
        public int EventType;                   // 成就类型
        public int TargetIndex;                 // 目标编号
        public int TargetCount;                 // 目标数量
        public int RewardIndex;                 // 奖励编号
        public int RewardCount;                 // 奖励数量
        public string AtlasName;

        public int ShowCount;                   // 显示数量
        /// <summary>
        /// CheckAchievementRedPoint treats State 1 as the value that lights the red point.
        /// </summary>
        public int State;                       // 成就状态
    }

    public class AchievementManager : MonoBehaviour
    {
        static AchievementManager _instance;
        public enum AchievementType
        {
            SuctionGoldFanatics,                    // 吸金狂人
            DownTheDrain,                           // 烧钱
            BigSpenders,                            // 暴发户
            Tyrant,                                 // 土豪
            Ruthless,                               // 手黑
            Aspirations,                            // 壮志凌云
            IceAndSnow,                             // 冰雪消融
            Rapidly,                                // 如履平地
            MountainsShake,                         // 地动山摇
            TheMoreTheBetter,                       // 越多越好
            Millionaire,                            // 百万富翁
            Multimillionaire,                       // 千万富翁
            Billionaire,                            // 亿万富翁
            CrowTerminator,                         // 屠鸦者
            DealOrNoDeal,                           // 一发而中
            RollOfGold,                             // 开封有方
            FortunatelyDaren,                       // 幸运达人
            ClothingDaren,                          // 服装达人
            CatGirl,                                // 猫娘
            Maid,                                   // 侍女
            PoliceSister,                           // 警姐
            Enchanter,                              // 魔姐
            DoctorSister,                           // 医姐
            /// <summary>
            /// The values start at 0 with none set explicitly, so Count equals the number of
            /// achievement values, 23.
            /// </summary>
            Count = DoctorSister + 1,
        }

        /// <summary>
        /// Holds every CSV row, keyed by the Index in column 0.
        /// </summary>
        public Dictionary<int, AchievementConf> AchievementDirectory = new Dictionary<int, AchievementConf>();//根成就容器
        /// <summary>
        /// Holds only the achievements the server has reported; its values are the same objects
        /// stored in AchievementDirectory.
        /// </summary>
        public Dictionary<int, AchievementConf> ShowDictionary = new Dictionary<int, AchievementConf>();

        /// <summary>
        /// Creates the manager lazily on a hidden GameObject that survives scene loads. The Unity
        /// bool check on the field also recreates the manager if that object was destroyed.
        /// </summary>
        public static AchievementManager GetInstance()
        {
            if (_instance)
            {
                return _instance;
            }

            GameObject go = new GameObject("AchievementManagerObject");
            _instance = go.AddComponent<AchievementManager>();
            DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.HideInHierarchy;
            return _instance;
        }

        /// <summary>
        /// Returns null for an index not present in the CSV.
        /// </summary>
        public AchievementConf GetAchievementConf(int achievementIndex)
        {
            if (!AchievementDirectory.ContainsKey(achievementIndex))
            {
                return null;
            }
            return AchievementDirectory[achievementIndex];
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so caller changes alter the manager's state.
        /// </summary>
        public Dictionary<int, AchievementConf> GetShowDictionary()
        {
            return this.ShowDictionary;
        }

        /// <summary>
        /// A repeated Index in the CSV throws on Add. The root column counts as true only when it
        /// holds 1. The description is read from column 4, after NextIndex in column 3. The message
        /// handler is registered only after all rows are loaded.
        /// </summary>
        public void OnPreloadingResources()
        {
            CSVReader csv = new CSVReader("Config/Achievement.csv");
            int rows = csv.getRowCount();
            for (int i = 0; i < rows; i++)
            {
                AchievementConf conf = new AchievementConf();
                int Index = csv.getInt(i, 0);
                conf.Index = (Index);
                conf.AchievementName = (csv.getString(i, 1));
                int isRoot = csv.getInt(i, 2);
                conf.Root = (isRoot == 1 ? true : false);
                conf.NextIndex = (csv.getInt(i, 3));
                conf.AchievementDesc = (csv.getString(i, 4));
                conf.EventType = (csv.getInt(i, 5));
                conf.TargetIndex = (csv.getInt(i, 6));
                conf.TargetCount = (csv.getInt(i, 7));
                conf.RewardIndex = (csv.getInt(i, 8));
                conf.RewardCount = (csv.getInt(i, 9));
                conf.AtlasName = (csv.getString(i, 10));

                this.AchievementDirectory.Add(Index, conf);
            }

            NetworkMgr.GetInstance();
            NetworkMgr.GetInstance().AddDelegatePacketProc(new NetworkMgr.PacketProc(this.AnsNetWork));
        }

        /// <summary>
        /// Dispatches on the message id; ids not handled here are ignored.
        /// </summary>
        public void AnsNetWork(Int32 id, System.IO.Stream body)
        {
            switch ((Msg.MsgId)id)
            {
                // A full batch updates each entry and then posts a single refresh and one red
                // point check.
                case Msg.MsgId.ID_AchievementData:
                    {
                        Msg.AchievementData data = new Msg.AchievementData();
                        Msg.AchievementData.Deserialize(body, data);
                        foreach (var a in data.Achievements)
                        {
                            this.DeserializeAchievement(a);
                        }
                        NotificationCenter.DefaultCenter().PostNotification(this, "OnAchievementRefresh");
                        CheckAchievementRedPoint();
                    }
                    break;

                case Msg.MsgId.ID_Achievement:
                    {
                        Msg.Achievement msg = new Msg.Achievement();
                        Msg.Achievement.Deserialize(body, msg);
                        this.DeserializeAchievement(msg);
                        NotificationCenter.DefaultCenter().PostNotification(this, "OnAchievementRefresh");
                        CheckAchievementRedPoint();
                    }
                    break;

                // Removes the entry only from ShowDictionary; the config stays in
                // AchievementDirectory, an unknown id is a no-op, and the red point is not
                // rechecked.
                case Msg.MsgId.ID_DelAchievement:
                    {
                        Msg.DelAchievement msg = new Msg.DelAchievement();
                        Msg.DelAchievement.Deserialize(body, msg);
                        ShowDictionary.Remove((int)msg.Id);
                        NotificationCenter.DefaultCenter().PostNotification(this, "OnAchievementRefresh");
                    }
                    break;

                // Posts "OnAchievementFinsh" with the id and turns the red point on directly,
                // without checking any State.
                case Msg.MsgId.ID_AchTip:
                    {
                        Msg.AchTip msg = new Msg.AchTip();
                        Msg.AchTip.Deserialize(body, msg);
                        int Id = (int)msg.Id;
                        NotificationCenter.DefaultCenter().PostNotification(this, "OnAchievementFinsh", Id);
                        RedPointManager.GetInstance().SetRedPoint(RedPointManager.RedPointType.Achievement, true);
                    }
                    break;

            }
        }

        /// <summary>
        /// Lights the red point if any shown achievement has State 1; states {0, 2, 1} turn it on,
        /// and an empty ShowDictionary turns it off.
        /// </summary>
        private void CheckAchievementRedPoint()
        {
            bool isAchievementFinish = false;
            foreach (KeyValuePair<int, AchievementConf> kvp in ShowDictionary)
            {
                AchievementConf conf = kvp.Value;
                if (conf.State == 1)
                {
                    isAchievementFinish = true;
                    break;
                }
            }

            RedPointManager.GetInstance().SetRedPoint(RedPointManager.RedPointType.Achievement, isAchievementFinish);
        }

        // 反序列化
        private void DeserializeAchievement(Msg.Achievement msg)
        {
            // An id already shown is updated in place; an id only in the CSV is updated and added
            // to ShowDictionary; an id absent from both is dropped. Because the objects are
            // shared, an update through either dictionary changes the same object.
            int CsvID = (int)msg.AchId;
            int Num = (int)msg.Num;
            int State = (int)msg.State;
            if (ShowDictionary.ContainsKey(CsvID))
            {
                AchievementConf conf = ShowDictionary[CsvID];
                conf.State = State;
                conf.ShowCount = Num;
            }
            else
            {
                if (AchievementDirectory.ContainsKey(CsvID))
                {
                    AchievementConf conf = AchievementDirectory[CsvID];
                    conf.ShowCount = Num;
                    conf.State = State;
                    ShowDictionary.Add(CsvID, conf);
                }
            }
        }
    }
}
