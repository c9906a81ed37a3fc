using System;
using System.Collections.Generic;
using System.Linq;
namespace EgSettings
{
    /// <summary>
    /// Type codes are fixed per entry kind: 1 decimal, 3 flag, 4 whole-number list, 6 text list.
    /// </summary>
    public class CEgSetDbl : CEgSetItem
    {
        // double值比较的误差
        private const double C_SET_DBL_DIFF = 1E-7;

        private double m_dValue;

        public CEgSetDbl()
        {
            m_dValue = 0.0;
            this.Type = C_SET_DBL;
        }
        public double dValue
        {
            get
            {
                return m_dValue;
            }
            set
            {
                var dDiff = Math.Abs(m_dValue - value);
                // Both tests must pass: a new value within 1E-7 of the stored one is ignored and
                // leaves Changed untouched, so small drifts never mark the entry dirty. Example:
                // 1.0 to 1.00000005 keeps 1.0.
                if (value != m_dValue && dDiff > C_SET_DBL_DIFF)
                {
                    m_dValue = value;
                    this.Changed = true;
                }
            }
        }
    }

    public class CEgSetBool : CEgSetItem
    {
        private bool m_bValue;

        public CEgSetBool()
        {
            m_bValue = false;
            this.Type = C_SET_BOOL;
        }
        public bool bValue
        {
            get
            {
                return m_bValue;
            }
            set
            {
                if (value != m_bValue)
                {
                    m_bValue = value;
                    this.Changed = true;
                }
            }
        }
    }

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

    public class CEgSetListInteger : CEgSetItem
    {
        // 创建结构体，存放数据
        private List<int> m_listInteger = new System.Collections.Generic.List<int>();

        public CEgSetListInteger()
        {
            m_listInteger.Clear();
            this.Type = C_SET_LINT;
        }
        public List<int> listInteger
        {
            get
            {
                return m_listInteger;
            }
            set
            {
                if (false == ListEqual(value))
                {
                    // 清空
                    m_listInteger.Clear();
                    // 拷贝数据
                    for (int i = 0; i < value.Count; i++)
                    {
                        m_listInteger.Add(value[i]);
                    }
                    this.Changed = true;
                }
            }
        }

        bool ListEqual(List<int> listNew)
        {
            if (listNew.Count != m_listInteger.Count)
            {
                return false;
            }
            for (int i = 0; i < listNew.Count; i++)
            {
                if (listNew[i] != m_listInteger[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
