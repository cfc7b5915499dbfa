/*
 * Holds one mail as it is merged by EmailManager: sender and receiver ids and names, title,
 * content, attached items, state, creation time and head index.
 */
using System;
using System.Collections.Generic;

namespace Assets.Script.Manager
{
    public class EmailObject
    {
        public uint EmailId
        {
            get;
            set;
        }

        public uint headIndex
        {
            get;
            set;
        }

        public uint Fid
        {
            get;
            set;
        }

        public String Fname
        {
            get;
            set;
        }

        public uint Rid
        {
            get;
            set;
        }

        public String Rname
        {
            get;
            set;
        }

        public String Title
        {
            get;
            set;
        }

        public String Content
        {
            get;
            set;
        }

        /// <summary>
        /// Null until a message carrying items arrives. EmailManager then clears the list and
        /// refills it with each update that has items.
        /// </summary>
        public List<ItemObject> Items
        {
            get;
            set;
        }

        /// <summary>
        /// When EmailManager receives a State of 1, it also turns on the email red point.
        /// </summary>
        public uint State
        {
            get;
            set;
        }

        public uint Createtime
        {
            get;
            set;
        }
    }
}
