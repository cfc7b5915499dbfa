/*
 * Fills the instance scene's header from PlayerManager at start: experience bar, level, coins,
 * rainbow chips, head and VIP icons, and the map's times. It then keeps coins, chips and times
 * current through notifications, wires the back button to the room scene and starts background
 * music.
 */
using UnityEngine;
using Assets.Script.BaseClass;
using Assets.Script.Manager;

namespace Assets.Script.Instance
{
    public class InstancePanel : MonoBehaviour
    {
        public UISprite HeadIcon;
        public UISprite VipIcon;

        public UISlider ExpSlider;
        public UILabel ExpLabel;
        public UILabel LevelLabel;
        public UILabel CoinLabel;
        public UILabel RainbowLabel;

        public GameObject BackBtn;

        public UILabel CurTimesLabel;

        public GameObject Music;

        void Start()
        {
            //大厅
            int curExp = (int)PlayerManager.GetInstance().GetPlayUser().CurExp;
            // Both sides are cast to float, so 150 of 600 experience gives the slider 0.25 where
            // integer division would give 0.
            float value = (float)curExp / (float)PlayerManager.GetInstance().GetExpMax();

            ExpSlider.value = value;//总经验
            ExpLabel.text = curExp + "/" + PlayerManager.GetInstance().GetExpMax();//当前经验：总经验
            CoinLabel.text = PlayerManager.GetInstance().GetPlayUser().CurMoney.ToString();
            LevelLabel.text = PlayerManager.GetInstance().GetPlayUser().CurLevel.ToString();
            RainbowLabel.text = PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin.ToString();

            int headIndex = (int)PlayerManager.GetInstance().GetPlayUser().HeadIndex;
            //设置头像
            HeadConf conf = PlayerManager.GetInstance().GetHeadConf(headIndex);
            if (conf == null)
            {
                return;
            }
            HeadIcon.spriteName = conf.AtlasName;

            uint vip = PlayerManager.GetInstance().GetPlayUser().VIPLevel;
            // The sprite name is built from the level, so VIPLevel 2 needs a sprite named Vip2 in
            // the atlas.
            VipIcon.spriteName = "Vip" + vip;

            // Each string matches a handler below. Those handlers take no arguments and re-read
            // PlayerManager or MapManager for the current value.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurMoneyChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnCurRainbowCoinChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnInstanceChange");

            //点击事件
            UIEventListener.Get(BackBtn).onClick = OnBackBtnClick;

            int mapIndex = MapManager.GetInstance().GetMapIndex();
            InstanceObject instanceObj = MapManager.GetInstance().GetInstanceObject(mapIndex);
            int curTimes = (int)instanceObj.Times;
            int maxTimes = MapManager.GetInstance().GetInstanceMaxTimes(mapIndex);
            // Shows Times over GetInstanceMaxTimes, for example 3/5; OnInstanceChange rebuilds the
            // label the same way.
            CurTimesLabel.text = curTimes + "/" + maxTimes;


            AudioHelper.GetInstance().PlayMusic(Music, AudioHelper.MusicTypeBg.Music2, true, true, false, 1.0f, "Sounds/");
        }

        private void OnInstanceChange()
        {
            int mapIndex = MapManager.GetInstance().GetMapIndex();
            InstanceObject instanceObj = MapManager.GetInstance().GetInstanceObject(mapIndex);
            int curTimes = (int)instanceObj.Times;
            int maxTimes = MapManager.GetInstance().GetInstanceMaxTimes(mapIndex);
            CurTimesLabel.text = curTimes + "/" + maxTimes;
        }

        private void OnBackBtnClick(GameObject go)
        {
            // The back button leaves the instance by loading the room scene.
            SceneManager.GetInstance().EnterScene(SceneManager.Scene.RoomScene);
        }

        private void OnCurMoneyChange()
        {
            CoinLabel.text = PlayerManager.GetInstance().GetPlayUser().CurMoney.ToString();
        }
        private void OnCurRainbowCoinChange()
        {
            RainbowLabel.text = PlayerManager.GetInstance().GetPlayUser().CurRainbowCoin.ToString();
        }
    }
}
