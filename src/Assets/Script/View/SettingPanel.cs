/*
 * Drives the settings screen: Start looks up every button by path, hides the two login buttons,
 * wires the click handlers and shows the music and sound buttons that match the stored user
 * setting. Each on/off pair shows one button at a time. Clicking the visible button swaps it for
 * its partner, writes 0 or 1 to the matching setting field and plays the button sound. The notice
 * pair only swaps visibility and is neither stored nor restored.
 */
using Assets.Script.Manager;
using UnityEngine;

/// <summary>
/// 设置界面
/// </summary>
namespace Assets.Script.View
{
	public class SettingPanel:MonoBehaviour
	{
		public GameObject MusicOnBtn;
		public GameObject MusicOffBtn;
		public GameObject SoundOnBtn;
		public GameObject SoundOffBtn;
		public GameObject NoticeOnBtn;
		public GameObject NoticeOffBtn;
		public GameObject FloginBtn;
		public GameObject GloginBtn;
		public GameObject CdkeyBtn;
        public UIScrollView ScrollView;

		// Use this for initialization
		void Start ()
		{
			// These lookups overwrite any values assigned in the inspector; ScrollView is not
			// looked up here and must already be assigned, because OnEnable runs before Start on
			// first activation.
			MusicOnBtn = transform.Find("SettingCotent/ScrollPanel/Scroll View/Grid/8/MusicOn").gameObject;
			MusicOffBtn = transform.Find("SettingCotent/ScrollPanel/Scroll View/Grid/8/MusicOff").gameObject;
			SoundOnBtn = transform.Find("SettingCotent/ScrollPanel/Scroll View/Grid/8/SoundOn").gameObject;
			SoundOffBtn = transform.Find("SettingCotent/ScrollPanel/Scroll View/Grid/8/SoundOff").gameObject;
			NoticeOnBtn = transform.Find("SettingCotent/ScrollPanel/Scroll View/Grid/8/NoticeOn").gameObject;
			NoticeOffBtn = transform.Find("SettingCotent/ScrollPanel/Scroll View/Grid/8/NoticeOff").gameObject;
            CdkeyBtn = transform.Find("SettingCotent/ScrollPanel/Scroll View/Grid/10/Redeem").gameObject;
			FloginBtn = transform.Find("SettingCotent/ScrollPanel/Scroll View/Grid/Flogin").gameObject;
			GloginBtn = transform.Find("SettingCotent/ScrollPanel/Scroll View/Grid/Glogin").gameObject;

			// Both login buttons are found only to be hidden, and no handlers are attached to
			// them.
			FloginBtn.SetActive (false);
			GloginBtn.SetActive (false);
			GameObject closeBtn = transform.Find ("CloseBtn").gameObject;
			UIEventListener.Get(closeBtn).onClick = OnCloseClick;
			UIEventListener.Get(MusicOnBtn).onClick = OnMusicOnBtnClick;
			UIEventListener.Get(MusicOffBtn).onClick = OnMusicOffBtnClick;
			UIEventListener.Get(SoundOnBtn).onClick = OnSoundOnBtnClick;
			UIEventListener.Get(SoundOffBtn).onClick = OnSoundOffBtnClick;
			UIEventListener.Get(NoticeOnBtn).onClick = OnNoticeOnBtnClick;
			UIEventListener.Get(NoticeOffBtn).onClick = OnNoticeOffBtnClick;
		    UIEventListener.Get(CdkeyBtn).onClick = OnCdkeyBtnClick;
            RefreshUserSetting();
		}

        void OnEnable()
        {
            // Scrolls back to the top each time the panel is shown.
            ScrollView.SetDragAmount(0,0,false);
        }

		void OnCdkeyBtnClick(GameObject go)
		{
			UIManager.GetInstance().ShowUi(UIManager.Panel.CdkeyPanel);
		}

		void RefreshUserSetting()
		{
			// Only a value of exactly 1 counts as on; 0 or any other value shows the Off button.
			bool effect = PlayerManager.GetInstance ().GetUserSetting ().EffectSwitch == 1 ? true : false;
			bool music = PlayerManager.GetInstance ().GetUserSetting ().MusicSwitch == 1 ? true : false;
			SoundOnBtn.SetActive (effect);
			SoundOffBtn.SetActive (!effect);
			MusicOnBtn.SetActive (music);
			MusicOffBtn.SetActive (!music);
		}
		void OnCloseClick(GameObject go)
		{
			UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
		}

		void OnMusicOnBtnClick(GameObject go)
		{
			// The On button is visible while music is on, so clicking it turns music off: the Off
			// button appears and MusicSwitch becomes 0.
			MusicOnBtn.SetActive(false);
			MusicOffBtn.SetActive(true);
			PlayerManager.GetInstance().GetUserSetting().MusicSwitch = 0;
			AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
		}

		void OnMusicOffBtnClick(GameObject go)
		{
			MusicOnBtn.SetActive(true);
			MusicOffBtn.SetActive(false);
			PlayerManager.GetInstance().GetUserSetting().MusicSwitch = 1;
			AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
		}
		void OnSoundOnBtnClick(GameObject go)
		{
			SoundOnBtn.SetActive(false);
			SoundOffBtn.SetActive(true);
			// Sound effects follow the same pattern, stored in EffectSwitch.
			PlayerManager.GetInstance().GetUserSetting().EffectSwitch = 0;
			AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
		}

		void OnSoundOffBtnClick(GameObject go)
		{
			SoundOnBtn.SetActive(true);
			SoundOffBtn.SetActive(false);
			PlayerManager.GetInstance().GetUserSetting().EffectSwitch = 1;
			AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
		}
		void OnNoticeOnBtnClick(GameObject go)
		{
			// The notice state lives only in button visibility; no setting is written, and
			// RefreshUserSetting does not restore it.
			NoticeOnBtn.SetActive(false);
			NoticeOffBtn.SetActive(true);
		    AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
		}

		void OnNoticeOffBtnClick(GameObject go)
		{
			NoticeOnBtn.SetActive(true);
			NoticeOffBtn.SetActive(false);
		    AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
		}

        /// <summary>
        /// No listener for this is registered in Start; it opens a fixed store listing address and
        /// plays the button sound.
        /// </summary>
        public void OpenURL()
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.BunnyDozer");
            AudioHelper.GetInstance().PlayAudio(this.gameObject, AudioHelper.MusicTypeEffect.Button, false, true, true, 1, "Sounds/");
        }

	}
}
