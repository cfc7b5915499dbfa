/*
 * Plays a three-reel slot animation for maps 101, 102 and 103 from a server roll result, then pays
 * out the reward. AnsNetWork is registered in Start. It decodes the result, turns it into three
 * reel symbols and calls LuckyDrawStart, which resets the per-reel timers. FixedUpdate then moves
 * each reel through acceleration, constant speed and braking by scrolling its material's texture
 * offset. When all three reels stop, a payout coroutine spawns coins or collections,
 * PayInstanceFinish opens the settlement panel after a delay, and FinishSettlementPanel sets
 * RollerState back to LuckyDrawFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.Instance
{
	public class InstanceRoller : MonoBehaviour {
		
		//摄像机动画组件
		public Animation CameraAnimation = null;
		//结算框
		public GameObject SettlementPanel = null;
		
		//欢乐马戏团（钻石本）拉霸结果
		public enum Instance101RollerResult
		{
			Unreturn			= 0,
			Coin		 		= 1,
			Double		 		= 2,
			/// <summary>
			/// Digits 1 to 9 are values 3 to 11 and digit 0 is 12, matching the mapping in
			/// LuckyDrawGoldResultReturn.
			/// </summary>
			Num1		 		= 3,
			Num2		 		= 4,
			Num3		 		= 5,
			Num4		 		= 6,
			Num5		 		= 7,
			Num6		 		= 8,
			Num7		 		= 9,
			Num8		 		= 10,
			Num9		 		= 11,
			Num0		 		= 12,
		}
		
		//金银岛（服装）
		public enum Instance102RollerResult
		{
			Unreturn			= 0,
			/// <summary>
			/// The Power symbols are picked by index from the factors of the item total in
			/// LuckyDrawClothesResultReturn.
			/// </summary>
			Power2		 		= 1,
			Shaman		 		= 2,
			Power3		 		= 3,
			Catwoman		 	= 4,
			Power4				= 5,
			Nurse		 		= 6,
			Power5				= 7,
			Police		 		= 8,
			Power6				= 9,
			Rabbit		 		= 10,
			Power7		 		= 11,
			Maid		 		= 12,
		}
		
		//星河月球瑞士（附体券）
		public enum Instance103RollerResult
		{
			Unreturn			= 0,
			Power2		 		= 1,
			Cattle		 		= 2,
			Power3		 		= 3,
			Panda		 		= 4,
			Power4		 		= 5,
			Summon3				= 6,
			Power5		 		= 7,
			Summon4		 		= 8,
			Power6				= 9,
			Summon5		 		= 10,
			Power7		 		= 11,
			Summon6		 		= 12,
		}
		
		//拉霸通用结果
		public enum InstanceRollerResult
		{
			/// <summary>
			/// Value n of every reel enum is the symbol at distance (n-1)*0.125 within one 1.5-long
			/// reel loop, so the map-specific enums are cast straight to this one.
			/// </summary>
			Unreturn			= 0,
			Item1		 		= 1,
			Item2		 		= 2,
			Item3		 		= 3,
			Item4				= 4,
			Item5		 		= 5,
			Item6				= 6,
			Item7		 		= 7,
			Item8		 		= 8,
			Item9		 		= 9,
			Item10		 		= 10,
			Item11		 		= 11,
			Item12		 		= 12,
		}
		
		//拉霸状态
		public enum InstanceRollerState
		{
			/// <summary>
			/// FixedUpdate advances the reels only in LuckyDrawRoll; CheckRollerComplete moves to
			/// LuckyDrawReward and PlayCameraAnimation back to LuckyDrawFinish.
			/// </summary>
			LuckyDrawRoll		= 0,
			LuckyDrawReward		= 1,
			LuckyDrawFinish		= 2,
		}
		
		//接收副本拉霸结果回调
		public void AnsNetWork(int id,Stream body)
		{
			Msg.MsgId msgId = (Msg.MsgId)id;
			switch(msgId)
			{
			// Only this message id is handled; the current map index decides how its items are
			// read.
			case Msg.MsgId.ID_DuplicateRotateResult:
				Msg.DuplicateRotateResult Result = new Msg.DuplicateRotateResult();
				Msg.DuplicateRotateResult.Deserialize(body,Result);
				int InstanceMapIndex = MapManager.GetInstance().GetMapIndex();
				if(InstanceMapIndex==101){
					foreach(Msg.EItem eItem in Result.Items){
						// For map 101 the Num of the item with id 1001 is both the three-digit
						// reel value and the amount shown later in the settlement panel.
						if(eItem.Id==1001){
							LuckyDrawGoldResultReturn((int)eItem.Num);
							InstanceGoldCount = (int)eItem.Num;
						}
					}
				}
				if(InstanceMapIndex==102){
					int TempCount = 0;
					int TempIndex = 0;
					// Cleared per result so the list holds just this roll's items; Dictionary.Add
					// throws if one result carries the same id twice.
					InstanceRewardItemList.Clear();
					Instance102RollerResult TempResult = Instance102RollerResult.Rabbit;
					foreach(Msg.EItem eItem in Result.Items){
						// After the loop TempIndex is the id of the last item and TempCount the
						// sum of all item counts.
						TempIndex = (int)eItem.Id;
						TempCount += (int)eItem.Num;
						InstanceRewardItemList.Add((int)eItem.Id,(int)eItem.Num);
					}
					// The id range of the last item picks the costume symbol; an id in none of
					// these ranges keeps the Rabbit default.
					if(TempIndex >= 6011 && TempIndex <= 6014){
						TempResult = Instance102RollerResult.Rabbit;
					}
					if(TempIndex >= 6021 && TempIndex <= 6024){
						TempResult = Instance102RollerResult.Maid;
					}
					if(TempIndex >= 6031 && TempIndex <= 6034){
						TempResult = Instance102RollerResult.Catwoman;
					}
					if(TempIndex >= 6041 && TempIndex <= 6044){
						TempResult = Instance102RollerResult.Nurse;
					}
					if(TempIndex >= 6051 && TempIndex <= 6054){
						TempResult = Instance102RollerResult.Police;
					}
					if(TempIndex >= 6061 && TempIndex <= 6064){
						TempResult = Instance102RollerResult.Shaman;
					}
					// Finds the first pair, i in 1..7 outer and j in 1..6 inner, whose product
					// equals the total: 6 gives i=1, j=6 and 14 gives i=7, j=2. With no matching
					// pair (total 0, 11 or 13, say) no spin starts.
					for(int i=1; i <= 7; i++){
						for(int j=1; j<7; j++){
							if(i*j == TempCount){
								LuckyDrawClothesResultReturn(TempResult,i,j);
								// Leaves AnsNetWork as soon as the reels are started.
								return;
							}
						}
					}
				}
				if(InstanceMapIndex==103){
					int TempCount = 0;
					int TempIndex = 0;
					InstanceRewardItemList.Clear();
					Instance103RollerResult TempResult = Instance103RollerResult.Panda;
					foreach(Msg.EItem eItem in Result.Items){
						TempIndex = (int)eItem.Id;
						TempCount += (int)eItem.Num;
						InstanceRewardItemList.Add((int)eItem.Id,(int)eItem.Num);
					}
					if(TempIndex == 9011 && TempIndex <= 9014){
						TempResult = Instance103RollerResult.Panda;
					}
					else if(TempIndex >= 9021 && TempIndex <= 9024){
						TempResult = Instance103RollerResult.Cattle;
					}
					// Same factor search as for map 102.
					for(int i=1; i <= 7; i++){
						for(int j=1; j<7; j++){
							if(i*j == TempCount){
								LuckyDrawSummonResultReturn(TempResult,i,j);
								return;
							}
						}
					}
				}
				break;
			}
		}
		
		//102收到拉霸结果
		private void LuckyDrawClothesResultReturn(Instance102RollerResult result,int i,int j){
			// Entry k is Power k for k from 2 to 7. Entries 0 and 1 are never used, because a
			// factor of 1 takes the costume symbol instead.
			Instance102RollerResult[] a = new Instance102RollerResult[8]{
				Instance102RollerResult.Unreturn,Instance102RollerResult.Unreturn,Instance102RollerResult.Power2,Instance102RollerResult.Power3,
				Instance102RollerResult.Power4,Instance102RollerResult.Power5,Instance102RollerResult.Power6,Instance102RollerResult.Power7
			};
			
			// One costume symbol plus one symbol per factor; for example Nurse with i=1, j=6 gives
			// Nurse, Nurse, Power6.
			Instance102RollerResult[] r = new Instance102RollerResult[3];
			r[0] = result;
			r[1] = i == 1 ?  result : a[i];
			r[2] = j == 1 ?  result : a[j];
			
			
			// Swaps each slot with a random slot in 0..2 (the int Random.Range excludes its upper
			// bound), so the symbols land on random reels.
			for (int k = 0;k < r.Length;k++)
			{
				Instance102RollerResult temp = r[k];
				int randomIndex = Random.Range (0,r.Length);
				r[k] = r[randomIndex];
				r[randomIndex] = temp;	
			}
			
			// The casts keep the numeric value, which is the symbol's position on the reel strip.
			InstanceRollerResult Left = (InstanceRollerResult)r[0];
			InstanceRollerResult Middle = (InstanceRollerResult)r[1];
			InstanceRollerResult Right = (InstanceRollerResult)r[2];
			LuckyDrawStart(Left, Middle, Right);
			CameraAnimation.Play("cameraNearToFar");
		}
		
		//103收到拉霸结果
		private void LuckyDrawSummonResultReturn(Instance103RollerResult result,int i,int j){
			// Built the same way as in LuckyDrawClothesResultReturn, over the summon enum.
			Instance103RollerResult[] a = new Instance103RollerResult[8]{
				Instance103RollerResult.Unreturn,Instance103RollerResult.Unreturn,Instance103RollerResult.Power2,Instance103RollerResult.Power3,
				Instance103RollerResult.Power4,Instance103RollerResult.Power5,Instance103RollerResult.Power6,Instance103RollerResult.Power7
			};
			
			Instance103RollerResult[] r = new Instance103RollerResult[3];
			r[0] = result;
			r[1] = i == 1 ?  result : a[i];
			r[2] = j == 1 ?  result : a[j];
			
			for (int k = 0;k < r.Length;k++)
			{
				Instance103RollerResult temp = r[k];
				int randomIndex = Random.Range (0,r.Length);
				r[k] = r[randomIndex];
				r[randomIndex] = temp;	
			}
			
			InstanceRollerResult Left = (InstanceRollerResult)r[0];
			InstanceRollerResult Middle = (InstanceRollerResult)r[1];
			InstanceRollerResult Right = (InstanceRollerResult)r[2];
			LuckyDrawStart(Left, Middle, Right);
			CameraAnimation.Play("cameraNearToFar");
		}
		
		//退出当前地图时注销网络回调
		public void OnExitGameSence(){
			// Undoes the AddDelegatePacketProc made in Start.
			NetworkMgr.GetInstance().DelDelegatePacketProc(AnsNetWork);
		}
		
		//检测是否可以拉霸
		public bool CheckLuckyDrawStatus() {
			// True only when no spin or payout is running: initially, and after the settlement
			// panel is confirmed.
			return InstanceRollerState.LuckyDrawFinish == RollerState;
		}
		
		//101收到拉霸结果
		private void LuckyDrawGoldResultReturn(int result){
			// Splits the value into hundreds, tens and units: 305 gives 3, 0, 5.
			int Left = result / 100;
			int Middle = result % 100 / 10;
			int Right = result % 10;
			
			// Digit d maps to value d+2 and 0 maps to 12, so 305 spins Num3, Num0, Num5 (5, 12,
			// 7).
			InstanceRollerResult a = (InstanceRollerResult)(Left == 0 ? 12 : Left + 2);
			InstanceRollerResult b = (InstanceRollerResult)(Middle == 0 ? 12 : Middle + 2);
			InstanceRollerResult c = (InstanceRollerResult)(Right == 0 ? 12 : Right + 2);
			LuckyDrawStart(a, b, c);
			
			CameraAnimation.Play("cameraNearToFar");
		}
		
		public Renderer RollerA = null;
		public Renderer RollerB = null;
		public Renderer RollerC = null;
		//速度
		public float Speed = 0.5f;
		//旋转时间
		private float _rotationTime = 0;
		//最大速度
		private readonly float _maxSpeed = 2;
		/// <summary>
		/// LuckyDrawStart does not change this state, so the reels move only while it is
		/// LuckyDrawRoll.
		/// </summary>
		public InstanceRollerState RollerState = InstanceRollerState.LuckyDrawFinish;
		/// <summary>
		/// Set in Awake; InstanceSettlement calls back through it, so the last InstanceRoller to
		/// wake is the one it reaches.
		/// </summary>
		public static InstanceRoller Instance;
		private void Awake(){
			Instance = this;
		}
		
		void Start () {
			// This order binds reel indices 0, 1, 2 to RollerA, B, C, the indices used by all the
			// per-reel timing lists.
			_rollerRenderers.Add(RollerA);	
			_rollerRenderers.Add(RollerB);	
			_rollerRenderers.Add(RollerC);	
			// Matches the offset RollerUpdate produces at a distance of zero.
			RollerA.material.SetTextureOffset("_MainTex",new Vector2(0.5f,-0.8125f));
			RollerB.material.SetTextureOffset("_MainTex",new Vector2(0.5f,-0.8125f));
			RollerC.material.SetTextureOffset("_MainTex",new Vector2(0.5f,-0.8125f));
			_rotationTime = 0;
			
			NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
			CameraAnimation.Play("cameraFarToNear");
		}
		
		public int GetInstanceGoldCount() {
			return InstanceGoldCount;
		}
		
		//转轮动画加速
		private List<float> _accelerateList = new List<float>
			{
				0,
				0,
				0,
			};
		//转轮动画减速
		private List<float> _decelerateList = new List<float>
			{
				0,
				0,
				0,
			};
		//转轮动画匀速
		private List<float> _averageList = new List<float>
			{
				0,
				0,
				0,
			};
		
		//转轮加速时间
		private readonly List<float> _accelerateTimeList = new List<float>
			{
				1,
				1.5f,
				2,
			};
		//转轮减速时间
		private readonly List<float> _decelerateTimeList = new List<float>
			{
				3,
				3,
				3,
			};
		//转轮匀速时间
		private readonly List<float> _averageTimeList = new List<float>
			{
				0.6f,
				1.3f,
				2,
			};
		//转轮距离
		private List<float> _rollerDistance = new List<float>
			{
				0,
				0,
				0,
			};
		//转轮偏移
		private List<float> _rollerOffset = new List<float>
			{
				0,
				0,
				0,
			};
		//转轮是否在转动
		private bool[] _rollerStatus = new bool[3];
		//转轮结果
		private List<InstanceRollerResult> _result = new List<InstanceRollerResult>
			{
				InstanceRollerResult.Unreturn,InstanceRollerResult.Unreturn,InstanceRollerResult.Unreturn,
			};
		//转轮
		private List<Renderer> _rollerRenderers = new List<Renderer>();
		//转轮间距
		private readonly float _distance = 0.75f;
		//副本奖励列表
		public Dictionary<int,int> InstanceRewardItemList = new Dictionary<int, int>();
		//副本金币数量
		public int InstanceGoldCount = 0;
		
		//FixedUpdate 中处理位移,即根据结果匀速、加减速运动
		void FixedUpdate()
		{
			// Uses the fixed step, so the phase timers and _rotationTime advance by the same
			// amount on each call.
			if (RollerState != InstanceRollerState.LuckyDrawRoll) {
				return;
			}
			
			_rotationTime += Time.fixedDeltaTime;
			RollerUpdate();
		}
		
		//转轮移动
		private void RollerUpdate ()
		{
			// Each reel accelerates evenly to _maxSpeed, holds that speed and then brakes to zero.
			// With the listed times the reels stop about 4.6, 5.8 and 7 s after the start, left to
			// right.
			for(int i = 0; i < 3; i++) {
				if(_rollerStatus[i]) {
					float a = _maxSpeed / _accelerateTimeList[i];
					float d = _maxSpeed / _decelerateTimeList[i];
					// Distance covered while braking from _maxSpeed to zero: with 2 and 3 s it is
					// (2/3)*9/2 = 3.
					float decelDist = (d * _decelerateTimeList[i] * _decelerateTimeList[i]) / 2;
					// 转轮加速运动
					if(_accelerateList[i] > 0) {
						_accelerateList[i] -= Time.fixedDeltaTime;
						float temp = _accelerateTimeList[i] - _accelerateList[i];
						// Distance a*t²/2 since the spin began, shifted by the position left over
						// from the previous spin.
						_rollerDistance[i] = a * temp * temp / 2 + _rollerOffset[i];
					}
					// 转轮匀速运动
					else if(_averageList[i] > 0) {
						_averageList[i] -= Time.fixedDeltaTime;
						// Time at full speed times _maxSpeed, minus the distance lost while
						// accelerating.
						_rollerDistance[i] = _rotationTime * _maxSpeed - (a * _accelerateTimeList[i] * _accelerateTimeList[i])/2 + _rollerOffset[i];
						if(_averageList[i] <= 0) {
							// When the constant phase ends, the stop point is fixed as the result
							// symbol's position in the loop after the current one.
							var acc = _result[i];
							// 该转轮show出acc图, 一个接口
							var needDistance = (int)acc * 0.125f - 0.125f;
							// Example: Item3 gives needDistance 0.25; with 2.1 covered,
							// Floor(2.1/1.5+1)=2, so the target is 3.25, which is always beyond
							// the current distance.
							var targetDist = needDistance + Mathf.Floor((_rollerDistance[i] / 1.5f + 1)) * 1.5f;
							// Drops the old offset so only motion since the start remains.
							_rollerDistance[i] = _rollerDistance[i] - _rollerOffset[i];
							// Sets the offset so that the braking distance ends exactly on
							// targetDist.
							_rollerOffset[i] = targetDist - decelDist - _rollerDistance[i];
						}
					}
					// 转轮减速运动
					else if(_decelerateList[i] > 0) {
						_decelerateList[i] -= Time.fixedDeltaTime;
						float temp = _decelerateTimeList[i] - _decelerateList[i];
						// When this timer runs out, the value equals the distance at the end of
						// the constant phase plus decelDist plus the new offset, which is
						// targetDist.
						_rollerDistance[i] = _maxSpeed * _rotationTime - (d * temp * temp)/2 - (a * _accelerateTimeList[i] * _accelerateTimeList[i])/2 + _rollerOffset[i];
					}
					// 转轮停止运动
					else if(_rollerStatus[i]) {
						// Keeps the stop position within one loop as the starting offset for the
						// next spin.
						_rollerOffset[i] = _rollerDistance[i] % 1.5f;
						_rollerStatus[i] = false;
						// 检测是否所有转轮都停止运动
						CheckRollerComplete();
						// Stop sound for this reel; CheckRollerComplete may already have started
						// the payout.
						AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Slotstop,false,true,true,1.0f,"Sounds/");
					}
					
					// One loop of 1.5 holds twelve symbols at 0.125 each, drawn as two 0.75
					// columns: the first half uses x 0.5, the second x 0.
					var disInLoop = _rollerDistance[i] % 1.5f;
					
					Vector2 offset = new Vector2(0,0);
					offset.x = disInLoop > 0.75f ? 0 : 0.5f;
					offset.y = -0.8125f + (disInLoop) % 0.75f;
					
					_rollerRenderers[i].material.SetTextureOffset("_MainTex",offset);
				}
			}
		}
		
		// 检测所有转轮都停止
		private void CheckRollerComplete ()
		{
			// Passes only on the call made by the last reel to stop, so the payout starts once.
			if(!_rollerStatus[0] && !_rollerStatus[1] && !_rollerStatus[2]) {
				RollerState = InstanceRollerState.LuckyDrawReward;
				PayLuckyDrawReward ();
			}
		}
		
		//拉霸动画开始
		public void LuckyDrawStart(InstanceRollerResult a = 0, InstanceRollerResult b = 0, InstanceRollerResult c = 0)
		{
			// Refills every phase timer, marks all reels as spinning and zeroes _rotationTime,
			// which the distance formulas measure from. _rollerOffset is kept, so the reels go on
			// from their last stop.
			AudioHelper.GetInstance().PlayAudio(gameObject, AudioHelper.MusicTypeEffect.Slot,false,true,true,1.0f,"Sounds/");
			_accelerateList[0] = _accelerateTimeList[0];
			_accelerateList[1] = _accelerateTimeList[1];
			_accelerateList[2] = _accelerateTimeList[2];
			_decelerateList[0] = _decelerateTimeList[0];
			_decelerateList[1] = _decelerateTimeList[1];
			_decelerateList[2] = _decelerateTimeList[2];
			_averageList[0] = _averageTimeList[0];
			_averageList[1] = _averageTimeList[1];
			_averageList[2] = _averageTimeList[2];
			_rollerStatus[0] = true;
			_rollerStatus[1] = true;
			_rollerStatus[2] = true;
			_rotationTime = 0;
			_result[0] = a;
			_result[1] = b;
			_result[2] = c;
		}
		
		//转轮抽奖
		private void PayLuckyDrawReward ()
		{
			// Map 101 pays the player's InstanceGold from PlayerManager as coins; maps 102 and 103
			// both run PayInstanceClothes.
			int InstanceMapIndex = MapManager.GetInstance().GetMapIndex();
			if(InstanceMapIndex==101){
				int TempCount = PlayerManager.GetInstance().GetPlayUser().InstanceGold;
				StartCoroutine(PayInstanceGold(TempCount));
			}
			
			if(InstanceMapIndex == 102){
				StartCoroutine(PayInstanceClothes());
			}
			
			if(InstanceMapIndex == 103){
				StartCoroutine(PayInstanceClothes());
			}
		}
		
		public Dictionary<int,int> GetInstanceRewardItemList() {
			return InstanceRewardItemList;
		}
		
		//发放102副本奖励
		public IEnumerator PayInstanceClothes(){
			// One collection per unit of each item, 0.1 s apart. The item id is cast straight to
			// CollectionType, and 102 is passed for both maps.
			foreach (KeyValuePair<int,int> kv in InstanceRewardItemList){
				int itemIndex = kv.Key;
				int itemCount = kv.Value;
				for(int i=0;i<itemCount;i++){
					yield return new WaitForSeconds(0.1f);
					CollectionManager.GetInstance().SpawnerCollection(102,(CollectionManager.CollectionType)itemIndex,true);
				}
			}
			
			PayInstanceFinish();
		}
		
		//发放101副本奖励
		public IEnumerator PayInstanceGold(int count){
			// Spawns count coins 0.05 s apart, each at a random x between -2 and 2 with y and z at
			// 0; a count of 0 spawns none and finishes at once.
			for(int i=0;i<count;i++){
				yield return new WaitForSeconds(0.05f);
				float offsetX = Random.Range(-2f,2f);
				Vector3 pos = new Vector3();
				pos.x = offsetX;
				CoinManager.GetInstance().SpawnerCoin(101,pos,CoinManager.SpawnType.Instance,CoinManager.CoinType.ParValue1);
			}
			
			PayInstanceFinish();
		}
		
		public void PayInstanceFinish() {
			InstancePusher.Instance.PlayPushAll();
			// Invoke finds the method by name, so renaming ShowSettlementPanel stops the panel
			// from opening.
			Invoke ("ShowSettlementPanel",6.5f);
		}
		
		public void FinishPushAll() {
		}
		
		private void ShowSettlementPanel() {
			CollectionManager.GetInstance ().OnExitGameSence ();
			SettlementPanel.GetComponent<InstanceSettlement> ().RefreshInstancePanel ();
		}
		
		//点击结算OK按钮回调
		public void FinishSettlementPanel() {
			// Called by the settlement confirm button; resetting RollerState lets
			// CheckLuckyDrawStatus return true again.
			PlayCameraAnimation();
			int InstanceMapIndex = MapManager.GetInstance().GetMapIndex();
			if(InstanceMapIndex == 101){
				PlayerManager.GetInstance().FinishInstanceGold();
			}
		}
		
		//播放背景镜头动画
		public void PlayCameraAnimation() {
			CameraAnimation.Play("cameraFarToNear");
			RollerState = InstanceRollerState.LuckyDrawFinish;
		}
	}
}
