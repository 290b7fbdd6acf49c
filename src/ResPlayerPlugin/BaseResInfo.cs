/*
 * Holds a list of resource ids that GetNext serves in a cycle, plus a duration and extra
 * parameters. Both removal methods adjust the cursor so that the cycle continues with the
 * following id.
 */
using System;
using System.Collections.Generic;

namespace ResPlayerPlugin
{
    public class BaseResInfo
    {
        public float duration;
        public int countPerInterval;

        public List<string> lstResId = new List<string>();
        /// <summary>
        /// Extra values for each load; Character builders parse extra[0] as the lod integer.
        /// </summary>
        public List<object> extra = new List<object>();
        /// <summary>
        /// Cursor on the id last returned; it is -1 before the first GetNext, so ids [a,b] yield a,
        /// b, a, and so on.
        /// </summary>
        private int index = -1;

        public int GetCount()
        {
            if (lstResId == null)
            {
                return 0;
            }

            return this.lstResId.Count;
        }

        public string GetNext() 
        {
            if (lstResId == null || lstResId.Count == 0)
            {
                return null;
            }

            index++;
            if (index >= lstResId.Count)
            {
                index = 0;
            }
            return lstResId[index];
        }

        public void RemoveCurrent()
        {
            if (lstResId == null || lstResId.Count <= 0)
            {
                return;
            }
            // Steps the cursor back so the id that slides into this slot comes next, e.g. [a,b,c]
            // with the cursor at b becomes [a,c], and GetNext then returns c.
            lstResId.RemoveAt(index--);
        }

        /// <summary>
        /// Removes the given id even when GetNext has moved on since it was served, keeping the
        /// index on the id it was last at.
        /// </summary>
        public void Remove(string resId)
        {
            int i = lstResId.IndexOf(resId);
            if (i < 0)
            {
                return;
            }
            lstResId.RemoveAt(i);
            if (i <= index)
            {
                index--;
            }
        }
    }
}
