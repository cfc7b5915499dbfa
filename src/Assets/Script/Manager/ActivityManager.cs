/*
 * Tracks activity definitions sent by the server and one current activity. OnPreloadingResources
 * only registers AnsNetWork, so every definition arrives over the network. A CsvActivityData
 * message merges definitions into ActivityConfs and reschedules a timer; when the timer fires,
 * StartActivity sends a request for activity info. Activity messages fill curActivityInfo and
 * DelActivity messages clear it, and both post "OnActivityInfoChange".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Network;
using Assets.Script.Common;


namespace Assets.Script.Manager
{
    /// <summary>
    /// Holds one server-sent activity definition, merged field by field in Deserialize.
    /// </summary>
    public class ActivityConf
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public uint StartTime { get; set; }
        public uint OverTime { get; set; }
        public uint Target { get; set; }
        public uint Num { get; set; }
        public uint ItemId { get; set; }
        public uint ItemNum { get; set; }
        public string Icon { get; set; }
        public string Desc { get; set; }
    }
    /// <summary>
    /// Holds a player's progress and state for one activity.
    /// </summary>
    public class CurActivityInfo
    {
        public uint PlayerId { get; set; }
        public uint Id { get; set; }
        public uint Num { get; set; }
        public uint State { get; set; }
        
    }
    public class ActivityManager : MonoBehaviour
    {

        private static ActivityManager _instance;
        public Dictionary<uint, ActivityConf> ActivityConfs = new Dictionary<uint, ActivityConf>();
        /// <summary>
        /// Null means there is no current activity, and getCurActivityInfo then returns null.
        /// </summary>
        private CurActivityInfo curActivityInfo = null;

        /// <summary>
        /// This single handle is cancelled and reused by RefreshActivityTimer, so a new schedule
        /// replaces the earlier one.
        /// </summary>
        vp_Timer.Handle timerHandle = new vp_Timer.Handle();
        public static ActivityManager GetInstance()
        {
            if (_instance)
            {
                return _instance;
            }

            GameObject go = new GameObject("ActivityManagerObject");
            _instance = go.AddComponent<ActivityManager>();
            DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.HideInHierarchy;
            return _instance;
        }

        public void OnPreloadingResources()
        {

            NetworkMgr.GetInstance().AddDelegatePacketProc(new NetworkMgr.PacketProc(this.AnsNetWork));
        }
        public void AnsNetWork(Int32 id, System.IO.Stream body)
        {
            switch ((Msg.MsgId)id)
            {
                case Msg.MsgId.ID_Activity:
                    {
                        Msg.Activity msg = new Msg.Activity();
                        Msg.Activity.Deserialize(body, msg);
                        this.refreshCurActivityInfo(msg);
                    }
                    break;
                case Msg.MsgId.ID_CsvActivityData:
                    {
                        Msg.CsvActivityData msg = new Msg.CsvActivityData();
                        Msg.CsvActivityData.Deserialize(body, msg);
                        this.Deserialize(msg);
                        RefreshActivityTimer();
                    }
                    break;

                case Msg.MsgId.ID_FinishActivity:
                    {

                    }
                    break;
                // Clears the current activity rather than removing any definition from
                // ActivityConfs.
                case Msg.MsgId.ID_DelActivity:
                    {
                        Debug.Log("ID_DelActivity");
                        refreshCurActivityInfo();

                    }
                    break;
            }
        }

        /// <summary>
        /// Creates an entry for an unseen id and overwrites only the fields whose has flag is set,
        /// so absent fields keep earlier values, and a new entry keeps 0 or null for them. Entries
        /// are never removed.
        /// </summary>
        public void Deserialize(Msg.CsvActivityData msg)
        {
            foreach (var ac in msg.Activitys)
            {
                if (!ActivityConfs.ContainsKey(ac.Id))
                {
                    ActivityConfs.Add(ac.Id, new ActivityConf());
                }
                ActivityConf ac_conf = ActivityConfs[ac.Id];
                if (ac.hasName)
                {
                    ac_conf.Name = ac.Name;
                }
                if (ac.hasStartTime)
                {
                    ac_conf.StartTime = ac.StartTime;
                }
                if (ac.hasOverTime)
                {
                    ac_conf.OverTime = ac.OverTime;
                }
                if (ac.hasTarget)
                {
                    ac_conf.Target = ac.Target;
                }
                if (ac.hasNum)
                {
                    ac_conf.Num = ac.Num;
                }
                if (ac.hasItemId)
                {
                    ac_conf.ItemId = ac.ItemId;
                }
                if (ac.hasItemNum)
                {
                    ac_conf.ItemNum = ac.ItemNum;
                }
                if (ac.hasDesc)
                {
                    ac_conf.Desc = ac.Desc;
                }
                if (ac.hasIcon)
                {
                    ac_conf.Icon = ac.Icon;
                }
            }



        }
        /// <summary>
        /// 刷新活动计时器
        /// </summary>
        public void RefreshActivityTimer()
        {
            // Among activities whose OverTime is still after the server time, finds the smallest
            // StartTime minus time. With time 1000, activity A starting at 1200 and ending at 2000
            // gives 200, activity B starting at 1100 and ending at 1500 gives 100, and one that
            // ended at 900 is skipped, so 100 is chosen. If no activity qualifies, interTime stays
            // at uint.MaxValue.
            uint time = (uint)TimeManager.GetInstance().GetServerTime();
            timerHandle.Cancel();
            uint interTime = uint.MaxValue;
            foreach (KeyValuePair<uint, ActivityConf> kvp in ActivityConfs)
            {
                ActivityConf ac_conf = kvp.Value;
                if (ac_conf.OverTime > time)
                {
                    uint tmpTime = ac_conf.StartTime - time;
                    if (tmpTime < interTime)
                    {
                        interTime = tmpTime;
                    }
                }
            }
            if (interTime < 0)
            {
                interTime = 0;
            }
            // Schedules StartActivity after the chosen delay, on the same handle that was
            // cancelled above.
            vp_Timer.In(interTime, StartActivity, timerHandle);
        }
        private void StartActivity()
        {
            NetworkMgr.PSend.SEND_CG_REQ_GET_ACTIVITY_INFO();
        }
        /// <summary>
        /// Reuses the existing object when there is one and overwrites all four fields from the
        /// message; the notification is posted with a null sender.
        /// </summary>
        private void refreshCurActivityInfo(Msg.Activity msg)
        {
            if (this.curActivityInfo == null)
                this.curActivityInfo = new CurActivityInfo();
            this.curActivityInfo.Id = msg.Id;
            this.curActivityInfo.PlayerId = msg.PlayerId;
            this.curActivityInfo.Num = msg.Num;
            this.curActivityInfo.State = msg.State;
            NotificationCenter.DefaultCenter().PostNotification(null, "OnActivityInfoChange");
        }
        private void refreshCurActivityInfo()
        {
            this.curActivityInfo = null;
            NotificationCenter.DefaultCenter().PostNotification(null, "OnActivityInfoChange");
        }
        /// <summary>
        /// Returns null for an id the server has not sent.
        /// </summary>
        public ActivityConf getActivityConf(uint id)
        {
            if (ActivityConfs.ContainsKey(id))
            {
                return ActivityConfs[id];
            }
            return null;
        }
        public CurActivityInfo getCurActivityInfo()
        {
            return this.curActivityInfo;
        }
    }

}
