/*
 * Keeps a server clock in a singleton that is made on first use, hidden, and kept across scene
 * loads. The handler registered in OnPreloadingResources takes each ID_MsgServerTime message and
 * stores the server seconds together with the local time it arrived. GetServerTime adds the whole
 * seconds that have passed since then.
 */
using Assets.Script.Network;
using Msg;
using System.IO;
using UnityEngine;

namespace Assets.Script.Common
{
    /// <summary>
    /// Server clock in seconds: the last ID_MsgServerTime plus the time passed since it came.
    /// </summary>
    public class TimeManager : MonoBehaviour
    {
        private static TimeManager _instance;
        private uint _serverTime;
        private float _receivedAt;

        public static TimeManager GetInstance()
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("timeManagerObj");
                _instance = go.AddComponent<TimeManager>();
                DontDestroyOnLoad(go);
                go.hideFlags = HideFlags.HideInHierarchy;
            }
            return _instance;
        }

        public void OnPreloadingResources()
        {
            NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
        }

        public void AnsNetWork(int id, Stream body)
        {
            if ((MsgId)id == MsgId.ID_MsgServerTime)
            {
                MsgServerTime msg = new MsgServerTime();
                MsgServerTime.Deserialize(body, msg);
                _serverTime = msg.Servertime;
                _receivedAt = Time.realtimeSinceStartup;
            }
        }

        public int GetServerTime()
        {
            // Elapsed time is cut to whole seconds: time 1000 stored at 5.2 s and read at 8.9 s
            // gives 1000 + 3 = 1003. Before any message both fields are zero, so this returns the
            // seconds since startup.
            return (int)_serverTime + (int)(Time.realtimeSinceStartup - _receivedAt);
        }
    }
}
