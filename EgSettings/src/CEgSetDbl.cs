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
}
