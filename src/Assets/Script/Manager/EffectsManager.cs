/*
 * Gathers the scene's particle effects and the lucky-reward notice behind a static Instance that
 * is assigned in Awake. Almost every method activates a GameObject set in the inspector and plays
 * its ParticleSystem. Some methods first move the effect to a position, or reparent it to one of
 * four slots. Awake builds two four-entry lists so that slot numbers can index transforms.
 * SetRewardEffect also plays the avatar's jackpot animation, and PlayLuckyNotice fills in an icon
 * and a label, lights the LEDs and fires an Animator trigger. Each effect is one shared object, so
 * calling a method again restarts or moves that object instead of creating another.
 */
using Assets.Script.Manager;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Manager
{
    public class EffectsManager : MonoBehaviour
    {
        /// <summary>
        /// Selects which reward effects SetRewardEffect plays.
        /// </summary>
        public enum RewardType
        {
            Award = 0,
            Winning = 1,
            Prizes = 2,
        }

        /// <summary>
        /// Null until Awake runs. If more than one EffectsManager wakes, the last one to wake is
        /// kept.
        /// </summary>
        public static EffectsManager Instance;
        /// <summary>
        /// Three coin-drop effects chosen by par value in SetPowerFall. Each is a single object
        /// that is moved between slots.
        /// </summary>
        public GameObject Power1;
        public GameObject Power2;
        public GameObject Power3;

        /// <summary>
        /// Slots 0 to 3 of _positionList, used as parents by SetPowerFall.
        /// </summary>
        public Transform PowerPosition1;
        public Transform PowerPosition2;
        public Transform PowerPosition3;
        public Transform PowerPosition4;

        /// <summary>
        /// Slots 0 to 3 of _collectionPsList, where ShowCollectionEffect places CollectionPs.
        /// </summary>
        public Transform Pivot1;
        public Transform Pivot2;
        public Transform Pivot3;
        public Transform Pivot4;

        //降书效果
        public GameObject Effectice;
        public GameObject Effectfall1;
        public GameObject Effectfall2;

        //上金币
        public GameObject PutGoldCoinEffect;

        //金币奖励飞到玩家特效
        public GameObject RewardGoldCoinEffect;

        //幸运奖励
        public GameObject LuckyNotice;
        private Animator _luckyAnimation;
        /// <summary>
        /// AwardIcon and NoticeLabel are filled in by PlayLuckyNotice before its animation is
        /// triggered.
        /// </summary>
        public UI2DSprite AwardIcon;
        public UILabel NoticeLabel;
        /// <summary>
        /// Icons that PlayLuckyNotice picks according to SkillType.
        /// </summary>
        public UnityEngine.Sprite FreezeCollectionSprite;
        public UnityEngine.Sprite AccelerateCollectionSprite;
        public UnityEngine.Sprite SharkCollectionSprite;
        public UnityEngine.Sprite Free20CoinSprite;
        public UnityEngine.Sprite Free30CoinSprite;

        public UnityEngine.Sprite Parvalue50Sprite;
        public UnityEngine.Sprite GiftSprite;
        public UnityEngine.Sprite Wall20SecSprite;
        public UnityEngine.Sprite Parvalue100Sprite;
        public UnityEngine.Sprite CrowBox100CoinSprite;
        public UnityEngine.Sprite CrowBox150CoinSprite;
        public UnityEngine.Sprite SuperDrawSprite;
        public UnityEngine.Sprite Parvalue500Sprite;
        public UnityEngine.Sprite Parvalue300Sprite;
        public UnityEngine.Sprite Free20SecSprite;
        public UnityEngine.Sprite PushAllSprite;
        public UnityEngine.Sprite Free15SecSprite;
        public UnityEngine.Sprite CarnationsSprite;
        public UnityEngine.Sprite HamburgersSprite;
        public UnityEngine.Sprite BearsSprite;
        public UnityEngine.Sprite BowTiesSprite;
        public UnityEngine.Sprite SecretGiftSprite;
        public UnityEngine.Sprite FreeCoin1Sprite;
        public UnityEngine.Sprite FreeCoin2Sprite;

        //喷洒金币
        public GameObject SpawnGoldPs;

        //抓取金币
        public GameObject BasketPs;

        //中奖
        public GameObject Award;
        public GameObject Winning;
        public GameObject Prizes;
        public GameObject AllReward;

        //收藏品效果
        public GameObject CollectionPs;
        /// <summary>
        /// Index order matches the inspector fields, so index 0 is PowerPosition1 and index 3 is
        /// PowerPosition4.
        /// </summary>
        private List<Transform> _positionList;
        /// <summary>
        /// Indexed by the numeric value of PlatformManager.PowerPosition.
        /// </summary>
        private List<Transform> _collectionPsList;

        void Awake()
        {
            Instance = this;
            _positionList = new List<Transform>
            {
                PowerPosition1,
                PowerPosition2,
                PowerPosition3,
                PowerPosition4
            };
            _collectionPsList = new List<Transform>
            {
                Pivot1,
                Pivot2,
                Pivot3,
                Pivot4
            };
            // LuckyNotice must be assigned in the inspector, or Awake throws here.
            _luckyAnimation = LuckyNotice.GetComponent<Animator>();
        }

        void Start()
        {
            // PlayLuckyNotice only sets a trigger on this object's Animator and never activates
            // the object itself.
            LuckyNotice.SetActive(true);
        }

        /// <summary>
        /// Moves the one shared effect to pos and restarts it, so a second call interrupts the
        /// first.
        /// </summary>
        public void ShowCoinEffect(Vector3 pos)
        {
            if (!PutGoldCoinEffect)
            {
                return;
            }
            PutGoldCoinEffect.SetActive(true);
            PutGoldCoinEffect.transform.position = pos;
            PutGoldCoinEffect.GetComponent<ParticleSystem>().Play();
        }
        public void ShowRewardCoinEffect(Vector3 pos)
        {
            if (!RewardGoldCoinEffect)
            {
                return;
            }
            RewardGoldCoinEffect.SetActive(true);
            RewardGoldCoinEffect.transform.position = pos;
            RewardGoldCoinEffect.GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// Plays in place without any change of position.
        /// </summary>
        public void ShowIceEffect()
        {
            if (!Effectice)
            {
                return;
            }
            Effectice.SetActive(true);
            Effectice.GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// The enum's numeric value indexes the four pivots, so it must be between 0 and 3, or
        /// ArgumentOutOfRangeException is thrown.
        /// </summary>
        public void ShowCollectionEffect(PlatformManager.PowerPosition position)
        {
            if (!CollectionPs)
            {
                return;
            }
            // 收藏物掉落金币收集特效
            Vector3 posVector = _collectionPsList[(int)position].transform.position;
            CollectionPs.transform.position = posVector;
            CollectionPs.SetActive(true);
            CollectionPs.GetComponent<ParticleSystem>().Play();
        }
        /// <summary>
        /// Unlike the methods above, this does not check BasketPs for null.
        /// </summary>
        public void ShowBasketPs()
        {
            BasketPs.SetActive(true);
            BasketPs.GetComponent<ParticleSystem>().Play();
        }
        /// <summary>
        /// Only deactivates the object and does not stop the particle system first.
        /// </summary>
        public void HideBasketPs()
        {
            BasketPs.SetActive(false);
        }
        public void PlaySpawnGoldPs()
        {
            SpawnGoldPs.SetActive(true);
            SpawnGoldPs.GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// Both effects must be assigned; if either is missing, neither plays.
        /// </summary>
        public void ShowFallEffect()
        {
            if (!Effectfall1 || !Effectfall2)
            {
                return;
            }

            Effectfall1.SetActive(true);
            Effectfall1.GetComponent<ParticleSystem>().Play();
            Effectfall2.SetActive(true);
            Effectfall2.GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// The tier comes from parValue: 1 to 9 gives Power1, 10 to 99 gives Power2, and 100 or
        /// more gives Power3. For example, 50 fails the first test and passes the second, so it
        /// gives Power2. The index must be 0 to 3.
        /// </summary>
        public void SetPowerFall(int index, uint parValue = 1)
        {
            GameObject powerEffect = null;
            if (parValue < 10)
            {
                powerEffect = Power1;
            }
            else if (parValue < 100)
            {
                powerEffect = Power2;
            }
            else
            {
                powerEffect = Power3;
            }

            Transform coinCase = _positionList[index];
            // Reparenting and zeroing the local position puts the effect on the slot's origin, and
            // it stays attached there until another call moves it.
            powerEffect.transform.parent = coinCase;
            powerEffect.transform.localPosition = Vector3.zero;
            powerEffect.SetActive(true);
            powerEffect.GetComponent<ParticleSystem>().Play();
        }

        public void SetRewardEffect(RewardType type)
        {
            // AllReward plays in every listed case. Award adds all three layers, Winning adds
            // Winning and Prizes, and Prizes adds only Prizes.
            switch (type)
            {
                case RewardType.Award:
                    AllReward.SetActive(true);
                    AllReward.GetComponent<ParticleSystem>().Play();
                    Award.SetActive(true);
                    Award.GetComponent<ParticleSystem>().Play();
                    Winning.SetActive(true);
                    Winning.GetComponent<ParticleSystem>().Play();
                    Prizes.SetActive(true);
                    Prizes.GetComponent<ParticleSystem>().Play();
                    break;
                case RewardType.Prizes:
                    AllReward.SetActive(true);
                    AllReward.GetComponent<ParticleSystem>().Play();
                    Prizes.SetActive(true);
                    Prizes.GetComponent<ParticleSystem>().Play();
                    break;
                case RewardType.Winning:
                    AllReward.SetActive(true);
                    AllReward.GetComponent<ParticleSystem>().Play();
                    Prizes.SetActive(true);
                    Prizes.GetComponent<ParticleSystem>().Play();
                    Winning.SetActive(true);
                    Winning.GetComponent<ParticleSystem>().Play();
                    break;
            }

            //播放jackpot时的hero动画
            AvatarManager.GetInstance().PlayAvatarAni(AvatarManager.AnimationType.Jackpot);
        }

        /// <summary>
        /// Sets the icon and text for a reward skill, then lights the LEDs and fires the
        /// "luckAward" trigger. Skill types without a case return early and show nothing at all.
        /// </summary>
        public void PlayLuckyNotice(SkillManager.SkillType type = SkillManager.SkillType.Parvalue100)
        {
            switch (type)
            {
                case SkillManager.SkillType.FreezeCollection:
                    AwardIcon.sprite2D = FreezeCollectionSprite;
                    NoticeLabel.text = "Glaze Ice";
                    break;
                case SkillManager.SkillType.AccelerateCollection:
                    AwardIcon.sprite2D = AccelerateCollectionSprite;
                    NoticeLabel.text = "Speed Up";
                    break;
                case SkillManager.SkillType.SharkCollection:
                    AwardIcon.sprite2D = SharkCollectionSprite;
                    NoticeLabel.text = "Quake";
                    break;
                case SkillManager.SkillType.Free50Coin:
                    AwardIcon.sprite2D = Free20CoinSprite;
                    NoticeLabel.text = "You get 50 coins";
                    break;
                case SkillManager.SkillType.Free90Coin:
                    AwardIcon.sprite2D = Free30CoinSprite;
                    NoticeLabel.text = "You get 90 coins";
                    break;
                case SkillManager.SkillType.Parvalue50:
                    AwardIcon.sprite2D = Parvalue50Sprite;
                    NoticeLabel.text = "A 50 coin";
                    break;
                case SkillManager.SkillType.Wall20Sec:
                    AwardIcon.sprite2D = Wall20SecSprite;
                    NoticeLabel.text = "Apron 20 sec";
                    break;
                case SkillManager.SkillType.Parvalue100:
                    AwardIcon.sprite2D = Parvalue100Sprite;
                    NoticeLabel.text = "A 100 coin";
                    break;
                case SkillManager.SkillType.CrowSilverBox:
                    AwardIcon.sprite2D = CrowBox100CoinSprite;
                    NoticeLabel.text = "Treasure box Silver";
                    break;
                case SkillManager.SkillType.CrowGoldBox:
                    AwardIcon.sprite2D = CrowBox150CoinSprite;
                    NoticeLabel.text = "Treasure box Golden";
                    break;
                case SkillManager.SkillType.Free15Sec:
                    AwardIcon.sprite2D = Free15SecSprite;
                    NoticeLabel.text = "Free 15 sec";
                    break;
                case SkillManager.SkillType.PushAll:
                    AwardIcon.sprite2D = PushAllSprite;
                    NoticeLabel.text = "Push Forward";
                    break;
                case SkillManager.SkillType.Free20Sec:
                    AwardIcon.sprite2D = Free20SecSprite;
                    NoticeLabel.text = "Free 20 sec";
                    break;
                case SkillManager.SkillType.Parvalue300:
                    AwardIcon.sprite2D = Parvalue300Sprite;
                    NoticeLabel.text = "A 300 coin";
                    break;
                case SkillManager.SkillType.Parvalue500:
                    AwardIcon.sprite2D = Parvalue500Sprite;
                    NoticeLabel.text = "A 500 coin";
                    break;
                case SkillManager.SkillType.SuperDraw:
                    AwardIcon.sprite2D = SuperDrawSprite;
                    NoticeLabel.text = "Ultimate Spin";
                    break;
                case SkillManager.SkillType.Carnations:
                    AwardIcon.sprite2D = CarnationsSprite;
                    NoticeLabel.text = "Carnations";
                    break;
                case SkillManager.SkillType.Hamburgers:
                    AwardIcon.sprite2D = HamburgersSprite;
                    NoticeLabel.text = "Hamburgers";
                    break;
                case SkillManager.SkillType.Bears:
                    AwardIcon.sprite2D = BearsSprite;
                    NoticeLabel.text = "Bears";
                    break;
                case SkillManager.SkillType.BowTies:
                    AwardIcon.sprite2D = BowTiesSprite;
                    NoticeLabel.text = "Bow Ties";
                    break;
                case SkillManager.SkillType.SecretGift:
                    AwardIcon.sprite2D = SecretGiftSprite;
                    NoticeLabel.text = "Secret Gift";
                    break;
                case SkillManager.SkillType.Free10Coin:
                    AwardIcon.sprite2D = FreeCoin1Sprite;
                    NoticeLabel.text = "You get 10 coins";
                    break;
                case SkillManager.SkillType.Free30Coin:
                    AwardIcon.sprite2D = FreeCoin2Sprite;
                    NoticeLabel.text = "You get 30 coins";
                    break;
                // Returning here also skips the LED call and the animation trigger below.
                default:
                    return;
            }

            LedManager.GetInstance().PlayRewardLed(type);
            // The trigger name must match a parameter in LuckyNotice's Animator controller.
            _luckyAnimation.SetTrigger("luckAward");
        }
    }
}
