/*
 * Base for typed setting items: it holds a type code from the C_SET_ constants and a Changed flag,
 * which start as C_SET_INT and false. Derived items and callers set them.
 */
using System;
using System.Windows.Forms;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using EgSettings;
using SysaRix;

namespace EgSettings
{
    public class CEgSetItem
    {
        bool m_bChanged;
        int m_nType;
        /// <summary>
        /// Codes 0 to 7 match the type column of the lines that CEgSettings.ReadSettings parses.
        /// </summary>
        public const int C_SET_INT = 0;
        public const int C_SET_DBL = 1;
        public const int C_SET_STR = 2;
        public const int C_SET_BOOL = 3;
        public const int C_SET_LINT = 4;
        public const int C_SET_LDBL = 5;
        public const int C_SET_LSTR = 6;
        public const int C_SET_LBOOL = 7;
        public const int C_SET_SET = 8;
        public const int C_SET_ABE = 9;

        public CEgSetItem()
        {
            m_nType = C_SET_INT;
            m_bChanged = false;
        }

        public bool Changed
        {
            get { return m_bChanged; }
            set { m_bChanged = value; }
        }

        public int Type
        {
            get { return m_nType; }
            set { m_nType = value; }
        }
    }
}
