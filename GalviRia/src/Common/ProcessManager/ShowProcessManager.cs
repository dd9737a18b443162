/*
 * Keeps one shared list of open ShowProcess entries, identified by Key, with a cap of six that is
 * reported to the user as an alert. Keys stay unique because Add ignores an entry whose key is
 * already present, and Remove by key drops the single match. Add does not check the cap itself, so
 * the limit holds only where callers check IsFull or IsFullAlert before adding.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalviRia.Common.ProcessManager
{
    public class ShowProcessManager
    {
        private static ShowProcessManager _instance;

        /// <summary>
        /// The instance is created on first call. The public constructor still allows other
        /// instances, each with its own list.
        /// </summary>
        public static ShowProcessManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ShowProcessManager();
            }

            return _instance;
        }

        //最大行数
        private const int maxLength = 6;
        /// <summary>
        /// The written form of the cap, shown in the alert. It has to match maxLength.
        /// </summary>
        private const string MaxLengthString = "六";

        public int MaxLength
        {
            get
            {
                return maxLength;
            }
        }

        
        private readonly List<ShowProcess> list = new List<ShowProcess>();

        public ShowProcessManager()
        {
        }

        public bool IsExists(string key)
        {
            // Keys are compared with case-sensitive string equality.
            return list.FindIndex(m => m.Key.Equals(key)) > -1;
        }

        public ShowProcess Find(String key)
        {
            return list.Find(m => m.Key.Equals(key));
        }

        public void Add(ShowProcess sp)
        {
            if (Find(sp.Key) != null)
                return;

            list.Add(sp);
        }

        public void Remove(String key)
        {
            int index = list.FindIndex(m => m.Key.Equals(key));

            if (index < 0)
                return;

            list.RemoveAt(index);
        }

        public void Remove(ShowProcess sp)
        {
            Remove(sp.Key);
        }


        //个数限制
        public bool IsFull()
        {
            // The list counts as full at six or more entries.
            return list.Count() >= maxLength;
        }

        public bool IsFullAlert()
        {

            if (IsFull())
            {
                // Shows the limit message over the main form. Returning true lets the caller
                // abandon the open.
                UC.ExAlert.GetInstance().ShowAlert(string.Format("最多能同时打开{0}文件", MaxLengthString), FrmMain.GetInstance());

                return true;
            }
            return false;
        }
        
    }
}
