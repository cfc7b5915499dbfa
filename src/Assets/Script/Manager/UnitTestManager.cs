/*
 * Shows an on-screen debug readout of frames per second and elapsed game time, and offers a static
 * helper that logs raw bytes. GetInstance creates one hidden component that survives scene loads.
 * Update feeds the frame counter every frame, OnGUI draws the readout, and SetDebug switches both
 * on and off together.
 */
using UnityEngine;
using Assets.Script.Manager;
namespace Assets.Script.Manager
{
    /// <summary>
    /// Holds one tip entry, keyed by TipsIndex, with text in two languages; NetworkMgr uses EnText
    /// as a format string.
    /// </summary>
    public class TipsConf
    {
        public int TipsIndex;
        public string CnText;
        public string EnText;
    }
    /// <summary>
    ///如有相关游戏逻辑请放在NetworkMgr和 UIManager中
    /// </summary>
    public class UnitTestManager : MonoBehaviour
    {
        public static UnitTestManager _instance;
        private bool IsDebug = false;
        /// <summary>
        /// Unity's overloaded bool test treats a destroyed instance as false, so a destroyed
        /// instance is replaced by a new one on a new hidden host object.
        /// </summary>
        public static UnitTestManager GetInstance()
        {
            if (_instance)
            {
                return _instance;
            }
            GameObject gameObject = new GameObject("DebugObj");
            _instance = gameObject.AddComponent<UnitTestManager>();
            Object.DontDestroyOnLoad(gameObject);
            gameObject.hideFlags = HideFlags.HideAndDontSave;
            return _instance;
        }
        public void OnPreloadingResources()
        {

        }
        private void Update()
        {
            FramesUpdate();
            TestCMDUpdate();
        }
        void TestCMDUpdate()
        {

        }
        float _fLastInterval = 0.0f;
        private int _iFrames = 0;
        readonly float f_UpdateInterval = 0.5f; //每隔0.5秒计算一次

        float _fFps = 0.0f;
        void FramesUpdate()
        {
            // Frames are counted only while debug is on, but _fLastInterval keeps its old value,
            // so the first reading after switching on divides by all the time since the last
            // sample.
            if (!IsDebug) { return; }
            ++_iFrames;
            if (Time.realtimeSinceStartup > _fLastInterval + f_UpdateInterval)
            {
                // For example, 30 frames over 0.5 seconds gives an FPS of 60.
                _fFps = _iFrames / (Time.realtimeSinceStartup - _fLastInterval);
                _iFrames = 0;

                _fLastInterval = Time.realtimeSinceStartup;
            }
        }

        void Start()
        {
            _fLastInterval = Time.realtimeSinceStartup;
            _iFrames = 0;
        }
        public void SetDebug()
        {
            IsDebug = !IsDebug;
        }

        void OnGUI()
        {
            if (!IsDebug) { return; }
            GUILayout.BeginArea(new Rect(10, 180, 100, 200));
            GUILayout.TextArea("FPS:" + _fFps.ToString("f2"), 200);
            GUILayout.TextArea("Time:" + (int)Time.time, 200);
            GUILayout.EndArea();
        }
        /// <summary>
        /// Writes each byte as a decimal number followed by a comma; for example, {1, 255} logs
        /// "1,255,".
        /// </summary>
        public static void LogByte(byte[] data)
        {
            string str = string.Empty;
            for (int i = 0; i < data.Length; i++)
            {
                str += data[i] + ",";
            }
            Debug.Log(str);
        }
    }
}
