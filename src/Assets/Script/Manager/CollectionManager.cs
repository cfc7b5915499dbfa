/*
 * Keeps one object pool per CollectionType so that collectibles are reused rather than created
 * again for each spawn. OnPreloadingResources must run first. It loads one prefab for each enum
 * value, builds a first instance, pools it and caches its rotation. GetCollection and
 * SpawnerCollection read those dictionaries, and a type that was never preloaded throws
 * KeyNotFoundException in GetCollection. SpawnerCollection takes an instance from the pool, tags
 * it with an id and type, resets its physics, places it and records it in _useCollectList.
 * RecycleCollect deactivates an instance and pushes it back, and OnExitGameSence recycles every
 * tracked instance when a level ends.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.BaseClass;


namespace  Assets.Script.Manager
{
    public class CollectionManager : MonoBehaviour
    {
        //收藏品类型
        public enum CollectionType
        {
            FreezeCollection    = 4001,
            AccelerateCollection= 4002,
            SharkCollection     = 4003,
            CarnationsCollection= 5001,			
            HamburgersCollection= 5002,
            BearsCollection     = 5003,			
            BowTiesCollection   = 5004,			
            SecretGiftCollection= 5005,	

            Rabbit1Collection   = 6011,
            Rabbit2Collection   = 6012,
            Rabbit3Collection   = 6013,
            Rabbit4Collection   = 6014,

            Maid1Collection     = 6021,
            Maid2Collection     = 6022,
            Maid3Collection     = 6023,
            Maid4Collection     = 6024,

            Catwoman1Collection = 6031,
            Catwoman2Collection = 6032,
            Catwoman3Collection = 6033,
            Catwoman4Collection = 6034,

            Nurse1Collection    = 6041,
            Nurse2Collection    = 6042,
            Nurse3Collection    = 6043,
            Nurse4Collection    = 6044,

            Police1Collection   = 6051,
            Police2Collection   = 6052,
            Police3Collection   = 6053,
            Police4Collection   = 6054,

            Shaman1Collection   = 6061,
            Shaman2Collection   = 6062,
            Shaman3Collection   = 6063,
            Shaman4Collection   = 6064,

            GoddessEnergyCollection = 7001,

            Panda1Collection = 9011,
            Panda2Collection = 9012,
            Panda3Collection = 9013,
            Panda4Collection = 9014,

            Cattle1Collection = 9021,
            Cattle2Collection = 9022,
            Cattle3Collection = 9023,
            Cattle4Collection = 9024,
        }

        /// <summary>
        /// Created lazily by GetInstance rather than placed in a scene.
        /// </summary>
        private static CollectionManager _instance = null;
        private Dictionary<CollectionType, GameObject> _prefabDictionary = new Dictionary<CollectionType, GameObject>();
        private Dictionary<CollectionType, Stack<GameObject>> _poolDictionary = new Dictionary<CollectionType, Stack<GameObject>>();
        private Dictionary<CollectionType, Vector3> _eulerAnglesDictionary = new Dictionary<CollectionType, Vector3>();
        /// <summary>
        /// Instances currently spawned in the level; SpawnerCollection adds to it and
        /// RecycleCollect removes from it.
        /// </summary>
        private List<GameObject> _useCollectList = new List<GameObject>(); 

        public static CollectionManager GetInstance()
        {
            // The manager's GameObject persists across scene loads and is hidden in the hierarchy,
            // so the pools live for the whole session.
            if (_instance == null)
            {
                GameObject go = new GameObject("CollectionManagerObject");
                _instance = go.AddComponent<CollectionManager>();

                DontDestroyOnLoad(go);
                go.hideFlags = HideFlags.HideInHierarchy;
            }
            return _instance;
        }
        /// <summary>
        /// Returns the live list itself, so a caller that changes it changes what OnExitGameSence
        /// will recycle.
        /// </summary>
        public List<GameObject> GetUseCollectList()
        {
            return _useCollectList;
        }
        //预加载收藏品资源
        public void OnPreloadingResources()
        {
            // Each enum value's name becomes the resource path, for example
            // "Prefab/Collection/SharkCollection". A second call throws, because Dictionary.Add
            // rejects a key that already exists.
            foreach (CollectionType type in Enum.GetValues(typeof(CollectionType)))
            {
                GameObject go = ResManager.GetInstance().Load<GameObject>("Prefab/Collection/" + type, false);
                _prefabDictionary.Add(type, go);

                // The first instance is built now and, if it has a Collection component, pushed
                // onto the stack chosen by that component's Type. An instance without the
                // component is left active and outside the pool.
                GameObject collectionGo = GetCollection(type);
                Collection collection = collectionGo.GetComponent<Collection>();
                if (collection)
                {
                    RecycleCollect(collection);
                }

                // 缓存每个收藏物的旋转角度
                _eulerAnglesDictionary.Add(type, collectionGo.transform.localEulerAngles);
            }

            // The three values in the 4000 range get a fixed X rotation of -90 in place of
            // whatever rotation their prefab carries.
            _eulerAnglesDictionary[CollectionType.FreezeCollection] = new Vector3(-90f, 0f, 0f);
            _eulerAnglesDictionary[CollectionType.AccelerateCollection] = new Vector3(-90f, 0f, 0f);
            _eulerAnglesDictionary[CollectionType.SharkCollection] = new Vector3(-90f, 0f, 0f);
        }
        public GameObject GetCollection(CollectionType type)
        {
            //如果字典中没有该收藏品对应的队列就创建一个
            if (!_poolDictionary.ContainsKey(type))
            {
                _poolDictionary.Add(type, new Stack<GameObject>());
            } 

            Stack<GameObject> collectStack = _poolDictionary[type];

            GameObject go;
            // A popped instance is reactivated as it is. Only a new instance is parented under the
            // manager.
            if (collectStack.Count > 0)
            {
                go = collectStack.Pop();
                go.SetActive(true);
            }
            else
            {
                // This throws KeyNotFoundException when the type was never preloaded.
                GameObject originalGo = _prefabDictionary[type];
                go = Instantiate(originalGo) as GameObject;

                // Setting parent keeps the world transform and can change localScale, so the
                // prefab's local scale is saved first and reapplied afterwards.
                Vector3 scale = go.transform.localScale;
                go.transform.parent = transform;
                go.transform.localScale = scale;

                go.SetActive(true);
            }

            return go;
        }
        /// <summary>
        /// Takes an instance from the pool, stores id and type on its Collection component, and
        /// places it with the cached rotation.
        /// </summary>
        public void SpawnerCollection(uint id, CollectionType type, bool instance = false)
        {
            //如果对象池中没有，那么就返回
            if (!_prefabDictionary.ContainsKey(type))
            {
                return;
            }

            AudioHelper.GetInstance().PlayAudio(gameObject,
             AudioHelper.MusicTypeEffect.Scene, false, true, true, 1f, "Sounds/");

            GameObject go = GetCollection(type);
            _useCollectList.Add(go);

            //Collection compoment collection
            Collection collectionComponent = go.GetComponent<Collection>() ?? go.AddComponent<Collection>();
            collectionComponent.Type = type;
            collectionComponent.Id = id;

            //reset 物理属性
            Rigidbody rig = go.GetComponent<Rigidbody>();
            // A reused instance would otherwise keep the velocity it had when it was recycled.
            if (rig != null)
            {
                rig.velocity = new Vector3(0, 0, 0);
                rig.angularVelocity = new Vector3(0, 0, 0);
            }

            //改变坐标
            go.transform.position = new Vector3(0, 1, 9);
            // When instance is true, X is randomised between -2 and 2, while Y stays 1 and Z stays
            // 9.
            if (instance)
            {
                go.transform.position = new Vector3(UnityEngine.Random.Range(-2f, 2f), 1, 9);
            }

            go.transform.eulerAngles = _eulerAnglesDictionary[type];
        }

        //收藏品回收
        public void RecycleCollect(Collection collect)
        {
            // 移除关内生成的收藏物
            if (_useCollectList.Contains(collect.gameObject))
            {
                _useCollectList.Remove(collect.gameObject);
            }

            //取出收藏品的类型
            CollectionType type = collect.Type;
            //如果字典中没有该收藏品对应的队列就创建一个
            if (!_poolDictionary.ContainsKey(type))
            {
                _poolDictionary.Add(type, new Stack<GameObject>());
            }
            //根据收藏品的Type取出响应队列
            Stack<GameObject> collectStack = _poolDictionary[type];


            //禁用收藏品 压入对应的栈
            collect.gameObject.SetActive(false);
            // Recycling an object that is already in its stack pushes it a second time.
            collectStack.Push(collect.gameObject);
        }

        //退出关卡 回收所有场景内收藏品
        public void OnExitGameSence()
        {
            // A snapshot is taken first, because RecycleCollect removes items from _useCollectList
            // and changing a list during foreach throws. The Where clause uses Unity's bool
            // conversion to drop entries whose component is missing or destroyed.
            List<Collection> collectionList = _useCollectList.Select(go => go.GetComponent<Collection>()).Where(collect => collect).ToList();
            foreach (var collection in collectionList)
            {
                RecycleCollect(collection);
            }

            // This clears any entries that had no Collection component; those objects are neither
            // deactivated nor pooled.
            _useCollectList.Clear();
        }
    }
}
