/*
 * Holds the task table, the task-refresh cost table and the player's single current task.
 * OnPreloadingResources loads both CSV tables and then registers AnsNetWork with the network
 * dispatcher. A Task packet points CurTaskObject at the matching table entry, copies progress and
 * state, and posts "OnTaskChange". GetTaskRefreshCost combines the refresh table with the task
 * count PlayerManager keeps for the player.
 */
using Assets.Script.Network;
using Msg;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// 当前任务类
    /// </summary>
    public class TaskObject
    {
        /// <summary>
        /// Set through GetTaskEntry, so after a Task packet it is never null, though it is an empty
        /// entry when the id is not in the table.
        /// </summary>
        public TaskEntry Entry;

        public TaskObject()
        {

        }
        /// <summary>
        /// 当前收集的数量
        /// </summary>
        public uint Num { get; set; }
        /// <summary>
        /// 当前任务状态
        /// </summary>
        public uint State { get; set; }


    }

    /// <summary>
    /// 任务条目
    /// </summary>
    public class TaskEntry
    {
        ///任务索引
        public int TaskIndex;
        ///任务名称
        public string TaskName;
        ///目标索引
        public int TargetIndex;
        ///目标数量
        public int TargetCount;
        ///奖励索引
        public int RewardIndex;
        ///奖励数量
        public int RewardCount;
        ///任务图片
        public string TaskSprite;
        ///任务描述
        public string TaskContent;
        ///奖励图片
        public string RewardSprite;

    }

    /// <summary>
    /// 任务系统管理类
    /// </summary>
    public class TaskManager : MonoBehaviour
    {
        private static TaskManager _instance;

        /// <summary>
        /// One shared instance that AnsNetWork updates in place, so a reference taken earlier from
        /// GetCurTaskObject keeps showing the latest task.
        /// </summary>
        public TaskObject CurTaskObject = new TaskObject();
        //任务配置
        public Dictionary<int, TaskEntry> TaskConfs = new Dictionary<int, TaskEntry>();
        //任务刷新配置
        public Dictionary<int, int> TaskRefreshConfs = new Dictionary<int, int>();

        public static TaskManager GetInstance()
        {
            // UnityEngine.Object's bool conversion is false for null and for a destroyed
            // component, so a destroyed manager is replaced by a new hidden, scene-persistent one.
            if (_instance)
            {
                return _instance;
            }
            GameObject gameObject = new GameObject("TaskManagerObj");
            _instance = gameObject.AddComponent<TaskManager>();
            DontDestroyOnLoad(gameObject);
            gameObject.hideFlags = HideFlags.HideInHierarchy;
            return _instance;
        }

        // Use this for initialization
        public void OnPreloadingResources()
        {
            //初始任务配置
            InitTaskConf();
            //初始化任务刷新配置
            InitTaskRefreshConf();
            // The tables are loaded before the handler is registered; calling this twice re-adds
            // the table keys and Dictionary.Add throws.
            NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
        }

        //得到当前任务对象
        public TaskObject GetCurTaskObject()
        {
            return CurTaskObject;
        }
        //初始化任务刷新配置
        private void InitTaskRefreshConf()
        {
            CSVReader model = new CSVReader("Config/TaskRefreshConf.csv");
            int dataCount = model.getRowCount();
            for (int i = 0; i < dataCount; ++i)
            {
                // Column 0 is a 1-based task count stored 0-based to match the player's TaskNum: a
                // row "1,50" means a player with TaskNum 0 pays 50.
                int taskNum = model.getInt(i, 0) - 1;
                int refreshCost = model.getInt(i, 1);
                TaskRefreshConfs.Add(taskNum, refreshCost);
            }
        }
        /// <summary>
        /// 得到任务刷新花费的金币数
        /// </summary>
        public int GetTaskRefreshCost()
        {
            int curTaskNum = (int)PlayerManager.GetInstance().GetPlayUser().TaskNum;
            // A TaskNum with no row, such as one beyond the end of the table, costs 0.
            if (TaskRefreshConfs.ContainsKey(curTaskNum))
            {
                return TaskRefreshConfs[curTaskNum];
            }
            return 0;
        }
        /// <summary>
        /// 初始化任务配置
        /// </summary>
        private void InitTaskConf()
        {
            CSVReader model = new CSVReader("Config/TaskConf.csv");
            int dataCount = model.getRowCount();
            for (int i = 0; i < dataCount; ++i)
            {
                TaskEntry entry = new TaskEntry();
                entry.TaskIndex = model.getInt(i, 0);
                // The entry is added before its fields are set; the dictionary holds the same
                // object, so the later assignments still show. A repeated task index throws.
                // Columns 2 to 4, 11 and 12 are not read.
                TaskConfs.Add(entry.TaskIndex, entry);
                entry.TaskName = model.getString(i, 1);
                entry.TargetIndex = model.getInt(i, 5);
                entry.TargetCount = model.getInt(i, 6);
                entry.RewardIndex = model.getInt(i, 7);
                entry.RewardCount = model.getInt(i, 8);
                entry.TaskSprite = model.getString(i, 9);
                entry.TaskContent = model.getString(i, 10);
                entry.RewardSprite = model.getString(i, 13);
            }
        }
        public TaskEntry GetTaskEntry(int taskIndex)
        {
            if (TaskConfs.ContainsKey(taskIndex))
            {
                return TaskConfs[taskIndex];
            }
            // An unknown index yields a fresh, unstored empty entry rather than null.
            return new TaskEntry();
        }

        public void AnsNetWork(int id, System.IO.Stream body)
        {
            //接受任务
            switch ((MsgId)id)
            {
                case MsgId.ID_Task:
                    {
                        Msg.Task taskmsg = new Msg.Task();
                        Msg.Task.Deserialize(body, taskmsg);
                        // Cast to int to match the integer keys read from the CSV.
                        int curTaskEntryIndex = (int)taskmsg.Id;
                        CurTaskObject.Entry = GetTaskEntry(curTaskEntryIndex);
                        CurTaskObject.Num = taskmsg.Num;
                        CurTaskObject.State = taskmsg.State;
                        NotificationCenter.DefaultCenter().PostNotification(null, "OnTaskChange");
                        break;
                    }
                case MsgId.ID_FinishTask:
                    {
                        break;
                    }
            }
        }

    }

}
