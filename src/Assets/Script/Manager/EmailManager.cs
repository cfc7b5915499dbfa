/*
 * Caches mail by id for the session, in a hidden singleton that persists across scene loads.
 * OnPreloadingResources registers AnsNetWork with NetworkMgr, and packets are only handled after
 * that call. AnsNetWork decodes either a batch of emails or a single email and merges each one
 * into EmailObjects through DeserializeEmail. It then posts "OnEmailRefresh" so that listeners can
 * read the updated cache. The merge only overwrites fields that a message actually carries, so a
 * partial update keeps the values stored earlier.
 */
using UnityEngine;
using System.IO;
using Assets.Script.BaseClass;
using Assets.Script.Network;
using System.Collections.Generic;

namespace Assets.Script.Manager
{
    public class EmailManager : MonoBehaviour
    {
        private static EmailManager _instance = null;

        /// <summary>
        /// Keyed by EmailId. It is public and also returned by reference from GetEmailList.
        /// </summary>
        public Dictionary<uint, EmailObject> EmailObjects = new Dictionary<uint, EmailObject>();

        public static EmailManager GetInstance()
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("emailManagerObj");
                _instance = go.AddComponent<EmailManager>();

                DontDestroyOnLoad(go);
                go.hideFlags = HideFlags.HideInHierarchy;
            }
            return _instance;
        }

        public void OnPreloadingResources()
        {
            NetworkMgr.GetInstance().AddDelegatePacketProc(AnsNetWork);
        }

        public void AnsNetWork(int id, Stream body)
        {
            // Message ids other than these two are ignored.
            switch ((Msg.MsgId)id)
            {
                case Msg.MsgId.ID_EmailData:
                {
                    Msg.EmailData emailData = new Msg.EmailData();
                    Msg.EmailData.Deserialize(body, emailData);
                    foreach (Msg.Email email in emailData.Emails)
                    {
                        DeserializeEmail(email);
                    }
                    // One notification is posted per batch, after every email in it has been
                    // merged.
                    NotificationCenter.DefaultCenter().PostNotification(null, "OnEmailRefresh");
                    break;
                }
                case Msg.MsgId.ID_Email:
                {
                    Msg.Email email = new Msg.Email();
                    Msg.Email.Deserialize(body, email);
                    DeserializeEmail(email);
                    NotificationCenter.DefaultCenter().PostNotification(null, "OnEmailRefresh");
                    break;
                }
            }
        }

        public Dictionary<uint, EmailObject> GetEmailList()
        {
            return EmailObjects;
        }

        /// <summary>
        /// When the id is unknown, this returns a new empty EmailObject that is not stored, so
        /// changes made to it are lost.
        /// </summary>
        public EmailObject GetEmailObject(uint emailId)
        {
            if (EmailObjects.ContainsKey(emailId))
            {
                return EmailObjects[emailId];
            }

            return new EmailObject();
        }

        /// <summary>
        /// Creates the entry on first sight of an id, then copies only the fields whose has-flag is
        /// set.
        /// </summary>
        private void DeserializeEmail(Msg.Email msg)
        {
            uint emailId = msg.EmailId;
            if (!EmailObjects.ContainsKey(emailId))
            {
                EmailObject emailObject = new EmailObject();
                emailObject.EmailId = emailId;

                EmailObjects.Add(emailId, emailObject);
            }

            EmailObject emailData = EmailObjects[emailId];

            if (msg.hasFid)
            {
                emailData.Fid = msg.Fid;
            }

            if (msg.hasFname)
            {
                emailData.Fname = msg.Fname;
            }

            if (msg.hasRid)
            {
                emailData.Rid = msg.Rid;
            }

            if (msg.hasRname)
            {
                emailData.Rname = msg.Rname;
            }

            if (msg.hasTitle)
            {
                emailData.Title = msg.Title;
            }

            if (msg.hasContent)
            {
                emailData.Content = msg.Content;
            }

            if (msg.hasItems)
            {
                // When items are present, the stored list is replaced as a whole. When they are
                // absent, the old list is kept.
                if (emailData.Items == null)
                {
                    emailData.Items = new List<ItemObject>();
                }

                emailData.Items.Clear();
                foreach (Msg.EItem item in msg.Items)
                {
                    ItemObject itemData = new ItemObject((int)item.Id, (int)item.Num);
                    emailData.Items.Add(itemData);
                }
            }

            if (msg.hasState)
            {
                emailData.State = msg.State;
                // Only State 1 turns the email red point on. No other state turns it off here.
                if (msg.State == 1)
                {
                    RedPointManager.GetInstance().SetRedPoint(RedPointManager.RedPointType.Email, true);
                }
            }

            if (msg.hasCreatetime)
            {
                emailData.Createtime = msg.Createtime;
            }

            if (msg.hasHead)
            {
                emailData.headIndex = msg.Head;
            }
        }
    }
}
