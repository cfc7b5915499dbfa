/*
 * Shows an achievement popup when an "OnAchievementFinsh" notification arrives. The notification's
 * int picks a config from AchievementManager, and that config's sprite and name fill the popup,
 * which animates and hides itself two seconds later.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Manager;


namespace Assets.Script.Control
{
  
    public class AchievementController : MonoBehaviour
    {
        public GameObject AchievementAnimation;

        public UISprite AchievementIcon;

        public UILabel AchievementName;
        void Start()
        {
            NotificationCenter.DefaultCenter().AddObserver(this, "OnAchievementFinsh");
        }

        void OnAchievementFinsh(Notification notifyParams)
        {
            // The notification data must be a boxed int; any other type throws on this cast.
            int achievementIndex = (int)notifyParams.data;
            PlayAchievementAnimation(achievementIndex);
        }

        /// <summary>
        /// 播放成就窗口
        /// </summary>
        public void PlayAchievementAnimation(int achievementIndex)
        {
            //播放声音
            AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.AchievementFinsh, false, true, true, 1f, "Sounds/");
            var achievementConf = AchievementManager.GetInstance().GetAchievementConf(achievementIndex);
            // An unknown index stops here after the sound has already played, so the sound plays
            // but no popup appears.
            if (achievementConf == null)
            {
                return;
            }
            
            AchievementIcon.spriteName = achievementConf.AtlasName;
            AchievementName.text = achievementConf.AchievementName;
            AchievementAnimation.SetActive(true);
            AchievementAnimation.GetComponent<Animation>().Play("chengjiu2");
            // Each call starts its own two-second timer, so an earlier timer can hide a popup that
            // was shown later.
            StartCoroutine(AchievementAnimationFinish());
        }

        IEnumerator AchievementAnimationFinish()
        {
            yield return new WaitForSeconds(2f);
            AchievementAnimation.SetActive(false);
        }
    }
}
