/*
 * Lets the player choose how many of one owned item to sell, then sends the sale. RefreshShopPanel
 * opens the panel for an item index, resets the count to zero, and reads the item's sprite and
 * owned count from ItemManager. The add, decrease and max buttons then keep SaleCount within
 * 0..MaxCount, and each press is followed by RefreshSalePrice. Cancel, and a sale with a count
 * above zero, both end in the close animation, which deactivates the panel when it finishes.
 */
using UnityEngine;
using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View
{
    public class ClothesShop : MonoBehaviour
    {
        public GameObject AddBtn;
        public GameObject DecBtn;
        public GameObject MaxBtn;
        public GameObject CancelBtn;
        public GameObject SellBtn;

        // 数量
        public UILabel SaleCountLabel;
        // 金额
        public UILabel SalePriceLabel;
        //服饰icon
        public UISprite SaleSprite;

        /// <summary>
        /// Index into ItemManager for the item on sale; every price refresh looks it up again.
        /// </summary>
        public int ItemIndex = 0;
        public int SaleCount = 0;
        public int SalePrice = 0;
        /// <summary>
        /// Upper bound for SaleCount, taken from the item's owned count when the panel is
        /// refreshed.
        /// </summary>
        public int MaxCount = 0;

        // Use this for initialization
        private void Start()
        {
            UIEventListener.Get(AddBtn).onClick = OnAddBtnClick;
            UIEventListener.Get(DecBtn).onClick = OnDecBtnClick;
            UIEventListener.Get(MaxBtn).onClick = OnMaxBtnClick;
            UIEventListener.Get(CancelBtn).onClick = OnCancelBtnClick;
            UIEventListener.Get(SellBtn).onClick = OnSellBtnClick;
        }

        void OnMaxBtnClick(GameObject go)
        {
            SaleCount = MaxCount;
            RefreshSalePrice();
        }

        void OnAddBtnClick(GameObject go)
        {
            SaleCount++;
            // Clamps at MaxCount: with 3 owned and 3 chosen, a press goes to 4 and back to 3, so
            // the count holds.
            if (SaleCount > MaxCount)
            {
                SaleCount = MaxCount;
            }
            RefreshSalePrice();
        }

        void OnDecBtnClick(GameObject go)
        {
            SaleCount--;
            if (SaleCount < 0)
            {
                SaleCount = 0;
            }
            RefreshSalePrice();
        }

        void OnCancelBtnClick(GameObject go)
        {
            PlayCloseAnim();
        }

        void OnSellBtnClick(GameObject go)
        {
            // A zero count sends nothing and leaves the panel open.
            if (SaleCount <= 0)
            {
                return;
            }
            NetworkMgr.PSend.SEND_CG_REQ_SALE_ITEM((uint)ItemIndex, (uint)SaleCount);
            PlayCloseAnim();
        }

        // Update is called once per frame
        void Update()
        {
           
        }

        public void RefreshShopPanel(int itemIndex)
        {
            PlayOpenAnim();
            this.ItemIndex = itemIndex;
            // RefreshSalePrice runs before MaxCount is updated; with the count reset to zero the
            // price shows 0 either way.
            SaleCount = 0;
            RefreshSalePrice();
            ItemObject itemObject = ItemManager.GetInstance().GetItemObject(ItemIndex);
            SaleSprite.spriteName = itemObject.IEntry.AtlasName;
            MaxCount = itemObject.ItemCount;
        }

        void RefreshSalePrice()
        {
            ItemObject itemObject = ItemManager.GetInstance().GetItemObject(ItemIndex);
            int itemPrice = itemObject.IEntry.SalePrice;
            // Total is the unit sale price times the count: 25 per item with 4 chosen gives 100.
            SalePrice = itemPrice * SaleCount;
            SaleCountLabel.text = SaleCount.ToString();
            SalePriceLabel.text = SalePrice.ToString();
        }

        public void OnCloseClick()
        {
            PlayCloseAnim();
        }

        public void PlayCloseAnim()
        {
            GameObject panelbg = transform.Find("panelbg").gameObject;
            iTween.ScaleTo(panelbg, iTween.Hash("scale", Vector3.zero, "time", 0.5, "easeType", iTween.EaseType.easeInBack,
                                                "oncomplete", "OnCloseAnimComplete", "oncompletetarget", gameObject));
        }

        public void PlayOpenAnim()
        {
            // The panel is activated before the tween so that the scale-up from zero is visible.
            gameObject.SetActive(true);
            GameObject panelbg = transform.Find("panelbg").gameObject;
            panelbg.transform.localScale = Vector3.zero;
            iTween.ScaleTo(panelbg, iTween.Hash("scale", Vector3.one, "time", 0.5, "easeType", iTween.EaseType.easeOutBack));
        }

        private void OnCloseAnimComplete()
        {
            gameObject.SetActive(false);
        }

    }
}
