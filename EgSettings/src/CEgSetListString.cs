using System;
using System.Collections.Generic;
namespace EgSettings
{
    public class CEgSetListString : CEgSetItem
    {
        // 创建结构体，存放数据
        private List<String> m_listString = new List<string>();

        public CEgSetListString()
        {
            m_listString.Clear();
            this.Type = C_SET_LSTR;
        }
        /// <summary>
        /// The getter hands out the live list, so edits made through it change the entry without
        /// setting Changed.
        /// </summary>
        public List<String> listString
        {
            get
            {
                return m_listString;
            }
            set
            {
                // A null value throws here, because ListEqual reads its Count before anything is
                // copied.
                if(false == ListEqual(value))
                {
                    // 清空
                    m_listString.Clear();
                    // 拷贝数据
                    for (int i= 0; i<value.Count; i++)
                    {
                        m_listString.Add(value[i]);
                    }
                    this.Changed = true;
                }
            }
        }

        bool ListEqual(List<String> listNew)
        {
            // Unequal counts mean a change; an empty new list equals an empty stored list and sets
            // nothing.
            if(listNew.Count != m_listString.Count)
            {
                return false;
            }
            for(int i=0; i<listNew.Count; i++)
            {
                // Strings compare by content and in order, so the same items in another order
                // count as a change.
                if(listNew[i] != m_listString[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
