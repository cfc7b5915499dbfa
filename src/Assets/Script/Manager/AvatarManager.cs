/*
 * Shows the player's current outfit avatar and pet in a scene with its own camera, and plays their
 * animations and sounds. Awake builds lookup tables from the children of "AvatarList", "AvatarPs"
 * and "SummonList" and hides them. Start then shows the outfit and pet taken from the player data
 * and subscribes to change notifications, which swap the shown objects. Taps in Update are raycast
 * through AvatarCamera: hitting the avatar plays a touch animation, and hitting a pet that holds
 * gold asks the server for that gold after a delay. Other code reaches the single instance through
 * GetInstance.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Control;
using UnityEngine;

namespace Assets.Script.Manager
{
    public class AvatarManager : MonoBehaviour
    {
        /// <summary>
        /// The outfit members use the same numbers as ClothesManager.Clothes (2001 to 2006), so an
        /// outfit id can be cast straight to this enum.
        /// </summary>
        public enum AnimationType
        {
            Jackpot,
            RemindRecharge,
            PlaceGold,
            PullingTheHandle,
            Shark,
            TouchingFoot,
            TouchingHead,
            TouchingBody,
            CrowAppears,
            Gift,

            Rabbit = 2001,
            Maid = 2002,
            Catwoman = 2003,
            Nurse = 2004,
            Police = 2005,
            Shaman = 2006
        }
        /// <summary>
        /// Each name is used as an Animator trigger name, so the pet controllers need triggers with
        /// exactly these names.
        /// </summary>
        public enum SummonAnimType
        {
            Leisure1,
            Leisure2,
            Leisure3,
            Sleep,
            SpawnerCoin
        }

        /// <summary>
        /// Set in Awake and not created on demand, so GetInstance returns null before this
        /// component has woken.
        /// </summary>
        private static AvatarManager _instance = null;
        /// <summary>
        /// Counts jackpot animations, so PlayAvatarAni can rotate through three jackpot sounds.
        /// </summary>
        private int _rewardCount = 0;

        private Animator _avatarAnimator;
        private Animator _summonAnimator;

        public Camera AvatarCamera;
        public SummonSpawnCoin SummonSpawnCoin;

        public Dictionary<ClothesManager.Clothes, GameObject> AvatarDictionary = new Dictionary<ClothesManager.Clothes, GameObject>();
        public Dictionary<SummonManager.SummonType, GameObject> SummonDictionary = new Dictionary<SummonManager.SummonType, GameObject>();
        public Dictionary<int, GameObject> ClothesPsDictionary = new Dictionary<int, GameObject>();


        /// <summary>
        /// Returns null until Awake has run.
        /// </summary>
        public static AvatarManager GetInstance()
        {
            return _instance;
        }

        void Awake()
        {
            _instance = this;

            var listTrans = transform.Find("AvatarList");
            // Covers every outfit from Rabbit (2001) to Shaman (2006); Transform.Find returns null
            // for a missing child, and reading .gameObject from it throws, so each outfit needs a
            // child with its enum name.
            for (var index = (int) ClothesManager.Clothes.Rabbit; index <= (int) ClothesManager.Clothes.Shaman; index++)
            {
                var clotheType = (ClothesManager.Clothes) index;
                var obj = listTrans.Find(clotheType.ToString()).gameObject;
                AvatarDictionary.Add(clotheType, obj);
                obj.SetActive(false);
            }

            //克制服装特效初始化
            var listTrans2 = transform.Find("AvatarPs");
            // Keys 2 to 7 map to children "level2" to "level7"; RefreshClothesPs shows the one
            // whose key equals the skill level.
            for (var index = 2; index <= 7; index++)
            {
                var levelName = "level" + index;
                var obj = listTrans2.transform.Find(levelName).gameObject;
                ClothesPsDictionary.Add(index, obj);
            }

            var summonTrans = transform.Find("SummonList");
            // The pet ids run from Panda to Cattle; every value in that range needs a matching
            // child under "SummonList".
            for (var index = (int) SummonManager.SummonType.Panda; index <= (int) SummonManager.SummonType.Cattle; index++)
            {
                var summonType = (SummonManager.SummonType) index;
                var obj = summonTrans.Find(summonType.ToString()).gameObject;
                SummonDictionary.Add(summonType, obj);
                obj.SetActive(false);
            }
        }

        void Start()
        {
            AvatarCamera = transform.Find("AvatarCamera").gameObject.GetComponent<Camera>();

            var clothesIndex = (int) PlayerManager.GetInstance().GetPlayUser().ClothesIndex;
            var itemObj = ItemManager.GetInstance().GetItemObject(clothesIndex);
            var clothesType = (ClothesManager.Clothes) clothesIndex;
            // An outfit id outside the table returns here, before both observers are added and
            // before the pet coroutine starts, so neither outfit nor pet changes are followed
            // afterwards.
            if (!AvatarDictionary.ContainsKey(clothesType))
            {
                return;
            }
            AvatarDictionary[clothesType].SetActive(true);

            RefreshClothesPs(itemObj.SkillLv);
            _avatarAnimator = AvatarDictionary[clothesType].GetComponent<Animator>();

            //监听衣服变更的时间
            NotificationCenter.DefaultCenter().AddObserver(this, "OnClothesIndexChange");




            var summonIndex = (int)PlayerManager.GetInstance().GetPlayUser().SummonIndex;

            // Subscribed before the pet check, so a pet gained later is shown too.
            NotificationCenter.DefaultCenter().AddObserver(this, "OnSummonRefresh");
            // Started before the pet check; the loop idles until a pet animator exists.
            StartCoroutine(PlaySummonAnimation());
            var summonObj = SummonManager.GetInstance().GetSummonObject(summonIndex);
            if (summonObj == null)
            {
                return;
            }
            var summonType = (SummonManager.SummonType)summonIndex;
            SummonDictionary[summonType].SetActive(true);
            _summonAnimator = SummonDictionary[summonType].GetComponent<Animator>();
        }



        /// <summary>
        /// Every 5 seconds, if a pet is shown, rolls Random.Range(1, 150), which gives 1 to 149;
        /// only 1 to 50 go on, about one time in three. The second roll of 0 to 4 covers all five
        /// SummonAnimType values, SpawnerCoin included.
        /// </summary>
        IEnumerator PlaySummonAnimation()
        {
            while (true)
            {
                yield return new WaitForSeconds(5.0f);
                if (_summonAnimator == null)
                {
                    continue;
                }

                var index = Random.Range(1, 150);
                if (index > 50)
                {
                    continue;
                }

                var type = Random.Range(0, 5);
                var animType = (SummonAnimType)type;
                _summonAnimator.SetTrigger(animType.ToString());
            }
            
        }

        /// <summary>
        /// 播放吃物品的动作
        /// </summary>
        public void PlayAutoSpawner()
        {
            // Uses whichever pet animator was set last by Start or OnSummonRefresh.
            _summonAnimator.SetTrigger(SummonAnimType.SpawnerCoin.ToString());
        }

        /// <summary>
        /// 刷新场景上的召唤兽
        /// </summary>
        private void OnSummonRefresh()
        {
            var summonIndex = (int)PlayerManager.GetInstance().GetPlayUser().SummonIndex;

            var summonObj = SummonManager.GetInstance().GetSummonObject(summonIndex);
            // When the new id has no pet object, the pet shown before stays visible.
            if (summonObj == null)
            {
                return;
            }
            var summonType = (SummonManager.SummonType)summonIndex;
            // Hides the pet shown before when another takes its place, so only one is active.
            if (_summonAnimator != null && _summonAnimator.gameObject != SummonDictionary[summonType])
            {
                _summonAnimator.gameObject.SetActive(false);
            }
            SummonDictionary[summonType].SetActive(true);
            _summonAnimator = SummonDictionary[summonType].GetComponent<Animator>();
        }

        /// <summary>
        /// 克制服装特效
        /// </summary>
        /// <param name="clothesLevel"></param>
        private void RefreshClothesPs(int clothesLevel)
        {
            // Reads the outfit from player data and not from a parameter, so it must run after the
            // matching avatar is in AvatarDictionary.
            var clothesIndex = (int)PlayerManager.GetInstance().GetPlayUser().ClothesIndex;
            var clothesType = (ClothesManager.Clothes)clothesIndex;
            GameObject objRobot =
                 AvatarDictionary[clothesType].transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/transform2/Grad2/locator2/chibang_ani2").gameObject;
            // The "chibang_ani2" object under the skeleton is shown only at level 7.
            objRobot.SetActive(clothesLevel == 7);

            // Turns on only the effect whose key equals the level; a level outside 2 to 7, such as
            // 1, hides them all.
            foreach (var objDic in ClothesPsDictionary)
            {
                if (objDic.Key == clothesLevel)
                {
                    objDic.Value.SetActive(true);
                }
                else
                {
                    objDic.Value.SetActive(false);
                }
            }
        }

        /// <summary>
        /// 衣服更换
        /// </summary>
        void OnClothesIndexChange()
        {
            // The old avatar is hidden before the new id is checked, so an unknown id leaves no
            // avatar visible.
            if (_avatarAnimator != null)
            {
                _avatarAnimator.gameObject.SetActive(false);
            }

            var clothesIndex = (int) PlayerManager.GetInstance().GetPlayUser().ClothesIndex;
            var itemObj = ItemManager.GetInstance().GetItemObject(clothesIndex);
            var clothesType = (ClothesManager.Clothes) clothesIndex;
            if (!AvatarDictionary.ContainsKey(clothesType))
            {
                return;
            }
            AvatarDictionary[clothesType].SetActive(true);


            GameObject objRobot =
                AvatarDictionary[clothesType].transform.Find("Bip001/Bip001 Pelvis/Bip001 Spine/transform2/Grad2/locator2/chibang_ani2").gameObject;
            objRobot.SetActive(itemObj.SkillLv == 7);

          
            
            _avatarAnimator = AvatarDictionary[clothesType].GetComponent<Animator>();

            RefreshClothesPs(itemObj.SkillLv);
        }

        /// <summary>
        /// Only starts when layer 0 is in the "Idle" state, so taps during another animation are
        /// ignored. The animation state must share its name with the enum member.
        /// </summary>
        public void PlayAvatarAni(AnimationType ani)
        {
            if (!_avatarAnimator)
                return;
            var info = _avatarAnimator.GetCurrentAnimatorStateInfo(0);
            if (!info.IsName("Idle"))
                return;
            _avatarAnimator.Play(ani.ToString());
            var index = (int) ani;
            if (ani == AnimationType.Jackpot)
            {
                // Jackpot sounds rotate: counts 0, 1, 2, 3 give sound numbers 9, 10, 11, 9.
                index = _rewardCount%3 + 9;
                ++_rewardCount;
            }
            // Other types cast their own enum number, for example TouchingHead gives 6 and Rabbit
            // gives 2001, so MusicTypeAvatar has to follow the same numbering.
            var music = (AudioHelper.MusicTypeAvatar)index;
            StartCoroutine(PlayAniAudio(music));
        }

        /// <summary>
        /// Starts the sound 0.1 seconds after the animation begins.
        /// </summary>
        IEnumerator PlayAniAudio(AudioHelper.MusicTypeAvatar soundType)
        {
            yield return new WaitForSeconds(0.1f);
            AudioHelper.GetInstance().PlayAudio(gameObject, soundType, false, true, false, 1f, "Sounds/");
        }

        private void Update()
        {
            if (!Input.GetMouseButtonDown(0))
                return;
            if(!UIManager.GetInstance().CheckTouchEnable())
                return;
            // Four separate masks are tried in turn, so head wins over body, body over foot, and
            // the avatar over the pet, all within 600 units.
            var layerMask = 1 << LayerMask.NameToLayer("AvatarHead");
            var layerMask2 = 1 << LayerMask.NameToLayer("AvatarBody");
            var layerMask3 = 1 << LayerMask.NameToLayer("AvatarFoot");
            var layerMask4 = 1 << LayerMask.NameToLayer("Summon");
            var ray = AvatarCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 600.0f, layerMask))
            {
                PlayAvatarAni(AnimationType.TouchingHead);
                
            }
            else if (Physics.Raycast(ray, out hit, 600.0f, layerMask2))
            {
                PlayAvatarAni(AnimationType.TouchingBody);
            }
            else if (Physics.Raycast(ray, out hit, 600.0f, layerMask3))
            {
                PlayAvatarAni(AnimationType.TouchingFoot);
            }
            else if (Physics.Raycast(ray, out hit, 600.0f, layerMask4))
            {
                var summonIndex = (int)PlayerManager.GetInstance().GetPlayUser().SummonIndex;
                var summonObj = SummonManager.GetInstance().GetSummonObject(summonIndex);
                if (summonObj == null)
                {
                    return; 
                }
                // A pet with no stored gold ignores taps.
                if (summonObj.TotalGold <= 0)
                {
                    return;
                }
                // The coin animation and tip appear at once, while the gold request goes out 3
                // seconds later.
                StartCoroutine(PlayAddCoin());
                SummonSpawnCoin.CleanCoinAnimation();
                TipsManager.GetInstance().GenSummonCoinTip();
            }
        }

        /// <summary>
        /// Waits 3 seconds, then sends the ID_GetPetGold request to the server.
        /// </summary>
        IEnumerator PlayAddCoin()
        {
            yield return new WaitForSeconds(3.0f);
            Network.NetworkMgr.PSend.SEND_CG_REQ_MSGID(Msg.MsgId.ID_GetPetGold, false);
        }

    }
}
