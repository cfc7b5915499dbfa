/*
 * Shows gold and item feedback: coins spreading from a point, a floating gold number, and a "+1"
 * collect label. Each kind has its own queue of pooled prefabs parented under this object; the Get
 * methods dequeue and activate one or create a new one when the queue is empty, and the Recycle
 * methods deactivate and return it. The coin look is chosen from a CSV table by gold amount, and
 * coroutines spawn coins one per fixed update. Positions over the four 3D platforms go through the
 * main camera to screen space and back through the UI camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.BaseClass;

namespace Assets.Script.Manager
{
    public class TipsManager : MonoBehaviour 
    {
        /// <summary>
        /// Coin prefabs shared by all three coin coroutines; refilled only by RecycleTips.
        /// </summary>
        private Queue<GameObject> _tipsPool;
        /// <summary>
        /// Number labels; refilled only by RecycleTipsNum.
        /// </summary>
        private Queue<GameObject> _numPool;
        /// <summary>
        /// Collect labels; refilled only by RecycleTipsCollect.
        /// </summary>
        private Queue<GameObject> _collectPool;
        /// <summary>
        /// Number of coins pre-created; the number and collect pools get a fifth of it by integer
        /// division, so a value of 12 would give 2 each.
        /// </summary>
        private static readonly int initDefaultCount;

        /// <summary>
        /// 气球位置变换引用;用于飞金币特效
        /// </summary>
        public Transform BalloonTransform;

        /// <summary>
        /// 召唤物位置变换引用;用于飞金币特效
        /// </summary>
        public Transform SummonTransform;


        /// <summary>
        /// 表现配置列表;
        /// </summary>
        private List<TipsData> _tipsConfList;

        /// <summary>
        /// UI相机引用;得到屏幕坐标后,使用它来转换为UI坐标
        /// </summary>
        private Camera _uiCamera;

        /// <summary>
        /// 礼包位置;表现金币抖动效果的目标
        /// </summary>
        private List<Transform> _powerPosList;

        /// <summary>
        /// 单例引用
        /// </summary>
        private static TipsManager _mInstance = null;
        /// <summary>
        /// 单例获取
        /// </summary>
        /// <returns></returns>
        public static TipsManager GetInstance()
        {
            // Returns null until Awake has run on the scene's TipsManager; unlike the other
            // managers it never creates itself.
            return _mInstance;
        }

        void Awake()
        {
            // GameObject.Find returns null for a missing path, so the scene must contain the UI
            // camera and the four Pivot objects or the member access here throws.
            _uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
            #region powerpos
            Transform powerpos1 = GameObject.Find("Stationary/power/postaimian1/Pivot").transform;
            Transform powerpos2 = GameObject.Find("Stationary/power/postaimian2/Pivot").transform;
            Transform powerpos3 = GameObject.Find("Stationary/power/postaimian3/Pivot").transform;
            Transform powerpos4 = GameObject.Find("Stationary/power/postaimian4/Pivot").transform;

            // The list index is the platform slot: AddCollectTip uses the PowerPosition value
            // directly, while AddCoinTip and AddRainbowCoinTip subtract 1 from a 1-based slot.
            _powerPosList = new List<Transform>
            {
                powerpos1,
                powerpos2,
                powerpos3,
                powerpos4
            };
            #endregion
            // Published only after every lookup succeeded, so an Awake that throws leaves
            // GetInstance returning null.
            _mInstance = this;
        }

        /// <summary>
        /// The pools are built here rather than in Awake, so a Get call made before this Start runs
        /// finds a null queue and throws.
        /// </summary>
        private void Start()
        {
            //初始化表现资源
            OnPreloadingResources();
        }

        //初始化表现资源
        public void OnPreloadingResources()
        {
            //1.加载表现配置  
            InitTipsConf();
            //2.预创建不同内部魔法物
            if (_tipsPool != null && _numPool != null)
            {
                // A repeat call still reloads the config above but keeps the pools already built.
                return;
            }
            //2.1预创建金币动画

            _tipsPool = new Queue<GameObject>();
            for (int i = 0; i < initDefaultCount; ++i)
            {
                // Each pre-created object is parented here with a reset local transform and
                // deactivated, waiting hidden until a Get call.
                GameObject obj = ResManager.GetInstance().CreateGameObject("Prefab/UI/TipsCoin",true);
                obj.transform.parent = transform;
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                obj.SetActive(false);
                _tipsPool.Enqueue(obj);
            }
            //2.2预创建特效数字

            _numPool = new Queue<GameObject>();
            for (int i = 0; i < initDefaultCount / 5; ++i)
            {
                GameObject obj = ResManager.GetInstance().CreateGameObject("Prefab/UI/TipsNum",true);
                obj.transform.parent = transform;
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                obj.SetActive(false);
                _numPool.Enqueue(obj);
            }
            //2.3预创建收集动画

            _collectPool = new Queue<GameObject>();
            for (int i = 0; i < initDefaultCount / 5; ++i)
            {
                GameObject obj = ResManager.GetInstance().CreateGameObject("Prefab/UI/TipsCollect", true);
                obj.transform.parent = transform;
                obj.transform.localEulerAngles = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                obj.SetActive(false);
                _collectPool.Enqueue(obj);
            }
        }

        /// <summary>
        /// 初始化金币表现配置
        /// </summary>
        private void InitTipsConf()
        {
            // Columns: 0 threshold, 1 coin count, 2 coin scale, 3 number size, 4 and 5 number stay
            // and float times, 6 to 9 the RGBA colour as floats, 10 DesSize, 11 InitSize.
            // GetTipsConf needs rows in ascending threshold order. Each call replaces the list.
            CSVReader model = new CSVReader("Config/GoldShows.csv");
            int dataCount = model.getRowCount();
            _tipsConfList = new List<TipsData>();
            for (int i = 0; i < dataCount; ++i)
            {
                TipsData data = new TipsData();
                // Index is the row position, not a value from the file.
                data.Index = i;
                data.Parvalue = model.getInt(i, 0);
                data.CoinCount = model.getInt(i, 1);
                data.CoinSize = model.getFloat(i, 2);
                data.NumSize = model.getFloat(i, 3);
                data.StayTime = model.getFloat(i, 4);
                data.DelayTime = model.getFloat(i, 5);
                data.DesSize = model.getFloat(i, 10);
                data.InitSize = model.getFloat(i, 11);
                data.MColor = new Color(
                    model.getFloat(i, 6),
                    model.getFloat(i,7),
                    model.getFloat(i,8),
                    model.getFloat(i,9));
                _tipsConfList.Add(data);
            }
        }
        /// <summary>
        /// 获取指定金币数量的表现
        /// </summary>
        /// <param name="parValue">Par value.</param>
        public TipsData GetTipsConf(int parValue)
        {
            foreach (TipsData conf in _tipsConfList)
            {
                // The first row whose threshold is at least the amount wins: with thresholds 100,
                // 1000 and 10000, an amount of 250 picks the 1000 row and exactly 100 picks the
                // 100 row.
                if (parValue <= conf.Parvalue)
                {
                    return conf;
                }
            }
            // Amounts above every threshold, such as 50000, use the last row; an empty table makes
            // this index -1 and throws.
            return _tipsConfList[_tipsConfList.Count-1];
        }

        /// <summary>
        /// 得到飞金币提示实例
        /// </summary>
        public GameObject GetAddCoinTip()
        {
            // A pooled coin is activated here; a newly created one keeps the active state
            // CreateGameObject gives it and joins the pool only when recycled.
            if (_tipsPool.Count > 0)
            {
                GameObject result = _tipsPool.Dequeue();
                result.SetActive(true);
                return result;
            }
            GameObject commonObj = ResManager.GetInstance().CreateGameObject("Prefab/UI/TipsCoin", true);
            commonObj.transform.parent = transform;
            commonObj.transform.localEulerAngles = Vector3.zero;
            commonObj.transform.localScale = Vector3.one;
            commonObj.transform.localPosition = Vector3.zero;
            return commonObj;
        }

        /// <summary>
        /// 得到金币数字实例
        /// </summary>
        public GameObject GetAddNumTip()
        {
            // Same pooling as GetAddCoinTip, for number labels.
            if (_numPool.Count > 0)
            {
                GameObject result = _numPool.Dequeue();
                result.SetActive(true);
                return result;
            }
            GameObject obj = ResManager.GetInstance().CreateGameObject("Prefab/UI/TipsNum", true);
            obj.transform.parent = transform;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            return obj;
        }

        /// <summary>
        /// 得到收集条实例
        /// </summary>
        /// <returns></returns>
        public GameObject GetCollectTip()
        {
            // Same pooling as GetAddCoinTip, for collect labels.
            if (_collectPool.Count > 0)
            {
                GameObject result = _collectPool.Dequeue();
                result.SetActive(true);
                return result;
            }
            GameObject obj = ResManager.GetInstance().CreateGameObject("Prefab/UI/TipsCollect", true);
            obj.transform.parent = transform;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            return obj;
        }

        #region 道具


        /// <summary>
        /// 获取道具提示
        /// </summary>
        /// <param name="position">平台从0开始</param>
        /// <param name="collectionType"></param>
        public void AddCollectTip(PlatformManager.PowerPosition position, CollectionManager.CollectionType collectionType)
        {
            GameObject collectTip = GetCollectTip();
            // position is a 0-based index into the four platform pivots; a value outside 0 to 3
            // throws.
            Transform posTransform = _powerPosList[(int)position];
            //考虑到外部都是3d坐标,需要让3d转到2d再用ui camera的screentoworld转为3d,根据x,y值来的
            Vector3 sPos = Camera.main.WorldToScreenPoint(posTransform.position);
            Vector3 wPos = _uiCamera.ScreenToWorldPoint(sPos);
            collectTip.transform.position = wPos;
            string tipText = null;
            // The four variants of each outfit share one label; a type not listed leaves tipText
            // null when it is passed on.
            switch (collectionType)
            {
                case CollectionManager.CollectionType.AccelerateCollection:
                    tipText = "speed up +1";
                    break;
                case CollectionManager.CollectionType.FreezeCollection:
                    tipText = "glaze ice +1";
                    break;
                case CollectionManager.CollectionType.SharkCollection:
                    tipText = "quake +1";
                    break;
                case CollectionManager.CollectionType.BearsCollection:
                    tipText = "bear +1";
                    break;
                case CollectionManager.CollectionType.CarnationsCollection:
                    tipText = "carnation +1";
                    break;
                case CollectionManager.CollectionType.HamburgersCollection:
                    tipText = "hamburger +1";
                    break;
                case CollectionManager.CollectionType.SecretGiftCollection:
                    tipText = "secret gift +1";
                    break;
                case CollectionManager.CollectionType.BowTiesCollection:
                    tipText = "bow ties +1";
                    break;
                case CollectionManager.CollectionType.GoddessEnergyCollection:
                    tipText = "diamonds +1";
                    break;
                case CollectionManager.CollectionType.Rabbit1Collection:
                case CollectionManager.CollectionType.Rabbit2Collection:
                case CollectionManager.CollectionType.Rabbit3Collection:
                case CollectionManager.CollectionType.Rabbit4Collection:
                    tipText = "tire +1";
                    break;
                case CollectionManager.CollectionType.Maid1Collection:
                case CollectionManager.CollectionType.Maid2Collection:
                case CollectionManager.CollectionType.Maid3Collection:
                case CollectionManager.CollectionType.Maid4Collection:
                    tipText = "cake +1";
                    break;
                case CollectionManager.CollectionType.Catwoman1Collection:
                case CollectionManager.CollectionType.Catwoman2Collection:
                case CollectionManager.CollectionType.Catwoman3Collection:
                case CollectionManager.CollectionType.Catwoman4Collection:
                    tipText = "glove +1";
                    break;
                case CollectionManager.CollectionType.Nurse1Collection:
                case CollectionManager.CollectionType.Nurse2Collection:
                case CollectionManager.CollectionType.Nurse3Collection:
                case CollectionManager.CollectionType.Nurse4Collection:
                    tipText = "syringe +1";
                    break;
                case CollectionManager.CollectionType.Police1Collection:
                case CollectionManager.CollectionType.Police2Collection:
                case CollectionManager.CollectionType.Police3Collection:
                case CollectionManager.CollectionType.Police4Collection:
                    tipText = "cap +1";
                    break;
                case CollectionManager.CollectionType.Shaman1Collection:
                case CollectionManager.CollectionType.Shaman2Collection:
                case CollectionManager.CollectionType.Shaman3Collection:
                case CollectionManager.CollectionType.Shaman4Collection:
                    tipText = "pumpkin +1";
                    break;
            }
            collectTip.GetComponent<TipsCollect>().ResetCollectTips(tipText);
        }
        #endregion


        /// <summary>
        /// 生成气球金币效果
        /// </summary>
        public void GenBalloonCoinTip()
        {
            // The balloon's coin amount comes from the experience config for the player's current
            // level.
            uint curExp = PlayerManager.GetInstance().GetPlayUser().CurLevel;
            ExpConf exp = PlayerManager.GetInstance().GetExpConf(curExp);
            //飞金币特效
            AddCoinCountTip(exp.BallonGoldCount, BalloonTransform.position);
        }

        /// <summary>
        /// 生成召唤物产生金币效果
        /// </summary>
        public void GenSummonCoinTip()
        {
            //召唤物
            int summonIndex = (int)PlayerManager.GetInstance().GetPlayUser().SummonIndex;
            SummonObject summonObject = SummonManager.GetInstance().GetSummonObject(summonIndex);

            // Nothing is shown until the server has sent the pet named by the player's
            // SummonIndex.
            if (summonObject == null)
                return;
            // The pet's accumulated TotalGold, cast from uint to int for the table lookup and the
            // label.
            int count = (int)summonObject.TotalGold;


            //飞金币特效
            AddCoinCountTip(count, SummonTransform.position);
        }

        /// <summary>
        /// 引导性生成数字动画
        /// </summary>
        /// <param name="count"></param>
        /// <param name="pos"></param>
        public void AddCoinCountTip(int count, Vector3 pos)
        {
            // Unlike AddCoinTip, pos is used as a ready world position for both coins and number,
            // with no camera projection.
            TipsData data = GetTipsConf(count);
            // Coins appear over the following fixed updates, while the number label below appears
            // at once.
            StartCoroutine(GenCoinCountTips(data, pos));
            GameObject numObj = GetAddNumTip();
            numObj.transform.position = pos;
            numObj.GetComponent<TipsNum>().ResetCoinTips(count);
        }

        /// <summary>
        /// 生成彩虹金币数字动画
        /// </summary>
        public void AddRainbowCoinTip(uint slot, int gold)
        {
            TipsData data = GetTipsConf(gold);
            // slot is 1-based: slot 1 maps to the first pivot, and slot 0 gives index -1 and
            // throws.
            int platformPos = (int)slot - 1;
            Transform posTransform = _powerPosList[platformPos];
            // Only the screen point is handed to the coroutine; each coin converts it through the
            // UI camera as it spawns.
            Vector3 sPos = Camera.main.WorldToScreenPoint(posTransform.position);
            StartCoroutine(GenRainbowCoinTips(data, sPos));
            GameObject numObj = GetAddNumTip();
            Vector3 wPos = _uiCamera.ScreenToWorldPoint(sPos);
            numObj.transform.position = wPos;
            numObj.GetComponent<TipsNum>().ResetCoinTips(gold);
            // Passes 2 as the last argument where AddCoinTip passes 1; otherwise the two methods
            // differ only in the coin reset call.
            PlayerManager.GetInstance().AddShowGold(gold, 3, 2);
        }  
        
        /// <summary>
        /// 生成黄色金币数字动画
        /// </summary>
        public void AddCoinTip(uint slot, int gold)
        {
            // Same flow as AddRainbowCoinTip, with ordinary coins.
            TipsData data = GetTipsConf(gold);
            int platformPos = (int)slot - 1;
            Transform posTransform = _powerPosList[platformPos];
            Vector3 sPos = Camera.main.WorldToScreenPoint(posTransform.position);
            StartCoroutine(GenCoinTips(data, sPos));
            GameObject numObj = GetAddNumTip();
            Vector3 wPos = _uiCamera.ScreenToWorldPoint(sPos);
            numObj.transform.position = wPos;
            numObj.GetComponent<TipsNum>().ResetCoinTips(gold); 
            PlayerManager.GetInstance().AddShowGold(gold, 3, 1);
        }  
        



        #region 生成Prefab对象的协程

        /// <summary>
        /// 生成金币Prefab飞入动画
        /// </summary>
        private IEnumerator GenCoinTips(TipsData config, Vector3 pos)
        {
            // One coin per fixed update, so a CoinCount of 5 takes five fixed steps and a
            // CoinCount of 0 or less spawns nothing.
            float fixX = 0;
            float fixY = 0;
            int count = config.CoinCount;
            while (count > 0)
            {
                yield return new WaitForFixedUpdate();
                GameObject tip = GetAddCoinTip();
                // pos is a screen point, converted with the UI camera for each coin.
                tip.transform.position = _uiCamera.ScreenToWorldPoint(pos);
                Vector3 fixpos = tip.transform.localPosition;
                // The local position is floored to whole units before the offset is added. Each
                // offset is drawn after use, so the first coin sits on the floored point and each
                // later coin takes the offset drawn in the previous step, within plus or minus
                // InitSize per axis.
                fixpos.x = Mathf.FloorToInt(fixpos.x) + fixX;
                fixpos.y = Mathf.FloorToInt(fixpos.y) + fixY;
                fixX = UnityEngine.Random.Range(-config.InitSize, config.InitSize);
                fixY = UnityEngine.Random.Range(-config.InitSize, config.InitSize);
                // z is zeroed so the coin stays in this object's UI plane.
                fixpos.z = 0;
                tip.transform.localPosition = fixpos;
                tip.transform.localScale = Vector3.one * config.CoinSize;
                // DesSize goes to the coin's own animation.
                tip.GetComponent<TipsCoin>().ResetCoinTips(config.DesSize);
                count--;
            }
        }

        /// <summary>
        /// 生成彩虹金币Prefab飞入动画
        /// </summary>
        private IEnumerator GenRainbowCoinTips(TipsData config, Vector3 pos)
        {
            float fixX = 0;
            float fixY = 0;
            int count = config.CoinCount;
            while (count > 0)
            {
                yield return new WaitForFixedUpdate();
                GameObject tip = GetAddCoinTip();
                tip.transform.position = _uiCamera.ScreenToWorldPoint(pos);
                Vector3 fixpos = tip.transform.localPosition;
                fixpos.x = Mathf.FloorToInt(fixpos.x) + fixX;
                fixpos.y = Mathf.FloorToInt(fixpos.y) + fixY;
                fixX = UnityEngine.Random.Range(-config.InitSize, config.InitSize);
                fixY = UnityEngine.Random.Range(-config.InitSize, config.InitSize);
                fixpos.z = 0;
                tip.transform.localPosition = fixpos;
                tip.transform.localScale = Vector3.one*config.CoinSize;
                // The only difference from GenCoinTips is this rainbow reset call.
                tip.GetComponent<TipsCoin>().ResetRainbowCoinTips(config.DesSize);
                count--;
            }
        }
        /// <summary>
        /// 生成金币数量Prefab飞入动画
        /// </summary>
        private IEnumerator GenCoinCountTips(TipsData config, Vector3 pos)
        {
            float fixX = 0;
            float fixY = 0;
            int count = config.CoinCount;
            while (count > 0)
            {
                yield return new WaitForFixedUpdate();
                GameObject tip = GetAddCoinTip();
                // Unlike the other two coroutines, pos is already a world position and is assigned
                // without conversion.
                tip.transform.position = pos;
                Vector3 fixpos = tip.transform.localPosition;
                fixpos.x = Mathf.FloorToInt(fixpos.x) + fixX;
                fixpos.y = Mathf.FloorToInt(fixpos.y) + fixY;
                fixX = UnityEngine.Random.Range(-config.InitSize, config.InitSize);
                fixY = UnityEngine.Random.Range(-config.InitSize, config.InitSize);
                fixpos.z = 0;
                tip.transform.localPosition = fixpos;
                tip.transform.localScale = Vector3.one*config.CoinSize;
                tip.GetComponent<TipsCoin>().ResetCoinTips(config.DesSize);
                count--;
            }
        }


        #endregion



        #region Prefab对象池
        /// <summary>
        /// 回收特效(资源回收)
        /// </summary>
        public void RecycleTips(GameObject go)
        {
            // Every returned coin plays a sound effect on this manager's GameObject before going
            // back to the pool.
            AudioHelper.GetInstance().PlayAudio
                (gameObject, AudioHelper.MusicTypeEffect.Booked, false, true, true, 1f, "Sounds/");
            // Deactivating and reparenting here lets the next Get call reuse the object under this
            // parent.
            go.SetActive(false);
            go.transform.parent = transform;
            _tipsPool.Enqueue(go);
        }
        public void RecycleTipsNum(GameObject go)
        {
            go.SetActive(false);
            go.transform.parent = transform;
            _numPool.Enqueue(go);
        }

        public void RecycleTipsCollect(GameObject go)
        {

            go.SetActive(false);
            go.transform.parent = transform;
            _collectPool.Enqueue(go);
        }


        #endregion



    }

    /// <summary>
    /// 金币表现配置
    /// </summary>
    public class TipsData
    {
        //编号
        public int Index;
        //金币临界数(改配置数之内用此表现)
        public int Parvalue;
        //金币数量
        public int CoinCount;
        //金币大小
        public float CoinSize;
        //数字大小
        public float NumSize;
        //数字停留时间
        public float StayTime;
        //数字飘动时间
        public float DelayTime;
        //数字颜色
        public Color MColor;
        /// <summary>
        /// Handed to the coin's reset call when a coin spawns.
        /// </summary>
        public float DesSize;
        /// <summary>
        /// Half-range of the random x and y offset between successive coins.
        /// </summary>
        public float InitSize;
    }
}
