/*
 * Plays background music and sound effects. Each clip is loaded from Resources by its enum member
 * name and sent to an AudioSource on a GameObject the caller passes in. A shared instance, created
 * on first use, holds two on/off flags read from the player's settings when it is built, so
 * PlayerManager must be able to return user settings before the first GetInstance call. Background
 * music goes through PlayMusic, which keeps the last source it used so SetMusicState and
 * StopPlayAudio can act on it later. Every effect overload ends in the string-named PlayAudio.
 */
using UnityEngine;
namespace Assets.Script.Manager
{
    public class AudioHelper
    {
        /// <summary>
        /// Created on the first GetInstance call and kept afterwards; no shown code resets it.
        /// </summary>
        private static AudioHelper _instance;

        #region 声源
        /// <summary>
        /// PlayMusic sets this to the last object's source. If the same GameObject is also passed
        /// to PlayAudio, both fields refer to one component, so effect calls change its clip and
        /// loop settings too.
        /// </summary>
        private AudioSource mAudioSource;   //声源
        private AudioSource mEffectSource;  //声源
        #endregion

        #region 声源名称
        /// <summary>
        /// Holds the enum name of the last background track, which is also the last part of its
        /// resource path.
        /// </summary>
        private string mAudioSourceName;    //声源名称
        #endregion

        #region 开启音效
        private bool _isOpenMusic;          //角色、背景开关
        private bool _isOpenEffect;         //特效开关
        #endregion

        #region 音量
        /// <summary>
        /// Master multiplier applied to every per-call volume; at 1, a call with _volume 0.6 plays
        /// at 0.6.
        /// </summary>
        private float m_volume = 1;
        #endregion

        #region 背景音
        public enum MusicTypeBg             //背景音乐
        {
            Lodingmusic,            //加载音效

            Music1,                 //背景1 Main
            Music2,                 //背景2 活动
            Music3,                 //背景3 Scene

        }
        #endregion

        #region 角色形象音效
        /// <summary>
        /// The first twelve members take 0 to 11, while the exclusive ones jump to 2001–2006. Only
        /// the member name reaches the resource path, so these numbers do not affect which clip
        /// loads.
        /// </summary>
        public enum MusicTypeAvatar
        {
            #region 旧装
            Happy,                  //我要开心         - 0
            Expense,                //我要奢侈         - 1
            Pleasepay,              //我要你买         - 2
            Rocker,                 //我要摇滚         - 3
            Quake,                  //我要颤抖         - 4

            Foot,                   //摸脚             - 5
            Head,                   //摸头             - 6
            Body,                   //摸胸             - 7
            #endregion

            #region 新装

            Fear,                   //我好怕怕         - 8

            Changemore1,            //来看看我的心     - 9
            Changemore2,            //是能力之至上     - 10
            Changemore3,            //摸我，摸我       - 11


            #endregion

            #region 专属装扮音效
            Rabbit = 2001,
            Maid = 2002,
            Catwoman = 2003,
            Nurse = 2004,
            Police = 2005,
            Shaman = 2006,
            #endregion
        }
        #endregion

        #region 特效音效
        /// <summary>
        /// Each member name must match a clip under the load folder, e.g. Bigwin loads from
        /// Sounds/Bigwin.
        /// </summary>
        public enum MusicTypeEffect       //特效音乐
        {
            Button,             //按钮音效    - 0
            Coin,               //金币滚动    - 1
            Hit,                //按键打击    - 2
            Slot,               //转盘转动    - 3
            Slotstop,           //转盘停 (结束)    - 4
            Scene,              //场景选择    - 5
            Winning,            //获奖        - 6
            Bigwin,             //大奖        - 7
            Scenecollection,     //场景提示－获取场景 - 8
            Coincollection,     //获取星星    - 9
            Nocoin,             //钱不足      - 10

            Ice,                //夏家Q        - 11
            Shake,              //天狗Q        - 12
            Speed,              //兔子Q        - 13
            Crow,               //乌鸦Q        - 14
            Wings,              //小恶魔Q      - 15
            Shoot,              //枫雪Q        - 16
            Attack,             //皮蓬Q        - 17
            Many,               //沈乐然Q      - 18

            Manycollection,     //沈乐然获取    - 19
            Dial,               //拨号        - 20
            Balloon,            //气泡通话    - 21
            Booked,             //完成预约    - 22
            Star,               //盯    - 23
            Message,            //短信息    - 24
            Unlock,             //灵装获取    - 25
            Clothes,            //换装    - 26
            AchievementFinsh    //成就完成    -27
            
        }
        #endregion
        public AudioHelper()
        {
            //角色背景音效
            int musicSwitch = PlayerManager.GetInstance().GetUserSetting().MusicSwitch;
            // A flag is true only when its stored setting equals 1; any other value means off.
            if (musicSwitch == 1)
            {
                _isOpenMusic = true;//播放
            }
            else
            {
                _isOpenMusic = false;   //暂停
            }

            //特效音效
            int effectSwitch = PlayerManager.GetInstance().GetUserSetting().EffectSwitch;
            if (effectSwitch == 1)
            {
                _isOpenEffect = true;//播放
            }
            else
            {
                _isOpenEffect = false;   //暂停
            }
        }

        /// <summary>
        /// The settings are read only when the instance is first built. Later changes reach this
        /// object only through SetMusicState and SetEffectState.
        /// </summary>
        public static AudioHelper GetInstance()
        {
            if (_instance == null)
            {
                _instance = new AudioHelper();
            }
            return _instance;
        }

        public bool GetMusicState()
        {
            return _isOpenMusic;
        }
        public bool GetEffectState()
        {
            return _isOpenEffect;
        }
        /// <summary>
        ///  设置音乐状态
        /// </summary>
        /// <param name="musicState"></param>
        public void SetMusicState(bool musicState)
        {
            _isOpenMusic = musicState;

            // Turning music on resumes the remembered source only when it is not already playing.
            // Turning it off pauses rather than stops, so the playback position is kept. Both
            // branches do nothing before PlayMusic has run.
            if (_isOpenMusic)
            {
                if (mAudioSource && !mAudioSource.isPlaying)
                {
                    mAudioSource.UnPause();
                }
            }
            else if (mAudioSource)
            {
                mAudioSource.Pause();
            }
        }
        /// <summary>
        /// 设置特效状态
        /// </summary>
        /// <param name="effectState"></param>
        public void SetEffectState(bool effectState)
        {
            // Only gates future PlayAudio calls; an effect already sounding keeps playing.
            _isOpenEffect = effectState;
        }

        /// <summary>
        /// 停止背景声音播放
        /// </summary>
        public void StopPlayAudio()
        {
            // Unlike the Pause in SetMusicState, Stop resets playback to the start of the clip.
            if (mAudioSource && mAudioSource.isPlaying)
            {
                mAudioSource.Stop();
            }
        }
        /// <summary>
        /// 播放背景音乐
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="musicType"></param>
        /// <param name="loopPlay"></param>
        /// <param name="awakeFlag"></param>
        /// <param name="isPlayOne"></param>
        /// <param name="_volume"></param>
        /// <param name="url"></param>
        public void PlayMusic(GameObject obj, MusicTypeBg musicType, bool loopPlay = true, bool awakeFlag = true, bool isPlayOne = false, float _volume = 1f, string url = "Sounds/")
        {
            // Reuses an AudioSource already on the object, or adds one only when none exists, so
            // repeated calls on the same object do not add a second component.
            mAudioSource = obj.gameObject.GetComponent<AudioSource>();
            mAudioSourceName = musicType.ToString();

            if (mAudioSource == null)
            {
                mAudioSource = obj.gameObject.AddComponent<AudioSource>();
            }

            // Loads, e.g., Sounds/Music1 for MusicTypeBg.Music1. The explicit cast throws if the
            // asset at that path is not an AudioClip. A missing asset leaves the source created
            // but unchanged.
            AudioClip _audioClip = (AudioClip)Resources.Load(url + mAudioSourceName);
            if (mAudioSource && _audioClip)
            {
                mAudioSource.loop = loopPlay;
                mAudioSource.clip = _audioClip;
                mAudioSource.volume = m_volume * _volume;

                mAudioSource.Play();

                // When music is off, the track is still started and then paused at once, so a
                // later SetMusicState(true) can resume it with UnPause.
                if (!_isOpenMusic)
                {
                    mAudioSource.Pause();
                }
            }
        }

        /// <summary>
        /// 播放角色音效
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="musicType"></param>
        /// <param name="loopPlay"></param>
        /// <param name="awakeFlag"></param>
        /// <param name="isPlayOne"></param>
        /// <param name="_volume"></param>
        /// <param name="url"></param>
        public void PlayAudio(GameObject obj, MusicTypeAvatar musicType, bool loopPlay = true, bool awakeFlag = true, bool isPlayOne = false, float _volume = 1f, string url = "Sounds/")
        {
            // The avatar and effect overloads both forward the enum name, so they differ only in
            // which names they accept.
            PlayAudio(obj, musicType.ToString(), loopPlay, awakeFlag, isPlayOne, _volume, url);
        }

        /// <summary>
        /// 播放按钮音效
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="musicType"></param>
        /// <param name="loopPlay"></param>
        /// <param name="awakeFlag"></param>
        /// <param name="isPlayOne"></param>
        /// <param name="_volume"></param>
        /// <param name="url"></param>
        public void PlayAudio(GameObject obj, MusicTypeEffect musicType, bool loopPlay = true, bool awakeFlag = true, bool isPlayOne = false, float _volume = 1f, string url = "Sounds/")
        {
            PlayAudio(obj, musicType.ToString(), loopPlay, awakeFlag, isPlayOne, _volume, url);
        }

        // The button sound.
        public void PlayAudio(GameObject obj)
        {
            // Button click: no loop, play-on-awake, and a one-shot start; the volume set at the
            // end of PlayAudio then replaces the 0.5.
            PlayAudio(obj, MusicTypeEffect.Button, false, true, true);
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="audioSourceName"></param>
        /// <param name="loopPlay"></param>
        /// <param name="awakeFlag"></param>
        /// <param name="isPlayOne"></param>
        /// <param name="_volume"></param>
        /// <param name="url"></param>
        public void PlayAudio(GameObject obj, string audioSourceName, bool loopPlay = true, bool awakeFlag = true, bool isPlayOne = false, float _volume = 1f, string url = "Sounds/")
        {
            // Returns before touching any component, so with effects off no AudioSource is added
            // to the object.
            if (!_isOpenEffect)
            {
                return;
            }
            mEffectSource = obj.gameObject.GetComponent<AudioSource>();
            if (mEffectSource == null)
            {
                mEffectSource = obj.gameObject.AddComponent<AudioSource>();
            }

            // Loop and play-on-awake are written even if the clip below fails to load.
            if (loopPlay)
            {
                mEffectSource.loop = true;
            }
            else
            {
                mEffectSource.loop = false;
            }
            // awakeFlag marks the source to play on awake; the new clip starts below, at the
            // caller's volume.
            if (awakeFlag)
            {
                mEffectSource.playOnAwake = true;
                mEffectSource.volume = 0.5f;
            }
            else
            {
                mEffectSource.playOnAwake = false;
            }

            // The path is url plus the name, e.g. Sounds/Coin; passing a different url loads from
            // another Resources folder.
            AudioClip _audioClip = (AudioClip)Resources.Load(url + audioSourceName);
            if (mEffectSource && _audioClip)
            {
                mEffectSource.clip = _audioClip;

                // If the source is still playing an earlier clip, the new clip is only assigned and
                // nothing new starts.
                if (!mEffectSource.isPlaying)
                {
                    // PlayOneShot plays the clip once whatever the loop flag says, while Play
                    // starts the assigned clip and honours loop.
                    if (isPlayOne)
                    {
                        mEffectSource.PlayOneShot(_audioClip);
                    }
                    else
                    {
                        mEffectSource.Play();
                    }

                    // Volume is set only after playback starts. When the source was busy this line
                    // is skipped, so the 0.5 from awakeFlag, if it was set, stays in place.
                    mEffectSource.volume = m_volume * _volume;

                }
            }
        }
    }
}
