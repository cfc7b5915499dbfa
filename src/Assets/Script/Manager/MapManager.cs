/*
 * Holds map and instance configuration loaded from four CSV tables, plus per-map and per-instance
 * state received from the server, behind a lazily created singleton that survives scene loads.
 * OnPreloadingResources must run once before use: it fills the config dictionaries and only then
 * subscribes AnsNetWork to network packets and registers for the unlock-level notification.
 * Incoming packets are merged into MapObjects and InstanceObjects, switch scenes on map enter and
 * exit, and post notifications such as OnPlatformPowerChange that other managers observe. Lookups
 * keyed by CurMapIndex or player level fall back to zero, empty collections or fresh default
 * objects when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Network;
using Msg;
using Assets.Script.BaseClass;

namespace Assets.Script.Manager
{
    public class MapManager : MonoBehaviour
    {
        private static MapManager _instance;
        /// <summary>
        /// Id of the map the player is in; set from EnterMap packets and SetMapIndex, and used as
        /// the key for every current-map lookup below.
        /// </summary>
        public int CurMapIndex = 1;
        public int RewardMapIndex = -1;
        /// <summary>
        /// Row count of MapConf.csv, set during preloading; static so it can be read without the
        /// instance.
        /// </summary>
        public static int LevelCount = 0;
        /// <summary>
        /// Server state per map id, created on the first packet for that id and then updated in
        /// place, so references already handed out see later changes.
        /// </summary>
        public Dictionary<int,MapObject> MapObjects = new Dictionary<int,MapObject>();
        public Dictionary<int, MapConf> MapConfs = new Dictionary<int, MapConf>();
        public Dictionary<int, UnlockConf> UnlockConfs = new Dictionary<int, UnlockConf>();
        public Dictionary<int, InstanceObject> InstanceObjects = new Dictionary<int,InstanceObject>(); 
        public Dictionary<int, InstanceConf> InstanceConfs = new Dictionary<int, InstanceConf>();
        /// <summary>
        /// Reward tables per instance index, each holding per-player-level entries used for play
        /// limits and the rebuy price.
        /// </summary>
        public Dictionary<int, InstaceReward> InstaceRewards = new Dictionary<int,InstaceReward>();
        /// <summary>
        /// Unlock levels recorded while in the game scene; this class only appends to it and never
        /// removes entries.
        /// </summary>
        public List<int> UnlockAnimationList = new List<int>();

        public enum MapStatus
        {
            Levellock = 0,
            Levelunlock = 1,
        }


        /// <summary>
        /// Creates the instance on first call on a new hidden GameObject marked DontDestroyOnLoad,
        /// so the dictionaries persist across scene changes; later calls return that same
        /// component.
        /// </summary>
        public static MapManager GetInstance()
        {
            if(_instance != null)
            {
                return _instance;
            }

            GameObject managerObject = new GameObject("mapManagerObject");
            _instance = managerObject.AddComponent<MapManager>();
            DontDestroyOnLoad(managerObject);
            managerObject.hideFlags = HideFlags.HideInHierarchy;
            return _instance;
        }

        /// <summary>
        /// Drops the coin list of the current map when leaving the game scene; does nothing if no
        /// state has arrived for that map yet.
        /// </summary>
        public void OnExitGameSence()
        {
			if(!MapObjects.ContainsKey(CurMapIndex))
			{
				return ;
			}
            MapObject curMapObject = MapObjects[CurMapIndex];
            if(curMapObject == null)
            {
                return ;
            }
            curMapObject.Coins.Clear();
        }

        /// <summary>
        /// Reads the four config tables by fixed column positions. Every table is stored with
        /// Dictionary.Add, so a repeated key within a table, or a second call, throws
        /// ArgumentException; a second call would also register the packet handler and observer
        /// again.
        /// </summary>
        public void OnPreloadingResources()
        {
            CSVReader csvReader = new CSVReader("Config/MapConf.csv");
            int rowCount = csvReader.getRowCount();
            LevelCount = rowCount;
            for (int i = 0; i < rowCount; ++ i )
            {	
                
                // Columns read: 0 index, 3 unlock level, 8 unlock type, 9 game mode, 10 to 12
                // balloon colours as HTML colour strings, and 13 a coin type code mapped through
                // Coin.GetCoinType.
                MapConf mapConf = new MapConf();
                mapConf.MapIndex                        = csvReader.getInt(i, 0);
                mapConf.UnlockLevel                     = csvReader.getInt(i, 3);
                mapConf.GameMode                        = csvReader.getInt(i, 9);
                string color1 = csvReader.getString(i, 10);
                string color2 = csvReader.getString(i, 11);
                string color3 = csvReader.getString(i, 12);
                int coinType = csvReader.getInt(i, 13);

                // TryParseHtmlString writes straight into the colour fields and its result is not
                // checked, so the row is added whether or not a colour parses.
                ColorUtility.TryParseHtmlString(color1, out mapConf.Balloon1Color);
                ColorUtility.TryParseHtmlString(color2, out mapConf.Balloon2Color);
                ColorUtility.TryParseHtmlString(color3, out mapConf.Balloon3Color);
                mapConf.UnlockType                      = csvReader.getInt(i, 8);
                mapConf.CoinType = Assets.Script.BaseClass.Coin.GetCoinType(coinType);
                MapConfs.Add(mapConf.MapIndex, mapConf);
            }

            CSVReader instanceConfReader = new CSVReader("Config/InstanceConf.csv");
            int instanceRowCount = instanceConfReader.getRowCount();
            for(int i = 0; i < instanceRowCount; i ++)
            {
                // Columns read: 0 index, 1 name, 2 unlock level, 6 to 8 balloon colours.
                InstanceConf instanceConf = new InstanceConf();
                int instanceIndex = instanceConfReader.getInt(i,0);
                string name =  instanceConfReader.getString(i,1);
                int unlockLevel = instanceConfReader.getInt(i, 2);
               
                string color1 = instanceConfReader.getString(i, 6);
                string color2 = instanceConfReader.getString(i, 7);
                string color3 = instanceConfReader.getString(i, 8); 
                ColorUtility.TryParseHtmlString(color1, out instanceConf.Balloon1Color);
                ColorUtility.TryParseHtmlString(color2, out instanceConf.Balloon2Color);
                ColorUtility.TryParseHtmlString(color3, out instanceConf.Balloon3Color);
                instanceConf.InstanceIndex = instanceIndex;
                instanceConf.InstanceName = name;
                instanceConf.UnlockLevel = unlockLevel;
                InstanceConfs.Add(instanceConf.InstanceIndex, instanceConf);
            }

            CSVReader unlockCsvReader = new CSVReader("Config/UnlockConf.csv");
            int unlockRowCount = unlockCsvReader.getRowCount();
            for (int i = 0; i < unlockRowCount; ++i)
            {
                // Each row lists up to three unlock items as index, type, count triples in columns
                // 3 to 5, 6 to 8 and 9 to 11; a triple whose index is 0 is skipped, so unlockList
                // holds zero to three entries.
                UnlockConf unlockConf = new UnlockConf();
                unlockConf.MapId = unlockCsvReader.getInt(i, 0);
                int unlockItemIndex1 = unlockCsvReader.getInt(i, 3);
                int unlockItemType1 = unlockCsvReader.getInt(i, 4);
                int unlockItemCount1 = unlockCsvReader.getInt(i, 5);
                int unlockItemIndex2 = unlockCsvReader.getInt(i, 6);
                int unlockItemCount2 = unlockCsvReader.getInt(i, 8);
                int unlockItemType2 = unlockCsvReader.getInt(i, 7);
                int unlockItemIndex3 = unlockCsvReader.getInt(i, 9);
                int unlockItemType3 = unlockCsvReader.getInt(i, 10);
                int unlockItemCount3 = unlockCsvReader.getInt(i, 11);
                if (unlockItemIndex1 != 0)
                {
                    UnlockObject unlockObject = new UnlockObject();
                    unlockObject.ItemIndex = unlockItemIndex1;
                    unlockObject.ItemCount = unlockItemCount1;
                    unlockObject.ItemType = unlockItemType1;
                    unlockConf.unlockList.Add(unlockObject);
                }
                if (unlockItemIndex2 != 0)
                {
                    UnlockObject unlockObject = new UnlockObject();
                    unlockObject.ItemIndex = unlockItemIndex2;
                    unlockObject.ItemCount = unlockItemCount2;
                    unlockObject.ItemType = unlockItemType2;
                    unlockConf.unlockList.Add(unlockObject);
                }
                if (unlockItemIndex3 != 0)
                {
                    UnlockObject unlockObject = new UnlockObject();
                    unlockObject.ItemIndex = unlockItemIndex3;
                    unlockObject.ItemCount = unlockItemCount3;
                    unlockObject.ItemType = unlockItemType3;
                    unlockConf.unlockList.Add(unlockObject);
                }

                UnlockConfs.Add(unlockConf.MapId, unlockConf);
            }

            CSVReader instanceRewardCSV = new CSVReader("Config/InstanceReward.csv");
            int rewardRowCount = instanceRewardCSV.getRowCount();
            // Carries the reward chosen by the latest row with a nonzero instance index across
            // iterations, so rows with index 0 append their level entry to it. Example: rows (101,
            // level 1), (0, level 2), (102, level 1) give instance 101 levels 1 and 2 and instance
            // 102 level 1.
            InstaceReward instanceReward = new InstaceReward();
            for(int i = 0; i < rewardRowCount; i ++)
            {
                int rewardInstanceIndex = instanceRewardCSV.getInt(i,0);
                
                int levelInt = instanceRewardCSV.getInt(i, 1);
                int maxTimes = instanceRewardCSV.getInt(i,4);
                int instanceBaseCost = instanceRewardCSV.getInt(i, 2);
                int buyAdd = instanceRewardCSV.getInt(i, 3);
                if(rewardInstanceIndex != 0)
                {
                    if (!InstaceRewards.ContainsKey(rewardInstanceIndex))
					{
						InstaceRewards.Add(rewardInstanceIndex,new InstaceReward());
					}
					instanceReward = InstaceRewards[rewardInstanceIndex];
                    InstanceLevelConf levelConf = new InstanceLevelConf();
					levelConf.MaxTimes = maxTimes;
					levelConf.BaseCostCount = instanceBaseCost;
					levelConf.AddCount = buyAdd;
					// Level keys must be unique within one instance, since Add throws on a repeat.
					instanceReward.LevelConfs.Add(levelInt,levelConf);
                }
                else
                {
                    InstanceLevelConf levelConf = new InstanceLevelConf();
					levelConf.MaxTimes = maxTimes;
					levelConf.BaseCostCount = instanceBaseCost;
					levelConf.AddCount = buyAdd;
					instanceReward.LevelConfs.Add(levelInt,levelConf);
                }
            }

            // Registered only after all tables are filled, so packets handled by AnsNetWork can
            // rely on the configs being present.
            NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
            // The string matches the private OnUnlockLevelChange method below, which nothing in
            // this class calls directly.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnUnlockLevelChange");


			
        }

        /// <summary>
        /// Uses the player's current level as the key; returns 0 when the instance or that level
        /// has no entry.
        /// </summary>
        public int GetInstanceMaxTimes(int instanceIndex)//拿実例的最大開啟次數 基於玩家等需
        {
			int curLevel = (int)PlayerManager.GetInstance().GetPlayUser().CurLevel;
            if(!InstaceRewards.ContainsKey(instanceIndex))
            {
                return 0;
            }
            if(!InstaceRewards[instanceIndex].LevelConfs.ContainsKey(curLevel))
			{
				return 0;
			}
			return InstaceRewards [instanceIndex].LevelConfs[curLevel].MaxTimes;
		}
		
        /// <summary>
        /// Returns 0 when the player's level has no entry or when Times is 0, which also covers an
        /// instance with no server state, since GetInstanceObject then returns a fresh object.
        /// Otherwise the price is the base plus AddCount percent of the base for each count between
        /// Times and MaxTimes.
        /// </summary>
        public int GetInstanceCostCount(int instanceIndex)//拿実例再次購買需要的價格
        {
			int curLevel = (int)PlayerManager.GetInstance().GetPlayUser().CurLevel;
			if(!InstaceRewards.ContainsKey(instanceIndex))
			{
				return 0;
			}
			if(!InstaceRewards[instanceIndex].LevelConfs.ContainsKey(curLevel))
			{
				return 0;
			}
			InstanceObject instance = GetInstanceObject(instanceIndex);
			int maxTimes = GetInstanceMaxTimes(instanceIndex);
			int times = (int)instance.Times;
			if(times == 0)
			{
				return 0;
			}
            int addCount =  InstaceRewards[instanceIndex].LevelConfs[curLevel].AddCount;
            int baseCount = InstaceRewards[instanceIndex].LevelConfs[curLevel].BaseCostCount;
            int unPlayCount = maxTimes - times;
            // The three ints are multiplied as int before the float division, then adding 0.5 and
            // flooring rounds half up. Example: base 15, AddCount 10, MaxTimes 5, Times 4 gives
            // unPlayCount 1, 150 / 100 = 1.5, floor(2.0) = 2, result 17.
            int result = baseCount + Mathf.FloorToInt(baseCount * unPlayCount * addCount / 100.0f + 0.5f);//切り捨てたものに自己流で四捨五入する
			return result;
        }

        /// <summary>
        /// Missing ids yield a new empty UnlockConf that is not stored, so callers get a non-null
        /// object with an empty unlockList.
        /// </summary>
        public UnlockConf GetUnlockConf(int mapId)
        {
			if(UnlockConfs.ContainsKey(mapId))
			{
				return UnlockConfs[mapId];
			}
			return new UnlockConf();
        }

        /// <summary>
        /// Returns the current map's own SlotPower dictionary, not a copy, so later packets change
        /// what the caller holds; an unknown map gives a new empty dictionary.
        /// </summary>
        public Dictionary<PlatformManager.PowerPosition, int> GetPlatformPowerDictionary()
        {
            if(!MapObjects.ContainsKey(CurMapIndex))
			{
				return new Dictionary<PlatformManager.PowerPosition, int>();
			}
            MapObject mapObject = MapObjects[CurMapIndex];
            return mapObject.SlotPower;
        }

        /// <summary>
        /// Records the player's new unlock level only while in the game scene, for reading through
        /// GetUnlockAnimationList; changes in other scenes are not recorded.
        /// </summary>
        private void OnUnlockLevelChange()
        {
            if(SceneManager.GetInstance().GetCurrentScene() != SceneManager.Scene.GameScene)
            {
                return ;
            }
            UnlockAnimationList.Add((int)PlayerManager.GetInstance().GetPlayUser().UnlockLevel);
        }

        public List<int> GetUnlockAnimationList()
        {
            return UnlockAnimationList;
        }

        /// <summary>
        /// Packet handler registered in OnPreloadingResources; message ids not listed here are
        /// ignored.
        /// </summary>
        public void AnsNetWork(int id, System.IO.Stream body)
        {
            switch ((MsgId)id)
            {
                case MsgId.ID_MapData:
                    // Batch form: each map in the message goes through the same merge as a single
                    // Map packet.
                    MapData mapData = new MapData();
                    MapData.Deserialize(body, mapData);
                    foreach (var item in mapData.Maps)
                    {
                        DeserializeMapObject(item);
                    }
                    break;
                case MsgId.ID_Map:
                    Map map = new Map();
                    Map.Deserialize(body, map);
                    DeserializeMapObject(map);
                    // Only the single-map packet posts OnUnlockRewardFinish, and only while in the
                    // room scene.
                    if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.RoomScene)
                    {
                        NotificationCenter.DefaultCenter().PostNotification(null, "OnUnlockRewardFinish");
                    }
                    break;
                case MsgId.ID_EnterMap:
                    EnterMap enterMap = new EnterMap();
                    EnterMap.Deserialize(body, enterMap);
                    uint mapId = enterMap.Id;
                    // Set before the scene change so code run by the new scene reads the entered
                    // map.
                    CurMapIndex = (int)mapId;
                    // Ids 101 to 103 open the instance scene; any other id opens the game scene
                    // and places the platform coins.
                    if(mapId >= 101 && mapId <= 103)
                    {
                        SceneManager.GetInstance().EnterScene(SceneManager.Scene.InstanceScene);
                    }
                    else
                    {
                        SceneManager.GetInstance().EnterScene(SceneManager.Scene.GameScene);
                        CoinManager.GetInstance().InitPlatformCoin();
                    }

                    break;
                case MsgId.ID_ExitMap:

                    SceneManager.GetInstance().EnterScene(SceneManager.Scene.RoomScene);
                    break;

                case MsgId.ID_Duplicate:
                    Duplicate duplicate = new Duplicate();
                    Duplicate.Deserialize(body,duplicate);
                    DeserializeInstance(duplicate);
				break;
                case MsgId.ID_DuplicateData:
                    DuplicateData duplicateData = new DuplicateData();
                    DuplicateData.Deserialize(body,duplicateData);
                    foreach (var item in duplicateData.Duplicates)
                    {
                        DeserializeInstance(item);
                    }
                break;
            }
        }


        /// <summary>
        /// Creates or updates the state for one instance id, overwriting Id, FreshTime and Times,
        /// then posts OnInstanceChange; a DuplicateData batch therefore posts once per record.
        /// </summary>
        private void DeserializeInstance(Duplicate duplicate)
        {
            if(!InstanceObjects.ContainsKey((int)duplicate.Id))
            {
                InstanceObject instance = new InstanceObject();
                InstanceObjects.Add((int)duplicate.Id,instance);
            }
            InstanceObject instanceObject = InstanceObjects[(int)duplicate.Id];
            instanceObject.Id = duplicate.Id;
            instanceObject.FreshTime = duplicate.FreshTime;
            instanceObject.Times = duplicate.Times;
            NotificationCenter.DefaultCenter().PostNotification(null,"OnInstanceChange");
        }

        /// <summary>
        /// Unknown indexes give a fresh unstored object whose Times is 0.
        /// </summary>
        public InstanceObject GetInstanceObject(int instanceIndex)
        {
            if(InstanceObjects.ContainsKey(instanceIndex))
            {
                return InstanceObjects[instanceIndex];
            }
            return new InstanceObject();
        }


        /// <summary>
        /// Merges one map message into MapObjects, creating the entry on first sight. Only fields
        /// whose has flag is set are written, so a message carrying just Coins leaves Lock,
        /// RotateScore and the rest unchanged.
        /// </summary>
        private void DeserializeMapObject(Map msg)
        {
            uint mapId = msg.MapId;
            MapObject mapObject = null;
            if (MapObjects.ContainsKey((int)mapId))
            {
                mapObject = MapObjects[(int)mapId];
            }
            else
            {
                mapObject = new MapObject();
                mapObject.MapId = mapId;
                MapObjects.Add((int)mapId, mapObject);
            }
            if (msg.hasLock)
            {
                mapObject.Lock = msg.Lock;
            }
            if (msg.hasRotateScore)
            {
                mapObject.RotateScore = msg.RotateScore;
                if (SceneManager.GetInstance().GetCurrentScene() == SceneManager.Scene.GameScene)
                {
                    // The energy bar is resynced only in the game scene; elsewhere the new score
                    // is just stored.
                    LuckyProgress.GetInstance().SyncEnergyBar();
                }
            }
            if (msg.hasCoins)
            {
                // Coins are replaced as a whole rather than merged with the old list.
                mapObject.Coins.Clear();
                foreach (Msg.Coin item in msg.Coins)
                {
                    CoinInfo coinInfo = new CoinInfo();
                    coinInfo.Id = item.Id;
                    coinInfo.Gold = item.Gold;
                    coinInfo.Type = item.Type;
                    coinInfo.X = item.X;
                    coinInfo.Y = item.Y;
                    coinInfo.Z = item.Z;
                    mapObject.Coins.Add(coinInfo);
                }
            }
            if (msg.hasFlag)
            {
                mapObject.Flag = msg.Flag;
            }
            if (msg.hasReward)
            {
                mapObject.Reward = msg.Reward;
            }

            if (msg.hasSlots)
            {
                List<Slot> slots = msg.Slots;
                // Slots merge by id: ids in the message are set or added, absent ids keep their
                // old power. Example: stored {1: 2, 2: 3} plus message {2: 1} gives {1: 2, 2: 1}.
                foreach (Slot item in slots)
                {
                    if(mapObject.SlotPower.ContainsKey((PlatformManager.PowerPosition)((int)item.Id)))
                    {
                        mapObject.SlotPower[(PlatformManager.PowerPosition)((int)item.Id)] = (int)item.Power;
                    }
                    else
                    {
                        mapObject.SlotPower.Add((PlatformManager.PowerPosition)((int)item.Id),(int)item.Power);
                    }
                    
                }
                // PlatformManager observes this notification and redraws the platforms from
                // SlotPower.
                NotificationCenter.DefaultCenter().PostNotification(null, "OnPlatformPowerChange");
            }
        }

        /// <summary>
        /// Missing ids give a new unstored MapObject, so writes to it are not kept.
        /// </summary>
        public MapObject GetMapInfo(int mapId)
        {
            if(MapObjects.ContainsKey(mapId))
            {
                return MapObjects[mapId];
            }
            return new MapObject();
        }
        /// <summary>
        /// Returns the current map's RotateScore, or 0 before any state for that map has arrived.
        /// </summary>
        public uint GetLuckyDrawEnergy()
        {
            if (!MapObjects.ContainsKey(CurMapIndex))
            {
                return 0;
            }
            MapObject mapObject = MapObjects[CurMapIndex];
            if (mapObject == null)
            {
                return 0;
            }
            return mapObject.RotateScore;
        }

        public InstanceConf GetInstanceConf(int instanceIndex)
        {
            if(InstanceConfs.ContainsKey(instanceIndex))
            {
                return InstanceConfs[instanceIndex];
            }
            return new InstanceConf();
        }

        /// <summary>
        /// Keyed by MapIndex from column 0 of MapConf.csv; unknown keys give a default MapConf.
        /// </summary>
        public MapConf GetMapConf(int level)
        {
            if(MapConfs.ContainsKey(level))
            {
                return MapConfs[level];
            }
			return new MapConf ();
            
        }

        public int GetMapIndex()
        {
            
            return CurMapIndex;
        }

        public void SetMapIndex(int mapIndex)
        {
            CurMapIndex = mapIndex;
        }

        public void CheckUnlockLevel()
        {
             
        }
    }

    #region 配置类
    /// <summary>
    /// One row of MapConf.csv, stored in MapConfs under MapIndex.
    /// </summary>
    public class MapConf
    {
        public int  MapIndex;
        public string MapName = null;
        public string MapDesc = null;
        public int UnlockLevel;
        public int TargetIndex;
        public int TargetCount;
        public int UnlockContent;
        public int UnlockDesc;
        public int UnlockType;
        public int GameMode;
        public CoinManager.CoinType CoinType;
        public Color Balloon1Color = new Color();
        public Color Balloon2Color = new Color();
        public Color Balloon3Color = new Color();
    }

    /// <summary>
    /// Unlock requirements for one map: the zero to three items read from a row of UnlockConf.csv.
    /// </summary>
    public class UnlockConf
    {
        public int MapId;
        public List<UnlockObject> unlockList = new List<UnlockObject>();
    }

    public class UnlockObject
    {
        public int ItemIndex;
        public int ItemType;
        public int ItemCount;

    }



	
    #endregion

    #region 数据类
    /// <summary>
    /// Server state for one map, merged field by field by DeserializeMapObject; SlotPower maps each
    /// platform position to the power value PlatformManager displays.
    /// </summary>
    public class MapObject
	{
		public List<CoinInfo> Coins = new List<CoinInfo>();
        public Dictionary<PlatformManager.PowerPosition, int> SlotPower = new Dictionary<PlatformManager.PowerPosition, int>();

        public uint MapId
        {
            get;
            set;
        }
        public uint Lock
        {
            get;
            set;
        }
        public uint CollectGold
        {
            get;
            set;
        }
        public uint ShotGold
        {
            get;
            set;
        }
        public uint BoardGold
        {
            get;
            set;
        }
        public uint RotateScore
        {
            get;
            set;
        }
        public uint Flag
        {
            get;
            set;
        }
        public uint Reward
        {
            get;
            set;
        }
    }

	public class InstanceConf
	{
		public int InstanceIndex;
		public string InstanceName;
		public int UnlockLevel;
        public Color Balloon1Color = new Color();
        public Color Balloon2Color = new Color();
        public Color Balloon3Color = new Color();


	}

    /// <summary>
    /// Cost and limit entries for one instance, keyed by player level in LevelConfs.
    /// </summary>
    public class InstaceReward
	{
		public int InstanceIndex;
        public Dictionary<int, InstanceLevelConf> LevelConfs = new Dictionary<int, InstanceLevelConf>();


	}

    /// <summary>
    /// AddCount is a percentage of BaseCostCount, added once per count between Times and MaxTimes
    /// in GetInstanceCostCount.
    /// </summary>
    public class InstanceLevelConf
    {
        public int MaxTimes;
        public int BaseCostCount;
        public int AddCount;
    }

	/// <summary>
	/// Server state for one instance, overwritten by each Duplicate record for its id.
	/// </summary>
	public class InstanceObject
	{
		public uint Id
		{
			get;
			set;
		}
		public uint Times
		{
			get;
			set;
		}
		public uint FreshTime
		{
			get;
			set;
		}
	}
	
    #endregion
}
