/*
 * Holds one player's profile and currency values in memory and broadcasts most changes through
 * NotificationCenter so other parts of the game can react. Nearly every setter follows the same
 * pattern: store the new value, compare it with the old one, and post a named notification with no
 * sender only when the value actually differs, so assigning an unchanged value is silent. CurMoney
 * and CurRainbowCoin are stored without any notification, while the separate ShowMoney and
 * ShowRainbowCoin values are the ones that notify. The list properties and the plain
 * auto-properties never notify, and SceneManager copies UnlockLevel into UnlockLevelCache when the
 * game scene starts.
 */
using System.Collections.Generic;

namespace Assets.Script.Manager
{
    public class PlayerUser
    {
        /// <summary>
        /// Starting values shared by every new instance; each backing field below is initialised
        /// from one of these.
        /// </summary>
        private static string defaultUserName = "UserName";
        private static uint defaultHeadIndex = 2001;
        private static uint defaultClothesIndex = 2001;
        private static uint defaultSummonIndex = 0;
        private static uint defaultCurMoney = 0;
        private static ulong defaultPrizePool = 0;

        #region Property
        public string AccountName { get; set; }
        public uint UserId { get; set; }
        public uint AccountId { get; set; }
        private string _userName = defaultUserName;
        public string UserName {
            get { return _userName; }
            set
            {
                // The old value is kept before overwriting so the comparison below can decide
                // whether to notify; the field itself is updated either way, and the payload is
                // the new name.
                string oldValue = _userName;
                _userName = value;
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnUserNameChange", value);
            }
        }
        private uint _headIndex = defaultHeadIndex;
        public uint HeadIndex {
            get { return _headIndex; }
            set
            {
                uint oldValue = _headIndex;
                _headIndex = value;
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnHeadIndexChange", value);
            }
        }
        private float _curExp = 0f;
        public float CurExp {
            get { return _curExp; }
            set
            {
                float oldValue = _curExp;
                _curExp = value;
                // Float equality is exact here, so even a tiny change in experience posts
                // OnCurExpChange.
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnCurExpChange", value);
            }
        }

        private uint _curLevel = 1;

        public uint CurLevel { get { return _curLevel; }
            set
            {
                uint oldValue = _curLevel;
                _curLevel = value;
                if (oldValue == value)
                    return;
                // Unlike the other setters, the payload is the rise in level rather than the new
                // level: going from 3 to 5 posts 2.
                NotificationCenter.DefaultCenter().PostNotification(null, "OnCurLevelChange", _curLevel - oldValue);
            }
        }

        private uint _vipLevel = 0;
        public uint VIPLevel
        {
            get { return _vipLevel; }
            set
            {
                uint oldValue = _vipLevel;
                _vipLevel = value;
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnVipLevelChange", value);
            }
        }

        private float _vipExp = 0f;
        public float VIPExp
        {
            get { return _vipExp; }
            set
            {
                float oldValue = _vipExp;
                _vipExp = value;
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnVipExpChange", value);
            }
        }

        uint _clothesIndex = defaultClothesIndex;
        public uint ClothesIndex {
            get { return _clothesIndex; }
            set
            {
                uint oldValue = _clothesIndex;
                _clothesIndex = value;
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnClothesIndexChange", value);
            }
        }

        uint _summonIndex = defaultSummonIndex;
        /// <summary>
        /// Changes are announced under a different name, OnSummonRefresh, with the new index as
        /// payload.
        /// </summary>
        public uint SummonIndex {
            get { return _summonIndex; }
            set {
                uint oldValue = _summonIndex;
                _summonIndex = value;
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnSummonRefresh", value);
            }
        }

        private uint _curMoney = defaultCurMoney;
        /// <summary>
        /// Stored without notification; OnCurMoneyChange is posted only by ShowMoney, so code that
        /// must announce a money change has to set ShowMoney as well.
        /// </summary>
        public uint CurMoney
        {
            get { return _curMoney; }
            set {
                _curMoney = value;
            }
        }

        private uint _curRainbowCoin = defaultCurMoney;
        public uint CurRainbowCoin
        {
            get { return _curRainbowCoin; }
            set {
                _curRainbowCoin = value;
            }
        }

        /// <summary>
        /// Signed display counterpart of CurRainbowCoin, kept as a separate value; its setter posts
        /// OnCurRainbowCoinChange even though CurRainbowCoin itself never notifies.
        /// </summary>
        private int _showRainbowCoin = (int)defaultCurMoney;
        public int ShowRainbowCoin
        {
            get { return _showRainbowCoin; }
            set {
                int oldValue = _showRainbowCoin;
                _showRainbowCoin = value;
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnCurRainbowCoinChange", value);
            }
        }

        private int _showMoney = (int)defaultCurMoney;
        public int ShowMoney
        {
            get { return _showMoney; }
            set {
                int oldValue = _showMoney;
                _showMoney = value;
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnCurMoneyChange", value);
            }
        }

        private ulong _prizePool = defaultPrizePool;
        public ulong PrizePool
        {
            get { return _prizePool; }
            set {
                ulong oldValue = _prizePool;
                _prizePool = value;
                if (oldValue == value)
                    return;
                // The notification name differs from the property name: prize pool changes are
                // announced as OnWinningsChange.
                NotificationCenter.DefaultCenter().PostNotification(null, "OnWinningsChange", value);
            }
        }

        private List<ClothesProperty> _clothesProperties = new List<ClothesProperty>();
        /// <summary>
        /// The getter hands out the stored list itself, so adding to it or replacing it through the
        /// setter posts no notification.
        /// </summary>
        public List<ClothesProperty> ClothesProperties
        {
            get {
                return _clothesProperties;
            }
            set {
                _clothesProperties = value;
            }
        }


        /// <summary>
        /// The unlock lists are plain holders with no notification, each starting empty.
        /// </summary>
        private List<uint> _unlockGold = new List<uint>();
        public List<uint> UnlockGold{
            get { return _unlockGold; }
            set { _unlockGold = value; }
        }

        private List<uint> _unlockRate = new List<uint>();
        public List<uint> UnlockRate
        {
            get { return _unlockRate; }
            set { _unlockRate = value; }
        }

        private List<uint> _unlockClothes = new List<uint>();
        public List<uint> UnlockClothes
        {
            get { return _unlockClothes; }
            set { _unlockClothes = value; }
        }

        private uint _unlockLevel = 1;
        public uint UnlockLevel
        {
            get { return _unlockLevel; }
            set {
                uint oldValue = _unlockLevel;
                _unlockLevel = value;
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnUnlockLevelChange", value);
            }
        }

        /// <summary>
        /// Public field written by SceneManager with UnlockLevel just before the game scene loads,
        /// so it keeps the unlock level as it was on entry.
        /// </summary>
        public uint UnlockLevelCache;

        /// <summary>
        /// Public backing field: writing _energy directly skips the OnEnergyChange notification
        /// that the Energy setter posts.
        /// </summary>
        public uint _energy = 0;

        public uint Energy {
            get { return _energy; }
            set
            {
                uint oldValue = _energy;
                _energy = value;
                if (oldValue == value)
                    return;
                NotificationCenter.DefaultCenter().PostNotification(null, "OnEnergyChange", value);
            }
        }


        /// <summary>
        /// The remaining values are plain auto-properties that store whatever they are given and
        /// never notify.
        /// </summary>
        public uint IsNew { get; set; }

        public uint IsFirstLogin { get; set; }
        
        public uint Sign { get; set; }
        public uint FaceBookState { get; set; }

        public uint DailyBouns { get; set; }

        public uint TimeGold { get; set; }

        public int UpgradeLevelCache { get; set; }

        public int Guides { get; set; }

        public uint FreeTime { get; set; }

        public uint VipGift { get; set; }

        public uint TaskNum { get; set; }

        public int InstanceGold { get; set; }

        public uint BallNum {get;set;}
        #endregion
    }
}
