/*
 * A setting item holding a list of booleans, which marks itself Changed only when it is given a
 * list whose contents differ. The setter compares element by element and, on a difference, copies
 * the elements into its own list, so the caller's list object is never kept; the getter returns
 * the internal list itself, and edits made through it do not set Changed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using EgSettings;
using SysaRix;


namespace EgSettings
{
    public class CEgSetListBool : CEgSetItem
    {
        List<bool> m_listBool = new List<bool>();

        public CEgSetListBool()
            : base()
        {
            m_listBool.Clear();
            Type = C_SET_LBOOL;  
        }

        public List<bool> listBool
        {
            get { return m_listBool; }
            set 
            {
                if (!ListEqual(value))
                {
                    m_listBool.Clear();
                    for (int p = 0; p < value.Count; p++)
                    {
                        m_listBool.Add(value[p]);
                    }
                    Changed = true;
                }
            }
        }

        /// <summary>
        /// Lists are equal only with the same count and the same value at each index, so two empty
        /// lists are equal.
        /// </summary>
        bool ListEqual(List<bool> listNew)
        {
            if (listNew.Count != m_listBool.Count) return false;
            for (int p = 0; p < listNew.Count; p++)
            {
                if (listNew[p] != m_listBool[p])
                    return false;
            }
            return true;
        }

    }
}
