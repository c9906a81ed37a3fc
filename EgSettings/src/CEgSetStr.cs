/*
 * Holds one string setting that starts as "N/A" and carries the string type code. The setter
 * raises Changed only when the new value differs under ordinal string comparison.
 */
using System;

using SysaRix;

namespace EgSettings
{
   [Serializable]
   public class CEgSetStr : CEgSetItem
   {
      private string m_strValue;

      public CEgSetStr()
      {
         m_strValue = "N/A";
         Type = C_SET_STR;
      }

      public string sValue
      {
         get
         {
            return m_strValue;
         }
         set
         {
            if (value != m_strValue)
            {
               m_strValue = value;
               Changed = true;
            }
         }
      }
   }
}
