/*
 * Runs a scrolling text banner: messages are queued per LedType, and the banner pulls one each
 * time a scroll finishes. Awake must run first, since it sets the instance, finds the banner
 * objects under the 3D UI root and seeds the queues. Start then begins a self-rescheduling loop in
 * LedPlayFinsh. ShowLedNotice, PlayRewardLed and SetJackPotStr feed the queues, which GetLedText
 * drains by priority.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Assets.Script.Manager
{
	public class LedManager : MonoBehaviour {
		/// <summary>
		/// Set in Awake; GetInstance returns null until this component has awoken.
		/// </summary>
		private static LedManager _instance = null;
		private GameObject _commonLed;
		private GameObject _commonStr;
		private TweenPosition _commonTween;
		public Dictionary<LedType, List<string>> LedStrDictionary = new Dictionary<LedType, List<string>>();
		public static LedManager GetInstance(){
			return _instance;
		}
		void Awake(){
			_instance = this;
			// Requires an object named "UI Root3D" with the banner path below it. GameObject.Find
			// returns null otherwise, and the chained calls then throw.
			GameObject uiRoot3D = GameObject.Find("UI Root3D");
			_commonLed= uiRoot3D.transform.Find("winningsPanel/commonLed").gameObject;
			_commonStr= _commonLed.transform.Find("ledstr").gameObject;
			_commonTween = _commonStr.GetComponent<TweenPosition>();
			List<string> positionList = new List<string>();
			List<string> jackpotList = new List<string>();
			// The stage number is captured once here, so the text does not follow later map
			// changes.
			string str = string.Format("You are at stage {0} now", MapManager.GetInstance().GetMapIndex());
			// Added twice, so the position message is shown for two scroll cycles.
			positionList.Add(str);
			positionList.Add(str);
			LedStrDictionary.Add(LedType.Position, positionList);
			LedStrDictionary.Add(LedType.Jackpot, jackpotList);
		}

		/// <param name="skillType"></param>
		public void PlayRewardLed(SkillManager.SkillType skillType){
			// Skill types not listed post nothing.
			switch(skillType){
			case SkillManager.SkillType.FreezeCollection:
				ShowLedNotice("You get GLAZE ICE",LedType.Reward);
				break;
			case SkillManager.SkillType.SharkCollection:
				ShowLedNotice("You get QUAKE",LedType.Reward);
				break;
			case SkillManager.SkillType.AccelerateCollection:
				ShowLedNotice("You get SPEED UP",LedType.Reward);
				break;
			case SkillManager.SkillType.Free10Coin:
				ShowLedNotice("You get 10 coins",LedType.Reward);
				break;
			case SkillManager.SkillType.Free30Coin:
				ShowLedNotice("You get 30 coins",LedType.Reward);
				break;
			case SkillManager.SkillType.Free50Coin:
				ShowLedNotice("You get 50 coins",LedType.Reward);
				break;
			case SkillManager.SkillType.Free90Coin:
				ShowLedNotice("You get 90 coins",LedType.Reward);
				break;
			case SkillManager.SkillType.Parvalue50:
				ShowLedNotice("You have a 50 coin",LedType.Reward);
				break;
			case SkillManager.SkillType.Parvalue100:
				ShowLedNotice("You have a 100 coin",LedType.Reward);
				break;
			case SkillManager.SkillType.Parvalue300:
				ShowLedNotice("You have a 300 coin",LedType.Reward);
				break;
			case SkillManager.SkillType.Parvalue500:
				ShowLedNotice("You have a 500 coin",LedType.Reward);
				break;
			case SkillManager.SkillType.CrowSilverBox:
				ShowLedNotice("You get a treasure silver box",LedType.Reward);
				break;
			case SkillManager.SkillType.CrowGoldBox:
				ShowLedNotice("You get a treasure gold box",LedType.Reward);
				break;
			case SkillManager.SkillType.Free15Sec:
				ShowLedNotice("You get Free 15 sec",LedType.Reward);
				break;
			case SkillManager.SkillType.Free20Sec:
				ShowLedNotice("You get Free 20 sec",LedType.Reward);
				break;
			case SkillManager.SkillType.Wall20Sec:
				ShowLedNotice("Trigger PUSH FORWARD",LedType.Reward);
				break;
			case SkillManager.SkillType.Carnations:
				ShowLedNotice("You have a Carnations",LedType.Reward);
				break;
			case SkillManager.SkillType.Hamburgers:
				ShowLedNotice("You have a Hamburgers",LedType.Reward);
				break;
			case SkillManager.SkillType.Bears:
				ShowLedNotice("You have a Bears",LedType.Reward);
				break;
			case SkillManager.SkillType.BowTies:
				ShowLedNotice("You have a Bow Ties",LedType.Reward);
				break;
			case SkillManager.SkillType.SecretGift:
				ShowLedNotice("You have a Secret Gift",LedType.Reward);
				break;
			case SkillManager.SkillType.PushAll:
				ShowLedNotice("Trigger PUSH FORWARD",LedType.Reward);
				break;
			case SkillManager.SkillType.SuperDraw:
				ShowLedNotice("You get the Ultimate Spin",LedType.Reward);
				break;
			}
		}
		public void ShowLedNotice(string notice,LedType ledType = LedType.Reward){
			// A list is ensured for any type, but only Reward and System add text; Position and
			// Jackpot notices are dropped.
			if(!LedStrDictionary.ContainsKey(ledType)){
				List<string> strList=new List<string>();
				LedStrDictionary.Add(ledType,strList);
			}
			switch(ledType){
			case LedType.Reward:{
				List<string> strList=LedStrDictionary[ledType];
				// Reward notices are queued twice, so each one scrolls past two times.
				strList.Add(notice);
				strList.Add(notice);
				break;
			}
			case LedType.System:{
				List<string> strList=LedStrDictionary[ledType];
				strList.Add(notice);
				break;
			}
			}
		}
		public void SetJackPotStr(string str){
			if( LedStrDictionary.ContainsKey(LedType.Jackpot)){
				if(LedStrDictionary[LedType.Jackpot].Count > 0){
					// Holds a single jackpot string, replacing the old one instead of queueing a
					// new one.
					LedStrDictionary[LedType.Jackpot][0] = str;
				}else{
					LedStrDictionary[LedType.Jackpot].Add(str);
				}
				
			}
			
		}
		public string GetLedText(){
			// Priority order is System, then Reward, then Position, then Jackpot. The first
			// non-empty queue wins and its head is removed.
			if(LedStrDictionary.ContainsKey(LedType.System) && LedStrDictionary[LedType.System].Count > 0){
					string str=LedStrDictionary[LedType.System][0];
					LedStrDictionary[LedType.System].RemoveAt(0);
					return str;

			}else if(LedStrDictionary.ContainsKey(LedType.Reward) && LedStrDictionary[LedType.Reward].Count > 0){
				string str=LedStrDictionary[LedType.Reward][0];
				LedStrDictionary[LedType.Reward].RemoveAt(0);
				return str;
			}else if(LedStrDictionary.ContainsKey(LedType.Position) && LedStrDictionary[LedType.Position].Count > 0){
				string str=LedStrDictionary[LedType.Position][0];
				LedStrDictionary[LedType.Position].RemoveAt(0);
				return str;
			}else if(LedStrDictionary.ContainsKey(LedType.Jackpot) && LedStrDictionary[LedType.Jackpot].Count > 0){
				// The jackpot text is read without being removed, so once the other queues are
				// empty it repeats every cycle.
				string str=LedStrDictionary[LedType.Jackpot][0];
				return str;

			}


			// Fallback text when every queue is empty.
			return "Bunny Dozer";
		}
		public void Start(){
			LedPlayFinsh();

		}
		
		private void LedPlayFinsh(){
			// Clears any pending Invoke, so the loop never has two schedules at once.
			CancelInvoke();
			_commonLed.SetActive(true);
			_commonStr.GetComponent<UILabel>().text = GetLedText();
			float width=_commonStr.GetComponent<UILabel>().width;
			// The scroll speed is 80 units per second, so a label 400 wide takes 5 seconds.
			float duration=width / 80f;
			// The text starts 50 beyond its own width on one side and ends 50 beyond it on the
			// other.
			_commonTween.from = new Vector3(width + 50,0,0);
			_commonTween.to = new Vector3(-width - 50,0,0);
			_commonTween.duration = duration;
			_commonTween.ResetToBeginning();
			_commonTween.PlayForward();
			// Schedules the next message for when this scroll ends.
			Invoke("LedPlayFinsh",duration);
		}

		public enum LedType{
			Position,Jackpot,Reward,System
		}
	}
}
