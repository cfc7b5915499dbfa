/*
 * Lists every mail from EmailManager as a row in Grid, with one pooled row per list position.
 * GetEmailItem creates a row the first time a position is needed and reuses it after that. Each
 * refresh hides all rows, then fills and shows one per mail. Refresh runs on enable and on the
 * OnEmailRefresh notification. Clicking a row opens the content panel for the id stored in the
 * row's name.
 */
using Assets.Script.Manager;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.View
{
    public class EmailPanel : MonoBehaviour
    {
        public GameObject Grid;
        /// <summary>
        /// Row pool keyed by list position, not by mail id.
        /// </summary>
        public Dictionary<int, GameObject> Emails = new Dictionary<int, GameObject>();

        // Use this for initialization
        void Start()
        {
            GameObject CloseBtn = transform.Find("CloseBtn").gameObject;
            UIEventListener.Get(CloseBtn).onClick = OnCloseBtnClick;
            NotificationCenter.DefaultCenter().AddObserver(this, "OnEmailRefresh");
        }

        void OnEmailRefresh()
        {
            RefreshEmailPanel();
        }

        void OnCloseBtnClick(GameObject go)
        {
            UIManager.GetInstance().ShowUi(UIManager.Panel.Begin);
        }

        public GameObject GetEmailItem(int index)
        {
            if (Emails.ContainsKey(index))
            {
                return Emails[index];
            }
            GameObject go = ResManager.GetInstance().CreateGameObject("Prefab/UI/Email/EmailItem", true);
            GameObject emailBut = go.transform.Find("emailBg").gameObject;
            UIEventListener.Get(emailBut).onClick = OnEmailItemBtnClick;
            go.transform.parent = Grid.transform;
            go.transform.localScale = Vector3.one;
            // Odd positions get a blue tint so that rows alternate.
            if(index%2 == 1)
            {
                go.transform.Find("emailBg").gameObject.GetComponent<UISprite>().color = new Color(47f / 255f, 94f/255f, 176f/255f);
            }
            // Stored only after setup, so later calls for the same index reuse this row.
            Emails[index] = go;
            return go;
        }

        void OnEmailItemBtnClick(GameObject go)
        {
            // The clicked node is emailBg, whose parent is the row root, named after the mail id
            // during refresh.
            int emailId = int.Parse(go.transform.parent.name);
            UIManager.GetInstance().ShowEmailContent((uint)emailId);
        }

        void OnEnable()
        {
            RefreshEmailPanel();
        }

        public void RefreshEmailPanel()
        {
            Dictionary<uint, EmailObject> emailList = EmailManager.GetInstance().GetEmailList();
            int index = 0;
            // Hiding every pooled row first keeps rows beyond a shorter list hidden.
            foreach (KeyValuePair<int, GameObject> kvp in Emails)
            {
                kvp.Value.SetActive(false);
            }
            foreach (System.Collections.Generic.KeyValuePair<uint, EmailObject> kvp in emailList)
            {
                EmailObject emailObject = kvp.Value;
                GameObject go = GetEmailItem(index);
                go.SetActive(true);
                go.name = emailObject.EmailId.ToString();
                // Rows stack 140 units apart: position 2 sits at -280.
                go.transform.localPosition = new Vector3(0, -140 * index, 0);
                // Head index 0 shows the system icon; any other index maps through the head
                // config.
                if (emailObject.headIndex == 0)
                {
                    go.transform.Find("headIcon").gameObject.GetComponent<UISprite>().spriteName = "system";
                }
                else
                {
                    HeadConf headConf = PlayerManager.GetInstance().GetHeadConf((int)emailObject.headIndex);
                    go.transform.Find("headIcon").gameObject.GetComponent<UISprite>().spriteName = headConf.AtlasName;
                }
                // Epoch midnight plus the creation seconds, as in the content panel.
                System.DateTime timestamp = System.DateTime.Parse(System.DateTime.Now.ToString("1970-01-01 00:00:00")).AddSeconds(emailObject.Createtime);
                go.transform.transform.Find("emailTitle").gameObject.GetComponent<UILabel>().text = emailObject.Title;
                go.transform.Find("nameLabel").gameObject.GetComponent<UILabel>().text = "sender:" + emailObject.Fname;
                go.transform.Find("timelabel").gameObject.GetComponent<UILabel>().text = timestamp.ToString("yyyy-MM-dd");
                // The attachment marker shows whenever Items is not null, even if the list is
                // empty.
                go.transform.Find("mailIcon/Sprite").gameObject.SetActive(emailObject.Items != null);
                // State 1 gets the email1 icon. State 2 gets email2 with a white marker, and any
                // other state gets email2 with a gray marker.
                if (emailObject.State == 1)
                {
                    go.transform.Find("mailIcon").gameObject.GetComponent<UISprite>().spriteName = "email1";
                }
                else
                {
                    if (emailObject.State == 2)
                    {
                        go.transform.Find("mailIcon/Sprite").gameObject.GetComponent<UISprite>().color = Color.white;
                        go.transform.Find("mailIcon").gameObject.GetComponent<UISprite>().spriteName = "email2";
                    }
                    else
                    {
                        go.transform.Find("mailIcon/Sprite").gameObject.GetComponent<UISprite>().color = Color.gray;
                        go.transform.Find("mailIcon").gameObject.GetComponent<UISprite>().spriteName = "email2";
                    }
                } 
                index++;
               
            }
        }
    }
}
