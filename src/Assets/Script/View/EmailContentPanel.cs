/*
 * Shows one mail: title, sender, date, body text, up to four reward items and a confirm button.
 * RefreshEmailContent sends the read request and hides the pooled rows and reward slots. It then
 * fills them from EmailManager's copy of the mail and lays the rows out below the body according
 * to its rendered height. The confirm button and the background layer both return to the mail
 * list; only the confirm path may also send a claim.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Manager;
using Assets.Script.Network;

namespace Assets.Script.View
{
    public class EmailContentPanel : MonoBehaviour
    {
        public uint EmailId = 0;
        public GameObject Grid;
        public GameObject SpaceGameObject;
        public GameObject SenderNameGameObject;
        public GameObject SenderTimeGameObject;
        public GameObject RewardItemGameObject;
        public UILabel EmailTitle;
        public GameObject ConfirmBtn;
        public UILabel EmailContentLabel;
        /// <summary>
        /// Every entry is hidden at the start of each refresh.
        /// </summary>
        public Dictionary<int, GameObject> Lines = new Dictionary<int, GameObject>();
        /// <summary>
        /// Four reward slots, with keys 0 to 3 mapped to children item1 to item4, filled in Awake.
        /// </summary>
        public Dictionary<int, GameObject> Items = new Dictionary<int, GameObject>();

        // Use this for initialization
        void Awake()
        {
            GameObject disableTouchLayer = transform.Find("disableTouchLayer").gameObject;
            UIEventListener.Get(ConfirmBtn).onClick = OnConfirmBtnClick;
            UIEventListener.Get(disableTouchLayer).onClick = OnDisableTouchLayerClick;
            for (int i = 0; i < 4; i++)
            {
                string itemName = "item" + (i + 1);
                GameObject go = RewardItemGameObject.transform.Find(itemName).gameObject;
                Items.Add(i, go);
            }
        }

        void OnDisableTouchLayerClick(GameObject go)
        {
            // Returns to the list without the claim step.
            UIManager.GetInstance().ShowUi(UIManager.Panel.EmailPanel);
        }

        public void OnConfirmBtnClick(GameObject go)
        {
            //行为和状态
            //  行为：0写邮件，1阅读邮件，2删除邮件，3领取奖励
            //  状态：0已删除，1未读，2已读，3已领取
            UIManager.GetInstance().ShowUi(UIManager.Panel.EmailPanel);
            EmailObject emailObject = EmailManager.GetInstance().GetEmailObject(EmailId);
            // A claim request is sent for unread or read mail (state 1 or 2) that carries items,
            // as the button reads claim; the read request went out first. The panel switches back
            // to the list first.
            if (emailObject != null && HasItemsToClaim(emailObject))
            {
                NetworkMgr.PSend.SEND_CG_REQ_GET_EMAIL_ITEM(EmailId);
            }
        }

        // Unread or read mail (state 1 or 2) with items: the button reads claim and a confirm claims.
        private static bool HasItemsToClaim(EmailObject emailObject)
        {
            return (emailObject.State == 1 || emailObject.State == 2) && emailObject.Items != null && emailObject.Items.Count > 0;
        }

        public void RefreshEmailContent(uint emailId)
        {
            EmailId = emailId;
            NetworkMgr.PSend.SEND_CG_REQ_READ_EMAIL(EmailId);
            // Scrolls the content back to its start before the new text is shown.
            Grid.transform.parent.gameObject.GetComponent<UIScrollView>().SetDragAmount(0, 0, false);
            foreach (KeyValuePair<int, GameObject> kvp in Lines)
            {
                kvp.Value.SetActive(false);
            }
            foreach(KeyValuePair<int, GameObject> kvp in Items)
            {
                kvp.Value.SetActive(false);
            }
            EmailObject emailObject = EmailManager.GetInstance().GetEmailObject(emailId);
            if (emailObject == null)
            {
                return;
            }
            EmailTitle.text = emailObject.Title;
            // Leading spaces push the name to the right within the label.
            SenderNameGameObject.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "                                           " + emailObject.Fname;
            // The format string has no date specifiers, so it yields the epoch text, which Parse
            // turns into 1970-01-01 midnight. The mail's creation seconds are added to it: 86400
            // gives 1970-01-02.
            System.DateTime timestamp = System.DateTime.Parse(System.DateTime.Now.ToString("1970-01-01 00:00:00")).AddSeconds(emailObject.Createtime);
            SenderTimeGameObject.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "                                    " + timestamp.ToString("yyyy-MM-dd");

            string content = emailObject.Content;//去掉内容中多余的反斜杠
            // Removes every backslash from the body; the [u] prefix is NGUI markup that underlines
            // the text.
            content = content.Replace("\\", string.Empty);
            EmailContentLabel.text = "[u]" + content;

            // Read after the text is set, so it reflects the wrapped body: for a body 200 high,
            // the rows go to -225, -250 and -275.
            int length = EmailContentLabel.height;
            SpaceGameObject.transform.localPosition = new Vector3(0, -length - 25, 0);
            SenderNameGameObject.transform.localPosition = new Vector3(0, -length - 50, 0);
            SenderTimeGameObject.transform.localPosition = new Vector3(0, -length - 75, 0);

            // A null list hides the reward row and raises the button. An empty but non-null list
            // still shows the row, with all slots hidden and the button at -290.
            if (emailObject.Items == null)
            {
                RewardItemGameObject.SetActive(false);
                ConfirmBtn.transform.localPosition = new Vector3(0, -140, 0);
            }
            else
            {
                RewardItemGameObject.SetActive(true);
                ConfirmBtn.transform.localPosition = new Vector3(0, -290, 0);
                for(int i = 0; i < emailObject.Items.Count; i++)
                {
                    ItemObject itemObject = emailObject.Items[i];
                    // Only four slots exist, so items past the fourth are not shown.
                    if(!Items.ContainsKey(i))
                    {
                        break;
                    }
                    GameObject itemGameObject = Items[i];
                    itemGameObject.SetActive(true);
                    itemGameObject.GetComponent<UISprite>().spriteName = itemObject.IEntry.AtlasName;
                    itemGameObject.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "+" + itemObject.ItemCount;
                }
            }

            // The button reads "claim" for read or unread mail with items. Otherwise it reads
            // "close".
            if (HasItemsToClaim(emailObject))
            {
                ConfirmBtn.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "claim";
            }
            else
            {
                ConfirmBtn.transform.Find("Label").gameObject.GetComponent<UILabel>().text = "close";
            }
        }
    }
}
