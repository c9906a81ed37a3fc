namespace EgSettings
{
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
}
