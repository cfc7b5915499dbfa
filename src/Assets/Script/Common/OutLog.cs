using System.IO;
using UnityEngine;

namespace Assets.Script.Common
{
    /// <summary>
    /// The log sink: from its start on, every log line also goes to OutLog.txt under the
    /// persistent data path, a new file each run.
    /// </summary>
    public class OutLog : MonoBehaviour
    {
        private static OutLog _instance;
        private StreamWriter _writer;

        public static OutLog getInstance()
        {
            if (_instance)
            {
                return _instance;
            }
            GameObject go = new GameObject("OutLogObject");
            _instance = go.AddComponent<OutLog>();
            DontDestroyOnLoad(go);
            go.hideFlags = HideFlags.HideInHierarchy;
            return _instance;
        }

        void Awake()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            _writer = new StreamWriter(Path.Combine(Application.persistentDataPath, "OutLog.txt"), false);
            _writer.AutoFlush = true;
            Application.logMessageReceived += HandleLog;
        }

        void OnDestroy()
        {
            Application.logMessageReceived -= HandleLog;
            _writer.Close();
        }

        private void HandleLog(string condition, string stackTrace, LogType type)
        {
            _writer.WriteLine("[" + type + "] " + condition);
        }
    }
}
