using System.Collections.Generic;
namespace EgSettings
{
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
