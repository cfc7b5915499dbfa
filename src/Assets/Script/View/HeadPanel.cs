/*
 * Shows a grid of head portraits for clothes and summons, marks the ones the player has not
 * unlocked, and sends the chosen head to the server. Awake binds each grid child to its numeric id
 * and fills a dictionary keyed by that id. OnEnable then sets each lock icon from item counts and
 * owned summons. A click reads the id back from the child's name, and the lock icon decides
 * whether the request is sent.
 */
namespace Assets.Script.View
{
    using System.Collections.Generic;
    using Assets.Script.Manager;
    using Assets.Script.Network;

    using UnityEngine;

    /// <summary>
    /// The head panel.
    /// </summary>
    public class HeadPanel : MonoBehaviour
    {
        /// <summary>
        /// The head dictionary.
        /// </summary>
        public Dictionary<int, GameObject> HeadDictionary = new Dictionary<int, GameObject>();

        /// <summary>
        /// The awake.
        /// </summary>
        private void Awake()
        {
            // Grid children must be named by their numeric ids, because both the lookups here and
            // the parsing in OnHeadBtnClick depend on those names.
            GameObject content = this.transform.Find("headPanelbg/content/scrollView/Grid").gameObject;

            // Every integer from Rabbit to Shaman needs a child, so the enum range must be
            // contiguous; a missing name makes Find return null and the .gameObject access throw.
            for (int itemId = (int)ClothesManager.Clothes.Rabbit; itemId <= (int)ClothesManager.Clothes.Shaman; itemId++)
            {
                ClothesManager.Clothes clothesEnum = (ClothesManager.Clothes)itemId;
                GameObject obj = content.transform.Find(itemId.ToString()).gameObject;
                UISprite sprite = obj.GetComponent<UISprite>();
                sprite.spriteName = clothesEnum.ToString();
                UIEventListener.Get(obj).onClick = this.OnHeadBtnClick;
                // Both loops fill the same dictionary, and Add throws on a duplicate key, so the
                // clothes and summon id ranges must not overlap.
                this.HeadDictionary.Add(itemId, obj);
            }

            for (int summonId = (int)SummonManager.SummonType.Panda; summonId <= (int)SummonManager.SummonType.Cattle; summonId++)
            {
                SummonManager.SummonType summonEnum = (SummonManager.SummonType)summonId;
                GameObject obj = content.transform.Find(summonId.ToString()).gameObject;
                UISprite sprite = obj.GetComponent<UISprite>();
                sprite.spriteName = summonEnum.ToString();
                UIEventListener.Get(obj).onClick = this.OnHeadBtnClick;
                this.HeadDictionary.Add(summonId, obj);
            }

            GameObject panelBg = this.transform.Find("panelbg").gameObject;
            // Tapping the background returns to the profile panel without sending any request.
            UIEventListener.Get(panelBg).onClick = this.OnPanelBgClick;
        }

        /// <summary>
        /// The on panel bg click.
        /// </summary>
        /// <param name="go">
        /// The gameobject.
        /// </param>
        private void OnPanelBgClick(GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.ProfilePanel);
        }

        /// <summary>
        /// The on enable.
        /// </summary>
        private void OnEnable()
        {
            // Awake has already filled HeadDictionary on first activation, and refreshing on every
            // enable picks up ownership changes made while the panel was hidden.
            this.RefreshHeadPanel();
        }

        /// <summary>
        /// The refresh head panel.
        /// </summary>
        private void RefreshHeadPanel()
        {
            for (int itemId = (int)ClothesManager.Clothes.Rabbit; itemId <= (int)ClothesManager.Clothes.Shaman; itemId++)
            {
                GameObject obj = this.HeadDictionary[itemId];

                // A clothes head unlocks only with a positive item count, so a count of 0 keeps it
                // locked.
                if (ItemManager.GetInstance().GetItemObject(itemId).ItemCount <= 0)
                {
                    obj.transform.Find("lockIcon").gameObject.SetActive(true);
                }
                else
                {
                    obj.transform.Find("lockIcon").gameObject.SetActive(false);
                }
            }

            for (int summonId = (int)SummonManager.SummonType.Panda; summonId <= (int)SummonManager.SummonType.Cattle; summonId++)
            {
                GameObject obj = this.HeadDictionary[summonId];

                // A summon head counts as unlocked whenever the manager returns any object for its
                // id.
                SummonObject summonObject = SummonManager.GetInstance().GetSummonObject(summonId);
                if (summonObject == null)
                {
                    obj.transform.Find("lockIcon").gameObject.SetActive(true);
                }
                else
                {
                    obj.transform.Find("lockIcon").gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The on head btn click.
        /// </summary>
        /// <param name="go">
        /// The go.
        /// </param>
        private void OnHeadBtnClick(GameObject go)
        {
            // The name is parsed back into the same id used in Awake, and a non-numeric name would
            // throw a FormatException here.
            int itemId = int.Parse(go.name);

            // The only check is the lock icon's state, as last set by RefreshHeadPanel.
            if (go.transform.Find("lockIcon").gameObject.activeSelf)
            {
                UIManager.GetInstance().ShowTips("It's locked", Color.white, 1f);
                return;
            }

            UIManager.GetInstance().ShowUi(UIManager.Panel.ProfilePanel);

            NetworkMgr.PSend.SEND_CG_REQ_MODIFY_HEAD((uint)itemId);
        }
    }
}
