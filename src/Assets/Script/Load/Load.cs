/*
 * Runs the loading screen. Start sets screen-sleep and frame-rate options, begins the gateway
 * connection and the asset-bundle load, and starts ProgressBarStart. That coroutine fills the bar
 * from load progress plus a minimum timer and triggers scene preloading once. It then sends a
 * login request, or, after repeated offline checks, shows QuitGamePanel.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Script.Load
{
    using Common;
    using Manager;
    using  Network;
    
    public class Load : MonoBehaviour
    {
        private UISlider _progressBar;
        private float _speed = 0.5f;
        private float _loadTime = 0.0f;

        private bool _initState;
        private int _time = 0;

        public GameObject QuitGamePanel;

        void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;

            Application.runInBackground = false;
            NetworkMgr.GetInstance().OnPreloadingResources();
            NetworkMgr.GetInstance().ConnectGateWayServer();

            OutLog log = OutLog.getInstance();

            this._progressBar = this.transform.Find("LoadProgressBar").gameObject.GetComponent<UISlider>();
            _progressBar.value = 0.0f;
            
            StartCoroutine(ResourceManager.LoadAssetBundle());  
            StartCoroutine(this.ProgressBarStart());  

            GameObject music= transform.Find("Music").gameObject;
            AudioHelper.GetInstance().PlayMusic(music,AudioHelper.MusicTypeBg.Lodingmusic);
        }

        IEnumerator ProgressBarStart()
        {
            // loading resources
            while(true)
            {
                yield return new WaitForFixedUpdate();

                if (_loadTime < 1)
                {
                    _loadTime += Time.fixedDeltaTime * _speed;
                }
              
                // Half comes from bundle progress and half from a timer rising 0.5 per second, so
                // the bar takes at least about two seconds. E.g. progress 1 and timer 0.6 give
                // 0.8.
                float rate = ResourceManager.GetProgress() * 0.5f + _loadTime * 0.5f;
             
                if (ResourceManager.GetProgress() >=1 && !_initState)
                {   
                    // The flag limits scene preloading to a single call, though this check runs
                    // every fixed step.
                    _initState = true;
                    SceneManager.GetInstance().OnPreloadingResources();
                }
                _progressBar.value = rate;
                if (rate >= 1.0f)
                {
                    break;
                }
            }
            while(true)
            {
                if (NetworkMgr.GetInstance().IsGameOffline)
                {
                    
                    yield return new WaitForSeconds(1f);
                    // Each offline check waits one second; the fourth failed check (_time 4) opens
                    // QuitGamePanel and ends the coroutine.
                    _time++;
                    if (_time > 3)
                    {
                        QuitGamePanel.SetActive(true);
                        break;
                    }
                }
                else
                {
                    string accountId = PlayerManager.GetInstance().GetUserSetting().AccountId;

                    // With no stored account, the device's unique identifier serves as the account
                    // name.
                    if (accountId == string.Empty)
                    {
                        accountId = SystemInfo.deviceUniqueIdentifier; //设备唯一标志符
                    }

                    NetworkMgr.GetInstance().Account = accountId;
                    NetworkMgr.GetInstance().PassWord = string.Empty;

                    NetworkMgr.PSend.SEND_CG_REQ_LOGIN();
                    break;
                }
            }
        }
    }
}
