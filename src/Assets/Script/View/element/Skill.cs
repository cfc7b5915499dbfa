/*
 * Drives one skill button. Type picks an item id, and the label shows that item's count, with the
 * button enabled only while the count is above zero. A click outside cooldown sends a request to
 * use one item. The skill itself starts only when OnItemUserSuccess arrives with the same id,
 * which also starts a cooldown that Update shows by draining the sprite's fill from 1 to 0. Awake
 * must find both child widgets before Start and the handlers use them.
 */
using UnityEngine;
using System;
using Assets.Script.Manager;
using Assets.Script.Network;
using Msg;

namespace Assets.Script.View.element
{
    public class Skill : MonoBehaviour
    {
        /// <summary>
        /// Cooldown length used for the drain rate in Update; copied from _skillColdDownTime on
        /// each confirmed use.
        /// </summary>
        private float _coldTime;
        private float _skillColdDownTime = 1;
        public CollectionManager.CollectionType Type;
        private UISprite _sprite;
        private UILabel _skillCount;
        /// <summary>
        /// Set in Start; if Type matches none of the three cases it stays 0 and item 0 is looked
        /// up.
        /// </summary>
        private int _itemIndex;
        private bool _isColding = false;


        void Awake()
        {
            _sprite = transform.Find("UiSpriteColdDown").GetComponent<UISprite>();
            _skillCount = transform.Find("UiLabelCount").GetComponent<UILabel>();
        }

        void Start()
        {
            // Accelerate uses item 4002, Shark uses 4003 and Freeze uses 4001.
            if (Type == CollectionManager.CollectionType.AccelerateCollection)
            {
                _itemIndex = 4002;
            }

            else if (Type == CollectionManager.CollectionType.SharkCollection)
            {
                _itemIndex = 4003;
            }

            else if (Type == CollectionManager.CollectionType.FreezeCollection)
            {
                _itemIndex = 4001;
            }

            // The count is read once here; later changes arrive through OnItemCountChange.
            int itemNum = ItemManager.GetInstance().GetItemObject(_itemIndex).ItemCount;
            if (itemNum <= 0)
            {
                gameObject.GetComponent<UIButton>().isEnabled = false;
            }
            else
            {
                gameObject.GetComponent<UIButton>().isEnabled = true;
            }
           _skillCount.text = itemNum.ToString(); 

            NotificationCenter.DefaultCenter().AddObserver(this, "OnItemCountChange");
            NotificationCenter.DefaultCenter().AddObserver(this, "OnItemUserSuccess");
        }

        private void OnItemCountChange(Notification NotifyParams)
        {
            // data must be a boxed int; anything else fails this unboxing cast.
            int itemIndex = (int)NotifyParams.data;
            int count = ItemManager.GetInstance().GetItemObject(_itemIndex).ItemCount;
            // Each button ignores notifications for other ids, so several Skill objects can share
            // the same notification.
            if (itemIndex == _itemIndex)
            {
                _skillCount.text = count.ToString(); 
                if (count <= 0)
                {
                    gameObject.GetComponent<UIButton>().isEnabled = false;
                }
                else
                {
                    gameObject.GetComponent<UIButton>().isEnabled = true;
                }
            }
        }

        private void OnItemUserSuccess(Notification NotifyParams)
        {
            int itemIndex = (int)NotifyParams.data;

           
            if (itemIndex == _itemIndex)
            {
                switch (Type)
                {
                    case CollectionManager.CollectionType.AccelerateCollection:
                        SkillManager.GetInstance().AccelerateSkillStart();
                        break;
                    case CollectionManager.CollectionType.SharkCollection:
                        SkillManager.GetInstance().SharkSkillStart();
                        // Shark also plays an avatar animation, and Freeze shows the ice effect
                        // before its skill starts.
                        AvatarManager.GetInstance().PlayAvatarAni(AvatarManager.AnimationType.Shark);
                        break;
                    case CollectionManager.CollectionType.FreezeCollection:
                        EffectsManager.Instance.ShowIceEffect();
                        SkillManager.GetInstance().FreezeSkillStart();
                        break;
                    default:
                        break;
                }

                // Cooldown begins on the confirmed use, not at the click.
                _coldTime = _skillColdDownTime;
                _sprite.fillAmount = 1;
                _isColding = true;
            }    
        }

        void Update()
        {
            if (!_isColding)
            {
                return;
            }
            // The fill drops by 1/_coldTime per second; with 1 second at 60 fps, each frame
            // removes about 0.0167.
            _sprite.fillAmount -= 1.0f / _coldTime * Time.deltaTime;    
            // The small threshold absorbs float remainder; the fill is then set to exactly 0 and
            // draining stops.
            if (_sprite.fillAmount <= 0.0001f)    
            {
                _isColding = false;
                _sprite.fillAmount = 0;
            }    
        }

        /// <summary>
        /// Returns false without sending when no items remain; the click handlers ignore the
        /// result.
        /// </summary>
        private bool DecreaseRemainTimes()
        {
            if (ItemManager.GetInstance().GetItemObject(_itemIndex).ItemCount <= 0)
            {
                return false;
            }
            // Asks for one item to be used; the count and the skill change only through the two
            // notifications.
            NetworkMgr.PSend.SEND_CG_REQ_USE_ITEM((uint) _itemIndex, 1);
            return true;
        }

        /// <summary>
        /// The three click handlers are identical, so any of them can be wired to a button.
        /// </summary>
        public void OnSkillButton1Click()
        {
            if (_isColding)
            {
                return;
            }
            DecreaseRemainTimes();
        }

        public void OnSkillButton2Click()
        {
            if (_isColding)
            {
                return;
            }
            DecreaseRemainTimes();
        }

        public void OnSkillButton3Click()
        {
            if (_isColding)
            {
                return;
            }
            DecreaseRemainTimes();
        }
    }
}
